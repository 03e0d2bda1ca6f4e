/*
 * Reads a filtered, paged report of honesty documents joined with their registration, class,
 * course, student, teacher, term and branch data from SQL Server through stored procedures. Each
 * report row becomes one HonestyReport, a flat holder whose property names match the result column
 * names, and the class keeps no state between calls. The three static readers each open their own
 * connection from the DefaultConnection connection string, send the same filter set, and close the
 * connection before returning. One returns a single count, one maps rows into HonestyReport
 * objects, and one hands back the raw rows in a DataTable. The two page readers call the same
 * procedure with PageNo and RowCount, while the count reader calls its own procedure without them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// One flat report row. Only SelectAllHonestyReport fills it, reading every property from the
    /// result column of the same name, so renaming a column in the procedure's output makes that
    /// read throw IndexOutOfRangeException rather than silently leave the property empty.
    /// </summary>
    public class HonestyReport
    {
        /// <summary>
        /// Nullable, so a DBNull column leaves it null instead of 0, and a caller can tell a row
        /// with no document ID from one that has an ID.
        /// </summary>
        public Nullable<long> HonestyDoc_ID { get; set; }

        /// <summary>
        /// Stays null when the column is DBNull. The HonestyDoc_ReturnDateFrom and
        /// HonestyDoc_ReturnDateTo filters act on this date.
        /// </summary>
        public Nullable<System.DateTime> HonestyDoc_ReturnDate { get; set; }

        /// <summary>
        /// Filled through Convert.ToByte, so a column value outside 0 to 255 throws
        /// OverflowException during the read instead of being truncated.
        /// </summary>
        public Nullable<byte> HonestyDoc_Type { get; set; }

        /// <summary>
        /// Stays null on DBNull. The HonestyDoc_PriceFrom and HonestyDoc_PriceTo filters act on
        /// this amount.
        /// </summary>
        public Nullable<decimal> HonestyDoc_Price { get; set; }

        public Nullable<System.DateTime> HonestyDoc_Date { get; set; }

        public Nullable<System.DateTime> HonestyDoc_ChequeDate { get; set; }

        /// <summary>
        /// Nullable, unlike Registration_ID below, so a DBNull here stays distinguishable from a
        /// real key.
        /// </summary>
        public Nullable<long> HonestyDoc_Registration_Ref { get; set; }

        public Nullable<long> Registration_ExamScore_Ref { get; set; }

        /// <summary>
        /// Not nullable, so a DBNull column leaves it at 0. The same holds for the other plain long
        /// keys in this class.
        /// </summary>
        public long Registration_ID { get; set; }

        public long Registration_Class_Ref { get; set; }

        public long Registration_Student_Ref { get; set; }

        public Nullable<long> Registration_User_Ref { get; set; }

        public Nullable<long> Registration_Exam_Ref { get; set; }

        /// <summary>
        /// Although declared double, the reader fills it with Convert.ToSingle, so the value
        /// carries only single precision before it is widened back to double.
        /// </summary>
        public double Registration_Score { get; set; }

        /// <summary>
        /// Filled the same way as Registration_Score, through a single-precision conversion.
        /// </summary>
        public double Registration_Unit { get; set; }

        public bool Registration_Canceled { get; set; }

        public bool Registration_Suspended { get; set; }

        public bool Registration_IsCompany { get; set; }

        public bool Registration_Ok { get; set; }

        public bool Registration_FromWeb { get; set; }

        /// <summary>
        /// Nullable bool, so DBNull, false and true are three distinct states. The same name is
        /// also one of the optional filters of the three readers.
        /// </summary>
        public Nullable<bool> Registration_HasHonestyDoc { get; set; }

        /// <summary>
        /// Plain decimal, so a DBNull column leaves it at 0 and a missing amount reads the same as
        /// a zero amount. This applies to all non-nullable decimal amounts here.
        /// </summary>
        public decimal Registration_FinalSalary { get; set; }

        public decimal Registration_Paid { get; set; }

        public decimal Registration_Remain { get; set; }

        /// <summary>
        /// Not nullable, so a DBNull column leaves it at DateTime.MinValue rather than null. Code
        /// that shows or compares dates must treat that value as absent.
        /// </summary>
        public System.DateTime Registration_RegDate { get; set; }

        /// <summary>
        /// Nullable, so it stays null when the column is DBNull.
        /// </summary>
        public Nullable<System.DateTime> Registration_CancelDate { get; set; }

        /// <summary>
        /// Filled through Convert.ToInt32, so a stored value beyond the int range throws
        /// OverflowException. The same holds for the other int properties.
        /// </summary>
        public int Registration_SessionCount { get; set; }

        public int Registration_Tax { get; set; }

        public int Registration_ForceTax { get; set; }

        public int Registration_PrintCount { get; set; }

        public decimal Registration_Salary { get; set; }

        public decimal Registration_SessionSalary { get; set; }

        public decimal Registration_CancelWage { get; set; }

        public decimal Registration_OrgSalary { get; set; }

        /// <summary>
        /// Strings stay null, not empty, when their column is DBNull, so callers must check for
        /// null before using them.
        /// </summary>
        public string Registration_CancelDesc { get; set; }

        public string Registration_Description { get; set; }

        public string HonestyDoc_Bank { get; set; }

        public string HonestyDoc_Branch { get; set; }

        public string HonestyDoc_DocNumber { get; set; }

        public string HonestyDoc_Description { get; set; }

        public int Class_Capacity { get; set; }

        public int Class_SessionCount { get; set; }

        public int Class_Duration { get; set; }

        public int Class_Sex { get; set; }

        public decimal Class_Salary { get; set; }

        public decimal Class_SessionSalary { get; set; }

        /// <summary>
        /// The four class dates are nullable and stay null on DBNull.
        /// </summary>
        public Nullable<System.DateTime> Class_BeginDate { get; set; }

        public Nullable<System.DateTime> Class_MidTermDate { get; set; }

        public Nullable<System.DateTime> Class_EndDate { get; set; }

        public Nullable<System.DateTime> Class_ExamDate { get; set; }

        /// <summary>
        /// The Class_*_Ref keys are also optional filters of the readers, except
        /// Class_ClassType_Ref, which is only returned.
        /// </summary>
        public long Class_Term_Ref { get; set; }

        public long Class_Branch_Ref { get; set; }

        public long Class_Department_Ref { get; set; }

        public long Class_Course_Ref { get; set; }

        public long Class_ClassType_Ref { get; set; }

        public string Class_Title { get; set; }

        public string Class_Property { get; set; }

        public string Class_Description { get; set; }

        /// <summary>
        /// Plain long, so it is 0 on DBNull. Teacher_ID just below is nullable and stays null
        /// instead.
        /// </summary>
        public long CourseGroup_ID { get; set; }

        public Nullable<long> Teacher_ID { get; set; }

        public string ClassType_Name { get; set; }

        public string CourseGroup_Name { get; set; }

        public string Course_Name { get; set; }

        public string Course_LName { get; set; }

        public string Student_NCode { get; set; }

        public string Student_Mobile { get; set; }

        public string Student_Phone { get; set; }

        public string Student_FName { get; set; }

        public string Student_LName { get; set; }

        public string Student_LFName { get; set; }

        public string Student_LLName { get; set; }

        public string Student_Picture { get; set; }

        public string Student_Code { get; set; }

        /// <summary>
        /// Filled by Guid.Parse on the column's string form, so it accepts both a uniqueidentifier
        /// column and text in GUID format. Any other text throws FormatException. On DBNull it
        /// stays Guid.Empty.
        /// </summary>
        public Guid Student_UserID { get; set; }

        public string Teacher_LLName { get; set; }

        public string Teacher_Code { get; set; }

        public string Teacher_NCode { get; set; }

        public string Teacher_Picture { get; set; }

        public string Teacher_FName { get; set; }

        public string Teacher_LName { get; set; }

        public string Teacher_LFName { get; set; }

        public string Term_Name { get; set; }

        public string Term_LName { get; set; }

        public string Branch_Name { get; set; }

        public string Branch_LName { get; set; }

        /// <summary>
        /// Counts report rows for the given filters. It sends the same filter parameters as the two
        /// page readers but no PageNo or RowCount, so its single value is not tied to one page. A
        /// caller can pair it with the page size to get a page count: 45 with RowCount 20 gives 3
        /// pages, the last holding 5 rows.
        /// </summary>
        public static int SelectAllHonestyReportCount(long Branch_Company_Ref, Nullable<long> Class_Branch_Ref = null, Nullable<long> Class_Department_Ref = null, Nullable<long> Class_Term_Ref = null, Nullable<long> Class_Course_Ref = null, Nullable<long> Course_CourseGroup_Ref = null, Nullable<long> Registration_Class_Ref = null, Nullable<long> Registration_Student_Ref = null, Nullable<DateTime> HonestyDoc_DateFrom = null, Nullable<DateTime> HonestyDoc_DateTo = null, Nullable<decimal> HonestyDoc_PriceFrom = null, Nullable<decimal> HonestyDoc_PriceTo = null, Nullable<DateTime> HonestyDoc_ReturnDateFrom = null, Nullable<DateTime> HonestyDoc_ReturnDateTo = null, Nullable<byte> HonestyDoc_Status = null, Nullable<bool> Registration_HasHonestyDoc = null)
        {
            // Starts at 0, so a result with no rows returns 0 rather than failing.
            int i = 0;
            // Each call gets its own connection. If the DefaultConnection entry is absent from
            // configuration, the indexer yields null and reading ConnectionString throws
            // NullReferenceException before any database work.
            SqlConnection _connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand _selectCommand = new SqlCommand("SelectAllHonestyReportCount", _connection);
            // With StoredProcedure, the command text is taken as a procedure name and the
            // parameters are bound by name, so the order of the Add calls below does not matter.
            _selectCommand.CommandType = CommandType.StoredProcedure;
            // The company scope is always sent, while every other filter is optional.
            _selectCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            // A null filter is left out of the call entirely, not sent as DBNull, so the procedure
            // sees the parameter as absent. A non-null value is boxed as its underlying type, and
            // AddWithValue infers BigInt from long, DateTime from DateTime, Decimal from decimal,
            // TinyInt from byte and Bit from bool.
            if (Class_Branch_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }
            if (Class_Department_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }
            if (Class_Term_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }
            if (Class_Course_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Course_CourseGroup_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }
            if (Registration_Class_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            }
            if (Registration_Student_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            }
            // The From and To bounds are added independently, so a caller can give only one side
            // of a date range, and likewise for price and return date.
            if (HonestyDoc_DateFrom != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_DateFrom", HonestyDoc_DateFrom);
            }
            if (HonestyDoc_DateTo != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_DateTo", HonestyDoc_DateTo);
            }
            if (HonestyDoc_PriceFrom != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_PriceFrom", HonestyDoc_PriceFrom);
            }
            if (HonestyDoc_PriceTo != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_PriceTo", HonestyDoc_PriceTo);
            }
            if (HonestyDoc_ReturnDateFrom != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_ReturnDateFrom", HonestyDoc_ReturnDateFrom);
            }
            if (HonestyDoc_ReturnDateTo != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_ReturnDateTo", HonestyDoc_ReturnDateTo);
            }
            // A filter only: no HonestyReport property carries a status, so the rows returned do
            // not show the value that was filtered on.
            if (HonestyDoc_Status != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_Status", HonestyDoc_Status);
            }
            if (Registration_HasHonestyDoc != null)
            {
                _selectCommand.Parameters.AddWithValue("@Registration_HasHonestyDoc", Registration_HasHonestyDoc);
            }

            // The connection is opened only after the command is fully built, and stays open just
            // for the single execute and read.
            _connection.Open();
            SqlDataReader _reader = _selectCommand.ExecuteReader();
            // Only the first row is looked at, and only its first column. Any further rows or
            // columns the procedure returns are ignored.
            if (_reader.Read())
            {
                // Convert.ToInt32 accepts the count whether the procedure returns it as int,
                // bigint or a numeric string. A value above int.MaxValue throws OverflowException.
                i = Convert.ToInt32(_reader[0]);
            }
            // The reader is closed before its connection, which is the order SqlClient needs to
            // release the connection cleanly.
            _reader.Close();
            _connection.Close();
            return i;
        }

        /// <summary>
        /// Returns one page of report rows as typed objects, building the same optional filter set
        /// as the count reader and adding the page arguments. Each row goes through a
        /// column-by-column DBNull check and conversion into a new HonestyReport.
        /// </summary>
        public static List<HonestyReport> SelectAllHonestyReport(int PageNo, int RowCount, long Branch_Company_Ref, Nullable<long> Class_Branch_Ref = null, Nullable<long> Class_Department_Ref = null, Nullable<long> Class_Term_Ref = null, Nullable<long> Class_Course_Ref = null, Nullable<long> Course_CourseGroup_Ref = null, Nullable<long> Registration_Class_Ref = null, Nullable<long> Registration_Student_Ref = null, Nullable<DateTime> HonestyDoc_DateFrom = null, Nullable<DateTime> HonestyDoc_DateTo = null, Nullable<decimal> HonestyDoc_PriceFrom = null, Nullable<decimal> HonestyDoc_PriceTo = null, Nullable<DateTime> HonestyDoc_ReturnDateFrom = null, Nullable<DateTime> HonestyDoc_ReturnDateTo = null, Nullable<byte> HonestyDoc_Status = null, Nullable<bool> Registration_HasHonestyDoc = null)
        {
            // Starts empty, so a page with no matching rows comes back as an empty list, never
            // null.
            List<HonestyReport> _honestyReportList = new List<HonestyReport>();
            SqlConnection _connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand _selectCommand = new SqlCommand("SelectAllHonestyReport", _connection);
            _selectCommand.CommandType = CommandType.StoredProcedure;
            _selectCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }
            if (Class_Department_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }
            if (Class_Term_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }
            if (Class_Course_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Course_CourseGroup_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }
            if (Registration_Class_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            }
            if (Registration_Student_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            }
            if (HonestyDoc_DateFrom != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_DateFrom", HonestyDoc_DateFrom);
            }
            if (HonestyDoc_DateTo != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_DateTo", HonestyDoc_DateTo);
            }
            if (HonestyDoc_PriceFrom != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_PriceFrom", HonestyDoc_PriceFrom);
            }
            if (HonestyDoc_PriceTo != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_PriceTo", HonestyDoc_PriceTo);
            }
            if (HonestyDoc_ReturnDateFrom != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_ReturnDateFrom", HonestyDoc_ReturnDateFrom);
            }
            if (HonestyDoc_ReturnDateTo != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_ReturnDateTo", HonestyDoc_ReturnDateTo);
            }
            if (HonestyDoc_Status != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_Status", HonestyDoc_Status);
            }
            if (Registration_HasHonestyDoc != null)
            {
                _selectCommand.Parameters.AddWithValue("@Registration_HasHonestyDoc", Registration_HasHonestyDoc);
            }
            // PageNo and RowCount are always sent and are passed through without checks here.
            // Whether pages start at 0 or 1, and what a zero or negative value does, is decided
            // inside the procedure.
            _selectCommand.Parameters.AddWithValue("@PageNo", PageNo);
            _selectCommand.Parameters.AddWithValue("@RowCount", RowCount);

            // Opened only after every parameter is in place. The reader below needs the connection
            // open for as long as rows are read.
            _connection.Open();
            SqlDataReader _reader = _selectCommand.ExecuteReader();
            // Each row read produces one new HonestyReport. A property whose column is DBNull
            // simply keeps its default.
            while (_reader.Read())
            {
                HonestyReport _honestyReport = new HonestyReport();
                // Every read follows this pattern: look the column up by name, skip it if DBNull,
                // otherwise convert it. The by-name indexer throws IndexOutOfRangeException when a
                // column is absent, so the procedure's result must carry every column named below,
                // even ones a caller never uses.
                if (_reader["Student_UserID"] != DBNull.Value)
                    _honestyReport.Student_UserID = Guid.Parse(_reader["Student_UserID"].ToString());
                if (_reader["Registration_RegDate"] != DBNull.Value)
                    _honestyReport.Registration_RegDate = Convert.ToDateTime(_reader["Registration_RegDate"]);
                if (_reader["Registration_CancelDate"] != DBNull.Value)
                    _honestyReport.Registration_CancelDate = Convert.ToDateTime(_reader["Registration_CancelDate"]);
                if (_reader["HonestyDoc_ReturnDate"] != DBNull.Value)
                    _honestyReport.HonestyDoc_ReturnDate = Convert.ToDateTime(_reader["HonestyDoc_ReturnDate"]);
                if (_reader["HonestyDoc_Type"] != DBNull.Value)
                    _honestyReport.HonestyDoc_Type = Convert.ToByte(_reader["HonestyDoc_Type"]);
                if (_reader["Registration_SessionCount"] != DBNull.Value)
                    _honestyReport.Registration_SessionCount = Convert.ToInt32(_reader["Registration_SessionCount"]);
                if (_reader["Registration_Tax"] != DBNull.Value)
                    _honestyReport.Registration_Tax = Convert.ToInt32(_reader["Registration_Tax"]);
                if (_reader["Registration_ForceTax"] != DBNull.Value)
                    _honestyReport.Registration_ForceTax = Convert.ToInt32(_reader["Registration_ForceTax"]);
                if (_reader["Registration_PrintCount"] != DBNull.Value)
                    _honestyReport.Registration_PrintCount = Convert.ToInt32(_reader["Registration_PrintCount"]);
                if (_reader["Class_Capacity"] != DBNull.Value)
                    _honestyReport.Class_Capacity = Convert.ToInt32(_reader["Class_Capacity"]);
                if (_reader["Class_SessionCount"] != DBNull.Value)
                    _honestyReport.Class_SessionCount = Convert.ToInt32(_reader["Class_SessionCount"]);
                if (_reader["Class_Duration"] != DBNull.Value)
                    _honestyReport.Class_Duration = Convert.ToInt32(_reader["Class_Duration"]);
                if (_reader["Class_Sex"] != DBNull.Value)
                    _honestyReport.Class_Sex = Convert.ToInt32(_reader["Class_Sex"]);
                if (_reader["Registration_Salary"] != DBNull.Value)
                    _honestyReport.Registration_Salary = Convert.ToDecimal(_reader["Registration_Salary"]);
                if (_reader["Registration_SessionSalary"] != DBNull.Value)
                    _honestyReport.Registration_SessionSalary = Convert.ToDecimal(_reader["Registration_SessionSalary"]);
                if (_reader["Registration_CancelWage"] != DBNull.Value)
                    _honestyReport.Registration_CancelWage = Convert.ToDecimal(_reader["Registration_CancelWage"]);
                if (_reader["Registration_OrgSalary"] != DBNull.Value)
                    _honestyReport.Registration_OrgSalary = Convert.ToDecimal(_reader["Registration_OrgSalary"]);
                if (_reader["Class_Salary"] != DBNull.Value)
                    _honestyReport.Class_Salary = Convert.ToDecimal(_reader["Class_Salary"]);
                if (_reader["Class_SessionSalary"] != DBNull.Value)
                    _honestyReport.Class_SessionSalary = Convert.ToDecimal(_reader["Class_SessionSalary"]);
                if (_reader["HonestyDoc_Price"] != DBNull.Value)
                    _honestyReport.HonestyDoc_Price = Convert.ToDecimal(_reader["HonestyDoc_Price"]);
                if (_reader["Registration_FinalSalary"] != DBNull.Value)
                    _honestyReport.Registration_FinalSalary = Convert.ToDecimal(_reader["Registration_FinalSalary"]);
                if (_reader["Registration_Paid"] != DBNull.Value)
                    _honestyReport.Registration_Paid = Convert.ToDecimal(_reader["Registration_Paid"]);
                if (_reader["Registration_Remain"] != DBNull.Value)
                    _honestyReport.Registration_Remain = Convert.ToDecimal(_reader["Registration_Remain"]);
                if (_reader["Class_BeginDate"] != DBNull.Value)
                    _honestyReport.Class_BeginDate = Convert.ToDateTime(_reader["Class_BeginDate"]);
                if (_reader["Class_MidTermDate"] != DBNull.Value)
                    _honestyReport.Class_MidTermDate = Convert.ToDateTime(_reader["Class_MidTermDate"]);
                if (_reader["Class_EndDate"] != DBNull.Value)
                    _honestyReport.Class_EndDate = Convert.ToDateTime(_reader["Class_EndDate"]);
                if (_reader["Class_ExamDate"] != DBNull.Value)
                    _honestyReport.Class_ExamDate = Convert.ToDateTime(_reader["Class_ExamDate"]);
                if (_reader["HonestyDoc_Date"] != DBNull.Value)
                    _honestyReport.HonestyDoc_Date = Convert.ToDateTime(_reader["HonestyDoc_Date"]);
                if (_reader["HonestyDoc_ChequeDate"] != DBNull.Value)
                    _honestyReport.HonestyDoc_ChequeDate = Convert.ToDateTime(_reader["HonestyDoc_ChequeDate"]);
                if (_reader["Registration_Score"] != DBNull.Value)
                    _honestyReport.Registration_Score = Convert.ToSingle(_reader["Registration_Score"]);
                if (_reader["Registration_Unit"] != DBNull.Value)
                    _honestyReport.Registration_Unit = Convert.ToSingle(_reader["Registration_Unit"]);
                if (_reader["Registration_Canceled"] != DBNull.Value)
                    _honestyReport.Registration_Canceled = Convert.ToBoolean(_reader["Registration_Canceled"]);
                if (_reader["Registration_Suspended"] != DBNull.Value)
                    _honestyReport.Registration_Suspended = Convert.ToBoolean(_reader["Registration_Suspended"]);
                if (_reader["Registration_IsCompany"] != DBNull.Value)
                    _honestyReport.Registration_IsCompany = Convert.ToBoolean(_reader["Registration_IsCompany"]);
                if (_reader["Registration_Ok"] != DBNull.Value)
                    _honestyReport.Registration_Ok = Convert.ToBoolean(_reader["Registration_Ok"]);
                if (_reader["Registration_FromWeb"] != DBNull.Value)
                    _honestyReport.Registration_FromWeb = Convert.ToBoolean(_reader["Registration_FromWeb"]);
                if (_reader["Registration_HasHonestyDoc"] != DBNull.Value)
                    _honestyReport.Registration_HasHonestyDoc = Convert.ToBoolean(_reader["Registration_HasHonestyDoc"]);
                if (_reader["Registration_ID"] != DBNull.Value)
                    _honestyReport.Registration_ID = Convert.ToInt64(_reader["Registration_ID"]);
                if (_reader["Registration_Class_Ref"] != DBNull.Value)
                    _honestyReport.Registration_Class_Ref = Convert.ToInt64(_reader["Registration_Class_Ref"]);
                if (_reader["Registration_Student_Ref"] != DBNull.Value)
                    _honestyReport.Registration_Student_Ref = Convert.ToInt64(_reader["Registration_Student_Ref"]);
                if (_reader["Registration_User_Ref"] != DBNull.Value)
                    _honestyReport.Registration_User_Ref = Convert.ToInt64(_reader["Registration_User_Ref"]);
                if (_reader["Registration_Exam_Ref"] != DBNull.Value)
                    _honestyReport.Registration_Exam_Ref = Convert.ToInt64(_reader["Registration_Exam_Ref"]);
                if (_reader["CourseGroup_ID"] != DBNull.Value)
                    _honestyReport.CourseGroup_ID = Convert.ToInt64(_reader["CourseGroup_ID"]);
                if (_reader["Teacher_ID"] != DBNull.Value)
                    _honestyReport.Teacher_ID = Convert.ToInt64(_reader["Teacher_ID"]);
                if (_reader["HonestyDoc_ID"] != DBNull.Value)
                    _honestyReport.HonestyDoc_ID = Convert.ToInt64(_reader["HonestyDoc_ID"]);
                if (_reader["HonestyDoc_Registration_Ref"] != DBNull.Value)
                    _honestyReport.HonestyDoc_Registration_Ref = Convert.ToInt64(_reader["HonestyDoc_Registration_Ref"]);
                if (_reader["Registration_ExamScore_Ref"] != DBNull.Value)
                    _honestyReport.Registration_ExamScore_Ref = Convert.ToInt64(_reader["Registration_ExamScore_Ref"]);
                if (_reader["Class_Term_Ref"] != DBNull.Value)
                    _honestyReport.Class_Term_Ref = Convert.ToInt64(_reader["Class_Term_Ref"]);
                if (_reader["Class_Branch_Ref"] != DBNull.Value)
                    _honestyReport.Class_Branch_Ref = Convert.ToInt64(_reader["Class_Branch_Ref"]);
                if (_reader["Class_Department_Ref"] != DBNull.Value)
                    _honestyReport.Class_Department_Ref = Convert.ToInt64(_reader["Class_Department_Ref"]);
                if (_reader["Class_Course_Ref"] != DBNull.Value)
                    _honestyReport.Class_Course_Ref = Convert.ToInt64(_reader["Class_Course_Ref"]);
                if (_reader["Class_ClassType_Ref"] != DBNull.Value)
                    _honestyReport.Class_ClassType_Ref = Convert.ToInt64(_reader["Class_ClassType_Ref"]);
                if (_reader["Registration_CancelDesc"] != DBNull.Value)
                    _honestyReport.Registration_CancelDesc = Convert.ToString(_reader["Registration_CancelDesc"]);
                if (_reader["Registration_Description"] != DBNull.Value)
                    _honestyReport.Registration_Description = Convert.ToString(_reader["Registration_Description"]);
                if (_reader["ClassType_Name"] != DBNull.Value)
                    _honestyReport.ClassType_Name = Convert.ToString(_reader["ClassType_Name"]);
                if (_reader["CourseGroup_Name"] != DBNull.Value)
                    _honestyReport.CourseGroup_Name = Convert.ToString(_reader["CourseGroup_Name"]);
                if (_reader["Class_Title"] != DBNull.Value)
                    _honestyReport.Class_Title = Convert.ToString(_reader["Class_Title"]);
                if (_reader["Class_Property"] != DBNull.Value)
                    _honestyReport.Class_Property = Convert.ToString(_reader["Class_Property"]);
                if (_reader["Class_Description"] != DBNull.Value)
                    _honestyReport.Class_Description = Convert.ToString(_reader["Class_Description"]);
                if (_reader["Course_Name"] != DBNull.Value)
                    _honestyReport.Course_Name = Convert.ToString(_reader["Course_Name"]);
                if (_reader["Student_Mobile"] != DBNull.Value)
                    _honestyReport.Student_Mobile = Convert.ToString(_reader["Student_Mobile"]);
                if (_reader["Teacher_LLName"] != DBNull.Value)
                    _honestyReport.Teacher_LLName = Convert.ToString(_reader["Teacher_LLName"]);
                if (_reader["HonestyDoc_Bank"] != DBNull.Value)
                    _honestyReport.HonestyDoc_Bank = Convert.ToString(_reader["HonestyDoc_Bank"]);
                if (_reader["HonestyDoc_Branch"] != DBNull.Value)
                    _honestyReport.HonestyDoc_Branch = Convert.ToString(_reader["HonestyDoc_Branch"]);
                if (_reader["HonestyDoc_DocNumber"] != DBNull.Value)
                    _honestyReport.HonestyDoc_DocNumber = Convert.ToString(_reader["HonestyDoc_DocNumber"]);
                if (_reader["HonestyDoc_Description"] != DBNull.Value)
                    _honestyReport.HonestyDoc_Description = Convert.ToString(_reader["HonestyDoc_Description"]);
                if (_reader["Student_Phone"] != DBNull.Value)
                    _honestyReport.Student_Phone = Convert.ToString(_reader["Student_Phone"]);
                if (_reader["Teacher_Code"] != DBNull.Value)
                    _honestyReport.Teacher_Code = Convert.ToString(_reader["Teacher_Code"]);
                if (_reader["Teacher_NCode"] != DBNull.Value)
                    _honestyReport.Teacher_NCode = Convert.ToString(_reader["Teacher_NCode"]);
                if (_reader["Teacher_Picture"] != DBNull.Value)
                    _honestyReport.Teacher_Picture = Convert.ToString(_reader["Teacher_Picture"]);
                if (_reader["Teacher_FName"] != DBNull.Value)
                    _honestyReport.Teacher_FName = Convert.ToString(_reader["Teacher_FName"]);
                if (_reader["Teacher_LFName"] != DBNull.Value)
                    _honestyReport.Teacher_LFName = Convert.ToString(_reader["Teacher_LFName"]);
                if (_reader["Teacher_LName"] != DBNull.Value)
                    _honestyReport.Teacher_LName = Convert.ToString(_reader["Teacher_LName"]);
                if (_reader["Student_FName"] != DBNull.Value)
                    _honestyReport.Student_FName = Convert.ToString(_reader["Student_FName"]);
                if (_reader["Student_LName"] != DBNull.Value)
                    _honestyReport.Student_LName = Convert.ToString(_reader["Student_LName"]);
                if (_reader["Student_LFName"] != DBNull.Value)
                    _honestyReport.Student_LFName = Convert.ToString(_reader["Student_LFName"]);
                if (_reader["Student_LLName"] != DBNull.Value)
                    _honestyReport.Student_LLName = Convert.ToString(_reader["Student_LLName"]);
                if (_reader["Student_Picture"] != DBNull.Value)
                    _honestyReport.Student_Picture = Convert.ToString(_reader["Student_Picture"]);
                if (_reader["Student_Code"] != DBNull.Value)
                    _honestyReport.Student_Code = Convert.ToString(_reader["Student_Code"]);
                if (_reader["Course_LName"] != DBNull.Value)
                    _honestyReport.Course_LName = Convert.ToString(_reader["Course_LName"]);
                if (_reader["Term_Name"] != DBNull.Value)
                    _honestyReport.Term_Name = Convert.ToString(_reader["Term_Name"]);
                if (_reader["Term_LName"] != DBNull.Value)
                    _honestyReport.Term_LName = Convert.ToString(_reader["Term_LName"]);
                if (_reader["Branch_Name"] != DBNull.Value)
                    _honestyReport.Branch_Name = Convert.ToString(_reader["Branch_Name"]);
                if (_reader["Branch_LName"] != DBNull.Value)
                    _honestyReport.Branch_LName = Convert.ToString(_reader["Branch_LName"]);
                if (_reader["Student_NCode"] != DBNull.Value)
                    _honestyReport.Student_NCode = Convert.ToString(_reader["Student_NCode"]);
                // Rows are added in the order the reader yields them, so the list keeps the
                // procedure's sort order.
                _honestyReportList.Add(_honestyReport);
            }
            // Closed before the connection, as in the count reader. All rows have been read by
            // this point, so nothing is lost.
            _reader.Close();
            _connection.Close();

            // The list is fully built in memory, and the connection is already closed when the
            // caller receives it.
            return _honestyReportList;
        }

        /// <summary>
        /// Returns the same page as SelectAllHonestyReport, but as an untyped DataTable filled by a
        /// SqlDataAdapter. It skips the per-column conversion and keeps DBNull values as they come
        /// from the database.
        /// </summary>
        public static DataTable SelectAllHonestyReportDT(int PageNo, int RowCount, long Branch_Company_Ref, Nullable<long> Class_Branch_Ref = null, Nullable<long> Class_Department_Ref = null, Nullable<long> Class_Term_Ref = null, Nullable<long> Class_Course_Ref = null, Nullable<long> Course_CourseGroup_Ref = null, Nullable<long> Registration_Class_Ref = null, Nullable<long> Registration_Student_Ref = null, Nullable<DateTime> HonestyDoc_DateFrom = null, Nullable<DateTime> HonestyDoc_DateTo = null, Nullable<decimal> HonestyDoc_PriceFrom = null, Nullable<decimal> HonestyDoc_PriceTo = null, Nullable<DateTime> HonestyDoc_ReturnDateFrom = null, Nullable<DateTime> HonestyDoc_ReturnDateTo = null, Nullable<byte> HonestyDoc_Status = null, Nullable<bool> Registration_HasHonestyDoc = null)
        {
            // The table is named after the procedure. Its columns are created from the result set
            // itself, not from the HonestyReport properties.
            DataTable _table = new DataTable("SelectAllHonestyReport");
            SqlConnection _connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // Uses the same procedure as the typed reader, so for the same arguments both readers
            // see the same rows.
            SqlCommand _selectCommand = new SqlCommand("SelectAllHonestyReport", _connection);
            _selectCommand.CommandType = CommandType.StoredProcedure;
            _selectCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }
            if (Class_Department_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }
            if (Class_Term_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }
            if (Class_Course_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Course_CourseGroup_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }
            if (Registration_Class_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            }
            if (Registration_Student_Ref != null)
            {
                _selectCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            }
            if (HonestyDoc_DateFrom != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_DateFrom", HonestyDoc_DateFrom);
            }
            if (HonestyDoc_DateTo != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_DateTo", HonestyDoc_DateTo);
            }
            if (HonestyDoc_PriceFrom != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_PriceFrom", HonestyDoc_PriceFrom);
            }
            if (HonestyDoc_PriceTo != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_PriceTo", HonestyDoc_PriceTo);
            }
            if (HonestyDoc_ReturnDateFrom != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_ReturnDateFrom", HonestyDoc_ReturnDateFrom);
            }
            if (HonestyDoc_ReturnDateTo != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_ReturnDateTo", HonestyDoc_ReturnDateTo);
            }
            if (HonestyDoc_Status != null)
            {
                _selectCommand.Parameters.AddWithValue("@HonestyDoc_Status", HonestyDoc_Status);
            }
            if (Registration_HasHonestyDoc != null)
            {
                _selectCommand.Parameters.AddWithValue("@Registration_HasHonestyDoc", Registration_HasHonestyDoc);
            }
            // Sent unconditionally, exactly as in the typed reader, so paging behaves the same for
            // both.
            _selectCommand.Parameters.AddWithValue("@PageNo", PageNo);
            _selectCommand.Parameters.AddWithValue("@RowCount", RowCount);

            // The adapter wraps the fully built command, so the filters and paging above are the
            // ones it executes.
            SqlDataAdapter _da = new SqlDataAdapter(_selectCommand);
            // Opened explicitly. Fill leaves open a connection it did not open itself, which is
            // why the Close after Fill is needed to release it.
            _connection.Open();
            // Fill creates columns to match whatever the procedure returns. A renamed or dropped
            // result column changes the table's shape here instead of throwing, unlike the by-name
            // reads in the typed reader.
            _da.Fill(_table);
            _connection.Close();

            // The table is detached from the now-closed connection and holds every row of the
            // requested page.
            return _table;
        }
    }
}
