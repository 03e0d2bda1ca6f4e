/*
 * Runs a filtered class financial report against SQL Server through stored procedures and returns
 * the rows either as typed objects or as a DataTable. Each public method builds its own connection
 * from the DefaultConnection entry in the application configuration. It always sends the company
 * key, adds each optional filter only when the caller supplies one, then executes and closes. The
 * count method calls its own procedure without paging values. The list and table methods call the
 * same report procedure with PageNo and RowCount appended. No state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    /// <summary>
    /// Holds one row of the report as flat, settable properties that SelectAllClassFinancialReport
    /// fills by column name. When a column comes back as DBNull the assignment is skipped, so the
    /// property keeps its type default. A 0, false or null on an object can therefore mean a stored
    /// zero or a missing value.
    /// </summary>
    public class ClassFinancial
    {
        #region Properties

        #region Registration

        /// <summary>
        /// These integer counts and class settings each map onto the integer column of the same
        /// name. A DBNull column leaves the value at 0.
        /// </summary>
        public int Registration_Count { get; set; }
        public int Registration_Count_FullSession { get; set; }
        public int Registration_Count_EverySession { get; set; }
        public int Registration_Count_MultiSession { get; set; }
        public int Class_Sex { get; set; }
        public int Class_Capacity { get; set; }
        public int Class_SessionCount { get; set; }
        public int Class_Duration { get; set; }
        public int Class_RollPrintCount { get; set; }
        public int Class_AllowedAbsentCount { get; set; }

        /// <summary>
        /// Each decimal amount is filled from its own column through Convert.ToDecimal. A DBNull
        /// amount reads as 0 rather than as absent, so totals built from these properties cannot
        /// tell the two apart.
        /// </summary>
        public decimal Registration_FinalSalary { get; set; }
        public decimal Registration_FinalSalary_FullSession { get; set; }
        public decimal Registration_FinalSalary_EverySession { get; set; }
        public decimal Registration_FinalSalary_MultiSession { get; set; }
        public decimal Tax { get; set; }
        public decimal ForceTax { get; set; }
        /// <summary>
        /// Class_SessionsHeld sits among the decimal amounts but is an int. It is read with
        /// Convert.ToInt32, not Convert.ToDecimal.
        /// </summary>
        public int Class_SessionsHeld { get; set; }
        public decimal Class_Salary { get; set; }
        public decimal Class_SessionSalary { get; set; }
        public decimal Class_ForceSalary { get; set; }

        /// <summary>
        /// Each of these registration amounts is filled from its own column and defaults to 0 when
        /// that column is DBNull.
        /// </summary>
        public decimal Registration_Salary { get; set; }
        public decimal Registration_Stuff { get; set; }
        public decimal Registration_Discount { get; set; }
        public decimal Registration_Paid { get; set; }
        public decimal Registration_Return { get; set; }
        public decimal Registration_Remain { get; set; }
        public decimal Class_PaymentPrice { get; set; }
        /// <summary>
        /// The dates are nullable, so unlike the numeric fields a DBNull column leaves them null.
        /// Callers must check HasValue before formatting or comparing them.
        /// </summary>
        public DateTime? Class_BeginDate { get; set; }
        public DateTime? Class_MidTermDate { get; set; }
        public DateTime? Class_EndDate { get; set; }
        public DateTime? Class_ExamDate { get; set; }

        /// <summary>
        /// Flags default to false when their column is DBNull. Class_Online is a byte rather than a
        /// bool and keeps the raw numeric column value instead of true or false.
        /// </summary>
        public bool Class_Closed { get; set; }
        public bool Class_Suspend { get; set; }
        public bool Class_Out { get; set; }
        public byte Class_Online { get; set; }
        public bool Class_StudentShow { get; set; }
        public bool Class_GuestShow { get; set; }
        /// <summary>
        /// Identifiers are non-nullable longs, so a DBNull key reads as 0. Teacher_ID below is the
        /// one nullable key and stays null when its column is DBNull.
        /// </summary>
        public long Class_ID { get; set; }
        public long Class_Term_Ref { get; set; }
        public long Class_Department_Ref { get; set; }
        public long Class_Course_Ref { get; set; }
        public long Class_ClassType_Ref { get; set; }
        public long CourseGroup_ID { get; set; }
        public long Class_Branch_Ref { get; set; }
        public long? Teacher_ID { get; set; }
        /// <summary>
        /// Text fields stay null, not empty, when their column is DBNull, because the assignment is
        /// skipped entirely.
        /// </summary>
        public string Class_Property { get; set; }
        public string Class_Title { get; set; }
        public string Class_Description { get; set; }
        public string Class_EduDescription { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }

        /// <summary>
        /// The payment amount and its type are read from separate columns. The type is kept as a
        /// raw integer, with no mapping to named values in this class.
        /// </summary>
        public decimal ClassTeacherRel_Payment { get; set; }
        public int ClassTeacherRel_PaymentType { get; set; }

        /// <summary>
        /// Teacher text fields are copied as strings and stay null when the column has no value, as
        /// with the other text fields.
        /// </summary>
        public string Teacher_LLName { get; set; }
        public string Teacher_Code { get; set; }
        public string Teacher_NCode { get; set; }
        public string Teacher_Picture { get; set; }
        public string Teacher_FName { get; set; }
        public string Teacher_LName { get; set; }
        public string Teacher_LFName { get; set; }

        /// <summary>
        /// These display names come back from the procedure on the same row as the class data. Each
        /// is null when its column is DBNull.
        /// </summary>
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Department_Name { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }
        public string ClassType_Name { get; set; }
        public string CourseGroup_Name { get; set; }
        #endregion Registration

        #endregion Properties

        //-------------------- SelectAllClassFinancialReportCount
        public static int SelectAllClassFinancialReportCount(long Branch_Company_Ref,
              long? Class_Branch_Ref = null
            , long? Class_Department_Ref = null
            , long? Class_Term_Ref = null
            , long? Course_CourseGroup_Ref = null
            , long? Class_Course_Ref = null
            , long? Class_ClassType_Ref = null
            , long? Registration_Class_Ref = null
            , long? Registration_Student_Ref = null
            , long? Class_Teacher_Ref = null
            , bool? Class_Closed = null
            , bool? Class_Suspend = null
            , DateTime? Class_BeginDate = null
            , DateTime? Class_EndDate = null
            )
        {
            // Starts at 0, so a result set with no rows yields 0 instead of an error.
            int result = 0;
            // Every call builds a new connection from the DefaultConnection entry.
            // ConfigurationManager returns null for a name that is not configured, so a missing
            // entry throws NullReferenceException here, before any database work.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // The command text is a procedure name, not SQL. Setting CommandType to
            // StoredProcedure makes ADO.NET issue it as a procedure call with named parameters.
            SqlCommand objCommand = new SqlCommand("SelectAllClassFinancialReportCount", objConnection);
            objCommand.CommandType = System.Data.CommandType.StoredProcedure;

            // The company key is sent on every call, whatever other filters are given.
            objCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);

            // An optional filter is added only when it has a value. When it is left out, the
            // parameter is missing from the call and SQL Server uses the default declared in the
            // procedure; a procedure parameter with no default would make the call fail. A long?
            // that has a value boxes to a plain long, so AddWithValue types these parameters as
            // bigint.
            if (Class_Branch_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }
            if (Class_Department_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }
            if (Class_Term_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }
            // The parameter names must match the procedure's parameter names exactly, since the
            // procedure is called by name. Note that this one begins with Course_ rather than
            // Class_.
            if (Course_CourseGroup_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }
            if (Class_Course_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Class_ClassType_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            }
            if (Registration_Class_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            }
            if (Registration_Student_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            }
            if (Class_Teacher_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            }
            // The test is against null, not false. Passing Class_Closed = false sends
            // @Class_Closed as bit 0 and filters on it, while leaving it null sends nothing.
            if (Class_Closed != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Closed", Class_Closed);
            }
            if (Class_Suspend != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Suspend", Class_Suspend);
            }
            // Dates go as DateTime parameters, and each bound is independent. Passing only
            // Class_BeginDate sends that one value and leaves @Class_EndDate to the procedure's
            // default.
            if (Class_BeginDate != null)
            {
                objCommand.Parameters.AddWithValue("@Class_BeginDate", Class_BeginDate);
            }
            if (Class_EndDate != null)
            {
                objCommand.Parameters.AddWithValue("@Class_EndDate", Class_EndDate);
            }
            // The connection is opened only after all parameters are in place, so it is held for
            // the execution alone.
            objConnection.Open();
            SqlDataReader SD = objCommand.ExecuteReader();
            // Only the first column of the first row is read. Any further rows or columns the
            // procedure returns are ignored.
            if (SD.Read())
            {
                // Convert.ToInt32 accepts whatever integer type the procedure returns; for
                // example, a bigint of 45 becomes 45. A value beyond int range throws
                // OverflowException.
                result = Convert.ToInt32(SD[0]);
            }
            // The reader is closed before the connection, the reverse of the order in which they
            // were opened.
            SD.Close();
            objConnection.Close();
            return result;
        }
        //-------------------- SelectAllClassFinancialReport
        public static List<ClassFinancial> SelectAllClassFinancialReport(int PageNo,
            int RowCount,
            long Branch_Company_Ref,
            long? Class_Branch_Ref = null,
            long? Class_Department_Ref = null,
            long? Class_Term_Ref = null,
            long? Course_CourseGroup_Ref = null,
            long? Class_Course_Ref = null,
            long? Class_ClassType_Ref = null,
            long? Registration_Class_Ref = null,
            long? Registration_Student_Ref = null,
            long? Class_Teacher_Ref = null,
            bool? Class_Closed = null,
            bool? Class_Suspend = null,
            DateTime? Class_BeginDate = null,
            DateTime? Class_EndDate = null
            )
        {
            // Starts empty, so when no rows match the caller gets an empty list, never null.
            List<ClassFinancial> result = new List<ClassFinancial>();
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // SelectAllClassFinancialReportDT calls this same procedure. For equal arguments both
            // methods send identical parameters and differ only in the shape of what they return.
            SqlCommand objCommand = new SqlCommand("SelectAllClassFinancialReport", objConnection);
            objCommand.CommandType = System.Data.CommandType.StoredProcedure;

            // This filter block repeats the one in SelectAllClassFinancialReportCount parameter
            // for parameter. A count and a page taken with the same arguments are therefore
            // filtered the same way. A filter added to one of the three methods must be added to
            // the other two as well.
            objCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);

            // As in the count method, a null argument leaves its parameter off the call rather
            // than sending a SQL NULL.
            if (Class_Branch_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }
            if (Class_Department_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }
            if (Class_Term_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }
            if (Course_CourseGroup_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }
            if (Class_Course_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Class_ClassType_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            }
            if (Registration_Class_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            }
            if (Registration_Student_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            }
            if (Class_Teacher_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            }
            if (Class_Closed != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Closed", Class_Closed);
            }
            if (Class_Suspend != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Suspend", Class_Suspend);
            }
            if (Class_BeginDate != null)
            {
                objCommand.Parameters.AddWithValue("@Class_BeginDate", Class_BeginDate);
            }
            if (Class_EndDate != null)
            {
                objCommand.Parameters.AddWithValue("@Class_EndDate", Class_EndDate);
            }
            // Paging values are always sent, after the filters. How PageNo and RowCount pick the
            // slice, including whether pages start at 0 or 1, is decided by the procedure; this
            // method passes them through unchanged.
            objCommand.Parameters.AddWithValue("@PageNo", PageNo);
            objCommand.Parameters.AddWithValue("@RowCount", RowCount);

            objConnection.Open();
            // The reader moves forward one row at a time. Each row gets a fresh ClassFinancial, so
            // no values carry over from the previous row.
            SqlDataReader SD = objCommand.ExecuteReader();
            while (SD.Read())
            {
                ClassFinancial tempClassFinancial = new ClassFinancial();

                #region Registration
                // Every column is looked up by name, so the result set must contain each name used
                // below. A missing column makes the indexer throw IndexOutOfRangeException, while
                // a column that is present but holds DBNull is skipped and the property keeps its
                // default.
                if (SD["Registration_Count"] != System.DBNull.Value)
                {
                    // Convert.ToInt32 accepts smallint, int or bigint values alike, so the
                    // column's SQL type can differ as long as the values fit in an int.
                    tempClassFinancial.Registration_Count = Convert.ToInt32(SD["Registration_Count"]);
                }
                if (SD["Registration_Count_FullSession"] != System.DBNull.Value)
                {
                    tempClassFinancial.Registration_Count_FullSession = Convert.ToInt32(SD["Registration_Count_FullSession"]);
                }
                if (SD["Registration_Count_EverySession"] != System.DBNull.Value)
                {
                    tempClassFinancial.Registration_Count_EverySession = Convert.ToInt32(SD["Registration_Count_EverySession"]);
                }
                if (SD["Registration_Count_MultiSession"] != System.DBNull.Value)
                {
                    tempClassFinancial.Registration_Count_MultiSession = Convert.ToInt32(SD["Registration_Count_MultiSession"]);
                }
                if (SD["Class_Sex"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_Sex = Convert.ToInt32(SD["Class_Sex"]);
                }
                if (SD["Class_Capacity"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_Capacity = Convert.ToInt32(SD["Class_Capacity"]);
                }
                if (SD["Class_SessionCount"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_SessionCount = Convert.ToInt32(SD["Class_SessionCount"]);
                }
                if (SD["Class_Duration"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_Duration = Convert.ToInt32(SD["Class_Duration"]);
                }
                if (SD["Class_RollPrintCount"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_RollPrintCount = Convert.ToInt32(SD["Class_RollPrintCount"]);
                }
                if (SD["Class_AllowedAbsentCount"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_AllowedAbsentCount = Convert.ToInt32(SD["Class_AllowedAbsentCount"]);
                }
                // Money and decimal columns arrive as System.Decimal and pass through
                // Convert.ToDecimal without floating-point rounding.
                if (SD["Registration_FinalSalary"] != System.DBNull.Value)
                {
                    tempClassFinancial.Registration_FinalSalary = Convert.ToDecimal(SD["Registration_FinalSalary"]);
                }
                if (SD["Registration_FinalSalary_FullSession"] != System.DBNull.Value)
                {
                    tempClassFinancial.Registration_FinalSalary_FullSession = Convert.ToDecimal(SD["Registration_FinalSalary_FullSession"]);
                }
                if (SD["Registration_FinalSalary_EverySession"] != System.DBNull.Value)
                {
                    tempClassFinancial.Registration_FinalSalary_EverySession = Convert.ToDecimal(SD["Registration_FinalSalary_EverySession"]);
                }
                if (SD["Registration_FinalSalary_MultiSession"] != System.DBNull.Value)
                {
                    tempClassFinancial.Registration_FinalSalary_MultiSession = Convert.ToDecimal(SD["Registration_FinalSalary_MultiSession"]);
                }
                if (SD["Tax"] != System.DBNull.Value)
                {
                    tempClassFinancial.Tax = Convert.ToDecimal(SD["Tax"]);
                }
                if (SD["ForceTax"] != System.DBNull.Value)
                {
                    tempClassFinancial.ForceTax = Convert.ToDecimal(SD["ForceTax"]);
                }
                if (SD["Class_SessionsHeld"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_SessionsHeld = Convert.ToInt32(SD["Class_SessionsHeld"]);
                }
                if (SD["Class_Salary"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_Salary = Convert.ToDecimal(SD["Class_Salary"]);
                }
                if (SD["Class_SessionSalary"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_SessionSalary = Convert.ToDecimal(SD["Class_SessionSalary"]);
                }
                if (SD["Class_ForceSalary"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_ForceSalary = Convert.ToDecimal(SD["Class_ForceSalary"]);
                }
                if (SD["Registration_Stuff"] != System.DBNull.Value)
                {
                    tempClassFinancial.Registration_Stuff = Convert.ToDecimal(SD["Registration_Stuff"]);
                }
                if (SD["Registration_Salary"] != System.DBNull.Value)
                {
                    tempClassFinancial.Registration_Salary = Convert.ToDecimal(SD["Registration_Salary"]);
                }
                if (SD["Registration_Discount"] != System.DBNull.Value)
                {
                    tempClassFinancial.Registration_Discount = Convert.ToDecimal(SD["Registration_Discount"]);
                }
                if (SD["Registration_Paid"] != System.DBNull.Value)
                {
                    tempClassFinancial.Registration_Paid = Convert.ToDecimal(SD["Registration_Paid"]);
                }
                if (SD["Registration_Return"] != System.DBNull.Value)
                {
                    tempClassFinancial.Registration_Return = Convert.ToDecimal(SD["Registration_Return"]);
                }
                if (SD["Registration_Remain"] != System.DBNull.Value)
                {
                    tempClassFinancial.Registration_Remain = Convert.ToDecimal(SD["Registration_Remain"]);
                }
                if (SD["Class_PaymentPrice"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_PaymentPrice = Convert.ToDecimal(SD["Class_PaymentPrice"]);
                }
                // A DBNull date skips the assignment, so the nullable property stays null rather
                // than becoming DateTime.MinValue.
                if (SD["Class_BeginDate"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_BeginDate = Convert.ToDateTime(SD["Class_BeginDate"]);
                }
                if (SD["Class_MidTermDate"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_MidTermDate = Convert.ToDateTime(SD["Class_MidTermDate"]);
                }
                if (SD["Class_EndDate"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_EndDate = Convert.ToDateTime(SD["Class_EndDate"]);
                }
                // For example, a class row whose exam date column is DBNull produces
                // Class_ExamDate == null, while a row with a date produces HasValue true.
                if (SD["Class_ExamDate"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_ExamDate = Convert.ToDateTime(SD["Class_ExamDate"]);
                }

                // Bit columns arrive as bool, and Convert.ToBoolean passes them through. A DBNull
                // flag leaves false, the same result as a stored 0.
                if (SD["Class_Closed"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_Closed = Convert.ToBoolean(SD["Class_Closed"]);
                }
                // Convert.ToByte throws OverflowException for a value outside 0 to 255, so this
                // column's values must stay within that range.
                if (SD["Class_Online"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_Online = Convert.ToByte(SD["Class_Online"]);
                }
                if (SD["Class_Out"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_Out = Convert.ToBoolean(SD["Class_Out"]);
                }
                if (SD["Class_Suspend"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_Suspend = Convert.ToBoolean(SD["Class_Suspend"]);
                }
                if (SD["Class_StudentShow"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_StudentShow = Convert.ToBoolean(SD["Class_StudentShow"]);
                }
                if (SD["Class_GuestShow"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_GuestShow = Convert.ToBoolean(SD["Class_GuestShow"]);
                }
                if (SD["Class_ID"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_ID = Convert.ToInt64(SD["Class_ID"]);
                }
                if (SD["Class_ID"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_ID = Convert.ToInt64(SD["Class_ID"]);
                }
                if (SD["Class_Term_Ref"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_Term_Ref = Convert.ToInt64(SD["Class_Term_Ref"]);
                }
                if (SD["Class_Department_Ref"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_Department_Ref = Convert.ToInt64(SD["Class_Department_Ref"]);
                }
                if (SD["Class_Course_Ref"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_Course_Ref = Convert.ToInt64(SD["Class_Course_Ref"]);
                }
                if (SD["Class_ClassType_Ref"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_ClassType_Ref = Convert.ToInt64(SD["Class_ClassType_Ref"]);
                }
                if (SD["CourseGroup_ID"] != System.DBNull.Value)
                {
                    tempClassFinancial.CourseGroup_ID = Convert.ToInt64(SD["CourseGroup_ID"]);
                }
                if (SD["Class_Branch_Ref"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_Branch_Ref = Convert.ToInt64(SD["Class_Branch_Ref"]);
                }
                // Teacher_ID is the one key assigned to a nullable property. A row with a DBNull
                // teacher keeps Teacher_ID null, while a DBNull Class_ID or other key falls back
                // to 0.
                if (SD["Teacher_ID"] != System.DBNull.Value)
                {
                    tempClassFinancial.Teacher_ID = Convert.ToInt64(SD["Teacher_ID"]);
                }
                // Convert.ToString on a non-null column returns its text form. An empty string
                // stored in the database stays empty, distinct from the null left by DBNull.
                if (SD["Class_Property"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_Property = Convert.ToString(SD["Class_Property"]);
                }
                if (SD["Class_Title"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_Title = Convert.ToString(SD["Class_Title"]);
                }
                if (SD["Class_Description"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_Description = Convert.ToString(SD["Class_Description"]);
                }
                if (SD["Class_EduDescription"] != System.DBNull.Value)
                {
                    tempClassFinancial.Class_EduDescription = Convert.ToString(SD["Class_EduDescription"]);
                }
                if (SD["Course_Name"] != System.DBNull.Value)
                {
                    tempClassFinancial.Course_Name = Convert.ToString(SD["Course_Name"]);
                }
                if (SD["Course_LName"] != System.DBNull.Value)
                {
                    tempClassFinancial.Course_LName = Convert.ToString(SD["Course_LName"]);
                }

                // The payment amount is read as decimal and its type as int, each on its own.
                // Nothing here checks that the two agree.
                if (SD["ClassTeacherRel_Payment"] != System.DBNull.Value)
                {
                    tempClassFinancial.ClassTeacherRel_Payment = Convert.ToDecimal(SD["ClassTeacherRel_Payment"]);
                }
                if (SD["ClassTeacherRel_PaymentType"] != System.DBNull.Value)
                {
                    tempClassFinancial.ClassTeacherRel_PaymentType = Convert.ToInt32(SD["ClassTeacherRel_PaymentType"]);
                }

                // Teacher text columns follow the same rule as the class text: DBNull leaves the
                // property null.
                if (SD["Teacher_LLName"] != System.DBNull.Value)
                {
                    tempClassFinancial.Teacher_LLName = Convert.ToString(SD["Teacher_LLName"]);
                }
                if (SD["Teacher_Code"] != System.DBNull.Value)
                {
                    tempClassFinancial.Teacher_Code = Convert.ToString(SD["Teacher_Code"]);
                }
                if (SD["Teacher_NCode"] != System.DBNull.Value)
                {
                    tempClassFinancial.Teacher_NCode = Convert.ToString(SD["Teacher_NCode"]);
                }
                if (SD["Teacher_Picture"] != System.DBNull.Value)
                {
                    tempClassFinancial.Teacher_Picture = Convert.ToString(SD["Teacher_Picture"]);
                }
                if (SD["Teacher_FName"] != System.DBNull.Value)
                {
                    tempClassFinancial.Teacher_FName = Convert.ToString(SD["Teacher_FName"]);
                }
                if (SD["Teacher_LName"] != System.DBNull.Value)
                {
                    tempClassFinancial.Teacher_LName = Convert.ToString(SD["Teacher_LName"]);
                }
                if (SD["Teacher_LFName"] != System.DBNull.Value)
                {
                    tempClassFinancial.Teacher_LFName = Convert.ToString(SD["Teacher_LFName"]);
                }

                // Term, department, branch, class type and course group names are copied the same
                // way. Each one that is DBNull stays null.
                if (SD["Term_Name"] != System.DBNull.Value)
                {
                    tempClassFinancial.Term_Name = Convert.ToString(SD["Term_Name"]);
                }
                if (SD["Term_LName"] != System.DBNull.Value)
                {
                    tempClassFinancial.Term_LName = Convert.ToString(SD["Term_LName"]);
                }
                if (SD["Department_Name"] != System.DBNull.Value)
                {
                    tempClassFinancial.Department_Name = Convert.ToString(SD["Department_Name"]);
                }
                if (SD["Branch_Name"] != System.DBNull.Value)
                {
                    tempClassFinancial.Branch_Name = Convert.ToString(SD["Branch_Name"]);
                }
                if (SD["Branch_LName"] != System.DBNull.Value)
                {
                    tempClassFinancial.Branch_LName = Convert.ToString(SD["Branch_LName"]);
                }
                if (SD["ClassType_Name"] != System.DBNull.Value)
                {
                    tempClassFinancial.ClassType_Name = Convert.ToString(SD["ClassType_Name"]);
                }
                if (SD["CourseGroup_Name"] != System.DBNull.Value)
                {
                    tempClassFinancial.CourseGroup_Name = Convert.ToString(SD["CourseGroup_Name"]);
                }
                #endregion

                // A row's object is added only after all of its columns are read. An exception
                // while mapping any row escapes the method, and no list is returned.
                result.Add(tempClassFinancial);

            }
            // Closing the reader first releases the result set. Closing the connection then
            // returns it to the ADO.NET pool when pooling is enabled.
            SD.Close();
            objConnection.Close();
            return result;
        }

        //-------------------- SelectAllClassFinancialReportDT
        public static DataTable SelectAllClassFinancialReportDT(int PageNo,
                    int RowCount,
                    long Branch_Company_Ref,
                    long? Class_Branch_Ref = null,
                    long? Class_Department_Ref = null,
                    long? Class_Term_Ref = null,
                    long? Course_CourseGroup_Ref = null,
                    long? Class_Course_Ref = null,
                    long? Class_ClassType_Ref = null,
                    long? Registration_Class_Ref = null,
                    long? Registration_Student_Ref = null,
                    long? Class_Teacher_Ref = null,
                    bool? Class_Closed = null,
                    bool? Class_Suspend = null,
                    DateTime? Class_BeginDate = null,
                    DateTime? Class_EndDate = null
            )
        {
            // The name passed here only labels the table. Fill creates the columns and their types
            // from the result set, so this method, unlike SelectAllClassFinancialReport, has no
            // column list to keep in step with the procedure.
            DataTable result = new DataTable("SelectAllClassFinancialReport");
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand objCommand = new SqlCommand("SelectAllClassFinancialReport", objConnection);
            objCommand.CommandType = System.Data.CommandType.StoredProcedure;

            // The company key and the optional filters below are sent exactly as in
            // SelectAllClassFinancialReport, so equal arguments select the same page.
            objCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);

            if (Class_Branch_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }
            if (Class_Department_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }
            if (Class_Term_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }
            if (Course_CourseGroup_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }
            if (Class_Course_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Class_ClassType_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            }
            if (Registration_Class_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            }
            if (Registration_Student_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            }
            if (Class_Teacher_Ref != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            }
            // A false flag is still sent as bit 0. Only null leaves the parameter out.
            if (Class_Closed != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Closed", Class_Closed);
            }
            if (Class_Suspend != null)
            {
                objCommand.Parameters.AddWithValue("@Class_Suspend", Class_Suspend);
            }
            if (Class_BeginDate != null)
            {
                objCommand.Parameters.AddWithValue("@Class_BeginDate", Class_BeginDate);
            }
            if (Class_EndDate != null)
            {
                objCommand.Parameters.AddWithValue("@Class_EndDate", Class_EndDate);
            }
            // PageNo and RowCount are not checked here. Zero or negative values go to the
            // procedure as given.
            objCommand.Parameters.AddWithValue("@PageNo", PageNo);
            objCommand.Parameters.AddWithValue("@RowCount", RowCount);

            // The adapter takes objCommand as its select command, so it runs the same procedure
            // with the parameters set above.
            SqlDataAdapter objAdapter = new SqlDataAdapter(objCommand);
            // The connection is opened before Fill. Fill leaves a connection in the state it found
            // it, so here it stays open after Fill, and the explicit Close below is what closes
            // it.
            objConnection.Open();
            // Fill adds one DataRow per result row and keeps DBNull as DBNull in the cells. The
            // object mapping, by contrast, turns DBNull into 0, false or null.
            objAdapter.Fill(result);
            objConnection.Close();
            // The returned table holds its own copy of the rows and needs no open connection to be
            // read.
            return result;
        }
    }
}
