/*
 * Loads the rows returned by the Portal_SelectBasketClasses stored procedure for one branch, and
 * optionally for one customer reference or guest id, and maps each row onto a flat object of
 * class, course, teacher, customer, term, branch and basket-detail columns. The single static
 * method owns its connection from start to end: it opens it, streams rows through a SqlDataReader,
 * copies every non-NULL column into a fresh instance, and closes both reader and connection in a
 * finally block. Instances share no state. A NULL column leaves its property at the C# default for
 * that property's type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.ApplicationServices;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// Flat row object with one property per column of the procedure's result set. Non-nullable
    /// value properties cannot tell a NULL column from a real zero or false, because the reader
    /// loop skips NULLs and leaves the default in place. Nullable ones (int?, decimal?, DateTime?,
    /// long?) and strings stay null instead.
    /// </summary>
    public class BasketClasses
    {

        /// <summary>
        /// Filled with Convert.ToByte, so the column value must fit 0–255: a stored 3 becomes 3,
        /// but 256 throws OverflowException and aborts the whole read.
        /// </summary>
        public byte Class_SalaryType { get; set; }
        public int Class_Sex { get; set; }
        public int Class_Capacity { get; set; }
        public int Class_SessionCount { get; set; }
        public int Class_Duration { get; set; }
        public int Class_RollPrintCount { get; set; }
        public int Class_AllowedAbsentCount { get; set; }
        public int Class_MinCapacity { get; set; }
        public int BasketDtl_SessionCount { get; set; }
        /// <summary>
        /// Nullable, so a NULL count stays null and is not reported as zero students, unlike
        /// Class_Capacity above, which becomes 0 on NULL.
        /// </summary>
        public int? RegisteredStudentsCount { get; set; }
        public decimal Class_Salary { get; set; }
        public decimal Class_SessionSalary { get; set; }
        public decimal Class_ForceSalary { get; set; }
        /// <summary>
        /// Nullable, unlike the three salary fields beside it, so "no discount recorded" (null)
        /// stays distinct from a discount of 0.
        /// </summary>
        public decimal? Class_Discount { get; set; }
        public decimal BasketDtl_Salary { get; set; }
        public decimal BasketDtl_SessionSalary { get; set; }
        /// <summary>
        /// All four dates are nullable; a NULL column leaves null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? Class_BeginDate { get; set; }
        public DateTime? Class_MidTermDate { get; set; }
        public DateTime? Class_EndDate { get; set; }
        public DateTime? Class_ExamDate { get; set; }
        /// <summary>
        /// Each flag becomes false both when the column is 0 and when it is NULL.
        /// </summary>
        public bool Class_Closed { get; set; }
        public bool Class_StudentShow { get; set; }
        public bool Class_GuestShow { get; set; }
        public bool BasketDtl_Ok { get; set; }
        /// <summary>
        /// Key and reference columns are long, so a NULL here reads as 0.
        /// </summary>
        public long Class_ID { get; set; }
        public long Class_Branch_Ref { get; set; }
        public long Class_Term_Ref { get; set; }
        public long Class_Department_Ref { get; set; }
        public long Class_Course_Ref { get; set; }
        public long Class_ClassType_Ref { get; set; }
        /// <summary>
        /// These two teacher fields are nullable, so a row with no teacher keeps null rather than
        /// 0.
        /// </summary>
        public long? ClassTeacherRel_Teacher_Ref { get; set; }
        public long? Teacher_ID { get; set; }
        public long CourseGroup_ID { get; set; }
        public long BasketDtl_ID { get; set; }
        public long BasketDtl_Basket_Ref { get; set; }
        public long BasketDtl_ItemID { get; set; }
        public long? BasketDtl_Term_Ref { get; set; }
        /// <summary>
        /// String columns stay null, not empty, when the column is NULL.
        /// </summary>
        public string Class_Property { get; set; }
        public string Class_Title { get; set; }
        public string Class_Description { get; set; }
        public string Class_EduDescription { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public string Teacher_LName { get; set; }
        public string Teacher_LFName { get; set; }
        public string Teacher_LLName { get; set; }
        public string Customer_LFName { get; set; }
        public string Customer_LLName { get; set; }
        public string Teacher_Code { get; set; }
        public string Teacher_NCode { get; set; }
        public string Teacher_Picture { get; set; }
        public string Teacher_FName { get; set; }
        public string BasketDtl_TableName { get; set; }
        public string CustomerBranchRel_Code { get; set; }
        public string Customer_NCode { get; set; }
        public string Customer_Picture { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Department_Name { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }
        public string ClassType_Name { get; set; }
        public string CourseGroup_Name { get; set; }


        /// <summary>
        /// Runs the procedure and returns one instance per result row, in the order the reader
        /// yields them. Branch_ID is always sent. The customer reference and guest id are sent only
        /// when they have a value, and both are sent if both are given. Any SQL, connection or
        /// conversion error propagates to the caller after the finally block has closed the reader
        /// and connection.
        /// </summary>
        public static List<QuameTia.BasketClasses> Portal_SelectBasketClasses(long Branch_ID, long? Basket_Customer_Ref = null,
            Guid? Basket_GuestID = null)
        {
            // A result set with no rows returns this empty list, never null.
            List<QuameTia.BasketClasses> data = new List<QuameTia.BasketClasses>();
            // If the DefaultConnection entry is missing from configuration, the indexer returns
            // null and reading ConnectionString throws NullReferenceException before anything is
            // opened.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("Portal_SelectBasketClasses", con);

            // With CommandType.StoredProcedure, parameters are bound by name, so the order of the
            // AddWithValue calls does not matter.
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            // An absent value means the parameter is not sent at all, so the procedure falls back
            // to its own declared default. If it declares none, SQL Server rejects the call.
            if (Basket_Customer_Ref.HasValue)
                cmd.Parameters.AddWithValue("@Basket_Customer_Ref", Basket_Customer_Ref);
            if (Basket_GuestID.HasValue)
                cmd.Parameters.AddWithValue("@Basket_GuestID", Basket_GuestID);
            // Declared before the try so the finally block can see it and can tell whether
            // ExecuteReader got far enough to create a reader.
            SqlDataReader dr = null;
            try
            {
            // Opening inside the try means a failed Open still reaches the finally, where closing
            // a connection that never opened does nothing harmful.
            con.Open();
            dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                // A new instance per row, so no value carries over between rows; a NULL column
                // gets the default, not the previous row's value.
                QuameTia.BasketClasses ins = new QuameTia.BasketClasses();

                // Every column follows the same pattern: compare with DBNull.Value, then convert.
                // The indexer looks columns up by name and throws IndexOutOfRangeException if the
                // result set lacks one. Every column listed here must therefore be returned, even
                // if it is always NULL.
                if (dr["Class_SalaryType"] != DBNull.Value)
                { ins.Class_SalaryType = Convert.ToByte(dr["Class_SalaryType"]); }
                if (dr["Class_Sex"] != DBNull.Value)
                { ins.Class_Sex = Convert.ToInt32(dr["Class_Sex"]); }
                if (dr["Class_Capacity"] != DBNull.Value)
                { ins.Class_Capacity = Convert.ToInt32(dr["Class_Capacity"]); }
                if (dr["Class_SessionCount"] != DBNull.Value)
                { ins.Class_SessionCount = Convert.ToInt32(dr["Class_SessionCount"]); }
                if (dr["Class_Duration"] != DBNull.Value)
                { ins.Class_Duration = Convert.ToInt32(dr["Class_Duration"]); }
                if (dr["Class_RollPrintCount"] != DBNull.Value)
                { ins.Class_RollPrintCount = Convert.ToInt32(dr["Class_RollPrintCount"]); }
                if (dr["Class_AllowedAbsentCount"] != DBNull.Value)
                { ins.Class_AllowedAbsentCount = Convert.ToInt32(dr["Class_AllowedAbsentCount"]); }
                if (dr["Class_MinCapacity"] != DBNull.Value)
                { ins.Class_MinCapacity = Convert.ToInt32(dr["Class_MinCapacity"]); }
                if (dr["BasketDtl_SessionCount"] != DBNull.Value)
                { ins.BasketDtl_SessionCount = Convert.ToInt32(dr["BasketDtl_SessionCount"]); }
                // Example: a row with RegisteredStudentsCount NULL keeps null here, while a NULL
                // Class_Capacity two checks earlier left 0.
                if (dr["RegisteredStudentsCount"] != DBNull.Value)
                { ins.RegisteredStudentsCount = Convert.ToInt32(dr["RegisteredStudentsCount"]); }
                // Convert.ToDecimal keeps the exact decimal value from the money or decimal
                // column, with no floating-point rounding.
                if (dr["Class_Salary"] != DBNull.Value)
                { ins.Class_Salary = Convert.ToDecimal(dr["Class_Salary"]); }
                if (dr["Class_SessionSalary"] != DBNull.Value)
                { ins.Class_SessionSalary = Convert.ToDecimal(dr["Class_SessionSalary"]); }
                if (dr["Class_ForceSalary"] != DBNull.Value)
                { ins.Class_ForceSalary = Convert.ToDecimal(dr["Class_ForceSalary"]); }
                if (dr["Class_Discount"] != DBNull.Value)
                { ins.Class_Discount = Convert.ToDecimal(dr["Class_Discount"]); }
                if (dr["BasketDtl_Salary"] != DBNull.Value)
                { ins.BasketDtl_Salary = Convert.ToDecimal(dr["BasketDtl_Salary"]); }
                if (dr["BasketDtl_SessionSalary"] != DBNull.Value)
                { ins.BasketDtl_SessionSalary = Convert.ToDecimal(dr["BasketDtl_SessionSalary"]); }
                // Convert.ToDateTime on a SQL date or datetime value unboxes it directly, with no
                // string parsing and no culture effect.
                if (dr["Class_BeginDate"] != DBNull.Value)
                { ins.Class_BeginDate = Convert.ToDateTime(dr["Class_BeginDate"]); }
                if (dr["Class_MidTermDate"] != DBNull.Value)
                { ins.Class_MidTermDate = Convert.ToDateTime(dr["Class_MidTermDate"]); }
                if (dr["Class_EndDate"] != DBNull.Value)
                { ins.Class_EndDate = Convert.ToDateTime(dr["Class_EndDate"]); }
                if (dr["Class_ExamDate"] != DBNull.Value)
                { ins.Class_ExamDate = Convert.ToDateTime(dr["Class_ExamDate"]); }
                // Convert.ToBoolean maps a SQL bit of 1 to true and 0 to false; NULL has already
                // been filtered out above.
                if (dr["Class_Closed"] != DBNull.Value)
                { ins.Class_Closed = Convert.ToBoolean(dr["Class_Closed"]); }
                if (dr["Class_StudentShow"] != DBNull.Value)
                { ins.Class_StudentShow = Convert.ToBoolean(dr["Class_StudentShow"]); }
                if (dr["Class_GuestShow"] != DBNull.Value)
                { ins.Class_GuestShow = Convert.ToBoolean(dr["Class_GuestShow"]); }
                if (dr["BasketDtl_Ok"] != DBNull.Value)
                { ins.BasketDtl_Ok = Convert.ToBoolean(dr["BasketDtl_Ok"]); }
                if (dr["Class_ID"] != DBNull.Value)
                { ins.Class_ID = Convert.ToInt64(dr["Class_ID"]); }
                if (dr["Class_Branch_Ref"] != DBNull.Value)
                { ins.Class_Branch_Ref = Convert.ToInt64(dr["Class_Branch_Ref"]); }
                if (dr["Class_Term_Ref"] != DBNull.Value)
                { ins.Class_Term_Ref = Convert.ToInt64(dr["Class_Term_Ref"]); }
                if (dr["Class_Department_Ref"] != DBNull.Value)
                { ins.Class_Department_Ref = Convert.ToInt64(dr["Class_Department_Ref"]); }
                if (dr["Class_Course_Ref"] != DBNull.Value)
                { ins.Class_Course_Ref = Convert.ToInt64(dr["Class_Course_Ref"]); }
                if (dr["Class_ClassType_Ref"] != DBNull.Value)
                { ins.Class_ClassType_Ref = Convert.ToInt64(dr["Class_ClassType_Ref"]); }
                // Assigning a long to the long? property stores a value, so HasValue is true from
                // here on, even when the stored id is 0.
                if (dr["ClassTeacherRel_Teacher_Ref"] != DBNull.Value)
                { ins.ClassTeacherRel_Teacher_Ref = Convert.ToInt64(dr["ClassTeacherRel_Teacher_Ref"]); }
                if (dr["Teacher_ID"] != DBNull.Value)
                { ins.Teacher_ID = Convert.ToInt64(dr["Teacher_ID"]); }
                if (dr["CourseGroup_ID"] != DBNull.Value)
                { ins.CourseGroup_ID = Convert.ToInt64(dr["CourseGroup_ID"]); }
                if (dr["BasketDtl_ID"] != DBNull.Value)
                { ins.BasketDtl_ID = Convert.ToInt64(dr["BasketDtl_ID"]); }
                if (dr["BasketDtl_Basket_Ref"] != DBNull.Value)
                { ins.BasketDtl_Basket_Ref = Convert.ToInt64(dr["BasketDtl_Basket_Ref"]); }
                if (dr["BasketDtl_ItemID"] != DBNull.Value)
                { ins.BasketDtl_ItemID = Convert.ToInt64(dr["BasketDtl_ItemID"]); }
                if (dr["BasketDtl_Term_Ref"] != DBNull.Value)
                { ins.BasketDtl_Term_Ref = Convert.ToInt64(dr["BasketDtl_Term_Ref"]); }
                // Convert.ToString on the already non-NULL value returns its text; a NULL would
                // have been skipped, leaving null.
                if (dr["Class_Property"] != DBNull.Value)
                { ins.Class_Property = Convert.ToString(dr["Class_Property"]); }
                if (dr["Class_Title"] != DBNull.Value)
                { ins.Class_Title = Convert.ToString(dr["Class_Title"]); }
                if (dr["Class_Description"] != DBNull.Value)
                { ins.Class_Description = Convert.ToString(dr["Class_Description"]); }
                if (dr["Class_EduDescription"] != DBNull.Value)
                { ins.Class_EduDescription = Convert.ToString(dr["Class_EduDescription"]); }
                if (dr["Course_Name"] != DBNull.Value)
                { ins.Course_Name = Convert.ToString(dr["Course_Name"]); }
                if (dr["Course_LName"] != DBNull.Value)
                { ins.Course_LName = Convert.ToString(dr["Course_LName"]); }
                if (dr["Teacher_LName"] != DBNull.Value)
                { ins.Teacher_LName = Convert.ToString(dr["Teacher_LName"]); }
                if (dr["Teacher_LFName"] != DBNull.Value)
                { ins.Teacher_LFName = Convert.ToString(dr["Teacher_LFName"]); }
                if (dr["Teacher_LLName"] != DBNull.Value)
                { ins.Teacher_LLName = Convert.ToString(dr["Teacher_LLName"]); }
                if (dr["Customer_LFName"] != DBNull.Value)
                { ins.Customer_LFName = Convert.ToString(dr["Customer_LFName"]); }
                if (dr["Customer_LLName"] != DBNull.Value)
                { ins.Customer_LLName = Convert.ToString(dr["Customer_LLName"]); }
                if (dr["Teacher_Code"] != DBNull.Value)
                { ins.Teacher_Code = Convert.ToString(dr["Teacher_Code"]); }
                if (dr["Teacher_NCode"] != DBNull.Value)
                { ins.Teacher_NCode = Convert.ToString(dr["Teacher_NCode"]); }
                if (dr["Teacher_Picture"] != DBNull.Value)
                { ins.Teacher_Picture = Convert.ToString(dr["Teacher_Picture"]); }
                if (dr["Teacher_FName"] != DBNull.Value)
                { ins.Teacher_FName = Convert.ToString(dr["Teacher_FName"]); }
                if (dr["BasketDtl_TableName"] != DBNull.Value)
                { ins.BasketDtl_TableName = Convert.ToString(dr["BasketDtl_TableName"]); }
                if (dr["CustomerBranchRel_Code"] != DBNull.Value)
                { ins.CustomerBranchRel_Code = Convert.ToString(dr["CustomerBranchRel_Code"]); }
                if (dr["Customer_NCode"] != DBNull.Value)
                { ins.Customer_NCode = Convert.ToString(dr["Customer_NCode"]); }
                if (dr["Customer_Picture"] != DBNull.Value)
                { ins.Customer_Picture = Convert.ToString(dr["Customer_Picture"]); }
                if (dr["Customer_FName"] != DBNull.Value)
                { ins.Customer_FName = Convert.ToString(dr["Customer_FName"]); }
                if (dr["Customer_LName"] != DBNull.Value)
                { ins.Customer_LName = Convert.ToString(dr["Customer_LName"]); }
                if (dr["Term_Name"] != DBNull.Value)
                { ins.Term_Name = Convert.ToString(dr["Term_Name"]); }
                if (dr["Term_LName"] != DBNull.Value)
                { ins.Term_LName = Convert.ToString(dr["Term_LName"]); }
                if (dr["Department_Name"] != DBNull.Value)
                { ins.Department_Name = Convert.ToString(dr["Department_Name"]); }
                if (dr["Branch_Name"] != DBNull.Value)
                { ins.Branch_Name = Convert.ToString(dr["Branch_Name"]); }
                if (dr["Branch_LName"] != DBNull.Value)
                { ins.Branch_LName = Convert.ToString(dr["Branch_LName"]); }
                if (dr["ClassType_Name"] != DBNull.Value)
                { ins.ClassType_Name = Convert.ToString(dr["ClassType_Name"]); }
                if (dr["CourseGroup_Name"] != DBNull.Value)
                { ins.CourseGroup_Name = Convert.ToString(dr["CourseGroup_Name"]); }
                // The row is added only after all columns are copied, so an exception on any
                // column leaves that row out and discards the list as the exception propagates.
                data.Add(ins);
            }
            }
            finally
            {
            // Closing happens in the finally block, so a failure while reading still closes the
            // reader and connection.
            if (dr != null) dr.Close();
            // The reader is closed before the connection so the connection is not released while a
            // reader is still attached to it.
            con.Close();
            }
            // Reached only when every row was read without error.
            return data;
        }
    }
}
