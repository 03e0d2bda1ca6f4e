/*
 * Runs SQL Server stored procedures for four accounting reports (book, remain, balance and
 * floating) and returns their rows either as AccountingReport objects or as DataTables. Each
 * method opens its own SqlConnection from the DefaultConnection connection string, calls a
 * procedure named after the method, reads the result and closes the connection, so calls share no
 * state and can be made in any order. Each report has three methods: a count that returns one
 * number, a paged list that maps chosen columns by name, and a paged DataTable variant that calls
 * the same procedure as the list and keeps every returned column. Optional filters are sent only
 * when the caller supplies them. The year and the boolean flags are always sent.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    /// <summary>
    /// Serves two roles: its static methods run the queries, and each instance holds one report
    /// row. A property whose column comes back as NULL keeps its type default: 0, false,
    /// DateTime.MinValue or null. The remain and balance lists never read the document-level
    /// columns, so those properties stay at their defaults on the rows those lists return.
    /// </summary>
    public class AccountingReport
    {
        /// <summary>
        /// Filled only by SelectAllAccountingBook and SelectAllAccountingFloating. Rows from the
        /// remain and balance lists leave it at 0.
        /// </summary>
        public int Document_Number { get; set; }
        /// <summary>
        /// Set with Convert.ToBoolean by the book and floating lists only. It stays false when the
        /// column is NULL, so a NULL cannot be told apart from false.
        /// </summary>
        public bool DocumentDtl_Kind { get; set; }
        /// <summary>
        /// Not nullable, so a NULL Document_Date, or any row from the remain and balance lists,
        /// leaves DateTime.MinValue here rather than null.
        /// </summary>
        public DateTime Document_Date { get; set; }
        /// <summary>
        /// Read with Convert.ToInt32 by the book and floating lists. It stays 0 when the column is
        /// NULL and on remain or balance rows.
        /// </summary>
        public int Document_Type { get; set; }
        /// <summary>
        /// The only non-coding value that all four list methods read, with Convert.ToDecimal. It is
        /// 0 when the column is NULL.
        /// </summary>
        public decimal DocumentDtl_Price { get; set; }
        /// <summary>
        /// Detail description. Only the book and floating lists fill it, and it stays null
        /// otherwise.
        /// </summary>
        public string DocumentDtl_Des { get; set; }
        /// <summary>
        /// Filled by the book and floating lists only. It is 0 when the column is NULL.
        /// </summary>
        public double DocumentDtl_Number { get; set; }
        /// <summary>
        /// Nullable, unlike Document_Date, so a NULL DocumentDtl_Date in the book or floating
        /// result leaves this null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? DocumentDtl_Date { get; set; }
        /// <summary>
        /// Set only by SelectAllAccountingBook, and null when the column is NULL or the row came
        /// from another list. The query methods take a filter of the same name as a string, not as
        /// this long.
        /// </summary>
        public long? DocumentDtl_ChargePlace_Ref { get; set; }
        /// <summary>
        /// Read only by SelectAllAccountingBook. It stays null for every other report.
        /// </summary>
        public string ChargePlace_Name { get; set; }
        /// <summary>
        /// The six code and description pairs, Coll, Moin and Joz1 to Joz4, are read by all four
        /// list methods. Codes default to 0 and descriptions to null when the column is NULL. The
        /// Coding_*From and Coding_*To filters on the book, remain and balance queries are ranges
        /// over these same levels.
        /// </summary>
        public long Coding_CodeColl { get; set; }
        public string Coding_DesColl { get; set; }
        public long Coding_CodeMoin { get; set; }
        public string Coding_DesMoin { get; set; }
        public long Coding_CodeJoz1 { get; set; }
        public string Coding_DesJoz1 { get; set; }
        public long Coding_CodeJoz2 { get; set; }
        public string Coding_DesJoz2 { get; set; }
        public long Coding_CodeJoz3 { get; set; }
        public string Coding_DesJoz3 { get; set; }
        public long Coding_CodeJoz4 { get; set; }
        public string Coding_DesJoz4 { get; set; }
        /// <summary>
        /// Read by every list method. SelectAllAccountingFloating and its count and DataTable
        /// variants also accept a value of this name as a filter.
        /// </summary>
        public long Tafsily_Code { get; set; }
        public string Tafsily_Des { get; set; }
        /// <summary>
        /// Returns the first column of the first row produced by SelectAllAccountingBookCount. It
        /// takes the same filters as SelectAllAccountingBook and SelectAllAccountingBookDT, without
        /// PageNo and RowCount, so the total covers every page of the same query. Each nullable
        /// filter is sent only when it has a value. When one is left out, SQL Server uses the
        /// procedure's own default for that parameter, and it rejects the call if that parameter
        /// has no default. Document_Begin, Document_Finish and Sum_Coding are always sent and
        /// default to false.
        /// </summary>
        public static int SelectAllAccountingBookCount(long Document_Year_Ref, long? Document_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Class_ClassType_Ref = null, long? Class_Course_Ref = null, long? Course_CourseGroup_Ref = null, long? DocumentDtl_Class_Ref = null, string DocumentDtl_ChargePlace_Ref = null, int? Document_NumberFrom = null, int? Document_NumberTo = null, DateTime? Document_DateFrom = null, DateTime? Document_DateTo = null, long? Coding_CollFrom = null, long? Coding_CollTo = null, long? Coding_MoinFrom = null, long? Coding_MoinTo = null, long? Coding_Joz1From = null, long? Coding_Joz1To = null, long? Coding_Joz2From = null, long? Coding_Joz2To = null, long? Coding_Joz3From = null, long? Coding_Joz3To = null, long? Coding_Joz4From = null, long? Coding_Joz4To = null, bool Document_Begin = false, bool Document_Finish = false, bool Sum_Coding = false)
        {
            // Stays 0 when the procedure returns no row at all.
            int result = 0;
            // A new connection is created on every call. If DefaultConnection is absent from
            // configuration, the indexer returns null and reading ConnectionString throws before
            // any database work begins.
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // The command text is only the procedure name. The parameter names added below must
            // match the procedure's parameters exactly, including the @ prefix.
            SqlCommand myCommand = new SqlCommand("SelectAllAccountingBookCount", myConnection);
            // Needed so the name runs as a procedure call with the parameters bound to it. As
            // plain text, the named parameters would not reach the procedure.
            myCommand.CommandType = CommandType.StoredProcedure;
            // The year is the only filter that is always sent. As a long, AddWithValue types it as
            // bigint.
            myCommand.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            // A nullable that has a value is boxed as its underlying long, so AddWithValue infers
            // bigint, just as it would for a plain long.
            if (Document_Branch_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref); }
            // The class, term, class-type, course, course-group and detail-class references follow
            // the same pattern: each is omitted when null and sent as bigint when set.
            if (Class_Department_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref); }
            if (Class_Term_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref); }
            if (Class_ClassType_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref); }
            if (Class_Course_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref); }
            if (Course_CourseGroup_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref); }
            if (DocumentDtl_Class_Ref.HasValue) { myCommand.Parameters.AddWithValue("@DocumentDtl_Class_Ref", DocumentDtl_Class_Ref); }
            // This filter is a string, so it is checked against null instead of HasValue.
            // AddWithValue sends it as nvarchar with the length of the supplied text.
            if (DocumentDtl_ChargePlace_Ref != null) { myCommand.Parameters.AddWithValue("@DocumentDtl_ChargePlace_Ref", DocumentDtl_ChargePlace_Ref); }
            // The bounds of the document number range are tested separately, so a caller can give
            // only From, only To, or both. How a single bound is applied is decided in the
            // procedure.
            if (Document_NumberFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_NumberFrom", Document_NumberFrom); }
            if (Document_NumberTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_NumberTo", Document_NumberTo); }
            // The date bounds are sent as datetime values with whatever time of day the caller
            // set. They are also independent of each other.
            if (Document_DateFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom); }
            if (Document_DateTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateTo", Document_DateTo); }
            // Each coding level from Coll and Moin down to Joz4 has its own From and To pair.
            // Every bound is sent only when set, so ranges on different levels can be combined
            // freely.
            if (Coding_CollFrom.HasValue) { myCommand.Parameters.AddWithValue("@Coding_CollFrom", Coding_CollFrom); }
            if (Coding_CollTo.HasValue) { myCommand.Parameters.AddWithValue("@Coding_CollTo", Coding_CollTo); }
            if (Coding_MoinFrom.HasValue) { myCommand.Parameters.AddWithValue("@Coding_MoinFrom", Coding_MoinFrom); }
            if (Coding_MoinTo.HasValue) { myCommand.Parameters.AddWithValue("@Coding_MoinTo", Coding_MoinTo); }
            if (Coding_Joz1From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz1From", Coding_Joz1From); }
            if (Coding_Joz1To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz1To", Coding_Joz1To); }
            if (Coding_Joz2From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz2From", Coding_Joz2From); }
            if (Coding_Joz2To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz2To", Coding_Joz2To); }
            if (Coding_Joz3From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz3From", Coding_Joz3From); }
            if (Coding_Joz3To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz3To", Coding_Joz3To); }
            if (Coding_Joz4From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz4From", Coding_Joz4From); }
            if (Coding_Joz4To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz4To", Coding_Joz4To); }
            // These flags are sent unconditionally, so the procedure always receives an explicit
            // true or false, even when the caller relies on the false defaults.
            myCommand.Parameters.AddWithValue("@Document_Begin", Document_Begin);
            myCommand.Parameters.AddWithValue("@Document_Finish", Document_Finish);
            // Sum_Coding appears only on the three book methods. The remain methods send
            // Remain_Status in its place.
            myCommand.Parameters.AddWithValue("@Sum_Coding", Sum_Coding);

            // The connection opens only after the command is fully built, so any exception while
            // adding parameters happens before a connection is held.
            myConnection.Open();
            // Uses the default CommandBehavior, so the connection stays open until the explicit
            // Close below.
            SqlDataReader myReader = myCommand.ExecuteReader();
            // Only one row is read. Any further rows or result sets are ignored.
            if (myReader.Read())
            {
                // Convert.ToInt32 accepts any numeric type that fits in an int; for example, a
                // bigint of 45 becomes 45. A value outside the int range throws OverflowException.
                result = Convert.ToInt32(myReader[0]);
            }
            // The reader is closed before the connection, since a connection cannot run another
            // command while its reader is open.
            myReader.Close();
            myConnection.Close();
            return result;
        }
        /// <summary>
        /// Runs SelectAllAccountingBook with the same filters as SelectAllAccountingBookCount plus
        /// PageNo and RowCount, and turns each returned row into a new AccountingReport. It maps
        /// the widest set of fields of the four reports: document header fields, detail fields, the
        /// charge place and every coding and tafsily column. The procedure alone decides which rows
        /// form a page. This method keeps every row it receives, so an out-of-range page simply
        /// gives an empty list.
        /// </summary>
        public static List<AccountingReport> SelectAllAccountingBook(int PageNo, int RowCount, long Document_Year_Ref, long? Document_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Class_ClassType_Ref = null, long? Class_Course_Ref = null, long? Course_CourseGroup_Ref = null, long? DocumentDtl_Class_Ref = null, string DocumentDtl_ChargePlace_Ref = null, int? Document_NumberFrom = null, int? Document_NumberTo = null, DateTime? Document_DateFrom = null, DateTime? Document_DateTo = null, long? Coding_CollFrom = null, long? Coding_CollTo = null, long? Coding_MoinFrom = null, long? Coding_MoinTo = null, long? Coding_Joz1From = null, long? Coding_Joz1To = null, long? Coding_Joz2From = null, long? Coding_Joz2To = null, long? Coding_Joz3From = null, long? Coding_Joz3To = null, long? Coding_Joz4From = null, long? Coding_Joz4To = null, bool Document_Begin = false, bool Document_Finish = false, bool Sum_Coding = false)
        {
            // Returned empty, never null, when the procedure yields no rows.
            List<AccountingReport> result = new List<AccountingReport>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // Uses the same procedure as SelectAllAccountingBookDT, so the two return the same
            // rows in different shapes.
            SqlCommand myCommand = new SqlCommand("SelectAllAccountingBook", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // The filter block must stay identical to the count method's block, or the count and
            // the pages will describe different row sets.
            myCommand.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            if (Document_Branch_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref); }
            if (Class_Department_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref); }
            if (Class_Term_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref); }
            if (Class_ClassType_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref); }
            if (Class_Course_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref); }
            if (Course_CourseGroup_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref); }
            if (DocumentDtl_Class_Ref.HasValue) { myCommand.Parameters.AddWithValue("@DocumentDtl_Class_Ref", DocumentDtl_Class_Ref); }
            // Passed as text, like the count method, so both calls compare the charge place in the
            // same way.
            if (DocumentDtl_ChargePlace_Ref != null) { myCommand.Parameters.AddWithValue("@DocumentDtl_ChargePlace_Ref", DocumentDtl_ChargePlace_Ref); }
            if (Document_NumberFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_NumberFrom", Document_NumberFrom); }
            if (Document_NumberTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_NumberTo", Document_NumberTo); }
            if (Document_DateFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom); }
            if (Document_DateTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateTo", Document_DateTo); }
            if (Coding_CollFrom.HasValue) { myCommand.Parameters.AddWithValue("@Coding_CollFrom", Coding_CollFrom); }
            if (Coding_CollTo.HasValue) { myCommand.Parameters.AddWithValue("@Coding_CollTo", Coding_CollTo); }
            if (Coding_MoinFrom.HasValue) { myCommand.Parameters.AddWithValue("@Coding_MoinFrom", Coding_MoinFrom); }
            if (Coding_MoinTo.HasValue) { myCommand.Parameters.AddWithValue("@Coding_MoinTo", Coding_MoinTo); }
            if (Coding_Joz1From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz1From", Coding_Joz1From); }
            if (Coding_Joz1To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz1To", Coding_Joz1To); }
            if (Coding_Joz2From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz2From", Coding_Joz2From); }
            if (Coding_Joz2To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz2To", Coding_Joz2To); }
            if (Coding_Joz3From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz3From", Coding_Joz3From); }
            if (Coding_Joz3To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz3To", Coding_Joz3To); }
            if (Coding_Joz4From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz4From", Coding_Joz4From); }
            if (Coding_Joz4To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz4To", Coding_Joz4To); }
            // Document_Begin and Document_Finish take part in every report's filters, while
            // Sum_Coding here belongs only to the book report.
            myCommand.Parameters.AddWithValue("@Document_Begin", Document_Begin);
            myCommand.Parameters.AddWithValue("@Document_Finish", Document_Finish);
            myCommand.Parameters.AddWithValue("@Sum_Coding", Sum_Coding);
            // Page number and page size are passed through unchanged. This code does not check
            // that they are positive or within range.
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);

            // Opened after all parameters are added, as in the count method.
            myConnection.Open();
            // The reader streams rows one at a time. Only one model exists per iteration, and the
            // method does not buffer the result set.
            SqlDataReader myReader = myCommand.ExecuteReader();
            // Each pass creates a fresh AccountingReport, so no instance is shared between rows.
            while (myReader.Read())
            {
                // Properties not assigned below keep their defaults. For this report, that happens
                // only when a column is NULL.
                var model = new AccountingReport();
                // Each column is looked up by name, so the result set must contain every column
                // named in this loop, or the indexer throws IndexOutOfRangeException. NULL values
                // are skipped, leaving the property at its default.
                if (myReader["Document_Date"] != DBNull.Value) { model.Document_Date = Convert.ToDateTime(myReader["Document_Date"]); }
                // Because the property is nullable, skipping a NULL here leaves null rather than
                // DateTime.MinValue.
                if (myReader["DocumentDtl_Date"] != DBNull.Value) { model.DocumentDtl_Date = Convert.ToDateTime(myReader["DocumentDtl_Date"]); }
                // Convert.ToInt32 accepts int, smallint, tinyint or bigint columns whose value
                // fits in an int.
                if (myReader["Document_Number"] != DBNull.Value) { model.Document_Number = Convert.ToInt32(myReader["Document_Number"]); }
                if (myReader["Document_Type"] != DBNull.Value) { model.Document_Type = Convert.ToInt32(myReader["Document_Type"]); }
                // The coding codes are converted with Convert.ToInt64, so int or bigint columns
                // both fit into the long properties.
                if (myReader["Coding_CodeColl"] != DBNull.Value) { model.Coding_CodeColl = Convert.ToInt64(myReader["Coding_CodeColl"]); }
                if (myReader["Coding_CodeMoin"] != DBNull.Value) { model.Coding_CodeMoin = Convert.ToInt64(myReader["Coding_CodeMoin"]); }
                if (myReader["Coding_CodeJoz1"] != DBNull.Value) { model.Coding_CodeJoz1 = Convert.ToInt64(myReader["Coding_CodeJoz1"]); }
                if (myReader["Coding_CodeJoz2"] != DBNull.Value) { model.Coding_CodeJoz2 = Convert.ToInt64(myReader["Coding_CodeJoz2"]); }
                if (myReader["Coding_CodeJoz3"] != DBNull.Value) { model.Coding_CodeJoz3 = Convert.ToInt64(myReader["Coding_CodeJoz3"]); }
                if (myReader["Coding_CodeJoz4"] != DBNull.Value) { model.Coding_CodeJoz4 = Convert.ToInt64(myReader["Coding_CodeJoz4"]); }
                if (myReader["Tafsily_Code"] != DBNull.Value) { model.Tafsily_Code = Convert.ToInt32(myReader["Tafsily_Code"]); }
                // Convert.ToDecimal keeps money and decimal values exact. A float column would be
                // converted with float rounding.
                if (myReader["DocumentDtl_Price"] != DBNull.Value) { model.DocumentDtl_Price = Convert.ToDecimal(myReader["DocumentDtl_Price"]); }
                if (myReader["DocumentDtl_Number"] != DBNull.Value) { model.DocumentDtl_Number = Convert.ToSingle(myReader["DocumentDtl_Number"]); }
                // A bit column converts directly to true or false. A numeric column would map 0 to
                // false and any other value to true.
                if (myReader["DocumentDtl_Kind"] != DBNull.Value) { model.DocumentDtl_Kind = Convert.ToBoolean(myReader["DocumentDtl_Kind"]); }
                // Of the four list methods, only this one reads the charge place reference and
                // name. The others leave both null.
                if (myReader["DocumentDtl_ChargePlace_Ref"] != DBNull.Value) { model.DocumentDtl_ChargePlace_Ref = Convert.ToInt64(myReader["DocumentDtl_ChargePlace_Ref"]); }
                // Convert.ToString copies the text unchanged. Descriptions come back null only
                // when the column is NULL.
                if (myReader["DocumentDtl_Des"] != DBNull.Value) { model.DocumentDtl_Des = Convert.ToString(myReader["DocumentDtl_Des"]); }
                if (myReader["ChargePlace_Name"] != DBNull.Value) { model.ChargePlace_Name = Convert.ToString(myReader["ChargePlace_Name"]); }
                if (myReader["Coding_DesColl"] != DBNull.Value) { model.Coding_DesColl = Convert.ToString(myReader["Coding_DesColl"]); }
                if (myReader["Coding_DesMoin"] != DBNull.Value) { model.Coding_DesMoin = Convert.ToString(myReader["Coding_DesMoin"]); }
                if (myReader["Coding_DesJoz1"] != DBNull.Value) { model.Coding_DesJoz1 = Convert.ToString(myReader["Coding_DesJoz1"]); }
                if (myReader["Coding_DesJoz2"] != DBNull.Value) { model.Coding_DesJoz2 = Convert.ToString(myReader["Coding_DesJoz2"]); }
                if (myReader["Coding_DesJoz3"] != DBNull.Value) { model.Coding_DesJoz3 = Convert.ToString(myReader["Coding_DesJoz3"]); }
                if (myReader["Coding_DesJoz4"] != DBNull.Value) { model.Coding_DesJoz4 = Convert.ToString(myReader["Coding_DesJoz4"]); }
                if (myReader["Tafsily_Des"] != DBNull.Value) { model.Tafsily_Des = Convert.ToString(myReader["Tafsily_Des"]); }
                // Rows are appended in read order, so the list keeps whatever order the procedure
                // returned.
                result.Add(model);
            }
            // Closing the reader before the connection lets the connection finish the result
            // stream cleanly.
            myReader.Close();
            myConnection.Close();
            return result;
        }
        /// <summary>
        /// Runs the same procedure with the same parameters as SelectAllAccountingBook, but returns
        /// a DataTable filled by SqlDataAdapter instead of mapped objects. The table takes its
        /// columns and types from the result set. It therefore holds every column the procedure
        /// returns, including ones the list method ignores, and NULLs stay DBNull.Value rather than
        /// becoming property defaults. The caller must read columns by the names the procedure
        /// uses.
        /// </summary>
        public static DataTable SelectAllAccountingBookDT(int PageNo, int RowCount, long Document_Year_Ref, long? Document_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Class_ClassType_Ref = null, long? Class_Course_Ref = null, long? Course_CourseGroup_Ref = null, long? DocumentDtl_Class_Ref = null, string DocumentDtl_ChargePlace_Ref = null, int? Document_NumberFrom = null, int? Document_NumberTo = null, DateTime? Document_DateFrom = null, DateTime? Document_DateTo = null, long? Coding_CollFrom = null, long? Coding_CollTo = null, long? Coding_MoinFrom = null, long? Coding_MoinTo = null, long? Coding_Joz1From = null, long? Coding_Joz1To = null, long? Coding_Joz2From = null, long? Coding_Joz2To = null, long? Coding_Joz3From = null, long? Coding_Joz3To = null, long? Coding_Joz4From = null, long? Coding_Joz4To = null, bool Document_Begin = false, bool Document_Finish = false, bool Sum_Coding = false)
        {
            // The table is named after the procedure, which makes the source visible when the
            // table is bound or serialized.
            DataTable result = new DataTable("SelectAllAccountingBook");
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllAccountingBook", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            if (Document_Branch_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref); }
            if (Class_Department_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref); }
            if (Class_Term_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref); }
            if (Class_ClassType_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref); }
            if (Class_Course_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref); }
            if (Course_CourseGroup_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref); }
            if (DocumentDtl_Class_Ref.HasValue) { myCommand.Parameters.AddWithValue("@DocumentDtl_Class_Ref", DocumentDtl_Class_Ref); }
            if (DocumentDtl_ChargePlace_Ref != null) { myCommand.Parameters.AddWithValue("@DocumentDtl_ChargePlace_Ref", DocumentDtl_ChargePlace_Ref); }
            if (Document_NumberFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_NumberFrom", Document_NumberFrom); }
            if (Document_NumberTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_NumberTo", Document_NumberTo); }
            if (Document_DateFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom); }
            if (Document_DateTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateTo", Document_DateTo); }
            if (Coding_CollFrom.HasValue) { myCommand.Parameters.AddWithValue("@Coding_CollFrom", Coding_CollFrom); }
            if (Coding_CollTo.HasValue) { myCommand.Parameters.AddWithValue("@Coding_CollTo", Coding_CollTo); }
            if (Coding_MoinFrom.HasValue) { myCommand.Parameters.AddWithValue("@Coding_MoinFrom", Coding_MoinFrom); }
            if (Coding_MoinTo.HasValue) { myCommand.Parameters.AddWithValue("@Coding_MoinTo", Coding_MoinTo); }
            if (Coding_Joz1From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz1From", Coding_Joz1From); }
            if (Coding_Joz1To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz1To", Coding_Joz1To); }
            if (Coding_Joz2From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz2From", Coding_Joz2From); }
            if (Coding_Joz2To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz2To", Coding_Joz2To); }
            if (Coding_Joz3From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz3From", Coding_Joz3From); }
            if (Coding_Joz3To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz3To", Coding_Joz3To); }
            if (Coding_Joz4From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz4From", Coding_Joz4From); }
            if (Coding_Joz4To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz4To", Coding_Joz4To); }
            myCommand.Parameters.AddWithValue("@Document_Begin", Document_Begin);
            myCommand.Parameters.AddWithValue("@Document_Finish", Document_Finish);
            myCommand.Parameters.AddWithValue("@Sum_Coding", Sum_Coding);
            // Paging parameters are sent exactly as in the list method, so both variants return
            // the same page.
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);
            // The adapter wraps myCommand as its SelectCommand and reuses the parameters already
            // added to it.
            SqlDataAdapter myAdp = new SqlDataAdapter(myCommand);

            // Fill leaves an already open connection open, so the explicit Close below releases
            // it. If the connection were closed, Fill would open and close it on its own.
            myConnection.Open();
            // Fill loads the first result set into this table and returns a row count, which is
            // not used here.
            myAdp.Fill(result);
            // The connection is closed after Fill, and the table remains usable because its rows
            // are held in memory.
            myConnection.Close();
            return result;
        }
        /// <summary>
        /// Counts the rows of the remain report through SelectAllAccountingRemainCount. It takes
        /// the same filters as the book count, except that Remain_Status, a byte defaulting to 0,
        /// replaces Sum_Coding. Remain_Status is always sent, so the procedure receives 0 when the
        /// caller does not pass it. What each status value selects is decided in the procedure. The
        /// result is the first column of the first row, or 0 when no row is returned.
        /// </summary>
        public static int SelectAllAccountingRemainCount(long Document_Year_Ref, long? Document_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Class_ClassType_Ref = null, long? Class_Course_Ref = null, long? Course_CourseGroup_Ref = null, long? DocumentDtl_Class_Ref = null, string DocumentDtl_ChargePlace_Ref = null, int? Document_NumberFrom = null, int? Document_NumberTo = null, DateTime? Document_DateFrom = null, DateTime? Document_DateTo = null, long? Coding_CollFrom = null, long? Coding_CollTo = null, long? Coding_MoinFrom = null, long? Coding_MoinTo = null, long? Coding_Joz1From = null, long? Coding_Joz1To = null, long? Coding_Joz2From = null, long? Coding_Joz2To = null, long? Coding_Joz3From = null, long? Coding_Joz3To = null, long? Coding_Joz4From = null, long? Coding_Joz4To = null, bool Document_Begin = false, bool Document_Finish = false, byte Remain_Status = 0)
        {
            // Stays 0 if the procedure returns no row.
            int result = 0;
            // Each count opens its own connection, separate from the one used for the page query
            // it accompanies.
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllAccountingRemainCount", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // The year is the only filter that is always sent, as in the book methods.
            myCommand.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            if (Document_Branch_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref); }
            if (Class_Department_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref); }
            if (Class_Term_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref); }
            if (Class_ClassType_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref); }
            if (Class_Course_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref); }
            if (Course_CourseGroup_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref); }
            if (DocumentDtl_Class_Ref.HasValue) { myCommand.Parameters.AddWithValue("@DocumentDtl_Class_Ref", DocumentDtl_Class_Ref); }
            // The charge place is sent as text, matching how the remain list sends it.
            if (DocumentDtl_ChargePlace_Ref != null) { myCommand.Parameters.AddWithValue("@DocumentDtl_ChargePlace_Ref", DocumentDtl_ChargePlace_Ref); }
            if (Document_NumberFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_NumberFrom", Document_NumberFrom); }
            if (Document_NumberTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_NumberTo", Document_NumberTo); }
            if (Document_DateFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom); }
            if (Document_DateTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateTo", Document_DateTo); }
            if (Coding_CollFrom.HasValue) { myCommand.Parameters.AddWithValue("@Coding_CollFrom", Coding_CollFrom); }
            if (Coding_CollTo.HasValue) { myCommand.Parameters.AddWithValue("@Coding_CollTo", Coding_CollTo); }
            if (Coding_MoinFrom.HasValue) { myCommand.Parameters.AddWithValue("@Coding_MoinFrom", Coding_MoinFrom); }
            if (Coding_MoinTo.HasValue) { myCommand.Parameters.AddWithValue("@Coding_MoinTo", Coding_MoinTo); }
            if (Coding_Joz1From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz1From", Coding_Joz1From); }
            if (Coding_Joz1To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz1To", Coding_Joz1To); }
            if (Coding_Joz2From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz2From", Coding_Joz2From); }
            if (Coding_Joz2To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz2To", Coding_Joz2To); }
            if (Coding_Joz3From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz3From", Coding_Joz3From); }
            if (Coding_Joz3To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz3To", Coding_Joz3To); }
            if (Coding_Joz4From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz4From", Coding_Joz4From); }
            if (Coding_Joz4To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz4To", Coding_Joz4To); }
            // As in the book methods, the two document flags are always sent.
            myCommand.Parameters.AddWithValue("@Document_Begin", Document_Begin);
            myCommand.Parameters.AddWithValue("@Document_Finish", Document_Finish);
            // A byte is sent as tinyint, so the status is limited to 0 through 255.
            myCommand.Parameters.AddWithValue("@Remain_Status", Remain_Status);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // Only the first row is read, and any extra rows are ignored.
            if (myReader.Read())
            {
                // Column 0 must fit in an int, or Convert.ToInt32 throws OverflowException.
                result = Convert.ToInt32(myReader[0]);
            }
            myReader.Close();
            myConnection.Close();
            return result;
        }
        /// <summary>
        /// Pages the remain report through SelectAllAccountingRemain, with the same filters as its
        /// count plus PageNo and RowCount. Each row maps only the six coding code and description
        /// pairs, the tafsily code and description, and DocumentDtl_Price. Document number, dates,
        /// type, kind, detail description and charge place therefore stay at their defaults in
        /// every returned object. The list is empty when the page has no rows.
        /// </summary>
        public static List<AccountingReport> SelectAllAccountingRemain(int PageNo, int RowCount, long Document_Year_Ref, long? Document_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Class_ClassType_Ref = null, long? Class_Course_Ref = null, long? Course_CourseGroup_Ref = null, long? DocumentDtl_Class_Ref = null, string DocumentDtl_ChargePlace_Ref = null, int? Document_NumberFrom = null, int? Document_NumberTo = null, DateTime? Document_DateFrom = null, DateTime? Document_DateTo = null, long? Coding_CollFrom = null, long? Coding_CollTo = null, long? Coding_MoinFrom = null, long? Coding_MoinTo = null, long? Coding_Joz1From = null, long? Coding_Joz1To = null, long? Coding_Joz2From = null, long? Coding_Joz2To = null, long? Coding_Joz3From = null, long? Coding_Joz3To = null, long? Coding_Joz4From = null, long? Coding_Joz4To = null, bool Document_Begin = false, bool Document_Finish = false, byte Remain_Status = 0)
        {
            // Returned empty, not null, when nothing comes back.
            List<AccountingReport> result = new List<AccountingReport>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // The same procedure as SelectAllAccountingRemainDT, so both give the same page of
            // rows.
            SqlCommand myCommand = new SqlCommand("SelectAllAccountingRemain", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // This filter block has to stay in step with SelectAllAccountingRemainCount so that
            // the count and the pages agree.
            myCommand.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            if (Document_Branch_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref); }
            if (Class_Department_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref); }
            if (Class_Term_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref); }
            if (Class_ClassType_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref); }
            if (Class_Course_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref); }
            if (Course_CourseGroup_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref); }
            if (DocumentDtl_Class_Ref.HasValue) { myCommand.Parameters.AddWithValue("@DocumentDtl_Class_Ref", DocumentDtl_Class_Ref); }
            if (DocumentDtl_ChargePlace_Ref != null) { myCommand.Parameters.AddWithValue("@DocumentDtl_ChargePlace_Ref", DocumentDtl_ChargePlace_Ref); }
            if (Document_NumberFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_NumberFrom", Document_NumberFrom); }
            if (Document_NumberTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_NumberTo", Document_NumberTo); }
            if (Document_DateFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom); }
            if (Document_DateTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateTo", Document_DateTo); }
            if (Coding_CollFrom.HasValue) { myCommand.Parameters.AddWithValue("@Coding_CollFrom", Coding_CollFrom); }
            if (Coding_CollTo.HasValue) { myCommand.Parameters.AddWithValue("@Coding_CollTo", Coding_CollTo); }
            if (Coding_MoinFrom.HasValue) { myCommand.Parameters.AddWithValue("@Coding_MoinFrom", Coding_MoinFrom); }
            if (Coding_MoinTo.HasValue) { myCommand.Parameters.AddWithValue("@Coding_MoinTo", Coding_MoinTo); }
            if (Coding_Joz1From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz1From", Coding_Joz1From); }
            if (Coding_Joz1To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz1To", Coding_Joz1To); }
            if (Coding_Joz2From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz2From", Coding_Joz2From); }
            if (Coding_Joz2To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz2To", Coding_Joz2To); }
            if (Coding_Joz3From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz3From", Coding_Joz3From); }
            if (Coding_Joz3To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz3To", Coding_Joz3To); }
            if (Coding_Joz4From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz4From", Coding_Joz4From); }
            if (Coding_Joz4To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz4To", Coding_Joz4To); }
            myCommand.Parameters.AddWithValue("@Document_Begin", Document_Begin);
            myCommand.Parameters.AddWithValue("@Document_Finish", Document_Finish);
            // Remain_Status is sent along with the paging values, so each status value is paged on
            // its own.
            myCommand.Parameters.AddWithValue("@Remain_Status", Remain_Status);
            // Passed through unchanged. Their meaning and range are handled in the procedure.
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);

            // Opened only after all parameters are in place.
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // Builds one new object per row, without buffering the result set.
            while (myReader.Read())
            {
                var model = new AccountingReport();
                // This loop reads no document or detail columns, so the result set must contain at
                // least these fifteen columns, each looked up by name.
                if (myReader["Coding_CodeColl"] != DBNull.Value) { model.Coding_CodeColl = Convert.ToInt64(myReader["Coding_CodeColl"]); }
                if (myReader["Coding_CodeMoin"] != DBNull.Value) { model.Coding_CodeMoin = Convert.ToInt64(myReader["Coding_CodeMoin"]); }
                if (myReader["Coding_CodeJoz1"] != DBNull.Value) { model.Coding_CodeJoz1 = Convert.ToInt64(myReader["Coding_CodeJoz1"]); }
                if (myReader["Coding_CodeJoz2"] != DBNull.Value) { model.Coding_CodeJoz2 = Convert.ToInt64(myReader["Coding_CodeJoz2"]); }
                if (myReader["Coding_CodeJoz3"] != DBNull.Value) { model.Coding_CodeJoz3 = Convert.ToInt64(myReader["Coding_CodeJoz3"]); }
                if (myReader["Coding_CodeJoz4"] != DBNull.Value) { model.Coding_CodeJoz4 = Convert.ToInt64(myReader["Coding_CodeJoz4"]); }
                // Converted with Convert.ToInt64, so int and bigint columns both fit the long
                // property.
                if (myReader["Tafsily_Code"] != DBNull.Value) { model.Tafsily_Code = Convert.ToInt64(myReader["Tafsily_Code"]); }
                // Price is the only amount this report maps. A NULL leaves it at 0.
                if (myReader["DocumentDtl_Price"] != DBNull.Value) { model.DocumentDtl_Price = Convert.ToDecimal(myReader["DocumentDtl_Price"]); }
                // The description for each coding level is read separately from its code, so a
                // NULL description still leaves the code set.
                if (myReader["Coding_DesColl"] != DBNull.Value) { model.Coding_DesColl = Convert.ToString(myReader["Coding_DesColl"]); }
                if (myReader["Coding_DesMoin"] != DBNull.Value) { model.Coding_DesMoin = Convert.ToString(myReader["Coding_DesMoin"]); }
                if (myReader["Coding_DesJoz1"] != DBNull.Value) { model.Coding_DesJoz1 = Convert.ToString(myReader["Coding_DesJoz1"]); }
                if (myReader["Coding_DesJoz2"] != DBNull.Value) { model.Coding_DesJoz2 = Convert.ToString(myReader["Coding_DesJoz2"]); }
                if (myReader["Coding_DesJoz3"] != DBNull.Value) { model.Coding_DesJoz3 = Convert.ToString(myReader["Coding_DesJoz3"]); }
                if (myReader["Coding_DesJoz4"] != DBNull.Value) { model.Coding_DesJoz4 = Convert.ToString(myReader["Coding_DesJoz4"]); }
                if (myReader["Tafsily_Des"] != DBNull.Value) { model.Tafsily_Des = Convert.ToString(myReader["Tafsily_Des"]); }
                // Appended in read order, which keeps the procedure's ordering.
                result.Add(model);
            }
            // The reader is closed before its connection.
            myReader.Close();
            myConnection.Close();
            return result;
        }
        /// <summary>
        /// Runs SelectAllAccountingRemain with the same parameters as the remain list, but returns
        /// a DataTable named after the procedure. It holds every column the procedure returns with
        /// DBNull.Value for NULLs, including any columns the list method does not map.
        /// </summary>
        public static DataTable SelectAllAccountingRemainDT(int PageNo, int RowCount, long Document_Year_Ref, long? Document_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Class_ClassType_Ref = null, long? Class_Course_Ref = null, long? Course_CourseGroup_Ref = null, long? DocumentDtl_Class_Ref = null, string DocumentDtl_ChargePlace_Ref = null, int? Document_NumberFrom = null, int? Document_NumberTo = null, DateTime? Document_DateFrom = null, DateTime? Document_DateTo = null, long? Coding_CollFrom = null, long? Coding_CollTo = null, long? Coding_MoinFrom = null, long? Coding_MoinTo = null, long? Coding_Joz1From = null, long? Coding_Joz1To = null, long? Coding_Joz2From = null, long? Coding_Joz2To = null, long? Coding_Joz3From = null, long? Coding_Joz3To = null, long? Coding_Joz4From = null, long? Coding_Joz4To = null, bool Document_Begin = false, bool Document_Finish = false, byte Remain_Status = 0)
        {
            // The table name matches the procedure this method calls.
            DataTable result = new DataTable("SelectAllAccountingRemain");
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllAccountingRemain", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            if (Document_Branch_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref); }
            if (Class_Department_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref); }
            if (Class_Term_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref); }
            if (Class_ClassType_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref); }
            if (Class_Course_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref); }
            if (Course_CourseGroup_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref); }
            if (DocumentDtl_Class_Ref.HasValue) { myCommand.Parameters.AddWithValue("@DocumentDtl_Class_Ref", DocumentDtl_Class_Ref); }
            if (DocumentDtl_ChargePlace_Ref != null) { myCommand.Parameters.AddWithValue("@DocumentDtl_ChargePlace_Ref", DocumentDtl_ChargePlace_Ref); }
            if (Document_NumberFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_NumberFrom", Document_NumberFrom); }
            if (Document_NumberTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_NumberTo", Document_NumberTo); }
            if (Document_DateFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom); }
            if (Document_DateTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateTo", Document_DateTo); }
            if (Coding_CollFrom.HasValue) { myCommand.Parameters.AddWithValue("@Coding_CollFrom", Coding_CollFrom); }
            if (Coding_CollTo.HasValue) { myCommand.Parameters.AddWithValue("@Coding_CollTo", Coding_CollTo); }
            if (Coding_MoinFrom.HasValue) { myCommand.Parameters.AddWithValue("@Coding_MoinFrom", Coding_MoinFrom); }
            if (Coding_MoinTo.HasValue) { myCommand.Parameters.AddWithValue("@Coding_MoinTo", Coding_MoinTo); }
            if (Coding_Joz1From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz1From", Coding_Joz1From); }
            if (Coding_Joz1To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz1To", Coding_Joz1To); }
            if (Coding_Joz2From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz2From", Coding_Joz2From); }
            if (Coding_Joz2To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz2To", Coding_Joz2To); }
            if (Coding_Joz3From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz3From", Coding_Joz3From); }
            if (Coding_Joz3To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz3To", Coding_Joz3To); }
            if (Coding_Joz4From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz4From", Coding_Joz4From); }
            if (Coding_Joz4To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz4To", Coding_Joz4To); }
            myCommand.Parameters.AddWithValue("@Document_Begin", Document_Begin);
            myCommand.Parameters.AddWithValue("@Document_Finish", Document_Finish);
            // The status, page number and page size are all sent, as in the list variant.
            myCommand.Parameters.AddWithValue("@Remain_Status", Remain_Status);
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);
            // The adapter runs myCommand with every parameter already attached.
            SqlDataAdapter myAdp = new SqlDataAdapter(myCommand);

            // The explicit Open means Fill leaves the connection open, so the Close after it is
            // what releases the connection.
            myConnection.Open();
            // Only the first result set is loaded, and the returned row count is ignored.
            myAdp.Fill(result);
            myConnection.Close();
            return result;
        }
        /// <summary>
        /// Counts the rows of the balance report through SelectAllAccountingBalanceCount. It takes
        /// the same year, reference, number, date and coding-range filters as the book and remain
        /// counts, with neither Sum_Coding nor Remain_Status, so only the two document flags are
        /// always sent besides the year. It returns 0 when the procedure yields no row.
        /// </summary>
        public static int SelectAllAccountingBalanceCount(long Document_Year_Ref, long? Document_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Class_ClassType_Ref = null, long? Class_Course_Ref = null, long? Course_CourseGroup_Ref = null, long? DocumentDtl_Class_Ref = null, string DocumentDtl_ChargePlace_Ref = null, int? Document_NumberFrom = null, int? Document_NumberTo = null, DateTime? Document_DateFrom = null, DateTime? Document_DateTo = null, long? Coding_CollFrom = null, long? Coding_CollTo = null, long? Coding_MoinFrom = null, long? Coding_MoinTo = null, long? Coding_Joz1From = null, long? Coding_Joz1To = null, long? Coding_Joz2From = null, long? Coding_Joz2To = null, long? Coding_Joz3From = null, long? Coding_Joz3To = null, long? Coding_Joz4From = null, long? Coding_Joz4To = null, bool Document_Begin = false, bool Document_Finish = false)
        {
            // Stays 0 if no row is read.
            int result = 0;
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // The command text is the procedure name, and the parameter names below must match it.
            SqlCommand myCommand = new SqlCommand("SelectAllAccountingBalanceCount", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // The year is always sent, while every nullable filter below is sent only when set.
            myCommand.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            if (Document_Branch_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref); }
            if (Class_Department_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref); }
            if (Class_Term_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref); }
            if (Class_ClassType_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref); }
            if (Class_Course_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref); }
            if (Course_CourseGroup_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref); }
            if (DocumentDtl_Class_Ref.HasValue) { myCommand.Parameters.AddWithValue("@DocumentDtl_Class_Ref", DocumentDtl_Class_Ref); }
            // The charge place is sent as text here as well.
            if (DocumentDtl_ChargePlace_Ref != null) { myCommand.Parameters.AddWithValue("@DocumentDtl_ChargePlace_Ref", DocumentDtl_ChargePlace_Ref); }
            if (Document_NumberFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_NumberFrom", Document_NumberFrom); }
            if (Document_NumberTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_NumberTo", Document_NumberTo); }
            if (Document_DateFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom); }
            if (Document_DateTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateTo", Document_DateTo); }
            if (Coding_CollFrom.HasValue) { myCommand.Parameters.AddWithValue("@Coding_CollFrom", Coding_CollFrom); }
            if (Coding_CollTo.HasValue) { myCommand.Parameters.AddWithValue("@Coding_CollTo", Coding_CollTo); }
            if (Coding_MoinFrom.HasValue) { myCommand.Parameters.AddWithValue("@Coding_MoinFrom", Coding_MoinFrom); }
            if (Coding_MoinTo.HasValue) { myCommand.Parameters.AddWithValue("@Coding_MoinTo", Coding_MoinTo); }
            if (Coding_Joz1From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz1From", Coding_Joz1From); }
            if (Coding_Joz1To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz1To", Coding_Joz1To); }
            if (Coding_Joz2From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz2From", Coding_Joz2From); }
            if (Coding_Joz2To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz2To", Coding_Joz2To); }
            if (Coding_Joz3From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz3From", Coding_Joz3From); }
            if (Coding_Joz3To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz3To", Coding_Joz3To); }
            if (Coding_Joz4From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz4From", Coding_Joz4From); }
            if (Coding_Joz4To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz4To", Coding_Joz4To); }
            // The only boolean filters of the balance report, and they are always sent.
            myCommand.Parameters.AddWithValue("@Document_Begin", Document_Begin);
            myCommand.Parameters.AddWithValue("@Document_Finish", Document_Finish);

            // Opened only after all parameters are added.
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // Reads one row at most.
            if (myReader.Read())
            {
                // The first column is converted to an int and must fit in that range.
                result = Convert.ToInt32(myReader[0]);
            }
            myReader.Close();
            myConnection.Close();
            return result;
        }
        /// <summary>
        /// Pages the balance report through SelectAllAccountingBalance, with the balance count's
        /// filters plus PageNo and RowCount. It maps the same fifteen columns as the remain list:
        /// coding codes and descriptions, tafsily code and description, and DocumentDtl_Price. All
        /// other properties keep their defaults on every returned object.
        /// </summary>
        public static List<AccountingReport> SelectAllAccountingBalance(int PageNo, int RowCount, long Document_Year_Ref, long? Document_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Class_ClassType_Ref = null, long? Class_Course_Ref = null, long? Course_CourseGroup_Ref = null, long? DocumentDtl_Class_Ref = null, string DocumentDtl_ChargePlace_Ref = null, int? Document_NumberFrom = null, int? Document_NumberTo = null, DateTime? Document_DateFrom = null, DateTime? Document_DateTo = null, long? Coding_CollFrom = null, long? Coding_CollTo = null, long? Coding_MoinFrom = null, long? Coding_MoinTo = null, long? Coding_Joz1From = null, long? Coding_Joz1To = null, long? Coding_Joz2From = null, long? Coding_Joz2To = null, long? Coding_Joz3From = null, long? Coding_Joz3To = null, long? Coding_Joz4From = null, long? Coding_Joz4To = null, bool Document_Begin = false, bool Document_Finish = false)
        {
            // Empty rather than null when the page has no rows.
            List<AccountingReport> result = new List<AccountingReport>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // Shares its procedure with SelectAllAccountingBalanceDT.
            SqlCommand myCommand = new SqlCommand("SelectAllAccountingBalance", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // Must stay in step with the filter block of SelectAllAccountingBalanceCount.
            myCommand.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            if (Document_Branch_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref); }
            if (Class_Department_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref); }
            if (Class_Term_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref); }
            if (Class_ClassType_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref); }
            if (Class_Course_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref); }
            if (Course_CourseGroup_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref); }
            if (DocumentDtl_Class_Ref.HasValue) { myCommand.Parameters.AddWithValue("@DocumentDtl_Class_Ref", DocumentDtl_Class_Ref); }
            if (DocumentDtl_ChargePlace_Ref != null) { myCommand.Parameters.AddWithValue("@DocumentDtl_ChargePlace_Ref", DocumentDtl_ChargePlace_Ref); }
            if (Document_NumberFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_NumberFrom", Document_NumberFrom); }
            if (Document_NumberTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_NumberTo", Document_NumberTo); }
            if (Document_DateFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom); }
            if (Document_DateTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateTo", Document_DateTo); }
            if (Coding_CollFrom.HasValue) { myCommand.Parameters.AddWithValue("@Coding_CollFrom", Coding_CollFrom); }
            if (Coding_CollTo.HasValue) { myCommand.Parameters.AddWithValue("@Coding_CollTo", Coding_CollTo); }
            if (Coding_MoinFrom.HasValue) { myCommand.Parameters.AddWithValue("@Coding_MoinFrom", Coding_MoinFrom); }
            if (Coding_MoinTo.HasValue) { myCommand.Parameters.AddWithValue("@Coding_MoinTo", Coding_MoinTo); }
            if (Coding_Joz1From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz1From", Coding_Joz1From); }
            if (Coding_Joz1To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz1To", Coding_Joz1To); }
            if (Coding_Joz2From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz2From", Coding_Joz2From); }
            if (Coding_Joz2To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz2To", Coding_Joz2To); }
            if (Coding_Joz3From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz3From", Coding_Joz3From); }
            if (Coding_Joz3To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz3To", Coding_Joz3To); }
            if (Coding_Joz4From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz4From", Coding_Joz4From); }
            if (Coding_Joz4To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz4To", Coding_Joz4To); }
            myCommand.Parameters.AddWithValue("@Document_Begin", Document_Begin);
            myCommand.Parameters.AddWithValue("@Document_Finish", Document_Finish);
            // Paging values are the last parameters and are passed as given.
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);

            // Opened after the command is fully built.
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // One new model per row read.
            while (myReader.Read())
            {
                var model = new AccountingReport();
                // Every column named in this loop must exist in the result set, or the indexer
                // throws IndexOutOfRangeException. NULLs are skipped.
                if (myReader["Coding_CodeColl"] != DBNull.Value) { model.Coding_CodeColl = Convert.ToInt64(myReader["Coding_CodeColl"]); }
                if (myReader["Coding_CodeMoin"] != DBNull.Value) { model.Coding_CodeMoin = Convert.ToInt64(myReader["Coding_CodeMoin"]); }
                if (myReader["Coding_CodeJoz1"] != DBNull.Value) { model.Coding_CodeJoz1 = Convert.ToInt64(myReader["Coding_CodeJoz1"]); }
                if (myReader["Coding_CodeJoz2"] != DBNull.Value) { model.Coding_CodeJoz2 = Convert.ToInt64(myReader["Coding_CodeJoz2"]); }
                if (myReader["Coding_CodeJoz3"] != DBNull.Value) { model.Coding_CodeJoz3 = Convert.ToInt64(myReader["Coding_CodeJoz3"]); }
                if (myReader["Coding_CodeJoz4"] != DBNull.Value) { model.Coding_CodeJoz4 = Convert.ToInt64(myReader["Coding_CodeJoz4"]); }
                // Read with Convert.ToInt64 into the long property.
                if (myReader["Tafsily_Code"] != DBNull.Value) { model.Tafsily_Code = Convert.ToInt64(myReader["Tafsily_Code"]); }
                // The balance amount for the row, kept as an exact decimal.
                if (myReader["DocumentDtl_Price"] != DBNull.Value) { model.DocumentDtl_Price = Convert.ToDecimal(myReader["DocumentDtl_Price"]); }
                if (myReader["Coding_DesColl"] != DBNull.Value) { model.Coding_DesColl = Convert.ToString(myReader["Coding_DesColl"]); }
                if (myReader["Coding_DesMoin"] != DBNull.Value) { model.Coding_DesMoin = Convert.ToString(myReader["Coding_DesMoin"]); }
                if (myReader["Coding_DesJoz1"] != DBNull.Value) { model.Coding_DesJoz1 = Convert.ToString(myReader["Coding_DesJoz1"]); }
                if (myReader["Coding_DesJoz2"] != DBNull.Value) { model.Coding_DesJoz2 = Convert.ToString(myReader["Coding_DesJoz2"]); }
                if (myReader["Coding_DesJoz3"] != DBNull.Value) { model.Coding_DesJoz3 = Convert.ToString(myReader["Coding_DesJoz3"]); }
                if (myReader["Coding_DesJoz4"] != DBNull.Value) { model.Coding_DesJoz4 = Convert.ToString(myReader["Coding_DesJoz4"]); }
                if (myReader["Tafsily_Des"] != DBNull.Value) { model.Tafsily_Des = Convert.ToString(myReader["Tafsily_Des"]); }
                // Appended in the order the procedure returned the rows.
                result.Add(model);
            }
            // The reader is closed before the connection.
            myReader.Close();
            myConnection.Close();
            return result;
        }
        /// <summary>
        /// Runs SelectAllAccountingBalance with the same parameters as the balance list, but
        /// returns a DataTable named after the procedure. Every returned column appears with its
        /// database type, and NULLs remain DBNull.Value.
        /// </summary>
        public static DataTable SelectAllAccountingBalanceDT(int PageNo, int RowCount, long Document_Year_Ref, long? Document_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Class_ClassType_Ref = null, long? Class_Course_Ref = null, long? Course_CourseGroup_Ref = null, long? DocumentDtl_Class_Ref = null, string DocumentDtl_ChargePlace_Ref = null, int? Document_NumberFrom = null, int? Document_NumberTo = null, DateTime? Document_DateFrom = null, DateTime? Document_DateTo = null, long? Coding_CollFrom = null, long? Coding_CollTo = null, long? Coding_MoinFrom = null, long? Coding_MoinTo = null, long? Coding_Joz1From = null, long? Coding_Joz1To = null, long? Coding_Joz2From = null, long? Coding_Joz2To = null, long? Coding_Joz3From = null, long? Coding_Joz3To = null, long? Coding_Joz4From = null, long? Coding_Joz4To = null, bool Document_Begin = false, bool Document_Finish = false)
        {
            // The table is named for the procedure it was filled from.
            DataTable result = new DataTable("SelectAllAccountingBalance");
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllAccountingBalance", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            if (Document_Branch_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref); }
            if (Class_Department_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref); }
            if (Class_Term_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref); }
            if (Class_ClassType_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref); }
            if (Class_Course_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref); }
            if (Course_CourseGroup_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref); }
            if (DocumentDtl_Class_Ref.HasValue) { myCommand.Parameters.AddWithValue("@DocumentDtl_Class_Ref", DocumentDtl_Class_Ref); }
            if (DocumentDtl_ChargePlace_Ref != null) { myCommand.Parameters.AddWithValue("@DocumentDtl_ChargePlace_Ref", DocumentDtl_ChargePlace_Ref); }
            if (Document_NumberFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_NumberFrom", Document_NumberFrom); }
            if (Document_NumberTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_NumberTo", Document_NumberTo); }
            if (Document_DateFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom); }
            if (Document_DateTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateTo", Document_DateTo); }
            if (Coding_CollFrom.HasValue) { myCommand.Parameters.AddWithValue("@Coding_CollFrom", Coding_CollFrom); }
            if (Coding_CollTo.HasValue) { myCommand.Parameters.AddWithValue("@Coding_CollTo", Coding_CollTo); }
            if (Coding_MoinFrom.HasValue) { myCommand.Parameters.AddWithValue("@Coding_MoinFrom", Coding_MoinFrom); }
            if (Coding_MoinTo.HasValue) { myCommand.Parameters.AddWithValue("@Coding_MoinTo", Coding_MoinTo); }
            if (Coding_Joz1From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz1From", Coding_Joz1From); }
            if (Coding_Joz1To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz1To", Coding_Joz1To); }
            if (Coding_Joz2From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz2From", Coding_Joz2From); }
            if (Coding_Joz2To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz2To", Coding_Joz2To); }
            if (Coding_Joz3From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz3From", Coding_Joz3From); }
            if (Coding_Joz3To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz3To", Coding_Joz3To); }
            if (Coding_Joz4From.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz4From", Coding_Joz4From); }
            if (Coding_Joz4To.HasValue) { myCommand.Parameters.AddWithValue("@Coding_Joz4To", Coding_Joz4To); }
            myCommand.Parameters.AddWithValue("@Document_Begin", Document_Begin);
            myCommand.Parameters.AddWithValue("@Document_Finish", Document_Finish);
            // Paging is sent as in SelectAllAccountingBalance, so both variants return the same
            // page.
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);
            // The adapter runs the prepared command as its select command.
            SqlDataAdapter myAdp = new SqlDataAdapter(myCommand);

            // Because the connection is opened here, Fill leaves it open and the Close that
            // follows releases it.
            myConnection.Open();
            // Fill loads the first result set and discards the row count it returns.
            myAdp.Fill(result);
            myConnection.Close();
            return result;
        }
        /// <summary>
        /// Counts the rows of the floating report through SelectAllAccountingFloatingCount. It uses
        /// a much smaller filter set than the other reports: the year, an optional branch, an
        /// optional Tafsily_Code and a date range, plus Document_Begin, Document_Finish and
        /// Document_ProfitLoss, which are always sent. This report has no class, course, charge
        /// place, document number or coding-range filters. It returns 0 when no row comes back.
        /// </summary>
        public static int SelectAllAccountingFloatingCount(long Document_Year_Ref, long? Document_Branch_Ref = null, long? Tafsily_Code = null, DateTime? Document_DateFrom = null, DateTime? Document_DateTo = null, bool Document_Begin = false, bool Document_Finish = false, bool Document_ProfitLoss = false)
        {
            // Stays 0 if the procedure returns no row.
            int result = 0;
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllAccountingFloatingCount", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // The year is always sent, as in every other report.
            myCommand.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            // The branch is the only reference filter this report shares with the others.
            if (Document_Branch_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref); }
            // Only this report uses the tafsily code as a filter. In the others it is only an
            // output column. It is sent as bigint when given.
            if (Tafsily_Code.HasValue) { myCommand.Parameters.AddWithValue("@Tafsily_Code", Tafsily_Code); }
            // The date bounds are independent, and each is sent only when set.
            if (Document_DateFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom); }
            if (Document_DateTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateTo", Document_DateTo); }
            myCommand.Parameters.AddWithValue("@Document_Begin", Document_Begin);
            myCommand.Parameters.AddWithValue("@Document_Finish", Document_Finish);
            // Document_ProfitLoss is unique to the floating methods and is always sent, defaulting
            // to false.
            myCommand.Parameters.AddWithValue("@Document_ProfitLoss", Document_ProfitLoss);

            // Opened only after the parameters are added.
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // Only the first row is read.
            if (myReader.Read())
            {
                // Column 0 must fit in an int, or Convert.ToInt32 throws.
                result = Convert.ToInt32(myReader[0]);
            }
            myReader.Close();
            myConnection.Close();
            return result;
        }
        /// <summary>
        /// Pages the floating report through SelectAllAccountingFloating, with the floating count's
        /// filters plus PageNo and RowCount. Each row maps the book report's document, detail,
        /// coding and tafsily fields, but not the charge place reference or name. Those two
        /// properties stay null even if the procedure returns those columns. The list is empty when
        /// the page has no rows.
        /// </summary>
        public static List<AccountingReport> SelectAllAccountingFloating(int PageNo, int RowCount, long Document_Year_Ref, long? Document_Branch_Ref = null, long? Tafsily_Code = null, DateTime? Document_DateFrom = null, DateTime? Document_DateTo = null, bool Document_Begin = false, bool Document_Finish = false, bool Document_ProfitLoss = false)
        {
            // Returned empty, not null, when nothing is read.
            List<AccountingReport> result = new List<AccountingReport>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // Shares its procedure with SelectAllAccountingFloatingDT.
            SqlCommand myCommand = new SqlCommand("SelectAllAccountingFloating", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // The same filter set as SelectAllAccountingFloatingCount, which the two methods must
            // keep identical so the count and the pages agree.
            myCommand.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            if (Document_Branch_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref); }
            if (Tafsily_Code.HasValue) { myCommand.Parameters.AddWithValue("@Tafsily_Code", Tafsily_Code); }
            if (Document_DateFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom); }
            if (Document_DateTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateTo", Document_DateTo); }
            myCommand.Parameters.AddWithValue("@Document_Begin", Document_Begin);
            myCommand.Parameters.AddWithValue("@Document_Finish", Document_Finish);
            // Sent on every call, so the profit and loss flag applies to the page as well as to
            // the count.
            myCommand.Parameters.AddWithValue("@Document_ProfitLoss", Document_ProfitLoss);
            // Page number and size are passed as given, and the procedure applies them.
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);

            // Opened once all parameters are attached.
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // One new AccountingReport per row read.
            while (myReader.Read())
            {
                var model = new AccountingReport();
                // Each column below is looked up by name, so the result set must contain all of
                // them. NULLs leave the property at its default.
                if (myReader["Document_Date"] != DBNull.Value) { model.Document_Date = Convert.ToDateTime(myReader["Document_Date"]); }
                // Being nullable, the detail date stays null when the column is NULL.
                if (myReader["DocumentDtl_Date"] != DBNull.Value) { model.DocumentDtl_Date = Convert.ToDateTime(myReader["DocumentDtl_Date"]); }
                if (myReader["Document_Number"] != DBNull.Value) { model.Document_Number = Convert.ToInt32(myReader["Document_Number"]); }
                if (myReader["Document_Type"] != DBNull.Value) { model.Document_Type = Convert.ToInt32(myReader["Document_Type"]); }
                if (myReader["Coding_CodeColl"] != DBNull.Value) { model.Coding_CodeColl = Convert.ToInt64(myReader["Coding_CodeColl"]); }
                if (myReader["Coding_CodeMoin"] != DBNull.Value) { model.Coding_CodeMoin = Convert.ToInt64(myReader["Coding_CodeMoin"]); }
                if (myReader["Coding_CodeJoz1"] != DBNull.Value) { model.Coding_CodeJoz1 = Convert.ToInt64(myReader["Coding_CodeJoz1"]); }
                if (myReader["Coding_CodeJoz2"] != DBNull.Value) { model.Coding_CodeJoz2 = Convert.ToInt64(myReader["Coding_CodeJoz2"]); }
                if (myReader["Coding_CodeJoz3"] != DBNull.Value) { model.Coding_CodeJoz3 = Convert.ToInt64(myReader["Coding_CodeJoz3"]); }
                if (myReader["Coding_CodeJoz4"] != DBNull.Value) { model.Coding_CodeJoz4 = Convert.ToInt64(myReader["Coding_CodeJoz4"]); }
                // The tafsily code the caller may filter on is also read back here for each row.
                if (myReader["Tafsily_Code"] != DBNull.Value) { model.Tafsily_Code = Convert.ToInt64(myReader["Tafsily_Code"]); }
                // Converted with Convert.ToDecimal, so the amount stays exact.
                if (myReader["DocumentDtl_Price"] != DBNull.Value) { model.DocumentDtl_Price = Convert.ToDecimal(myReader["DocumentDtl_Price"]); }
                if (myReader["DocumentDtl_Number"] != DBNull.Value) { model.DocumentDtl_Number = Convert.ToSingle(myReader["DocumentDtl_Number"]); }
                // Converted from a bit or numeric column to true or false.
                if (myReader["DocumentDtl_Kind"] != DBNull.Value) { model.DocumentDtl_Kind = Convert.ToBoolean(myReader["DocumentDtl_Kind"]); }
                // No charge place columns are read after this point, unlike in
                // SelectAllAccountingBook.
                if (myReader["DocumentDtl_Des"] != DBNull.Value) { model.DocumentDtl_Des = Convert.ToString(myReader["DocumentDtl_Des"]); }
                if (myReader["Coding_DesColl"] != DBNull.Value) { model.Coding_DesColl = Convert.ToString(myReader["Coding_DesColl"]); }
                if (myReader["Coding_DesMoin"] != DBNull.Value) { model.Coding_DesMoin = Convert.ToString(myReader["Coding_DesMoin"]); }
                if (myReader["Coding_DesJoz1"] != DBNull.Value) { model.Coding_DesJoz1 = Convert.ToString(myReader["Coding_DesJoz1"]); }
                if (myReader["Coding_DesJoz2"] != DBNull.Value) { model.Coding_DesJoz2 = Convert.ToString(myReader["Coding_DesJoz2"]); }
                if (myReader["Coding_DesJoz3"] != DBNull.Value) { model.Coding_DesJoz3 = Convert.ToString(myReader["Coding_DesJoz3"]); }
                if (myReader["Coding_DesJoz4"] != DBNull.Value) { model.Coding_DesJoz4 = Convert.ToString(myReader["Coding_DesJoz4"]); }
                if (myReader["Tafsily_Des"] != DBNull.Value) { model.Tafsily_Des = Convert.ToString(myReader["Tafsily_Des"]); }
                // Appended in the procedure's row order.
                result.Add(model);
            }
            // The reader is closed before the connection.
            myReader.Close();
            myConnection.Close();
            return result;
        }
        /// <summary>
        /// Runs SelectAllAccountingFloating with the same parameters as the floating list, but
        /// returns a DataTable named after the procedure. It holds every returned column, including
        /// any charge place columns the list method skips, with NULLs left as DBNull.Value.
        /// </summary>
        public static DataTable SelectAllAccountingFloatingDT(int PageNo, int RowCount, long Document_Year_Ref, long? Document_Branch_Ref = null, long? Tafsily_Code = null, DateTime? Document_DateFrom = null, DateTime? Document_DateTo = null, bool Document_Begin = false, bool Document_Finish = false, bool Document_ProfitLoss = false)
        {
            // The table name matches the procedure called below.
            DataTable result = new DataTable("SelectAllAccountingFloating");
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllAccountingFloating", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            if (Document_Branch_Ref.HasValue) { myCommand.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref); }
            if (Tafsily_Code.HasValue) { myCommand.Parameters.AddWithValue("@Tafsily_Code", Tafsily_Code); }
            if (Document_DateFrom.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom); }
            if (Document_DateTo.HasValue) { myCommand.Parameters.AddWithValue("@Document_DateTo", Document_DateTo); }
            myCommand.Parameters.AddWithValue("@Document_Begin", Document_Begin);
            myCommand.Parameters.AddWithValue("@Document_Finish", Document_Finish);
            // Always sent, as in the list and count variants.
            myCommand.Parameters.AddWithValue("@Document_ProfitLoss", Document_ProfitLoss);
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            // The page size is the last parameter, sent unchanged.
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);
            // The adapter runs myCommand with all parameters already attached.
            SqlDataAdapter myAdp = new SqlDataAdapter(myCommand);

            // The explicit Open leaves the closing to this method, since Fill does not close a
            // connection it found open.
            myConnection.Open();
            // Loads the first result set into the table, and the returned row count is not used.
            myAdp.Fill(result);
            myConnection.Close();
            // The caller receives a table that no longer needs the connection, because its rows
            // are in memory.
            return result;
        }

    }
}
