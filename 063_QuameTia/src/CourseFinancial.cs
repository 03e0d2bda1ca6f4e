/*
 * Builds a per-course financial report for a company through two stored procedures:
 * SelectAllCourseFinancialReportCount gives the total row count and SelectAllCourseFinancialReport
 * gives one page of rows. All three methods share the same filter set, always sending the company
 * and sending the branch, department, term, course group, course, class type and registration date
 * bounds only when non-null. The list method maps each row into a CourseFinancial object with head
 * counts and money totals, while the DataTable method returns the same page with whatever columns
 * the procedure produces. For paging, a caller passes identical filters to the count method and to
 * one of the page methods so the total and the pages describe the same rows.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
namespace QuameTia
{
    /// <summary>
    /// One report row per course: three head counts, a set of decimal money totals, and the
    /// course's ID and names; properties the row leaves DBNull stay at 0 or null.
    /// </summary>
    public class CourseFinancial
    {
        public int Student_Count { get; set; }
        public int Canceled_Count { get; set; }
        public int Debtor_Count { get; set; }
        public decimal Registration_Salary { get; set; }
        public decimal Tax { get; set; }
        public decimal ForceTax { get; set; }
        public decimal Registration_Stuff { get; set; }
        public decimal Registration_Discount { get; set; }
        public decimal Registration_FinalSalary { get; set; }
        public decimal Registration_Paid { get; set; }
        public decimal Registration_Remain { get; set; }
        public decimal Registration_Return { get; set; }
        public long Course_ID { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        /// <summary>
        /// Returns the first column of the first row as an int, or 0 when the procedure returns no
        /// row. A DBNull in that column makes Convert.ToInt32 throw InvalidCastException rather
        /// than return 0.
        /// </summary>
        public static int SelectAllCourseFinancialReportCount(long Branch_Company_Ref, long? Class_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Course_CourseGroup_Ref = null, long? Class_Course_Ref = null, long? Class_ClassType_Ref = null, DateTime? Registration_RegDateFrom = null, DateTime? Registration_RegDateTo = null)
        {
            // Starts at 0 so an empty result reports zero rows instead of failing.
            int i = 0;
            SqlConnection my_sql_connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand my_command = new SqlCommand("SelectAllCourseFinancialReportCount", my_sql_connection);
            my_command.CommandType = CommandType.StoredProcedure;
            // The company reference is the only filter always sent; each later one is added only
            // when the caller passes a value.
            my_command.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }
            if (Class_Department_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }
            if (Class_Term_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }
            if (Course_CourseGroup_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }
            if (Class_Course_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Class_ClassType_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            }
            // The date bounds are sent as DateTime values exactly as given, including any time
            // part; how they are compared with registration dates is decided inside the procedure.
            if (Registration_RegDateFrom != null)
            {
                my_command.Parameters.AddWithValue("@Registration_RegDateFrom", Registration_RegDateFrom);
            }
            if (Registration_RegDateTo != null)
            {
                my_command.Parameters.AddWithValue("@Registration_RegDateTo", Registration_RegDateTo);
            }
            my_sql_connection.Open();
            SqlDataReader my_reader;
            my_reader = my_command.ExecuteReader();
            if (my_reader.Read())
            {
                // Index 0 reads by position, so the count must be the procedure's first column
                // whatever its name.
                i = Convert.ToInt32(my_reader[0]);
            }
            my_reader.Close();
            my_sql_connection.Close();
            return i;
        }
        /// <summary>
        /// Returns one page of the report. PageNo and RowCount are passed through unchecked, so
        /// their base and limits are whatever the procedure applies; for example PageNo 2 with
        /// RowCount 20 simply sends 2 and 20.
        /// </summary>
        public static List<CourseFinancial> SelectAllCourseFinancialReport(int PageNo, int RowCount, long Branch_Company_Ref, long? Class_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Course_CourseGroup_Ref = null, long? Class_Course_Ref = null, long? Class_ClassType_Ref = null, DateTime? Registration_RegDateFrom = null, DateTime? Registration_RegDateTo = null)
        {
            List<CourseFinancial> i = new List<CourseFinancial>();
            SqlConnection my_sql_connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand my_command = new SqlCommand("SelectAllCourseFinancialReport", my_sql_connection);
            my_command.CommandType = CommandType.StoredProcedure;
            my_command.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }
            if (Class_Department_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }
            if (Class_Term_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }
            if (Course_CourseGroup_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }
            if (Class_Course_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Class_ClassType_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            }
            if (Registration_RegDateFrom != null)
            {
                my_command.Parameters.AddWithValue("@Registration_RegDateFrom", Registration_RegDateFrom);
            }
            if (Registration_RegDateTo != null)
            {
                my_command.Parameters.AddWithValue("@Registration_RegDateTo", Registration_RegDateTo);
            }
            // Because the command is a stored procedure call, SqlClient binds parameters by name,
            // so adding the paging values after the filters does not affect the call.
            my_command.Parameters.AddWithValue("@PageNo", PageNo);
            my_command.Parameters.AddWithValue("@RowCount", RowCount);
            my_sql_connection.Open();
            SqlDataReader my_reader;
            my_reader = my_command.ExecuteReader();
            // Each row becomes a new CourseFinancial in the order returned; no rows yields an
            // empty list.
            while (my_reader.Read())
            {
                CourseFinancial x = new CourseFinancial();
                // Every column is checked for DBNull first, because Convert.ToInt32 and
                // Convert.ToDecimal throw on DBNull; skipped columns leave 0 for numbers and null
                // for the names.
                if (my_reader["Student_Count"] != DBNull.Value) { x.Student_Count = Convert.ToInt32(my_reader["Student_Count"]); }
                if (my_reader["Canceled_Count"] != DBNull.Value) { x.Canceled_Count = Convert.ToInt32(my_reader["Canceled_Count"]); }
                if (my_reader["Debtor_Count"] != DBNull.Value) { x.Debtor_Count = Convert.ToInt32(my_reader["Debtor_Count"]); }
                if (my_reader["Registration_Salary"] != DBNull.Value) { x.Registration_Salary = Convert.ToDecimal(my_reader["Registration_Salary"]); }
                if (my_reader["Tax"] != DBNull.Value) { x.Tax = Convert.ToDecimal(my_reader["Tax"]); }
                if (my_reader["ForceTax"] != DBNull.Value) { x.ForceTax = Convert.ToDecimal(my_reader["ForceTax"]); }
                if (my_reader["Registration_Stuff"] != DBNull.Value) { x.Registration_Stuff = Convert.ToDecimal(my_reader["Registration_Stuff"]); }
                if (my_reader["Registration_Discount"] != DBNull.Value) { x.Registration_Discount = Convert.ToDecimal(my_reader["Registration_Discount"]); }
                if (my_reader["Registration_FinalSalary"] != DBNull.Value) { x.Registration_FinalSalary = Convert.ToDecimal(my_reader["Registration_FinalSalary"]); }
                if (my_reader["Registration_Paid"] != DBNull.Value) { x.Registration_Paid = Convert.ToDecimal(my_reader["Registration_Paid"]); }
                if (my_reader["Registration_Remain"] != DBNull.Value) { x.Registration_Remain = Convert.ToDecimal(my_reader["Registration_Remain"]); }
                if (my_reader["Registration_Return"] != DBNull.Value) { x.Registration_Return = Convert.ToDecimal(my_reader["Registration_Return"]); }
                if (my_reader["Course_ID"] != DBNull.Value) { x.Course_ID = Convert.ToInt64(my_reader["Course_ID"]); }
                if (my_reader["Course_Name"] != DBNull.Value) { x.Course_Name = Convert.ToString(my_reader["Course_Name"]); }
                if (my_reader["Course_LName"] != DBNull.Value) { x.Course_LName = Convert.ToString(my_reader["Course_LName"]); }
                i.Add(x);
            }
            // The reader is closed before the connection; both closes run only if reading finished
            // without an exception.
            my_reader.Close();
            my_sql_connection.Close();
            return i;
        }
        public static DataTable SelectAllCourseFinancialReportDT(int PageNo, int RowCount, long Branch_Company_Ref, long? Class_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Course_CourseGroup_Ref = null, long? Class_Course_Ref = null, long? Class_ClassType_Ref = null, DateTime? Registration_RegDateFrom = null, DateTime? Registration_RegDateTo = null)
        {
            // The table takes the procedure's name; its columns come from the result set at fill
            // time, so unlike the list method it also keeps any columns the class does not map.
            DataTable dt = new DataTable("SelectAllCourseFinancialReport");
            SqlConnection my_sql_connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand my_command = new SqlCommand("SelectAllCourseFinancialReport", my_sql_connection);
            my_command.CommandType = CommandType.StoredProcedure;
            my_command.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }
            if (Class_Department_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }
            if (Class_Term_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }
            if (Course_CourseGroup_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }
            if (Class_Course_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Class_ClassType_Ref != null)
            {
                my_command.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            }
            if (Registration_RegDateFrom != null)
            {
                my_command.Parameters.AddWithValue("@Registration_RegDateFrom", Registration_RegDateFrom);
            }
            if (Registration_RegDateTo != null)
            {
                my_command.Parameters.AddWithValue("@Registration_RegDateTo", Registration_RegDateTo);
            }
            my_command.Parameters.AddWithValue("@PageNo", PageNo);
            // The same paging values as the list method are sent, so equal arguments make both
            // methods issue an identical call.
            my_command.Parameters.AddWithValue("@RowCount", RowCount);
            // The adapter reuses the same command and parameters. Because the connection is opened
            // before Fill, Fill leaves it open, and the explicit Close after it is what releases
            // it.
            SqlDataAdapter MyAds = new SqlDataAdapter(my_command);
            my_sql_connection.Open();
            MyAds.Fill(dt);
            my_sql_connection.Close();
            return dt;
        }
    }
}
