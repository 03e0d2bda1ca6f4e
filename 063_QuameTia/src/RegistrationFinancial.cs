/*
 * Runs the paged SelectAllRegistrationFinancialReport stored procedure and maps each returned row
 * into a flat object. Each object holds the registration's money figures, class scheduling data,
 * and the names of the student, teacher, course, term, department and branch involved. The method
 * adds only the filters the caller supplies, always sends the company, status and paging values,
 * and reads the total row count from the rows themselves into a ref argument. Each call opens a
 * new connection and closes it in a finally block, so calls share no state. When the total ends up
 * zero, the page is discarded and an empty list is returned.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// Report row shape. The class has no method that writes to the database, and the loop below
    /// sets each property from the column of the same name.
    /// </summary>
    public class RegistrationFinancial
    {
        /// <summary>
        /// Non-nullable, so a NULL Registration_RegDate leaves DateTime.MinValue rather than null;
        /// the Nullable date properties below stay null instead.
        /// </summary>
        public System.DateTime Registration_RegDate { get; set; }
        public Nullable<System.DateTime> Registration_CancelDate { get; set; }
        public int Registration_SessionCount { get; set; }
        /// <summary>
        /// Registration_Tax and Registration_ForceTax are whole numbers read with Convert.ToInt32.
        /// They are separate from the decimal Tax and ForceTax amounts further down, which come
        /// from their own columns.
        /// </summary>
        public int Registration_Tax { get; set; }
        public int Registration_ForceTax { get; set; }
        /// <summary>
        /// Class_Capacity, Class_SessionCount, Class_Duration and Class_Sex are read with
        /// Convert.ToInt32. A source value outside the int range throws OverflowException, and a
        /// NULL leaves 0.
        /// </summary>
        public int Class_Capacity { get; set; }
        public int Class_SessionCount { get; set; }
        public int Class_Duration { get; set; }
        public int Class_Sex { get; set; }
        /// <summary>
        /// Money columns are all decimal and each is read with Convert.ToDecimal. A NULL column
        /// leaves 0, so a zero here can mean either a stored zero or no value.
        /// </summary>
        public decimal Registration_Salary { get; set; }
        public decimal Registration_SessionSalary { get; set; }
        public decimal Registration_CancelWage { get; set; }
        public decimal Registration_OrgSalary { get; set; }
        public decimal Class_Salary { get; set; }
        public decimal Class_SessionSalary { get; set; }
        public decimal Registration_FinalSalary { get; set; }
        public decimal Registration_Return { get; set; }
        /// <summary>
        /// Registration_Remain is read from its own column as given; it is not computed from the
        /// other money fields in this class.
        /// </summary>
        public decimal Registration_Remain { get; set; }
        public decimal Registration_Discount { get; set; }
        public decimal Registration_Stuff { get; set; }
        /// <summary>
        /// Tax, ForceTax and DetailedPrice have no prefix and are read from columns with exactly
        /// these names, which the procedure must return alongside the prefixed ones.
        /// </summary>
        public decimal Tax { get; set; }
        public decimal ForceTax { get; set; }
        public decimal DetailedPrice { get; set; }
        public Nullable<System.DateTime> Class_BeginDate { get; set; }
        public Nullable<System.DateTime> Class_MidTermDate { get; set; }
        public Nullable<System.DateTime> Class_EndDate { get; set; }
        public Nullable<System.DateTime> Class_ExamDate { get; set; }
        /// <summary>
        /// Declared as double but filled through Convert.ToSingle, so the value passes through
        /// float precision. For example, a stored 17.3 comes back as about 17.299999237060547
        /// rather than 17.3.
        /// </summary>
        public double Registration_Score { get; set; }
        public double Registration_Unit { get; set; }
        /// <summary>
        /// Flags default to false when their column is NULL, so false does not prove the database
        /// holds false.
        /// </summary>
        public bool Registration_Canceled { get; set; }
        public bool Registration_Suspended { get; set; }
        public bool Registration_IsCompany { get; set; }
        public long Registration_ID { get; set; }
        public long Registration_Class_Ref { get; set; }
        public long Registration_Student_Ref { get; set; }
        /// <summary>
        /// These three references are nullable and stay null for a NULL column; the other
        /// references are plain long and become 0 instead.
        /// </summary>
        public Nullable<long> Registration_User_Ref { get; set; }
        public Nullable<long> Registration_Exam_Ref { get; set; }
        public Nullable<long> Registration_ExamScore_Ref { get; set; }
        /// <summary>
        /// Class_Term_Ref is read as a long from each row, even though the method's filter of the
        /// same name is passed to the procedure as a string.
        /// </summary>
        public long Class_Term_Ref { get; set; }
        public long Class_Department_Ref { get; set; }
        public long Class_Course_Ref { get; set; }
        public long Cash_PaymentType_Ref { get; set; }
        public string Registration_CancelDesc { get; set; }
        public string Registration_Description { get; set; }
        public string Class_Title { get; set; }
        public string Class_Property { get; set; }
        public string Class_Description { get; set; }
        /// <summary>
        /// Name and description strings stay null, not empty, when their column is NULL. The guard
        /// skips Convert.ToString, which would otherwise turn DBNull into an empty string.
        /// </summary>
        public string Course_Name { get; set; }
        public string Department_Name { get; set; }
        public long Class_Branch_Ref { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }
        public string Student_Picture { get; set; }
        public string Student_Code { get; set; }
        public string Course_LName { get; set; }
        public string Student_NCode { get; set; }
        public string Student_FName { get; set; }
        public string Student_LName { get; set; }
        public string Student_LFName { get; set; }
        public string Student_LLName { get; set; }
        /// <summary>
        /// Parsed from the column's text with Guid.Parse, so it works whether the column arrives as
        /// a uniqueidentifier or as text. Text that is not a GUID makes Guid.Parse throw
        /// FormatException, which ends the whole call; a NULL leaves Guid.Empty.
        /// </summary>
        public Guid Student_UserID { get; set; }
        /// <summary>
        /// Teacher_ID is a plain long, so a row whose Teacher_ID is NULL reports 0 rather than
        /// null.
        /// </summary>
        public long Teacher_ID { get; set; }
        public string Teacher_Code { get; set; }
        public string Teacher_NCode { get; set; }
        public string Teacher_Picture { get; set; }
        public string Teacher_FName { get; set; }
        public string Teacher_LName { get; set; }
        public string Teacher_LFName { get; set; }
        public string Teacher_LLName { get; set; }
        
        /// <summary>
        /// Returns one page of the report as a list and reports, through TotalCount, the count the
        /// procedure puts in its TotalCount column. PageNo and RowCount are passed through
        /// unchanged, so the procedure alone decides where page numbering starts and how rows are
        /// split into pages. TotalCount is both read and written: the caller's value survives when
        /// no row carries a non-NULL TotalCount, and that value decides at the end whether the page
        /// is kept.
        /// </summary>
        public static List<RegistrationFinancial> SelectAllRegistrationFinancialReport(int PageNo, int RowCount, ref int TotalCount, long Branch_Company_Ref ,Nullable<long> Class_Branch_Ref = null ,Nullable<long> Class_Department_Ref = null ,string Class_Term_Ref = null ,Nullable<long> Course_CourseGroup_Ref = null ,Nullable<long> Class_Course_Ref = null ,Nullable<long> Registration_Class_Ref = null ,Nullable<long> Class_ClassType_Ref = null ,Nullable<long> Registration_Student_Ref = null ,Nullable<long> Class_Teacher_Ref = null ,Nullable<int> Class_Sex = null ,Nullable<byte> Customer_Sex = null ,Nullable<System.DateTime> Registration_RegDateFrom = null ,Nullable<System.DateTime> Registration_RegDateTo = null ,Nullable<long> CustomerBranchRel_MarketingType_Ref = null, byte Status = 0, Nullable<bool> Registration_FromWeb = null)
        {
            List<RegistrationFinancial> RegistrationFinancialList = new List<RegistrationFinancial>();
            SqlConnection DBConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SelectCommand = new SqlCommand("SelectAllRegistrationFinancialReport", DBConnection);
            SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // Zero means no timeout in ADO.NET, so the call waits for the procedure however long
            // it runs instead of failing after the default 30 seconds.
            SelectCommand.CommandTimeout = 0;
            // The company reference is always sent. Each optional filter below is added only when
            // it has a value, so a null argument leaves the parameter out rather than sending a
            // database NULL.
            SelectCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref != null)
            {
                SelectCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }
            if (Class_Department_Ref != null)
            {
                SelectCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }
            // Being a string, this filter is skipped only when null; any other string, including
            // an empty one, is passed on.
            if (Class_Term_Ref != null)
            {
                SelectCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }
            if (Course_CourseGroup_Ref != null)
            {
                SelectCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }
            if (Class_Course_Ref != null)
            {
                SelectCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Registration_Class_Ref != null)
            {
                SelectCommand.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            }
            if (Class_ClassType_Ref != null)
            {
                SelectCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            }
            if (Registration_Student_Ref != null)
            {
                SelectCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            }
            if (Class_Teacher_Ref != null)
            {
                SelectCommand.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            }
            if (Class_Sex != null)
            {
                SelectCommand.Parameters.AddWithValue("@Class_Sex", Class_Sex);
            }
            // Customer_Sex is a byte while Class_Sex is an int. AddWithValue infers the SQL type
            // from the boxed value, so these go out as tinyint and int respectively.
            if (Customer_Sex != null)
            {
                SelectCommand.Parameters.AddWithValue("@Customer_Sex", Customer_Sex);
            }
            // The two date bounds are independent, so either can be given alone.
            if (Registration_RegDateFrom != null)
            {
                SelectCommand.Parameters.AddWithValue("@Registration_RegDateFrom", Registration_RegDateFrom);
            }
            if (Registration_RegDateTo != null)
            {
                SelectCommand.Parameters.AddWithValue("@Registration_RegDateTo", Registration_RegDateTo);
            }
            // This filter is added before the marketing filter even though it is the last
            // argument. Stored procedure parameters are bound by name, so the order of these Add
            // calls does not matter.
            if (Registration_FromWeb != null)
            {
                SelectCommand.Parameters.AddWithValue("@Registration_FromWeb", Registration_FromWeb);
            }
            if (CustomerBranchRel_MarketingType_Ref != null)
            {
                SelectCommand.Parameters.AddWithValue("@CustomerBranchRel_MarketingType_Ref", CustomerBranchRel_MarketingType_Ref);
            }
            // Status is always sent, as 0 when the caller leaves it out, so the procedure never
            // receives it missing.
            SelectCommand.Parameters.AddWithValue("@Status", Status);
            SelectCommand.Parameters.AddWithValue("@PageNo", PageNo);
            SelectCommand.Parameters.AddWithValue("@RowCount", RowCount);
            // Declared outside the try so the finally block can close it; it stays null if Open or
            // ExecuteReader throws.
            SqlDataReader DataReader = null;
            try
            {
            // Unlike the other methods in this document, Open sits inside the try. A failed Open
            // therefore still runs the finally block, where Close on an unopened connection does
            // nothing.
            DBConnection.Open();
            DataReader = SelectCommand.ExecuteReader();
            // One object is created per row. The loop reads until the reader reports no more rows,
            // so only the first result set is mapped even if the procedure returns more.
            while (DataReader.Read())
            {
                var RegistrationFinancialSingle = new RegistrationFinancial();
                // Each column is guarded against DBNull, since the Convert calls and Guid.Parse
                // fail on it. The string indexer throws IndexOutOfRangeException when a named
                // column is absent, so the procedure must return every column named in this loop.
                if (DataReader["Student_UserID"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Student_UserID = Guid.Parse(DataReader["Student_UserID"].ToString());
                }
                if (DataReader["Registration_RegDate"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_RegDate = Convert.ToDateTime(DataReader["Registration_RegDate"]);
                }
                if (DataReader["Registration_CancelDate"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_CancelDate = Convert.ToDateTime(DataReader["Registration_CancelDate"]);
                }
                if (DataReader["Registration_SessionCount"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_SessionCount = Convert.ToInt32(DataReader["Registration_SessionCount"]);
                }
                if (DataReader["Registration_Tax"] != DBNull.Value)
                {
                    // Read as an int even though Tax further down is decimal. Convert.ToInt32
                    // rounds a fractional value to the nearest even number, so 2.5 becomes 2.
                    RegistrationFinancialSingle.Registration_Tax = Convert.ToInt32(DataReader["Registration_Tax"]);
                }
                if (DataReader["Registration_ForceTax"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_ForceTax = Convert.ToInt32(DataReader["Registration_ForceTax"]);
                }
                if (DataReader["Class_Capacity"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Class_Capacity = Convert.ToInt32(DataReader["Class_Capacity"]);
                }
                if (DataReader["Class_SessionCount"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Class_SessionCount = Convert.ToInt32(DataReader["Class_SessionCount"]);
                }
                if (DataReader["Class_Duration"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Class_Duration = Convert.ToInt32(DataReader["Class_Duration"]);
                }
                if (DataReader["Class_Sex"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Class_Sex = Convert.ToInt32(DataReader["Class_Sex"]);
                }
                if (DataReader["Registration_Salary"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_Salary = Convert.ToDecimal(DataReader["Registration_Salary"]);
                }
                if (DataReader["Registration_SessionSalary"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_SessionSalary = Convert.ToDecimal(DataReader["Registration_SessionSalary"]);
                }
                if (DataReader["Registration_CancelWage"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_CancelWage = Convert.ToDecimal(DataReader["Registration_CancelWage"]);
                }
                if (DataReader["Registration_OrgSalary"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_OrgSalary = Convert.ToDecimal(DataReader["Registration_OrgSalary"]);
                }
                if (DataReader["Class_Salary"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Class_Salary = Convert.ToDecimal(DataReader["Class_Salary"]);
                }
                if (DataReader["Class_SessionSalary"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Class_SessionSalary = Convert.ToDecimal(DataReader["Class_SessionSalary"]);
                }
                if (DataReader["Registration_FinalSalary"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_FinalSalary = Convert.ToDecimal(DataReader["Registration_FinalSalary"]);
                }
                if (DataReader["Registration_Return"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_Return = Convert.ToDecimal(DataReader["Registration_Return"]);
                }
                if (DataReader["Registration_Discount"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_Discount = Convert.ToDecimal(DataReader["Registration_Discount"]);
                }
                if (DataReader["Registration_Stuff"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_Stuff = Convert.ToDecimal(DataReader["Registration_Stuff"]);
                }
                if (DataReader["Tax"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Tax = Convert.ToDecimal(DataReader["Tax"]);
                }
                if (DataReader["ForceTax"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.ForceTax = Convert.ToDecimal(DataReader["ForceTax"]);
                }
                if (DataReader["Registration_Remain"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_Remain = Convert.ToDecimal(DataReader["Registration_Remain"]);
                }
                if (DataReader["DetailedPrice"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.DetailedPrice = Convert.ToDecimal(DataReader["DetailedPrice"]);
                }
                if (DataReader["Class_BeginDate"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Class_BeginDate = Convert.ToDateTime(DataReader["Class_BeginDate"]);
                }
                if (DataReader["Class_MidTermDate"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Class_MidTermDate = Convert.ToDateTime(DataReader["Class_MidTermDate"]);
                }
                if (DataReader["Class_EndDate"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Class_EndDate = Convert.ToDateTime(DataReader["Class_EndDate"]);
                }
                if (DataReader["Class_ExamDate"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Class_ExamDate = Convert.ToDateTime(DataReader["Class_ExamDate"]);
                }
                if (DataReader["Registration_Score"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_Score = Convert.ToSingle(DataReader["Registration_Score"]);
                }
                if (DataReader["Registration_Unit"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_Unit = Convert.ToSingle(DataReader["Registration_Unit"]);
                }
                if (DataReader["Registration_Canceled"] != DBNull.Value)
                {
                    // Convert.ToBoolean takes a bit column's bool directly and also treats any
                    // nonzero number as true. An integer flag column would therefore map 0 to
                    // false and 1 to true.
                    RegistrationFinancialSingle.Registration_Canceled = Convert.ToBoolean(DataReader["Registration_Canceled"]);
                }
                if (DataReader["Registration_Suspended"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_Suspended = Convert.ToBoolean(DataReader["Registration_Suspended"]);
                }
                if (DataReader["Registration_IsCompany"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_IsCompany = Convert.ToBoolean(DataReader["Registration_IsCompany"]);
                }
                if (DataReader["Registration_ID"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_ID = Convert.ToInt64(DataReader["Registration_ID"]);
                }
                if (DataReader["Registration_Class_Ref"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_Class_Ref = Convert.ToInt64(DataReader["Registration_Class_Ref"]);
                }
                if (DataReader["Registration_Student_Ref"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_Student_Ref = Convert.ToInt64(DataReader["Registration_Student_Ref"]);
                }
                if (DataReader["Registration_User_Ref"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_User_Ref = Convert.ToInt64(DataReader["Registration_User_Ref"]);
                }
                if (DataReader["Registration_Exam_Ref"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_Exam_Ref = Convert.ToInt64(DataReader["Registration_Exam_Ref"]);
                }
                if (DataReader["Registration_ExamScore_Ref"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_ExamScore_Ref = Convert.ToInt64(DataReader["Registration_ExamScore_Ref"]);
                }
                if (DataReader["Teacher_ID"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Teacher_ID = Convert.ToInt64(DataReader["Teacher_ID"]);
                }
                if (DataReader["Class_Branch_Ref"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Class_Branch_Ref = Convert.ToInt64(DataReader["Class_Branch_Ref"]);
                }
                if (DataReader["Class_Term_Ref"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Class_Term_Ref = Convert.ToInt64(DataReader["Class_Term_Ref"]);
                }
                if (DataReader["Class_Department_Ref"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Class_Department_Ref = Convert.ToInt64(DataReader["Class_Department_Ref"]);
                }
                if (DataReader["Class_Course_Ref"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Class_Course_Ref = Convert.ToInt64(DataReader["Class_Course_Ref"]);
                }
                if (DataReader["Cash_PaymentType_Ref"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Cash_PaymentType_Ref = Convert.ToInt64(DataReader["Cash_PaymentType_Ref"]);
                }
                if (DataReader["Registration_CancelDesc"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_CancelDesc = Convert.ToString(DataReader["Registration_CancelDesc"]);
                }
                if (DataReader["Registration_Description"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Registration_Description = Convert.ToString(DataReader["Registration_Description"]);
                }
                if (DataReader["Class_Title"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Class_Title = Convert.ToString(DataReader["Class_Title"]);
                }
                if (DataReader["Class_Property"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Class_Property = Convert.ToString(DataReader["Class_Property"]);
                }
                if (DataReader["Class_Description"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Class_Description = Convert.ToString(DataReader["Class_Description"]);
                }
                if (DataReader["Course_Name"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Course_Name = Convert.ToString(DataReader["Course_Name"]);
                }
                if (DataReader["Student_Picture"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Student_Picture = Convert.ToString(DataReader["Student_Picture"]);
                }
                if (DataReader["Student_Code"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Student_Code = Convert.ToString(DataReader["Student_Code"]);
                }
                if (DataReader["Course_LName"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Course_LName = Convert.ToString(DataReader["Course_LName"]);
                }
                if (DataReader["Student_NCode"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Student_NCode = Convert.ToString(DataReader["Student_NCode"]);
                }
                if (DataReader["Student_FName"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Student_FName = Convert.ToString(DataReader["Student_FName"]);
                }
                if (DataReader["Student_LName"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Student_LName = Convert.ToString(DataReader["Student_LName"]);
                }
                if (DataReader["Student_LFName"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Student_LFName = Convert.ToString(DataReader["Student_LFName"]);
                }
                if (DataReader["Student_LLName"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Student_LLName = Convert.ToString(DataReader["Student_LLName"]);
                }
                if (DataReader["Department_Name"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Department_Name = Convert.ToString(DataReader["Department_Name"]);
                }
                if (DataReader["Term_Name"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Term_Name = Convert.ToString(DataReader["Term_Name"]);
                }
                if (DataReader["Term_LName"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Term_LName = Convert.ToString(DataReader["Term_LName"]);
                }
                if (DataReader["Branch_Name"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Branch_Name = Convert.ToString(DataReader["Branch_Name"]);
                }
                if (DataReader["Branch_LName"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Branch_LName = Convert.ToString(DataReader["Branch_LName"]);
                }
                if (DataReader["Teacher_Code"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Teacher_Code = Convert.ToString(DataReader["Teacher_Code"]);
                }
                if (DataReader["Teacher_NCode"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Teacher_NCode = Convert.ToString(DataReader["Teacher_NCode"]);
                }
                if (DataReader["Teacher_FName"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Teacher_FName = Convert.ToString(DataReader["Teacher_FName"]);
                }
                if (DataReader["Teacher_LName"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Teacher_LName = Convert.ToString(DataReader["Teacher_LName"]);
                }
                if (DataReader["Teacher_Picture"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Teacher_Picture = Convert.ToString(DataReader["Teacher_Picture"]);
                }
                if (DataReader["Teacher_LFName"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Teacher_LFName = Convert.ToString(DataReader["Teacher_LFName"]);
                }
                if (DataReader["Teacher_LLName"] != DBNull.Value)
                {
                    RegistrationFinancialSingle.Teacher_LLName = Convert.ToString(DataReader["Teacher_LLName"]);
                }
                // TotalCount is read from every row, and the last non-NULL value wins. For
                // example, a procedure that repeats 120 on each of 20 rows leaves TotalCount at
                // 120.
                if (DataReader["TotalCount"] != DBNull.Value)
                {
                    TotalCount = Convert.ToInt32(DataReader["TotalCount"]);
                }
                // Rows are appended in reader order, so the list keeps whatever order the
                // procedure's result has.
                RegistrationFinancialList.Add(RegistrationFinancialSingle);
            }
            }
            finally
            {
                // The reader is closed before the connection, and both closes happen even when a
                // conversion in the loop throws partway through a row.
                if (DataReader != null)
                {
                    DataReader.Close();
                }
                DBConnection.Close();
            }
            // A zero total discards the rows already read. For example, if the caller passes
            // TotalCount as 0 and the procedure returns 15 rows whose TotalCount column is NULL,
            // TotalCount stays 0 and the method returns an empty list. Had the caller passed 40
            // instead, the same 15 rows would be kept.
            if (TotalCount == 0)
            {
                RegistrationFinancialList.Clear();
            }
            // The result is never null: an empty list comes back when no row was returned or when
            // the total was zero.
            return RegistrationFinancialList;
        }
    }
}
