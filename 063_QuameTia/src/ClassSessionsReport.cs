/*
 * Reads class-session report rows from SQL Server stored procedures and returns them as objects of
 * this class, as a DataTable, or as a single count. Each method builds its own connection from the
 * "DefaultConnection" configuration entry, fills a stored-procedure command, runs it, and closes
 * the reader and connection before returning, so calls share no state. The filtered report methods
 * always send the company reference and add each optional filter only when the caller supplies it.
 * The object readers copy one result row into one new instance, checking each column for DBNull so
 * that a NULL leaves that property at its default.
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
    /// One flat report row. Each property mirrors one column name returned by the procedures and
    /// combines session, class, teacher, branch, room, course, term and department values.
    /// Instances are filled only by the static readers below, which neither validate nor
    /// cross-check the values. A property whose column was NULL, or which the chosen reader does
    /// not read, keeps its type's default.
    /// </summary>
    public class ClassSessionsReport
    {
        #region Properties

        /// <summary>
        /// Bit columns are read through Convert.ToBoolean. A NULL column leaves false, so false
        /// cannot distinguish "not confirmed" from "no value".
        /// </summary>
        public System.Boolean ClassSessions_TeacherConfirmed { get; set; }
        public System.Boolean ClassSessions_StudentConfirmed { get; set; }
        /// <summary>
        /// The Int32 properties from here to ClassTeacherRel_PaymentType stay 0 when their column
        /// is NULL, so a stored 0 and a missing value look the same to callers.
        /// </summary>
        public System.Int32 ClassSessions_No { get; set; }
        public System.Int32 ClassSessions_Day { get; set; }
        public System.Int32 ClassSessions_Delay { get; set; }
        /// <summary>
        /// Read back as Int32 by every reader. The report methods filter on it as Int32?, while
        /// SelectTodayClassSessions takes its status filter as a byte.
        /// </summary>
        public System.Int32 ClassSessions_Status { get; set; }
        public System.Int32 Class_Sex { get; set; }
        public System.Int32 Class_Capacity { get; set; }
        public System.Int32 Class_SessionCount { get; set; }
        public System.Int32 Class_Duration { get; set; }
        /// <summary>
        /// Filled only by SelectAllClassSessionsReport. Neither today reader reads this column or
        /// ClassTeacherRel_Payment or ClassTeacherRel_FinalPrice, so objects from those readers
        /// keep 0 in all three.
        /// </summary>
        public System.Int32 ClassTeacherRel_PaymentType { get; set; }
        /// <summary>
        /// The decimal amounts keep 0 when NULL. Convert.ToDecimal accepts whichever numeric type
        /// the column returns.
        /// </summary>
        public System.Decimal ClassSessions_SessionSalary { get; set; }
        public System.Decimal Class_Salary { get; set; }
        public System.Decimal Class_SessionSalary { get; set; }
        public System.Decimal ClassTeacherRel_Payment { get; set; }
        public System.Decimal ClassTeacherRel_FinalPrice { get; set; }
        /// <summary>
        /// This property is not nullable, so a NULL session date leaves DateTime.MinValue rather
        /// than null. Check for that value before formatting or comparing it.
        /// </summary>
        public System.DateTime ClassSessions_Date { get; set; }
        /// <summary>
        /// These four class dates are nullable and stay null when their column is NULL, unlike
        /// ClassSessions_Date above.
        /// </summary>
        public System.DateTime? Class_BeginDate { get; set; }
        public System.DateTime? Class_MidTermDate { get; set; }
        public System.DateTime? Class_EndDate { get; set; }
        public System.DateTime? Class_ExamDate { get; set; }
        /// <summary>
        /// The Int64 keys and references that follow are left at 0 when their column is NULL or is
        /// not read by the reader in use.
        /// </summary>
        public System.Int64 ClassSessions_ID { get; set; }
        public System.Int64 ClassSessions_Class_Ref { get; set; }
        public System.Int64 ClassSessions_Room_Ref { get; set; }
        public System.Int64 Class_Term_Ref { get; set; }
        public System.Int64 Class_Department_Ref { get; set; }
        /// <summary>
        /// Left at 0 by SelectTodayTeacherClassSessions, which never reads this column even though
        /// it takes a Teacher_ID argument.
        /// </summary>
        public System.Int64 Teacher_ID { get; set; }
        public System.Int64 Class_Course_Ref { get; set; }
        public System.Int64 CourseGroup_ID { get; set; }
        public System.Int64 Class_Branch_Ref { get; set; }
        /// <summary>
        /// Times are carried as plain strings, exactly as the procedure returns them. No method
        /// here parses or formats them, and the report filters send caller strings back unchanged
        /// in the same form.
        /// </summary>
        public System.String ClassSessions_BeginTime { get; set; }
        public System.String ClassSessions_EndTime { get; set; }
        public System.String ClassSessions_Description { get; set; }
        public System.String Class_Property { get; set; }
        public System.String Class_Title { get; set; }
        public System.String Class_Description { get; set; }
        /// <summary>
        /// The teacher name, code and picture strings are read by SelectAllClassSessionsReport and
        /// SelectTodayClassSessions. SelectTodayTeacherClassSessions leaves every one of them null.
        /// </summary>
        public System.String Teacher_LLName { get; set; }
        public System.String Teacher_Code { get; set; }
        public System.String Teacher_NCode { get; set; }
        public System.String Teacher_Picture { get; set; }
        public System.String Teacher_FName { get; set; }
        public System.String Teacher_LName { get; set; }
        public System.String Teacher_LFName { get; set; }
        public System.String Branch_Name { get; set; }
        public System.String Branch_LName { get; set; }
        public System.String ClassType_Name { get; set; }
        public System.String CourseGroup_Name { get; set; }
        public System.String Room_Name { get; set; }
        public System.String Room_Number { get; set; }
        public System.String Course_Name { get; set; }
        public System.String Course_LName { get; set; }
        public System.String Term_Name { get; set; }
        public System.String Term_LName { get; set; }
        public System.String Department_Name { get; set; }
        #endregion

        #region Functions
        /// <summary>
        /// Returns the number that the SelectAllClassSessionsReportCount procedure reports for the
        /// given filters, taken from the first column of its first row. It accepts the same filters
        /// as SelectAllClassSessionsReport except ClassSessions_HasDelay, and it takes no paging
        /// values. If the procedure returns no rows, the result is 0. If that cell holds NULL,
        /// Convert.ToInt32 throws InvalidCastException.
        /// </summary>
        public static int SelectAllClassSessionsReportCount(
            Int64 Branch_Company_Ref,
            Int64? Class_Branch_Ref = null,
            Int64? Class_Department_Ref = null,
            Int64? Class_Term_Ref = null,
            Int64? Course_CourseGroup_Ref = null,
            Int64? Class_Course_Ref = null,
            Int64? ClassSessions_Class_Ref = null,
            Int64? Class_ClassType_Ref = null,
            Int64? Class_Teacher_Ref = null,
            Int64? ClassSessions_Room_Ref = null,
            Int32? ClassSessions_Status = null,
            DateTime? ClassSessions_DateFrom = null,
            DateTime? ClassSessions_DateTo = null,
            String ClassSessions_BeginTime = null,
            String ClassSessions_EndTime = null)
        {
            // Stays 0 unless the reader yields a row, so an empty result set returns 0 rather than
            // throwing.
            Int32 returnValue = 0;
            // The connection string comes from the "DefaultConnection" entry of the application
            // configuration. If that entry is absent, the indexer returns null and reading
            // ConnectionString throws NullReferenceException before any database work starts.
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllClassSessionsReportCount", myConnection);
            // With StoredProcedure, the command text above is taken as the procedure name. Each
            // parameter below is bound by its @ name, so the names must match the procedure's
            // declared parameters exactly, while the order in which they are added does not
            // matter.
            myCommand.CommandType = CommandType.StoredProcedure;
            // The company reference is the only filter sent on every call. Every filter after it
            // is added only when the caller supplies a value.
            myCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            // A filter left null is not added at all rather than sent as DBNull, so the procedure
            // falls back to its own declared default for that parameter. For example, passing only
            // Class_Term_Ref = 12 sends @Branch_Company_Ref and @Class_Term_Ref and nothing else.
            // AddWithValue infers the SQL type from the boxed value, so Int64 values go as bigint.
            if (Class_Branch_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            if (Class_Department_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            if (Class_Term_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            // This filter is named for the course's group reference. The rows that come back carry
            // the group key as CourseGroup_ID.
            if (Course_CourseGroup_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            if (Class_Course_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            if (ClassSessions_Class_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@ClassSessions_Class_Ref", ClassSessions_Class_Ref);
            if (Class_ClassType_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            if (Class_Teacher_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            if (ClassSessions_Room_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@ClassSessions_Room_Ref", ClassSessions_Room_Ref);
            // The boxed Int32 makes AddWithValue send the status as int.
            if (ClassSessions_Status.HasValue)
                myCommand.Parameters.AddWithValue("@ClassSessions_Status", ClassSessions_Status);
            // The two date bounds are independent: either may be given alone. Each DateTime is
            // sent whole, including any time of day the caller left in it.
            if (ClassSessions_DateFrom.HasValue)
                myCommand.Parameters.AddWithValue("@ClassSessions_DateFrom", ClassSessions_DateFrom);
            if (ClassSessions_DateTo.HasValue)
                myCommand.Parameters.AddWithValue("@ClassSessions_DateTo", ClassSessions_DateTo);
            // The strings are tested against null rather than HasValue, so only a null reference
            // omits the parameter. Any other text is passed through as given, with no time parsing
            // or format check.
            if (ClassSessions_BeginTime != null)
                myCommand.Parameters.AddWithValue("@ClassSessions_BeginTime", ClassSessions_BeginTime);
            if (ClassSessions_EndTime != null)
                myCommand.Parameters.AddWithValue("@ClassSessions_EndTime", ClassSessions_EndTime);
            // The connection is opened only after every parameter is in place, because the reader
            // below needs an open connection.
            myConnection.Open();
            // ExecuteReader runs the procedure. SQL-side errors, such as a parameter name the
            // procedure does not declare, surface here as SqlException.
            SqlDataReader myReader = myCommand.ExecuteReader();
            // Only the first row is read. Any further rows or result sets are ignored.
            if (myReader.Read())
            {
                // myReader[0] selects the first column by position, so whatever name the procedure
                // gives the count column does not matter here.
                returnValue = Convert.ToInt32(myReader[0]);
            }
            // The reader is closed before the connection it runs on.
            myReader.Close();
            myConnection.Close();

            return returnValue;
        }

        /// <summary>
        /// Returns one page of report rows for the given filters and writes the procedure's total
        /// match count into TotalCount. It sends the count method's filters plus
        /// ClassSessions_HasDelay, and always sends PageNo and RowCount as given. The method does
        /// no range checks, so the procedure alone decides what a page is. Every column named below
        /// must be present in the result set, because the reader's name indexer throws
        /// IndexOutOfRangeException for an absent column.
        /// </summary>
        public static List<ClassSessionsReport> SelectAllClassSessionsReport(
            int PageNo,
            int RowCount,
            ref int TotalCount,
            Int64 Branch_Company_Ref,
            Int64? Class_Branch_Ref = null,
            Int64? Class_Department_Ref = null,
            Int64? Class_Term_Ref = null,
            Int64? Course_CourseGroup_Ref = null,
            Int64? Class_Course_Ref = null,
            Int64? ClassSessions_Class_Ref = null,
            Int64? Class_ClassType_Ref = null,
            Int64? Class_Teacher_Ref = null,
            Int64? ClassSessions_Room_Ref = null,
            Int32? ClassSessions_Status = null,
            DateTime? ClassSessions_DateFrom = null,
            DateTime? ClassSessions_DateTo = null,
            String ClassSessions_BeginTime = null,
            String ClassSessions_EndTime = null,
            Boolean? ClassSessions_HasDelay = null)
        {
            // Filled in reader order, so the list keeps the row order the procedure returns.
            List<ClassSessionsReport> returnValue = new List<ClassSessionsReport>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllClassSessionsReport", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // Parameter building matches the count method up to the end-time filter. The delay
            // filter and the two paging values are what this method adds.
            myCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            if (Class_Department_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            if (Class_Term_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            if (Course_CourseGroup_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            if (Class_Course_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            if (ClassSessions_Class_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@ClassSessions_Class_Ref", ClassSessions_Class_Ref);
            if (Class_ClassType_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            if (Class_Teacher_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            if (ClassSessions_Room_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@ClassSessions_Room_Ref", ClassSessions_Room_Ref);
            if (ClassSessions_Status.HasValue)
                myCommand.Parameters.AddWithValue("@ClassSessions_Status", ClassSessions_Status);
            if (ClassSessions_DateFrom.HasValue)
                myCommand.Parameters.AddWithValue("@ClassSessions_DateFrom", ClassSessions_DateFrom);
            if (ClassSessions_DateTo.HasValue)
                myCommand.Parameters.AddWithValue("@ClassSessions_DateTo", ClassSessions_DateTo);
            if (ClassSessions_BeginTime != null)
                myCommand.Parameters.AddWithValue("@ClassSessions_BeginTime", ClassSessions_BeginTime);
            if (ClassSessions_EndTime != null)
                myCommand.Parameters.AddWithValue("@ClassSessions_EndTime", ClassSessions_EndTime);
            // The test is HasValue, not the value itself, so false is sent just as true is. Only
            // null leaves the delay filter off.
            if (ClassSessions_HasDelay.HasValue)
                myCommand.Parameters.AddWithValue("@ClassSessions_HasDelay", ClassSessions_HasDelay);
            // The paging values are always sent, even when 0. For example, PageNo 2 with RowCount
            // 20 passes exactly 2 and 20, and the procedure interprets them.
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // One pass over the result set, in which each row becomes one new report object. A
            // page of n rows therefore yields n objects before the total check below.
            while (myReader.Read())
            {
                // The local variable shares the class name. In the lines below the name resolves
                // to this instance, so ClassSessionsReport.X sets this row object's property.
                ClassSessionsReport ClassSessionsReport = new ClassSessionsReport();

                // Every column is guarded the same way. A DBNull value skips the assignment and
                // leaves the property at its default, and any other value is converted to the
                // property's type. Convert throws if a database value cannot be converted, so a
                // changed column type surfaces at the matching line.
                if (myReader["ClassSessions_TeacherConfirmed"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_TeacherConfirmed = Convert.ToBoolean(myReader["ClassSessions_TeacherConfirmed"]);
                }
                if (myReader["ClassSessions_StudentConfirmed"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_StudentConfirmed = Convert.ToBoolean(myReader["ClassSessions_StudentConfirmed"]);
                }
                if (myReader["ClassSessions_No"] != DBNull.Value)
                {
                    // Convert.ToInt32 throws OverflowException if the column holds a value outside
                    // the Int32 range, for example a bigint of 3000000000.
                    ClassSessionsReport.ClassSessions_No = Convert.ToInt32(myReader["ClassSessions_No"]);
                }
                if (myReader["ClassSessions_Day"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Day = Convert.ToInt32(myReader["ClassSessions_Day"]);
                }
                if (myReader["ClassSessions_Delay"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Delay = Convert.ToInt32(myReader["ClassSessions_Delay"]);
                }
                if (myReader["ClassSessions_Status"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Status = Convert.ToInt32(myReader["ClassSessions_Status"]);
                }
                if (myReader["Class_Sex"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Sex = Convert.ToInt32(myReader["Class_Sex"]);
                }
                if (myReader["Class_Capacity"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Capacity = Convert.ToInt32(myReader["Class_Capacity"]);
                }
                if (myReader["Class_SessionCount"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_SessionCount = Convert.ToInt32(myReader["Class_SessionCount"]);
                }
                if (myReader["Class_Duration"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Duration = Convert.ToInt32(myReader["Class_Duration"]);
                }
                if (myReader["ClassTeacherRel_PaymentType"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassTeacherRel_PaymentType = Convert.ToInt32(myReader["ClassTeacherRel_PaymentType"]);
                }
                if (myReader["ClassTeacherRel_PaymentType"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassTeacherRel_PaymentType = Convert.ToInt32(myReader["ClassTeacherRel_PaymentType"]);
                }
                if (myReader["ClassSessions_SessionSalary"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_SessionSalary = Convert.ToDecimal(myReader["ClassSessions_SessionSalary"]);
                }
                if (myReader["Class_Salary"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Salary = Convert.ToDecimal(myReader["Class_Salary"]);
                }
                // The three salary figures come from separate columns: the session's own salary,
                // the class salary and the class's per-session salary. None of them is computed
                // from another here.
                if (myReader["Class_SessionSalary"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_SessionSalary = Convert.ToDecimal(myReader["Class_SessionSalary"]);
                }
                if (myReader["ClassTeacherRel_Payment"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassTeacherRel_Payment = Convert.ToDecimal(myReader["ClassTeacherRel_Payment"]);
                }
                if (myReader["ClassTeacherRel_FinalPrice"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassTeacherRel_FinalPrice = Convert.ToDecimal(myReader["ClassTeacherRel_FinalPrice"]);
                }
                if (myReader["ClassTeacherRel_Payment"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassTeacherRel_Payment = Convert.ToDecimal(myReader["ClassTeacherRel_Payment"]);
                }
                if (myReader["ClassTeacherRel_FinalPrice"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassTeacherRel_FinalPrice = Convert.ToDecimal(myReader["ClassTeacherRel_FinalPrice"]);
                }
                if (myReader["ClassSessions_Date"] != DBNull.Value)
                {
                    // When the session date is NULL, this assignment is skipped and the property
                    // stays DateTime.MinValue.
                    ClassSessionsReport.ClassSessions_Date = Convert.ToDateTime(myReader["ClassSessions_Date"]);
                }
                if (myReader["Class_BeginDate"] != DBNull.Value)
                {
                    // Assigning to a nullable property gives it a value. On NULL it keeps null, so
                    // callers can test HasValue.
                    ClassSessionsReport.Class_BeginDate = Convert.ToDateTime(myReader["Class_BeginDate"]);
                }
                if (myReader["Class_MidTermDate"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_MidTermDate = Convert.ToDateTime(myReader["Class_MidTermDate"]);
                }
                if (myReader["Class_EndDate"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_EndDate = Convert.ToDateTime(myReader["Class_EndDate"]);
                }
                if (myReader["Class_ExamDate"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_ExamDate = Convert.ToDateTime(myReader["Class_ExamDate"]);
                }
                if (myReader["ClassSessions_ID"] != DBNull.Value)
                {
                    // The key columns are read as Int64, which accepts int and bigint columns
                    // alike.
                    ClassSessionsReport.ClassSessions_ID = Convert.ToInt64(myReader["ClassSessions_ID"]);
                }
                if (myReader["ClassSessions_Class_Ref"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Class_Ref = Convert.ToInt64(myReader["ClassSessions_Class_Ref"]);
                }
                if (myReader["ClassSessions_Room_Ref"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Room_Ref = Convert.ToInt64(myReader["ClassSessions_Room_Ref"]);
                }
                if (myReader["Class_Term_Ref"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Term_Ref = Convert.ToInt64(myReader["Class_Term_Ref"]);
                }
                if (myReader["Class_Department_Ref"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Department_Ref = Convert.ToInt64(myReader["Class_Department_Ref"]);
                }
                if (myReader["Teacher_ID"] != DBNull.Value)
                {
                    ClassSessionsReport.Teacher_ID = Convert.ToInt64(myReader["Teacher_ID"]);
                }
                if (myReader["Class_Course_Ref"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Course_Ref = Convert.ToInt64(myReader["Class_Course_Ref"]);
                }
                if (myReader["CourseGroup_ID"] != DBNull.Value)
                {
                    ClassSessionsReport.CourseGroup_ID = Convert.ToInt64(myReader["CourseGroup_ID"]);
                }
                if (myReader["Class_Branch_Ref"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Branch_Ref = Convert.ToInt64(myReader["Class_Branch_Ref"]);
                }
                if (myReader["ClassSessions_BeginTime"] != DBNull.Value)
                {
                    // If a column here is not a string type, Convert.ToString produces the value's
                    // default text form using the current culture. The resulting text therefore
                    // depends on the column's SQL type and the thread culture.
                    ClassSessionsReport.ClassSessions_BeginTime = Convert.ToString(myReader["ClassSessions_BeginTime"]);
                }
                if (myReader["ClassSessions_EndTime"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_EndTime = Convert.ToString(myReader["ClassSessions_EndTime"]);
                }
                if (myReader["ClassSessions_Description"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Description = Convert.ToString(myReader["ClassSessions_Description"]);
                }
                if (myReader["Class_Property"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Property = Convert.ToString(myReader["Class_Property"]);
                }
                if (myReader["Class_Title"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Title = Convert.ToString(myReader["Class_Title"]);
                }
                if (myReader["Class_Description"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Description = Convert.ToString(myReader["Class_Description"]);
                }
                if (myReader["Teacher_LLName"] != DBNull.Value)
                {
                    ClassSessionsReport.Teacher_LLName = Convert.ToString(myReader["Teacher_LLName"]);
                }
                if (myReader["Teacher_Code"] != DBNull.Value)
                {
                    ClassSessionsReport.Teacher_Code = Convert.ToString(myReader["Teacher_Code"]);
                }
                if (myReader["Teacher_NCode"] != DBNull.Value)
                {
                    ClassSessionsReport.Teacher_NCode = Convert.ToString(myReader["Teacher_NCode"]);
                }
                if (myReader["Teacher_Picture"] != DBNull.Value)
                {
                    ClassSessionsReport.Teacher_Picture = Convert.ToString(myReader["Teacher_Picture"]);
                }
                if (myReader["Teacher_FName"] != DBNull.Value)
                {
                    ClassSessionsReport.Teacher_FName = Convert.ToString(myReader["Teacher_FName"]);
                }
                if (myReader["Teacher_LName"] != DBNull.Value)
                {
                    ClassSessionsReport.Teacher_LName = Convert.ToString(myReader["Teacher_LName"]);
                }
                if (myReader["Teacher_LFName"] != DBNull.Value)
                {
                    ClassSessionsReport.Teacher_LFName = Convert.ToString(myReader["Teacher_LFName"]);
                }
                if (myReader["Branch_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.Branch_Name = Convert.ToString(myReader["Branch_Name"]);
                }
                if (myReader["Branch_LName"] != DBNull.Value)
                {
                    ClassSessionsReport.Branch_LName = Convert.ToString(myReader["Branch_LName"]);
                }
                if (myReader["ClassType_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassType_Name = Convert.ToString(myReader["ClassType_Name"]);
                }
                if (myReader["CourseGroup_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]);
                }
                if (myReader["Room_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.Room_Name = Convert.ToString(myReader["Room_Name"]);
                }
                if (myReader["Room_Number"] != DBNull.Value)
                {
                    ClassSessionsReport.Room_Number = Convert.ToString(myReader["Room_Number"]);
                }
                if (myReader["Course_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.Course_Name = Convert.ToString(myReader["Course_Name"]);
                }
                if (myReader["Course_LName"] != DBNull.Value)
                {
                    ClassSessionsReport.Course_LName = Convert.ToString(myReader["Course_LName"]);
                }
                if (myReader["Term_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.Term_Name = Convert.ToString(myReader["Term_Name"]);
                }
                if (myReader["Term_LName"] != DBNull.Value)
                {
                    ClassSessionsReport.Term_LName = Convert.ToString(myReader["Term_LName"]);
                }
                if (myReader["Department_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.Department_Name = Convert.ToString(myReader["Department_Name"]);
                }
                // TotalCount is not a property; its value is copied to the ref argument. Each row
                // carrying a non-null value overwrites it, so the caller sees the value from the
                // last such row. If no row has one, the caller's incoming value is left as it was.
                if (myReader["TotalCount"] != DBNull.Value)
                {
                    TotalCount = Convert.ToInt32(myReader["TotalCount"]);
                }
                // The object is added only after every column has been copied. A conversion
                // failure partway through a row throws before that row reaches the list.
                returnValue.Add(ClassSessionsReport);
            }
            myReader.Close();
            myConnection.Close();
            // When the total ends up 0, the page is discarded. Example: the caller passes
            // TotalCount 0 and the procedure returns three rows whose TotalCount column is NULL.
            // TotalCount stays 0, the three objects are removed and an empty list is returned. Had
            // the caller passed a non-zero TotalCount, those rows would be kept.
            if (TotalCount == 0) { returnValue.Clear(); }
            return returnValue;
        }


        /// <summary>
        /// Runs the same procedure with the same filters and paging as
        /// SelectAllClassSessionsReport, but returns the raw result as a DataTable instead of
        /// objects. There is no ref total: whatever columns the procedure returns appear as table
        /// columns, and the rows are never cleared because of a total. NULL cells stay DBNull.Value
        /// rather than being replaced with type defaults, so callers must test for DBNull
        /// themselves.
        /// </summary>
        public static DataTable SelectAllClassSessionsReportDT(
            int PageNo,
            int RowCount,
            Int64 Branch_Company_Ref,
            Int64? Class_Branch_Ref = null,
            Int64? Class_Department_Ref = null,
            Int64? Class_Term_Ref = null,
            Int64? Course_CourseGroup_Ref = null,
            Int64? Class_Course_Ref = null,
            Int64? ClassSessions_Class_Ref = null,
            Int64? Class_ClassType_Ref = null,
            Int64? Class_Teacher_Ref = null,
            Int64? ClassSessions_Room_Ref = null,
            Int32? ClassSessions_Status = null,
            DateTime? ClassSessions_DateFrom = null,
            DateTime? ClassSessions_DateTo = null,
            String ClassSessions_BeginTime = null,
            String ClassSessions_EndTime = null,
            Boolean? ClassSessions_HasDelay = null)
        {
            // The table is named after the procedure. Fill adds columns from the result schema,
            // then the rows.
            DataTable returnValue = new DataTable("SelectAllClassSessionsReport");
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllClassSessionsReport", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            if (Class_Department_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            if (Class_Term_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            if (Course_CourseGroup_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            if (Class_Course_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            if (ClassSessions_Class_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@ClassSessions_Class_Ref", ClassSessions_Class_Ref);
            if (Class_ClassType_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            if (Class_Teacher_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            if (ClassSessions_Room_Ref.HasValue)
                myCommand.Parameters.AddWithValue("@ClassSessions_Room_Ref", ClassSessions_Room_Ref);
            if (ClassSessions_Status.HasValue)
                myCommand.Parameters.AddWithValue("@ClassSessions_Status", ClassSessions_Status);
            if (ClassSessions_DateFrom.HasValue)
                myCommand.Parameters.AddWithValue("@ClassSessions_DateFrom", ClassSessions_DateFrom);
            if (ClassSessions_DateTo.HasValue)
                myCommand.Parameters.AddWithValue("@ClassSessions_DateTo", ClassSessions_DateTo);
            if (ClassSessions_BeginTime != null)
                myCommand.Parameters.AddWithValue("@ClassSessions_BeginTime", ClassSessions_BeginTime);
            if (ClassSessions_EndTime != null)
                myCommand.Parameters.AddWithValue("@ClassSessions_EndTime", ClassSessions_EndTime);
            if (ClassSessions_HasDelay.HasValue)
                myCommand.Parameters.AddWithValue("@ClassSessions_HasDelay", ClassSessions_HasDelay);
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);
            // The adapter uses myCommand as its select command, so every parameter added above
            // goes with it.
            SqlDataAdapter myDA = new SqlDataAdapter(myCommand);
            // Fill leaves the connection in the state it found it. Because the connection is
            // opened here, it stays open after the fill until the explicit Close below.
            myConnection.Open();
            myDA.Fill(returnValue);
            myConnection.Close();
            return returnValue;
        }
        /// <summary>
        /// Returns the sessions that the SelectTodayClassSessions procedure yields for one branch
        /// and one date, optionally narrowed to a status. The branch and date are always sent, and
        /// the date goes as a full DateTime, including any time of day. The mapped columns match
        /// the report reader except the three ClassTeacherRel values, which stay 0. There is no
        /// paging and no total.
        /// </summary>
        public static List<ClassSessionsReport> SelectTodayClassSessions(Int64 Class_Branch_Ref, DateTime ClassSessions_Date, byte? ClassSessions_Status = null)
        {
            List<ClassSessionsReport> returnValue = new List<ClassSessionsReport>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectTodayClassSessions", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            myCommand.Parameters.AddWithValue("@ClassSessions_Date", ClassSessions_Date);
            // The status filter is a byte here, so AddWithValue sends it as tinyint rather than
            // the int the report methods send. Values above 255 cannot be passed through this
            // method.
            if (ClassSessions_Status.HasValue)
                myCommand.Parameters.AddWithValue("@ClassSessions_Status", ClassSessions_Status);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // Rows are copied in the procedure's order and every one is kept. Unlike the paged
            // reader, nothing clears the list afterwards, so an empty result gives an empty list.
            while (myReader.Read())
            {
                // The same local-name pattern as the report reader: ClassSessionsReport.X below
                // sets this row's object.
                ClassSessionsReport ClassSessionsReport = new ClassSessionsReport();

                // The DBNull guard is the same as in the report reader. Columns are listed in a
                // different order here, but each is looked up by name, so their position in the
                // result set does not matter.
                if (myReader["ClassSessions_TeacherConfirmed"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_TeacherConfirmed = Convert.ToBoolean(myReader["ClassSessions_TeacherConfirmed"]);
                }
                if (myReader["ClassSessions_StudentConfirmed"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_StudentConfirmed = Convert.ToBoolean(myReader["ClassSessions_StudentConfirmed"]);
                }
                if (myReader["ClassSessions_No"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_No = Convert.ToInt32(myReader["ClassSessions_No"]);
                }
                if (myReader["ClassSessions_Day"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Day = Convert.ToInt32(myReader["ClassSessions_Day"]);
                }
                if (myReader["ClassSessions_Delay"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Delay = Convert.ToInt32(myReader["ClassSessions_Delay"]);
                }
                // Status is read back as Int32 even though the filter went in as a byte.
                // Convert.ToInt32 accepts either column width.
                if (myReader["ClassSessions_Status"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Status = Convert.ToInt32(myReader["ClassSessions_Status"]);
                }
                if (myReader["Class_Capacity"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Capacity = Convert.ToInt32(myReader["Class_Capacity"]);
                }
                if (myReader["Class_SessionCount"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_SessionCount = Convert.ToInt32(myReader["Class_SessionCount"]);
                }
                if (myReader["Class_Duration"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Duration = Convert.ToInt32(myReader["Class_Duration"]);
                }
                if (myReader["Class_Sex"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Sex = Convert.ToInt32(myReader["Class_Sex"]);
                }
                if (myReader["ClassSessions_SessionSalary"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_SessionSalary = Convert.ToDecimal(myReader["ClassSessions_SessionSalary"]);
                }
                if (myReader["Class_Salary"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Salary = Convert.ToDecimal(myReader["Class_Salary"]);
                }
                if (myReader["Class_SessionSalary"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_SessionSalary = Convert.ToDecimal(myReader["Class_SessionSalary"]);
                }
                // A NULL session date here also leaves DateTime.MinValue.
                if (myReader["ClassSessions_Date"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Date = Convert.ToDateTime(myReader["ClassSessions_Date"]);
                }
                if (myReader["Class_BeginDate"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_BeginDate = Convert.ToDateTime(myReader["Class_BeginDate"]);
                }
                if (myReader["Class_MidTermDate"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_MidTermDate = Convert.ToDateTime(myReader["Class_MidTermDate"]);
                }
                if (myReader["Class_EndDate"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_EndDate = Convert.ToDateTime(myReader["Class_EndDate"]);
                }
                if (myReader["Class_ExamDate"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_ExamDate = Convert.ToDateTime(myReader["Class_ExamDate"]);
                }
                if (myReader["ClassSessions_ID"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_ID = Convert.ToInt64(myReader["ClassSessions_ID"]);
                }
                if (myReader["ClassSessions_Class_Ref"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Class_Ref = Convert.ToInt64(myReader["ClassSessions_Class_Ref"]);
                }
                if (myReader["ClassSessions_Room_Ref"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Room_Ref = Convert.ToInt64(myReader["ClassSessions_Room_Ref"]);
                }
                if (myReader["Class_Term_Ref"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Term_Ref = Convert.ToInt64(myReader["Class_Term_Ref"]);
                }
                if (myReader["Class_Branch_Ref"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Branch_Ref = Convert.ToInt64(myReader["Class_Branch_Ref"]);
                }
                if (myReader["Class_Department_Ref"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Department_Ref = Convert.ToInt64(myReader["Class_Department_Ref"]);
                }
                if (myReader["Class_Course_Ref"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Course_Ref = Convert.ToInt64(myReader["Class_Course_Ref"]);
                }
                if (myReader["CourseGroup_ID"] != DBNull.Value)
                {
                    ClassSessionsReport.CourseGroup_ID = Convert.ToInt64(myReader["CourseGroup_ID"]);
                }
                if (myReader["Teacher_ID"] != DBNull.Value)
                {
                    ClassSessionsReport.Teacher_ID = Convert.ToInt64(myReader["Teacher_ID"]);
                }
                if (myReader["ClassSessions_BeginTime"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_BeginTime = Convert.ToString(myReader["ClassSessions_BeginTime"]);
                }
                if (myReader["ClassSessions_EndTime"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_EndTime = Convert.ToString(myReader["ClassSessions_EndTime"]);
                }
                if (myReader["ClassSessions_Description"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Description = Convert.ToString(myReader["ClassSessions_Description"]);
                }
                if (myReader["Class_Title"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Title = Convert.ToString(myReader["Class_Title"]);
                }
                if (myReader["Class_Property"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Property = Convert.ToString(myReader["Class_Property"]);
                }
                if (myReader["Class_Description"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Description = Convert.ToString(myReader["Class_Description"]);
                }
                if (myReader["Teacher_Picture"] != DBNull.Value)
                {
                    ClassSessionsReport.Teacher_Picture = Convert.ToString(myReader["Teacher_Picture"]);
                }
                if (myReader["Teacher_FName"] != DBNull.Value)
                {
                    ClassSessionsReport.Teacher_FName = Convert.ToString(myReader["Teacher_FName"]);
                }
                if (myReader["Teacher_LName"] != DBNull.Value)
                {
                    ClassSessionsReport.Teacher_LName = Convert.ToString(myReader["Teacher_LName"]);
                }
                if (myReader["Teacher_LFName"] != DBNull.Value)
                {
                    ClassSessionsReport.Teacher_LFName = Convert.ToString(myReader["Teacher_LFName"]);
                }
                if (myReader["Teacher_LLName"] != DBNull.Value)
                {
                    ClassSessionsReport.Teacher_LLName = Convert.ToString(myReader["Teacher_LLName"]);
                }
                if (myReader["Branch_LName"] != DBNull.Value)
                {
                    ClassSessionsReport.Branch_LName = Convert.ToString(myReader["Branch_LName"]);
                }
                if (myReader["ClassType_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassType_Name = Convert.ToString(myReader["ClassType_Name"]);
                }
                if (myReader["CourseGroup_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]);
                }
                if (myReader["Room_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.Room_Name = Convert.ToString(myReader["Room_Name"]);
                }
                if (myReader["Room_Number"] != DBNull.Value)
                {
                    ClassSessionsReport.Room_Number = Convert.ToString(myReader["Room_Number"]);
                }
                if (myReader["Teacher_Code"] != DBNull.Value)
                {
                    ClassSessionsReport.Teacher_Code = Convert.ToString(myReader["Teacher_Code"]);
                }
                if (myReader["Teacher_NCode"] != DBNull.Value)
                {
                    ClassSessionsReport.Teacher_NCode = Convert.ToString(myReader["Teacher_NCode"]);
                }
                if (myReader["Course_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.Course_Name = Convert.ToString(myReader["Course_Name"]);
                }
                if (myReader["Course_LName"] != DBNull.Value)
                {
                    ClassSessionsReport.Course_LName = Convert.ToString(myReader["Course_LName"]);
                }
                if (myReader["Term_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.Term_Name = Convert.ToString(myReader["Term_Name"]);
                }
                if (myReader["Term_LName"] != DBNull.Value)
                {
                    ClassSessionsReport.Term_LName = Convert.ToString(myReader["Term_LName"]);
                }
                if (myReader["Department_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.Department_Name = Convert.ToString(myReader["Department_Name"]);
                }
                if (myReader["Branch_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.Branch_Name = Convert.ToString(myReader["Branch_Name"]);
                }
                // If any conversion for this row throws, the exception leaves the method and no
                // partial list is returned.
                returnValue.Add(ClassSessionsReport);
            }
            myReader.Close();
            myConnection.Close();

            return returnValue;
        }
        /// <summary>
        /// Returns the sessions that the SelectTodayTeacherClassSessions procedure yields for one
        /// branch and one teacher. No date is passed, so the procedure alone decides which day
        /// counts. This reader maps fewer columns than the other two: Teacher_ID, every teacher
        /// name, code and picture, and the three ClassTeacherRel values are never read, so they
        /// stay 0 or null. A caller needing the teacher's key must use the argument it passed.
        /// </summary>
        public static List<ClassSessionsReport> SelectTodayTeacherClassSessions(Int64 Class_Branch_Ref, Int64 Teacher_ID)
        {
            List<ClassSessionsReport> returnValue = new List<ClassSessionsReport>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectTodayTeacherClassSessions", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // Both values are required and always sent; AddWithValue types each as bigint.
            myCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            myCommand.Parameters.AddWithValue("@Teacher_ID", Teacher_ID);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // Each row becomes one object. An empty result gives an empty list, never null.
            while (myReader.Read())
            {
                ClassSessionsReport ClassSessionsReport = new ClassSessionsReport();

                // The same DBNull guard again. The session date is read near the top here, but
                // lookups are by name, so column order is irrelevant.
                if (myReader["ClassSessions_TeacherConfirmed"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_TeacherConfirmed = Convert.ToBoolean(myReader["ClassSessions_TeacherConfirmed"]);
                }
                if (myReader["ClassSessions_StudentConfirmed"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_StudentConfirmed = Convert.ToBoolean(myReader["ClassSessions_StudentConfirmed"]);
                }
                // The date is not nullable, so a NULL date leaves DateTime.MinValue.
                if (myReader["ClassSessions_Date"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Date = Convert.ToDateTime(myReader["ClassSessions_Date"]);
                }
                if (myReader["ClassSessions_No"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_No = Convert.ToInt32(myReader["ClassSessions_No"]);
                }
                if (myReader["ClassSessions_Day"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Day = Convert.ToInt32(myReader["ClassSessions_Day"]);
                }
                if (myReader["ClassSessions_Delay"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Delay = Convert.ToInt32(myReader["ClassSessions_Delay"]);
                }
                if (myReader["ClassSessions_Status"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Status = Convert.ToInt32(myReader["ClassSessions_Status"]);
                }
                if (myReader["Class_Capacity"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Capacity = Convert.ToInt32(myReader["Class_Capacity"]);
                }
                if (myReader["Class_SessionCount"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_SessionCount = Convert.ToInt32(myReader["Class_SessionCount"]);
                }
                if (myReader["Class_Duration"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Duration = Convert.ToInt32(myReader["Class_Duration"]);
                }
                if (myReader["Class_Sex"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Sex = Convert.ToInt32(myReader["Class_Sex"]);
                }
                if (myReader["ClassSessions_SessionSalary"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_SessionSalary = Convert.ToDecimal(myReader["ClassSessions_SessionSalary"]);
                }
                if (myReader["Class_Salary"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Salary = Convert.ToDecimal(myReader["Class_Salary"]);
                }
                if (myReader["Class_SessionSalary"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_SessionSalary = Convert.ToDecimal(myReader["Class_SessionSalary"]);
                }
                if (myReader["Class_BeginDate"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_BeginDate = Convert.ToDateTime(myReader["Class_BeginDate"]);
                }
                if (myReader["Class_MidTermDate"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_MidTermDate = Convert.ToDateTime(myReader["Class_MidTermDate"]);
                }
                if (myReader["Class_EndDate"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_EndDate = Convert.ToDateTime(myReader["Class_EndDate"]);
                }
                if (myReader["Class_ExamDate"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_ExamDate = Convert.ToDateTime(myReader["Class_ExamDate"]);
                }
                if (myReader["ClassSessions_ID"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_ID = Convert.ToInt64(myReader["ClassSessions_ID"]);
                }
                if (myReader["ClassSessions_Class_Ref"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Class_Ref = Convert.ToInt64(myReader["ClassSessions_Class_Ref"]);
                }
                if (myReader["ClassSessions_Room_Ref"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Room_Ref = Convert.ToInt64(myReader["ClassSessions_Room_Ref"]);
                }
                if (myReader["Class_Term_Ref"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Term_Ref = Convert.ToInt64(myReader["Class_Term_Ref"]);
                }
                if (myReader["Class_Branch_Ref"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Branch_Ref = Convert.ToInt64(myReader["Class_Branch_Ref"]);
                }
                if (myReader["Class_Department_Ref"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Department_Ref = Convert.ToInt64(myReader["Class_Department_Ref"]);
                }
                if (myReader["Class_Course_Ref"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Course_Ref = Convert.ToInt64(myReader["Class_Course_Ref"]);
                }
                if (myReader["CourseGroup_ID"] != DBNull.Value)
                {
                    ClassSessionsReport.CourseGroup_ID = Convert.ToInt64(myReader["CourseGroup_ID"]);
                }
                if (myReader["ClassSessions_BeginTime"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_BeginTime = Convert.ToString(myReader["ClassSessions_BeginTime"]);
                }
                if (myReader["ClassSessions_EndTime"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_EndTime = Convert.ToString(myReader["ClassSessions_EndTime"]);
                }
                if (myReader["ClassSessions_Description"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassSessions_Description = Convert.ToString(myReader["ClassSessions_Description"]);
                }
                if (myReader["Class_Title"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Title = Convert.ToString(myReader["Class_Title"]);
                }
                if (myReader["Class_Property"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Property = Convert.ToString(myReader["Class_Property"]);
                }
                if (myReader["Class_Description"] != DBNull.Value)
                {
                    ClassSessionsReport.Class_Description = Convert.ToString(myReader["Class_Description"]);
                }
                if (myReader["Branch_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.Branch_Name = Convert.ToString(myReader["Branch_Name"]);
                }
                if (myReader["Branch_LName"] != DBNull.Value)
                {
                    ClassSessionsReport.Branch_LName = Convert.ToString(myReader["Branch_LName"]);
                }
                if (myReader["ClassType_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.ClassType_Name = Convert.ToString(myReader["ClassType_Name"]);
                }
                if (myReader["Room_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.Room_Name = Convert.ToString(myReader["Room_Name"]);
                }
                if (myReader["Room_Number"] != DBNull.Value)
                {
                    ClassSessionsReport.Room_Number = Convert.ToString(myReader["Room_Number"]);
                }
                if (myReader["Course_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.Course_Name = Convert.ToString(myReader["Course_Name"]);
                }
                if (myReader["Course_LName"] != DBNull.Value)
                {
                    ClassSessionsReport.Course_LName = Convert.ToString(myReader["Course_LName"]);
                }
                if (myReader["CourseGroup_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]);
                }
                if (myReader["Term_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.Term_Name = Convert.ToString(myReader["Term_Name"]);
                }
                if (myReader["Term_LName"] != DBNull.Value)
                {
                    ClassSessionsReport.Term_LName = Convert.ToString(myReader["Term_LName"]);
                }
                if (myReader["Department_Name"] != DBNull.Value)
                {
                    ClassSessionsReport.Department_Name = Convert.ToString(myReader["Department_Name"]);
                }
                returnValue.Add(ClassSessionsReport);
            }
            // As in the other readers, the reader is closed before its connection, and the list is
            // returned only after both are closed.
            myReader.Close();
            myConnection.Close();

            return returnValue;
        }
        #endregion
    }
}
