/*
 * Maps rows from SQL Server stored procedures into flat PaymentDue objects or into DataTables.
 * Each row joins payment-due columns with registration, class, course, term, branch, student and
 * teacher columns. Every static method opens its own SqlConnection from the "DefaultConnection"
 * connection string, runs one stored procedure and closes the connection before returning. No
 * connection or reader is shared between calls, so the methods can be called in any order. The
 * list methods copy each non-null column into the matching property by hand, while the DataTable
 * variants give the same procedures to a SqlDataAdapter. The report methods share one set of
 * optional filters and send only the ones the caller supplies.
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
    /// Holds one result row. It carries columns from several joined tables, so a single instance
    /// describes a payment due together with its registration, class, course, term, branch, student
    /// and teacher. Properties that a query does not return, or that come back NULL, keep their C#
    /// defaults (0, false, null, DateTime.MinValue). Callers need to know which method filled an
    /// instance before relying on a given field.
    /// </summary>
    public class PaymentDue
    {
        /// <summary>
        /// These are the payment-due columns. Only the nullable ones can carry a database NULL
        /// through to the caller; a NULL in a non-nullable one such as PaymentDue_Amount leaves it
        /// at 0.
        /// </summary>
        public Int64 PaymentDue_ID { get; set; }
        public Int64 PaymentDue_Term_Ref { get; set; }
        /// <summary>
        /// Nullable, so a NULL reference column reads back as null rather than 0; every reader sets
        /// it only when the column is not DBNull.
        /// </summary>
        public Int64? PaymentDue_Registration_Ref { get; set; }
        public Int64 PaymentDue_Customer_Ref { get; set; }
        public DateTime PaymentDue_Date { get; set; }
        public decimal PaymentDue_Amount { get; set; }
        /// <summary>
        /// Stays null when the column is NULL. The readers never substitute a date, so null here
        /// means the procedure returned no payment date for the row.
        /// </summary>
        public DateTime? PaymentDue_PaymentDate { get; set; }
        /// <summary>
        /// Read with Convert.ToInt32. A NULL column leaves it at 0, which looks the same as a
        /// stored 0.
        /// </summary>
        public int PaymentDue_Deferment { get; set; }
        public decimal PaymentDue_Penalty { get; set; }
        /// <summary>
        /// Filled only by SelectAllPaymentDueReport and SelectTodayPaymentDue. SelectAllPaymentDue
        /// never reads this column, so instances from it always hold null here.
        /// </summary>
        public DateTime? PaymentDue_LastPaymentDate { get; set; }
        /// <summary>
        /// Registration columns start here and are read from the same result row as the payment-due
        /// fields above.
        /// </summary>
        public Int64 Registration_ID { get; set; }
        public Int64 Registration_Class_Ref { get; set; }
        public Int64 Registration_Student_Ref { get; set; }
        public DateTime Registration_RegDate { get; set; }
        public decimal Registration_Salary { get; set; }
        public decimal Registration_SessionSalary { get; set; }
        public int Registration_SessionCount { get; set; }
        public bool Registration_Canceled { get; set; }
        public DateTime? Registration_CancelDate { get; set; }
        public string Registration_CancelDesc { get; set; }
        public decimal Registration_CancelWage { get; set; }
        public string Registration_Description { get; set; }
        public int Registration_Tax { get; set; }
        public int Registration_ForceTax { get; set; }
        public Int64? Registration_User_Ref { get; set; }
        public Int64? Registration_Exam_Ref { get; set; }
        public Int64? Registration_ExamScore_Ref { get; set; }
        /// <summary>
        /// Read with Convert.ToSingle, so a SQL float arriving as a double is narrowed to single
        /// precision; for example, 17.123456789 comes back as roughly 17.12346.
        /// </summary>
        public float Registration_Score { get; set; }
        public bool Registration_Suspended { get; set; }
        public bool Registration_IsCompany { get; set; }
        public decimal Registration_OrgSalary { get; set; }
        public float Registration_Unit { get; set; }
        /// <summary>
        /// Registration_FinalSalary, Registration_Paid and Registration_Remain are filled only by
        /// SelectAllPaymentDueReport and SelectTodayPaymentDue. SelectAllPaymentDue does not read
        /// these columns, so its instances keep 0 in all three.
        /// </summary>
        public decimal Registration_FinalSalary { get; set; }
        public decimal Registration_Paid { get; set; }
        public decimal Registration_Remain { get; set; }
        /// <summary>
        /// Class columns. The four class dates are nullable and stay null when the column is NULL,
        /// while the numeric class fields fall back to 0.
        /// </summary>
        public string Class_Title { get; set; }
        public string Class_Property { get; set; }
        public DateTime? Class_BeginDate { get; set; }
        public DateTime? Class_MidTermDate { get; set; }
        public DateTime? Class_EndDate { get; set; }
        public DateTime? Class_ExamDate { get; set; }
        public int Class_Capacity { get; set; }
        public int Class_SessionCount { get; set; }
        public int Class_Duration { get; set; }
        public decimal Class_Salary { get; set; }
        public decimal Class_SessionSalary { get; set; }
        public string Class_Description { get; set; }
        public int Class_Sex { get; set; }
        public Int64 Class_Term_Ref { get; set; }
        public Int64 Class_Course_Ref { get; set; }
        public Int64 Class_ClassType_Ref { get; set; }
        /// <summary>
        /// Lookup names and identifiers for course group, course, term and branch. Each is copied
        /// only when its column is non-null, so a NULL shows up as a null string or a 0 identifier.
        /// </summary>
        public Int64 CourseGroup_ID { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }
        /// <summary>
        /// Student columns. Student_Phone and Student_Mobile are read only by
        /// SelectAllPaymentDueReport and SelectTodayPaymentDue, and SelectAllPaymentDue leaves them
        /// null.
        /// </summary>
        public string Student_NCode { get; set; }
        public string Student_FName { get; set; }
        public string Student_LName { get; set; }
        public string Student_Picture { get; set; }
        public string Student_Code { get; set; }
        public string Student_Phone { get; set; }
        public string Student_Mobile { get; set; }
        /// <summary>
        /// Set only by SelectAllPaymentDueReport, which parses the column's text with Guid.Parse;
        /// the other two list readers never assign it.
        /// </summary>
        public Guid Student_UserID { get; set; }
        public Int64 Class_Branch_Ref { get; set; }
        public Int64 Class_Department_Ref { get; set; }
        public string ClassType_Name { get; set; }
        public string CourseGroup_Name { get; set; }
        /// <summary>
        /// Teacher columns. Every list reader fills all four when the columns are non-null.
        /// </summary>
        public Int64 Teacher_ID { get; set; }
        public string Teacher_NCode { get; set; }
        public string Teacher_FName { get; set; }
        public string Teacher_LName { get; set; }
        #region PaymentDue
        /// <summary>
        /// Returns every row the SelectAllPaymentDue procedure yields for one registration, as one
        /// PaymentDue per row in reader order. No rows gives an empty list, never null. An
        /// exception from opening the connection, executing the procedure or converting a column
        /// propagates to the caller uncaught.
        /// </summary>
        public static List<PaymentDue> SelectAllPaymentDue(Int64 Registration_ID)
        {
            // Built row by row and returned without sorting, so the procedure's row order is what
            // the caller sees.
            List<PaymentDue> PaymentNotif = new List<PaymentDue>();
            // Creates a new connection per call from the "DefaultConnection" entry in the
            // application configuration. If that entry is absent, the indexer yields null and
            // reading ConnectionString throws before any database work starts.
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SelectCommand = new SqlCommand("SelectAllPaymentDue", cnn);
            // StoredProcedure makes the command text a procedure name, and parameters bind by
            // name, so the order in which they are added does not matter.
            SelectCommand.CommandType = CommandType.StoredProcedure;
            // AddWithValue infers the SQL type from the argument, so an Int64 is sent as bigint.
            SelectCommand.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            cnn.Open();
            // The reader streams rows while the connection stays open, which is why the connection
            // is closed only after the loop and the reader are finished.
            SqlDataReader data = SelectCommand.ExecuteReader();
            while (data.Read())
            {
                // A fresh object per row, so no value carries over from one row to the next; any
                // column not read below keeps its default.
                PaymentDue Add = new PaymentDue();
                // Every assignment follows the same rule: DBNull leaves the property untouched,
                // and anything else goes through Convert. For example, a NULL
                // Registration_CancelDate leaves the nullable property null, while a NULL
                // PaymentDue_Deferment leaves the int at 0. Looking up a column name the procedure
                // does not return throws IndexOutOfRangeException, so every name used here must
                // stay in the procedure's result set.
                if (data["Registration_RegDate"] != DBNull.Value) Add.Registration_RegDate = Convert.ToDateTime(data["Registration_RegDate"]);
                if (data["Registration_CancelDate"] != DBNull.Value) Add.Registration_CancelDate = Convert.ToDateTime(data["Registration_CancelDate"]);
                if (data["PaymentDue_Deferment"] != DBNull.Value) Add.PaymentDue_Deferment = Convert.ToInt32(data["PaymentDue_Deferment"]);
                if (data["Registration_SessionCount"] != DBNull.Value) Add.Registration_SessionCount = Convert.ToInt32(data["Registration_SessionCount"]);
                // Registration_Tax and Registration_ForceTax are copied as plain integers and are
                // not combined or checked here.
                if (data["Registration_Tax"] != DBNull.Value) Add.Registration_Tax = Convert.ToInt32(data["Registration_Tax"]);
                if (data["Registration_ForceTax"] != DBNull.Value) Add.Registration_ForceTax = Convert.ToInt32(data["Registration_ForceTax"]);
                if (data["Class_Capacity"] != DBNull.Value) Add.Class_Capacity = Convert.ToInt32(data["Class_Capacity"]);
                if (data["Class_SessionCount"] != DBNull.Value) Add.Class_SessionCount = Convert.ToInt32(data["Class_SessionCount"]);
                if (data["Class_Duration"] != DBNull.Value) Add.Class_Duration = Convert.ToInt32(data["Class_Duration"]);
                // Class_Sex is kept as the raw integer; this code gives its values no meaning.
                if (data["Class_Sex"] != DBNull.Value) Add.Class_Sex = Convert.ToInt32(data["Class_Sex"]);
                // Money columns use Convert.ToDecimal, which keeps the exact value of a SQL
                // decimal or money column; a NULL leaves 0m.
                if (data["PaymentDue_Amount"] != DBNull.Value) Add.PaymentDue_Amount = Convert.ToDecimal(data["PaymentDue_Amount"]);
                if (data["PaymentDue_Penalty"] != DBNull.Value) Add.PaymentDue_Penalty = Convert.ToDecimal(data["PaymentDue_Penalty"]);
                if (data["Registration_Salary"] != DBNull.Value) Add.Registration_Salary = Convert.ToDecimal(data["Registration_Salary"]);
                if (data["Registration_SessionSalary"] != DBNull.Value) Add.Registration_SessionSalary = Convert.ToDecimal(data["Registration_SessionSalary"]);
                if (data["Registration_CancelWage"] != DBNull.Value) Add.Registration_CancelWage = Convert.ToDecimal(data["Registration_CancelWage"]);
                if (data["Registration_OrgSalary"] != DBNull.Value) Add.Registration_OrgSalary = Convert.ToDecimal(data["Registration_OrgSalary"]);
                if (data["Class_Salary"] != DBNull.Value) Add.Class_Salary = Convert.ToDecimal(data["Class_Salary"]);
                if (data["Class_SessionSalary"] != DBNull.Value) Add.Class_SessionSalary = Convert.ToDecimal(data["Class_SessionSalary"]);
                // PaymentDue_Date is non-nullable, so a NULL column leaves it at DateTime.MinValue
                // rather than null, unlike PaymentDue_PaymentDate on the next line.
                if (data["PaymentDue_Date"] != DBNull.Value) Add.PaymentDue_Date = Convert.ToDateTime(data["PaymentDue_Date"]);
                if (data["PaymentDue_PaymentDate"] != DBNull.Value) Add.PaymentDue_PaymentDate = Convert.ToDateTime(data["PaymentDue_PaymentDate"]);
                if (data["Class_BeginDate"] != DBNull.Value) Add.Class_BeginDate = Convert.ToDateTime(data["Class_BeginDate"]);
                if (data["Class_MidTermDate"] != DBNull.Value) Add.Class_MidTermDate = Convert.ToDateTime(data["Class_MidTermDate"]);
                if (data["Class_EndDate"] != DBNull.Value) Add.Class_EndDate = Convert.ToDateTime(data["Class_EndDate"]);
                if (data["Class_ExamDate"] != DBNull.Value) Add.Class_ExamDate = Convert.ToDateTime(data["Class_ExamDate"]);
                if (data["Registration_Score"] != DBNull.Value) Add.Registration_Score = Convert.ToSingle(data["Registration_Score"]);
                if (data["Registration_Unit"] != DBNull.Value) Add.Registration_Unit = Convert.ToSingle(data["Registration_Unit"]);
                // Convert.ToBoolean turns a bit column into true or false; for a numeric column,
                // any non-zero value such as 2 becomes true.
                if (data["Registration_Canceled"] != DBNull.Value) Add.Registration_Canceled = Convert.ToBoolean(data["Registration_Canceled"]);
                if (data["Registration_Suspended"] != DBNull.Value) Add.Registration_Suspended = Convert.ToBoolean(data["Registration_Suspended"]);
                if (data["Registration_IsCompany"] != DBNull.Value) Add.Registration_IsCompany = Convert.ToBoolean(data["Registration_IsCompany"]);

                // Identifier and reference columns go through Convert.ToInt64. Assigning the
                // result to a nullable property such as PaymentDue_Registration_Ref wraps it, so
                // only a NULL column yields null there.
                if (data["PaymentDue_ID"] != DBNull.Value) Add.PaymentDue_ID = Convert.ToInt64(data["PaymentDue_ID"]);
                if (data["PaymentDue_Term_Ref"] != DBNull.Value) Add.PaymentDue_Term_Ref = Convert.ToInt64(data["PaymentDue_Term_Ref"]);
                if (data["PaymentDue_Registration_Ref"] != DBNull.Value) Add.PaymentDue_Registration_Ref = Convert.ToInt64(data["PaymentDue_Registration_Ref"]);
                if (data["PaymentDue_Customer_Ref"] != DBNull.Value) Add.PaymentDue_Customer_Ref = Convert.ToInt64(data["PaymentDue_Customer_Ref"]);

                // Registration_ID is read back from the result even though the caller supplied it,
                // so each object carries it without the caller setting it.
                if (data["Registration_ID"] != DBNull.Value) Add.Registration_ID = Convert.ToInt64(data["Registration_ID"]);
                if (data["Registration_Class_Ref"] != DBNull.Value) Add.Registration_Class_Ref = Convert.ToInt64(data["Registration_Class_Ref"]);
                if (data["Class_Branch_Ref"] != DBNull.Value) Add.Class_Branch_Ref = Convert.ToInt64(data["Class_Branch_Ref"]);
                if (data["Class_Department_Ref"] != DBNull.Value) Add.Class_Department_Ref = Convert.ToInt64(data["Class_Department_Ref"]);
                if (data["Class_ClassType_Ref"] != DBNull.Value) Add.Class_ClassType_Ref = Convert.ToInt64(data["Class_ClassType_Ref"]);
                if (data["CourseGroup_ID"] != DBNull.Value) Add.CourseGroup_ID = Convert.ToInt64(data["CourseGroup_ID"]);
                if (data["Teacher_ID"] != DBNull.Value) Add.Teacher_ID = Convert.ToInt64(data["Teacher_ID"]);

                if (data["Registration_Student_Ref"] != DBNull.Value) Add.Registration_Student_Ref = Convert.ToInt64(data["Registration_Student_Ref"]);
                if (data["Registration_User_Ref"] != DBNull.Value) Add.Registration_User_Ref = Convert.ToInt64(data["Registration_User_Ref"]);
                if (data["Registration_Exam_Ref"] != DBNull.Value) Add.Registration_Exam_Ref = Convert.ToInt64(data["Registration_Exam_Ref"]);
                if (data["Registration_ExamScore_Ref"] != DBNull.Value) Add.Registration_ExamScore_Ref = Convert.ToInt64(data["Registration_ExamScore_Ref"]);

                if (data["Class_Term_Ref"] != DBNull.Value) Add.Class_Term_Ref = Convert.ToInt64(data["Class_Term_Ref"]);
                if (data["Class_Course_Ref"] != DBNull.Value) Add.Class_Course_Ref = Convert.ToInt64(data["Class_Course_Ref"]);
                // Text columns use Convert.ToString. Because DBNull is filtered first, a string
                // property is null only when its column is NULL.
                if (data["Registration_CancelDesc"] != DBNull.Value) Add.Registration_CancelDesc = Convert.ToString(data["Registration_CancelDesc"]);
                if (data["Registration_Description"] != DBNull.Value) Add.Registration_Description = Convert.ToString(data["Registration_Description"]);

                if (data["ClassType_Name"] != DBNull.Value) Add.ClassType_Name = Convert.ToString(data["ClassType_Name"]);
                if (data["CourseGroup_Name"] != DBNull.Value) Add.CourseGroup_Name = Convert.ToString(data["CourseGroup_Name"]);
                if (data["Class_Title"] != DBNull.Value) Add.Class_Title = Convert.ToString(data["Class_Title"]);
                if (data["Class_Property"] != DBNull.Value) Add.Class_Property = Convert.ToString(data["Class_Property"]);
                if (data["Class_Description"] != DBNull.Value) Add.Class_Description = Convert.ToString(data["Class_Description"]);

                if (data["Course_Name"] != DBNull.Value) Add.Course_Name = Convert.ToString(data["Course_Name"]);
                if (data["Teacher_LName"] != DBNull.Value) Add.Teacher_LName = Convert.ToString(data["Teacher_LName"]);

                if (data["Student_NCode"] != DBNull.Value) Add.Student_NCode = Convert.ToString(data["Student_NCode"]);
                if (data["Student_FName"] != DBNull.Value) Add.Student_FName = Convert.ToString(data["Student_FName"]);
                if (data["Student_LName"] != DBNull.Value) Add.Student_LName = Convert.ToString(data["Student_LName"]);
                if (data["Student_Picture"] != DBNull.Value) Add.Student_Picture = Convert.ToString(data["Student_Picture"]);
                if (data["Student_Code"] != DBNull.Value) Add.Student_Code = Convert.ToString(data["Student_Code"]);

                if (data["Teacher_NCode"] != DBNull.Value) Add.Teacher_NCode = Convert.ToString(data["Teacher_NCode"]);
                if (data["Teacher_FName"] != DBNull.Value) Add.Teacher_FName = Convert.ToString(data["Teacher_FName"]);

                if (data["Course_LName"] != DBNull.Value) Add.Course_LName = Convert.ToString(data["Course_LName"]);
                if (data["Term_Name"] != DBNull.Value) Add.Term_Name = Convert.ToString(data["Term_Name"]);
                if (data["Term_LName"] != DBNull.Value) Add.Term_LName = Convert.ToString(data["Term_LName"]);
                if (data["Branch_Name"] != DBNull.Value) Add.Branch_Name = Convert.ToString(data["Branch_Name"]);
                if (data["Branch_LName"] != DBNull.Value) Add.Branch_LName = Convert.ToString(data["Branch_LName"]);
                // Appended only after every column is copied, so a conversion failure on any
                // column aborts the whole call instead of adding a partial row.
                PaymentNotif.Add(Add);
            }
            // On the normal path the reader is closed first and then the connection; an exception
            // thrown earlier skips both calls.
            data.Close();
            cnn.Close();
            return PaymentNotif;
        }
        /// <summary>
        /// Calls the same procedure with the same parameter as SelectAllPaymentDue but returns the
        /// raw result as a DataTable. Every column the procedure returns is kept, including ones
        /// PaymentDue has no property for, and no DBNull filtering or type conversion happens.
        /// </summary>
        public static DataTable SelectAllPaymentDueDT(Int64 Registration_ID)
        {
            // The table is named after the procedure; the name has no effect on which rows are
            // loaded.
            DataTable Dt = new DataTable("SelectAllPaymentDue");
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SelectCommand = new SqlCommand("SelectAllPaymentDue", cnn);
            SelectCommand.CommandType = CommandType.StoredProcedure;
            SelectCommand.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            // The adapter uses this command as its SelectCommand, so Fill runs it against cnn.
            SqlDataAdapter adapt = new SqlDataAdapter(SelectCommand);
            // Because the connection is opened explicitly, Fill finds it open and leaves it open,
            // and the Close below is what releases it. If the connection were still closed, Fill
            // would open and close it by itself.
            cnn.Open();
            // Fill adds one DataRow per result row, with column types taken from the reader.
            adapt.Fill(Dt);
            cnn.Close();
            return Dt;
        }
        /// <summary>
        /// Returns how many rows match the given filters, read from the first column of the first
        /// row returned by SelectAllPaymentDueReportCount. It takes the same filter arguments as
        /// SelectAllPaymentDueReport minus the paging pair, so the same filter values can be passed
        /// to both.
        /// </summary>
        public static int SelectAllPaymentDueReportCount(Int64 Branch_Company_Ref, Int64? Class_Branch_Ref = null, Int64? Class_Department_Ref = null, Int64? Class_Term_Ref = null, Int64? Course_CourseGroup_Ref = null, Int64? Class_Course_Ref = null, Int64? Registration_Class_Ref = null, Int64? Registration_Student_Ref = null, DateTime? PaymentDue_DateFrom = null, DateTime? PaymentDue_DateTo = null, byte? PaymentDue_Status = null)
        {
            // Stays 0 when the procedure returns no row, so an empty result and a real count of
            // zero look the same to the caller.
            int Count = 0;
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SqlCmd = new SqlCommand("SelectAllPaymentDueReportCount", cnn);
            SqlCmd.CommandType = CommandType.StoredProcedure;
            // The company reference is the one filter always sent; each optional filter below is
            // added only when it has a value.
            SqlCmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            // A null filter is left out of the parameter list entirely rather than sent as DBNull,
            // so the procedure uses that parameter's declared default. If the procedure declared
            // no default, SQL Server would reject the call for the absent parameter.
            if (Class_Branch_Ref != null)
            {
                SqlCmd.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }
            if (Class_Department_Ref != null)
            {
                SqlCmd.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }
            if (Class_Term_Ref != null)
            {
                SqlCmd.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }
            if (Course_CourseGroup_Ref != null)
            {
                SqlCmd.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }
            if (Class_Course_Ref != null)
            {
                SqlCmd.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Registration_Class_Ref != null)
            {
                SqlCmd.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            }
            if (Registration_Student_Ref != null)
            {
                SqlCmd.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            }
            // The two date bounds are independent: passing only PaymentDue_DateFrom sends just
            // that parameter, and how each bound is compared is decided by the procedure.
            if (PaymentDue_DateFrom != null)
            {
                SqlCmd.Parameters.AddWithValue("@PaymentDue_DateFrom", PaymentDue_DateFrom);
            }
            if (PaymentDue_DateTo != null)
            {
                SqlCmd.Parameters.AddWithValue("@PaymentDue_DateTo", PaymentDue_DateTo);
            }
            if (PaymentDue_Status != null)
            {
                // AddWithValue infers a byte as tinyint.
                SqlCmd.Parameters.AddWithValue("@PaymentDue_Status", PaymentDue_Status);
            }
            cnn.Open();
            // Only the first row's first column is used; any further rows or columns are ignored.
            SqlDataReader data = SqlCmd.ExecuteReader();
            if (data.Read())
            {
                // Convert.ToInt32 accepts an int, bigint or decimal count; a bigint above
                // Int32.MaxValue would throw OverflowException here.
                Count = Convert.ToInt32(data[0]);
            }
            data.Close();
            cnn.Close();
            return Count;
        }
        /// <summary>
        /// Returns one page of the filtered report as PaymentDue objects. The filters behave as in
        /// SelectAllPaymentDueReportCount, and PageNo and RowCount are passed through unchanged, so
        /// the procedure alone decides how a page is numbered and sized.
        /// </summary>
        public static List<PaymentDue> SelectAllPaymentDueReport(int PageNo, int RowCount, Int64 Branch_Company_Ref, Int64? Class_Branch_Ref = null, Int64? Class_Department_Ref = null, Int64? Class_Term_Ref = null, Int64? Course_CourseGroup_Ref = null, Int64? Class_Course_Ref = null, Int64? Registration_Class_Ref = null, Int64? Registration_Student_Ref = null, DateTime? PaymentDue_DateFrom = null, DateTime? PaymentDue_DateTo = null, byte? PaymentDue_Status = null)
        {
            List<PaymentDue> PaymentNotif = new List<PaymentDue>();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // Both the list form and the DataTable form call this same procedure by name, so both
            // rely on the same result columns.
            SqlCommand SelectCommand = new SqlCommand("SelectAllPaymentDueReport", cnn);
            SelectCommand.CommandType = CommandType.StoredProcedure;
            // Any filter added here needs the same addition in SelectAllPaymentDueReportCount and
            // SelectAllPaymentDueReportDT, because the three methods build their filter lists
            // separately.
            SelectCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref != null)
            {
                SelectCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }
            if (Class_Department_Ref != null)
            {
                SelectCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }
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
            if (Registration_Student_Ref != null)
            {
                SelectCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            }
            if (PaymentDue_DateFrom != null)
            {
                SelectCommand.Parameters.AddWithValue("@PaymentDue_DateFrom", PaymentDue_DateFrom);
            }
            if (PaymentDue_DateTo != null)
            {
                SelectCommand.Parameters.AddWithValue("@PaymentDue_DateTo", PaymentDue_DateTo);
            }
            if (PaymentDue_Status != null)
            {
                SelectCommand.Parameters.AddWithValue("@PaymentDue_Status", PaymentDue_Status);
            }
            // PageNo and RowCount have no default values and are always sent; zero or negative
            // values reach the procedure unchecked.
            SelectCommand.Parameters.AddWithValue("@PageNo", PageNo);
            SelectCommand.Parameters.AddWithValue("@RowCount", RowCount);
            cnn.Open();
            SqlDataReader data = SelectCommand.ExecuteReader();
            while (data.Read())
            {
                PaymentDue Add = new PaymentDue();
                // Guid.Parse works on the column's text form, so it accepts a uniqueidentifier
                // column as well as a string one. Text that is not a valid GUID throws
                // FormatException and aborts the whole call.
                if (data["Student_UserID"] != DBNull.Value) Add.Student_UserID = Guid.Parse(data["Student_UserID"].ToString());
                if (data["Registration_RegDate"] != DBNull.Value) Add.Registration_RegDate = Convert.ToDateTime(data["Registration_RegDate"]);
                if (data["Registration_CancelDate"] != DBNull.Value) Add.Registration_CancelDate = Convert.ToDateTime(data["Registration_CancelDate"]);
                if (data["PaymentDue_Deferment"] != DBNull.Value) Add.PaymentDue_Deferment = Convert.ToInt32(data["PaymentDue_Deferment"]);
                if (data["Registration_SessionCount"] != DBNull.Value) Add.Registration_SessionCount = Convert.ToInt32(data["Registration_SessionCount"]);
                if (data["Registration_Tax"] != DBNull.Value) Add.Registration_Tax = Convert.ToInt32(data["Registration_Tax"]);
                if (data["Registration_ForceTax"] != DBNull.Value) Add.Registration_ForceTax = Convert.ToInt32(data["Registration_ForceTax"]);
                if (data["Class_Capacity"] != DBNull.Value) Add.Class_Capacity = Convert.ToInt32(data["Class_Capacity"]);
                if (data["Class_SessionCount"] != DBNull.Value) Add.Class_SessionCount = Convert.ToInt32(data["Class_SessionCount"]);
                if (data["Class_Duration"] != DBNull.Value) Add.Class_Duration = Convert.ToInt32(data["Class_Duration"]);
                if (data["Class_Sex"] != DBNull.Value) Add.Class_Sex = Convert.ToInt32(data["Class_Sex"]);
                if (data["PaymentDue_Amount"] != DBNull.Value) Add.PaymentDue_Amount = Convert.ToDecimal(data["PaymentDue_Amount"]);
                if (data["PaymentDue_Penalty"] != DBNull.Value) Add.PaymentDue_Penalty = Convert.ToDecimal(data["PaymentDue_Penalty"]);
                if (data["Registration_Salary"] != DBNull.Value) Add.Registration_Salary = Convert.ToDecimal(data["Registration_Salary"]);
                if (data["Registration_SessionSalary"] != DBNull.Value) Add.Registration_SessionSalary = Convert.ToDecimal(data["Registration_SessionSalary"]);
                if (data["Registration_CancelWage"] != DBNull.Value) Add.Registration_CancelWage = Convert.ToDecimal(data["Registration_CancelWage"]);
                if (data["Registration_OrgSalary"] != DBNull.Value) Add.Registration_OrgSalary = Convert.ToDecimal(data["Registration_OrgSalary"]);
                if (data["Class_Salary"] != DBNull.Value) Add.Class_Salary = Convert.ToDecimal(data["Class_Salary"]);
                if (data["Class_SessionSalary"] != DBNull.Value) Add.Class_SessionSalary = Convert.ToDecimal(data["Class_SessionSalary"]);
                // Unlike SelectAllPaymentDue, this reader also fills the final salary, paid and
                // remain amounts, so the report procedure has to return these three columns.
                if (data["Registration_FinalSalary"] != DBNull.Value) Add.Registration_FinalSalary = Convert.ToDecimal(data["Registration_FinalSalary"]);
                if (data["Registration_Paid"] != DBNull.Value) Add.Registration_Paid = Convert.ToDecimal(data["Registration_Paid"]);
                if (data["Registration_Remain"] != DBNull.Value) Add.Registration_Remain = Convert.ToDecimal(data["Registration_Remain"]);
                if (data["PaymentDue_Date"] != DBNull.Value) Add.PaymentDue_Date = Convert.ToDateTime(data["PaymentDue_Date"]);
                if (data["PaymentDue_PaymentDate"] != DBNull.Value) Add.PaymentDue_PaymentDate = Convert.ToDateTime(data["PaymentDue_PaymentDate"]);
                if (data["Class_BeginDate"] != DBNull.Value) Add.Class_BeginDate = Convert.ToDateTime(data["Class_BeginDate"]);
                if (data["Class_MidTermDate"] != DBNull.Value) Add.Class_MidTermDate = Convert.ToDateTime(data["Class_MidTermDate"]);
                if (data["Class_EndDate"] != DBNull.Value) Add.Class_EndDate = Convert.ToDateTime(data["Class_EndDate"]);
                if (data["Class_ExamDate"] != DBNull.Value) Add.Class_ExamDate = Convert.ToDateTime(data["Class_ExamDate"]);
                // The last payment date is read here as well; a NULL keeps it null.
                if (data["PaymentDue_LastPaymentDate"] != DBNull.Value) Add.PaymentDue_LastPaymentDate = Convert.ToDateTime(data["PaymentDue_LastPaymentDate"]);
                if (data["Registration_Score"] != DBNull.Value) Add.Registration_Score = Convert.ToSingle(data["Registration_Score"]);
                if (data["Registration_Unit"] != DBNull.Value) Add.Registration_Unit = Convert.ToSingle(data["Registration_Unit"]);
                if (data["Registration_Canceled"] != DBNull.Value) Add.Registration_Canceled = Convert.ToBoolean(data["Registration_Canceled"]);
                if (data["Registration_Suspended"] != DBNull.Value) Add.Registration_Suspended = Convert.ToBoolean(data["Registration_Suspended"]);
                if (data["Registration_IsCompany"] != DBNull.Value) Add.Registration_IsCompany = Convert.ToBoolean(data["Registration_IsCompany"]);

                if (data["PaymentDue_ID"] != DBNull.Value) Add.PaymentDue_ID = Convert.ToInt64(data["PaymentDue_ID"]);
                if (data["PaymentDue_Term_Ref"] != DBNull.Value) Add.PaymentDue_Term_Ref = Convert.ToInt64(data["PaymentDue_Term_Ref"]);
                if (data["PaymentDue_Registration_Ref"] != DBNull.Value) Add.PaymentDue_Registration_Ref = Convert.ToInt64(data["PaymentDue_Registration_Ref"]);
                if (data["PaymentDue_Customer_Ref"] != DBNull.Value) Add.PaymentDue_Customer_Ref = Convert.ToInt64(data["PaymentDue_Customer_Ref"]);

                if (data["Registration_ID"] != DBNull.Value) Add.Registration_ID = Convert.ToInt64(data["Registration_ID"]);
                if (data["Teacher_ID"] != DBNull.Value) Add.Teacher_ID = Convert.ToInt64(data["Teacher_ID"]);
                if (data["Class_Branch_Ref"] != DBNull.Value) Add.Class_Branch_Ref = Convert.ToInt64(data["Class_Branch_Ref"]);
                if (data["Class_Department_Ref"] != DBNull.Value) Add.Class_Department_Ref = Convert.ToInt64(data["Class_Department_Ref"]);
                if (data["Class_Course_Ref"] != DBNull.Value) Add.Class_Course_Ref = Convert.ToInt64(data["Class_Course_Ref"]);
                if (data["Class_ClassType_Ref"] != DBNull.Value) Add.Class_ClassType_Ref = Convert.ToInt64(data["Class_ClassType_Ref"]);
                if (data["CourseGroup_ID"] != DBNull.Value) Add.CourseGroup_ID = Convert.ToInt64(data["CourseGroup_ID"]);

                if (data["Registration_Class_Ref"] != DBNull.Value) Add.Registration_Class_Ref = Convert.ToInt64(data["Registration_Class_Ref"]);
                if (data["Registration_Student_Ref"] != DBNull.Value) Add.Registration_Student_Ref = Convert.ToInt64(data["Registration_Student_Ref"]);
                if (data["Registration_User_Ref"] != DBNull.Value) Add.Registration_User_Ref = Convert.ToInt64(data["Registration_User_Ref"]);
                if (data["Registration_Exam_Ref"] != DBNull.Value) Add.Registration_Exam_Ref = Convert.ToInt64(data["Registration_Exam_Ref"]);
                if (data["Registration_ExamScore_Ref"] != DBNull.Value) Add.Registration_ExamScore_Ref = Convert.ToInt64(data["Registration_ExamScore_Ref"]);

                if (data["Class_Term_Ref"] != DBNull.Value) Add.Class_Term_Ref = Convert.ToInt64(data["Class_Term_Ref"]);
                if (data["Registration_CancelDesc"] != DBNull.Value) Add.Registration_CancelDesc = Convert.ToString(data["Registration_CancelDesc"]);
                if (data["Registration_Description"] != DBNull.Value) Add.Registration_Description = Convert.ToString(data["Registration_Description"]);

                if (data["ClassType_Name"] != DBNull.Value) Add.ClassType_Name = Convert.ToString(data["ClassType_Name"]);
                if (data["CourseGroup_Name"] != DBNull.Value) Add.CourseGroup_Name = Convert.ToString(data["CourseGroup_Name"]);
                if (data["Class_Title"] != DBNull.Value) Add.Class_Title = Convert.ToString(data["Class_Title"]);
                if (data["Class_Property"] != DBNull.Value) Add.Class_Property = Convert.ToString(data["Class_Property"]);
                if (data["Class_Description"] != DBNull.Value) Add.Class_Description = Convert.ToString(data["Class_Description"]);

                if (data["Course_Name"] != DBNull.Value) Add.Course_Name = Convert.ToString(data["Course_Name"]);
                if (data["Teacher_LName"] != DBNull.Value) Add.Teacher_LName = Convert.ToString(data["Teacher_LName"]);

                if (data["Student_NCode"] != DBNull.Value) Add.Student_NCode = Convert.ToString(data["Student_NCode"]);
                if (data["Student_FName"] != DBNull.Value) Add.Student_FName = Convert.ToString(data["Student_FName"]);
                if (data["Student_LName"] != DBNull.Value) Add.Student_LName = Convert.ToString(data["Student_LName"]);
                if (data["Student_Picture"] != DBNull.Value) Add.Student_Picture = Convert.ToString(data["Student_Picture"]);
                if (data["Student_Code"] != DBNull.Value) Add.Student_Code = Convert.ToString(data["Student_Code"]);
                // Student_Mobile and Student_Phone are read only by this method and
                // SelectTodayPaymentDue.
                if (data["Student_Mobile"] != DBNull.Value) Add.Student_Mobile = Convert.ToString(data["Student_Mobile"]);
                if (data["Student_Phone"] != DBNull.Value) Add.Student_Phone = Convert.ToString(data["Student_Phone"]);

                if (data["Teacher_NCode"] != DBNull.Value) Add.Teacher_NCode = Convert.ToString(data["Teacher_NCode"]);
                if (data["Teacher_FName"] != DBNull.Value) Add.Teacher_FName = Convert.ToString(data["Teacher_FName"]);

                if (data["Course_LName"] != DBNull.Value) Add.Course_LName = Convert.ToString(data["Course_LName"]);
                if (data["Term_Name"] != DBNull.Value) Add.Term_Name = Convert.ToString(data["Term_Name"]);
                if (data["Term_LName"] != DBNull.Value) Add.Term_LName = Convert.ToString(data["Term_LName"]);
                if (data["Branch_Name"] != DBNull.Value) Add.Branch_Name = Convert.ToString(data["Branch_Name"]);
                if (data["Branch_LName"] != DBNull.Value) Add.Branch_LName = Convert.ToString(data["Branch_LName"]);
                // Rows are appended in the order the procedure returns them, which is the page
                // order the caller sees.
                PaymentNotif.Add(Add);
            }
            data.Close();
            cnn.Close();
            return PaymentNotif;
        }
        /// <summary>
        /// DataTable form of SelectAllPaymentDueReport: it sends identical parameters, including
        /// paging, to the same procedure and keeps the result as is, so Student_UserID stays in its
        /// database type instead of being parsed into a Guid.
        /// </summary>
        public static DataTable SelectAllPaymentDueReportDT(int PageNo, int RowCount, Int64 Branch_Company_Ref, Int64? Class_Branch_Ref = null, Int64? Class_Department_Ref = null, Int64? Class_Term_Ref = null, Int64? Course_CourseGroup_Ref = null, Int64? Class_Course_Ref = null, Int64? Registration_Class_Ref = null, Int64? Registration_Student_Ref = null, DateTime? PaymentDue_DateFrom = null, DateTime? PaymentDue_DateTo = null, byte? PaymentDue_Status = null)
        {
            // The filter block that follows matches the one in SelectAllPaymentDueReport, which
            // keeps the list and table forms in step.
            DataTable Dt = new DataTable("SelectAllPaymentDueReport");
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SelectCommand = new SqlCommand("SelectAllPaymentDueReport", cnn);
            SelectCommand.CommandType = CommandType.StoredProcedure;
            SelectCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref != null)
            {
                SelectCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }
            if (Class_Department_Ref != null)
            {
                SelectCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }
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
            if (Registration_Student_Ref != null)
            {
                SelectCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            }
            if (PaymentDue_DateFrom != null)
            {
                SelectCommand.Parameters.AddWithValue("@PaymentDue_DateFrom", PaymentDue_DateFrom);
            }
            if (PaymentDue_DateTo != null)
            {
                SelectCommand.Parameters.AddWithValue("@PaymentDue_DateTo", PaymentDue_DateTo);
            }
            if (PaymentDue_Status != null)
            {
                SelectCommand.Parameters.AddWithValue("@PaymentDue_Status", PaymentDue_Status);
            }
            // Paging is sent exactly as in the list version, so both forms ask the procedure for
            // the same page.
            SelectCommand.Parameters.AddWithValue("@PageNo", PageNo);
            SelectCommand.Parameters.AddWithValue("@RowCount", RowCount);
            // Fill runs on the connection opened on the next line, as in SelectAllPaymentDueDT.
            SqlDataAdapter adapt = new SqlDataAdapter(SelectCommand);
            cnn.Open();
            adapt.Fill(Dt);
            // Closed after Fill, because the explicit Open above means Fill leaves the connection
            // open.
            cnn.Close();
            return Dt;
        }
        /// <summary>
        /// گزارش لیستی از روزنامه سررسید هر کلاسی تنها برای همان روز درخواست شده
        /// </summary>
        public static List<PaymentDue> SelectTodayPaymentDue(Int64 Class_Branch_Ref, DateTime PaymentDue_Date)
        {
            // One object per row for the given branch and date; the list is empty, not null, when
            // nothing matches.
            List<PaymentDue> PaymentNotif = new List<PaymentDue>();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // SelectTodayPaymentDue is a separate procedure from the report ones, so its result
            // set must include every column name read below.
            SqlCommand SelectCommand = new SqlCommand("SelectTodayPaymentDue", cnn);
            SelectCommand.CommandType = CommandType.StoredProcedure;
            // Both parameters are always sent; unlike the report methods, this one has no optional
            // filters.
            SelectCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            // The DateTime goes to the procedure unchanged, including any time of day it carries;
            // whether the procedure compares the full value or only the date part is not decided
            // here.
            SelectCommand.Parameters.AddWithValue("@PaymentDue_Date", PaymentDue_Date);
            cnn.Open();
            SqlDataReader data = SelectCommand.ExecuteReader();
            while (data.Read())
            {
                PaymentDue Add = new PaymentDue();
                if (data["Registration_RegDate"] != DBNull.Value) Add.Registration_RegDate = Convert.ToDateTime(data["Registration_RegDate"]);
                if (data["Registration_CancelDate"] != DBNull.Value) Add.Registration_CancelDate = Convert.ToDateTime(data["Registration_CancelDate"]);
                if (data["PaymentDue_Deferment"] != DBNull.Value) Add.PaymentDue_Deferment = Convert.ToInt32(data["PaymentDue_Deferment"]);
                if (data["Registration_SessionCount"] != DBNull.Value) Add.Registration_SessionCount = Convert.ToInt32(data["Registration_SessionCount"]);
                if (data["Registration_Tax"] != DBNull.Value) Add.Registration_Tax = Convert.ToInt32(data["Registration_Tax"]);
                if (data["Registration_ForceTax"] != DBNull.Value) Add.Registration_ForceTax = Convert.ToInt32(data["Registration_ForceTax"]);
                if (data["Class_Capacity"] != DBNull.Value) Add.Class_Capacity = Convert.ToInt32(data["Class_Capacity"]);
                if (data["Class_SessionCount"] != DBNull.Value) Add.Class_SessionCount = Convert.ToInt32(data["Class_SessionCount"]);
                if (data["Class_Duration"] != DBNull.Value) Add.Class_Duration = Convert.ToInt32(data["Class_Duration"]);
                if (data["Class_Sex"] != DBNull.Value) Add.Class_Sex = Convert.ToInt32(data["Class_Sex"]);
                if (data["PaymentDue_Amount"] != DBNull.Value) Add.PaymentDue_Amount = Convert.ToDecimal(data["PaymentDue_Amount"]);
                if (data["PaymentDue_Penalty"] != DBNull.Value) Add.PaymentDue_Penalty = Convert.ToDecimal(data["PaymentDue_Penalty"]);
                if (data["Registration_Salary"] != DBNull.Value) Add.Registration_Salary = Convert.ToDecimal(data["Registration_Salary"]);
                if (data["Registration_SessionSalary"] != DBNull.Value) Add.Registration_SessionSalary = Convert.ToDecimal(data["Registration_SessionSalary"]);
                if (data["Registration_CancelWage"] != DBNull.Value) Add.Registration_CancelWage = Convert.ToDecimal(data["Registration_CancelWage"]);
                if (data["Registration_OrgSalary"] != DBNull.Value) Add.Registration_OrgSalary = Convert.ToDecimal(data["Registration_OrgSalary"]);
                if (data["Class_Salary"] != DBNull.Value) Add.Class_Salary = Convert.ToDecimal(data["Class_Salary"]);
                if (data["Class_SessionSalary"] != DBNull.Value) Add.Class_SessionSalary = Convert.ToDecimal(data["Class_SessionSalary"]);
                // This reader fills the same amount and contact columns as
                // SelectAllPaymentDueReport but never reads Student_UserID, so this method never
                // sets that property.
                if (data["Registration_FinalSalary"] != DBNull.Value) Add.Registration_FinalSalary = Convert.ToDecimal(data["Registration_FinalSalary"]);
                if (data["Registration_Paid"] != DBNull.Value) Add.Registration_Paid = Convert.ToDecimal(data["Registration_Paid"]);
                if (data["Registration_Remain"] != DBNull.Value) Add.Registration_Remain = Convert.ToDecimal(data["Registration_Remain"]);
                if (data["PaymentDue_Date"] != DBNull.Value) Add.PaymentDue_Date = Convert.ToDateTime(data["PaymentDue_Date"]);
                if (data["PaymentDue_PaymentDate"] != DBNull.Value) Add.PaymentDue_PaymentDate = Convert.ToDateTime(data["PaymentDue_PaymentDate"]);
                if (data["PaymentDue_LastPaymentDate"] != DBNull.Value) Add.PaymentDue_LastPaymentDate = Convert.ToDateTime(data["PaymentDue_LastPaymentDate"]);
                if (data["Class_BeginDate"] != DBNull.Value) Add.Class_BeginDate = Convert.ToDateTime(data["Class_BeginDate"]);
                if (data["Class_MidTermDate"] != DBNull.Value) Add.Class_MidTermDate = Convert.ToDateTime(data["Class_MidTermDate"]);
                if (data["Class_EndDate"] != DBNull.Value) Add.Class_EndDate = Convert.ToDateTime(data["Class_EndDate"]);
                if (data["Class_ExamDate"] != DBNull.Value) Add.Class_ExamDate = Convert.ToDateTime(data["Class_ExamDate"]);
                if (data["PaymentDue_LastPaymentDate"] != DBNull.Value) Add.PaymentDue_LastPaymentDate = Convert.ToDateTime(data["PaymentDue_LastPaymentDate"]);
                if (data["Registration_Score"] != DBNull.Value) Add.Registration_Score = Convert.ToSingle(data["Registration_Score"]);
                if (data["Registration_Unit"] != DBNull.Value) Add.Registration_Unit = Convert.ToSingle(data["Registration_Unit"]);
                if (data["Registration_Canceled"] != DBNull.Value) Add.Registration_Canceled = Convert.ToBoolean(data["Registration_Canceled"]);
                if (data["Registration_Suspended"] != DBNull.Value) Add.Registration_Suspended = Convert.ToBoolean(data["Registration_Suspended"]);
                if (data["Registration_IsCompany"] != DBNull.Value) Add.Registration_IsCompany = Convert.ToBoolean(data["Registration_IsCompany"]);

                if (data["PaymentDue_ID"] != DBNull.Value) Add.PaymentDue_ID = Convert.ToInt64(data["PaymentDue_ID"]);
                if (data["PaymentDue_Term_Ref"] != DBNull.Value) Add.PaymentDue_Term_Ref = Convert.ToInt64(data["PaymentDue_Term_Ref"]);
                if (data["PaymentDue_Registration_Ref"] != DBNull.Value) Add.PaymentDue_Registration_Ref = Convert.ToInt64(data["PaymentDue_Registration_Ref"]);
                if (data["PaymentDue_Customer_Ref"] != DBNull.Value) Add.PaymentDue_Customer_Ref = Convert.ToInt64(data["PaymentDue_Customer_Ref"]);

                if (data["Registration_ID"] != DBNull.Value) Add.Registration_ID = Convert.ToInt64(data["Registration_ID"]);
                if (data["Teacher_ID"] != DBNull.Value) Add.Teacher_ID = Convert.ToInt64(data["Teacher_ID"]);
                if (data["Class_Branch_Ref"] != DBNull.Value) Add.Class_Branch_Ref = Convert.ToInt64(data["Class_Branch_Ref"]);
                if (data["Class_Department_Ref"] != DBNull.Value) Add.Class_Department_Ref = Convert.ToInt64(data["Class_Department_Ref"]);
                if (data["Class_Course_Ref"] != DBNull.Value) Add.Class_Course_Ref = Convert.ToInt64(data["Class_Course_Ref"]);
                if (data["Class_ClassType_Ref"] != DBNull.Value) Add.Class_ClassType_Ref = Convert.ToInt64(data["Class_ClassType_Ref"]);
                if (data["CourseGroup_ID"] != DBNull.Value) Add.CourseGroup_ID = Convert.ToInt64(data["CourseGroup_ID"]);

                if (data["Registration_Class_Ref"] != DBNull.Value) Add.Registration_Class_Ref = Convert.ToInt64(data["Registration_Class_Ref"]);
                if (data["Registration_Student_Ref"] != DBNull.Value) Add.Registration_Student_Ref = Convert.ToInt64(data["Registration_Student_Ref"]);
                if (data["Registration_User_Ref"] != DBNull.Value) Add.Registration_User_Ref = Convert.ToInt64(data["Registration_User_Ref"]);
                if (data["Registration_Exam_Ref"] != DBNull.Value) Add.Registration_Exam_Ref = Convert.ToInt64(data["Registration_Exam_Ref"]);
                if (data["Registration_ExamScore_Ref"] != DBNull.Value) Add.Registration_ExamScore_Ref = Convert.ToInt64(data["Registration_ExamScore_Ref"]);

                if (data["Class_Term_Ref"] != DBNull.Value) Add.Class_Term_Ref = Convert.ToInt64(data["Class_Term_Ref"]);
                if (data["Registration_CancelDesc"] != DBNull.Value) Add.Registration_CancelDesc = Convert.ToString(data["Registration_CancelDesc"]);
                if (data["Registration_Description"] != DBNull.Value) Add.Registration_Description = Convert.ToString(data["Registration_Description"]);

                if (data["ClassType_Name"] != DBNull.Value) Add.ClassType_Name = Convert.ToString(data["ClassType_Name"]);
                if (data["CourseGroup_Name"] != DBNull.Value) Add.CourseGroup_Name = Convert.ToString(data["CourseGroup_Name"]);
                if (data["Class_Title"] != DBNull.Value) Add.Class_Title = Convert.ToString(data["Class_Title"]);
                if (data["Class_Property"] != DBNull.Value) Add.Class_Property = Convert.ToString(data["Class_Property"]);
                if (data["Class_Description"] != DBNull.Value) Add.Class_Description = Convert.ToString(data["Class_Description"]);

                if (data["Course_Name"] != DBNull.Value) Add.Course_Name = Convert.ToString(data["Course_Name"]);
                if (data["Teacher_LName"] != DBNull.Value) Add.Teacher_LName = Convert.ToString(data["Teacher_LName"]);

                if (data["Student_NCode"] != DBNull.Value) Add.Student_NCode = Convert.ToString(data["Student_NCode"]);
                if (data["Student_FName"] != DBNull.Value) Add.Student_FName = Convert.ToString(data["Student_FName"]);
                if (data["Student_LName"] != DBNull.Value) Add.Student_LName = Convert.ToString(data["Student_LName"]);
                if (data["Student_Picture"] != DBNull.Value) Add.Student_Picture = Convert.ToString(data["Student_Picture"]);
                if (data["Student_Code"] != DBNull.Value) Add.Student_Code = Convert.ToString(data["Student_Code"]);
                if (data["Student_Mobile"] != DBNull.Value) Add.Student_Mobile = Convert.ToString(data["Student_Mobile"]);
                if (data["Student_Phone"] != DBNull.Value) Add.Student_Phone = Convert.ToString(data["Student_Phone"]);

                if (data["Teacher_NCode"] != DBNull.Value) Add.Teacher_NCode = Convert.ToString(data["Teacher_NCode"]);
                if (data["Teacher_FName"] != DBNull.Value) Add.Teacher_FName = Convert.ToString(data["Teacher_FName"]);

                if (data["Course_LName"] != DBNull.Value) Add.Course_LName = Convert.ToString(data["Course_LName"]);
                if (data["Term_Name"] != DBNull.Value) Add.Term_Name = Convert.ToString(data["Term_Name"]);
                if (data["Term_LName"] != DBNull.Value) Add.Term_LName = Convert.ToString(data["Term_LName"]);
                if (data["Branch_Name"] != DBNull.Value) Add.Branch_Name = Convert.ToString(data["Branch_Name"]);
                if (data["Branch_LName"] != DBNull.Value) Add.Branch_LName = Convert.ToString(data["Branch_LName"]);
                // Appended only after every column has converted, as in the other readers.
                PaymentNotif.Add(Add);
            }
            // Closed reader first and then connection on the normal path, as in the other list
            // methods.
            data.Close();
            cnn.Close();
            return PaymentNotif;
        }
        #endregion

    }
}
