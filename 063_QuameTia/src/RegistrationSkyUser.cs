/*
 * Loads registration rows from SQL Server through the stored procedure
 * "SelectAllRegistrationWithSkyUser" and turns each row into a flat RegistrationSkyUser object.
 * The row holds the registration's own columns next to class, course, student, teacher, branch,
 * term and SkyUser columns. Both static methods follow the same path. They open a new connection
 * from the "DefaultConnection" setting, fill in the procedure's parameters and read the result
 * with a SqlDataReader. They copy each column that is not DBNull into the property of the same
 * name. SelectAllRegistration returns a list built from every row read. SelectRegistration asks
 * for one registration by ID and maps at most one row. The two calls share no state, only the
 * configured connection string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
	/// <summary>
	/// A flat record that mixes registration columns with columns of related entities, as they come
	/// back in one result row. The two static methods below fill its properties, and a property
	/// keeps its type's default whenever its column is DBNull. Nothing here validates or links the
	/// values; foreign keys are plain numbers next to the names read with them.
	/// </summary>
	public class RegistrationSkyUser
	{

        /// <summary>
        /// Set from the Registration_ID column. It stays 0 when that column is DBNull. In
        /// SelectRegistration it also stays 0 when no row comes back, so 0 is the value a caller
        /// can test for "not found".
        /// </summary>
        public long Registration_ID { get; set; }
        public long Registration_Class_Ref { get; set; }
        public long Registration_Student_Ref { get; set; }
        /// <summary>
        /// A non-nullable DateTime. A DBNull registration date therefore leaves DateTime.MinValue
        /// here, not null.
        /// </summary>
        public DateTime Registration_RegDate { get; set; }
        public decimal Registration_Salary { get; set; }
        public decimal Registration_SessionSalary { get; set; }
        public int Registration_SessionCount { get; set; }
        public bool Registration_Canceled { get; set; }
        /// <summary>
        /// Nullable, so a DBNull cancel date stays null and is not turned into DateTime.MinValue as
        /// Registration_RegDate would be.
        /// </summary>
        public DateTime? Registration_CancelDate { get; set; }
        public string Registration_CancelDesc { get; set; }
        public decimal Registration_CancelWage { get; set; }
        public string Registration_Description { get; set; }
        public int Registration_Tax { get; set; }
        public int Registration_ForceTax { get; set; }
        /// <summary>
        /// These three references are nullable. A DBNull column keeps null, unlike the long
        /// references above, which fall back to 0.
        /// </summary>
        public long? Registration_User_Ref { get; set; }
        public long? Registration_Exam_Ref { get; set; }
        public long? Registration_ExamScore_Ref { get; set; }
        /// <summary>
        /// Read with Convert.ToSingle, so a double-precision database value is narrowed to float
        /// precision here.
        /// </summary>
        public float Registration_Score { get; set; }
        public bool Registration_Suspended { get; set; }
        public bool Registration_IsCompany { get; set; }
        public bool Registration_Ok { get; set; }
        public bool Registration_FromWeb { get; set; }
        public decimal Registration_OrgSalary { get; set; }
        public float Registration_Unit { get; set; }
        public decimal Registration_Remain { get; set; }
        public decimal Registration_Return { get; set; }
        public decimal Registration_Paid { get; set; }
        public decimal Registration_Stuff { get; set; }
        public decimal Registration_FinalSalary { get; set; }
        public char Registration_Condition { get; set; }

        /// <summary>
        /// The properties from here on hold columns of related rows that come back in the same
        /// result set. Each one is only as current as the query that filled it.
        /// </summary>
        public string Class_Title { get; set; }
        public string Class_Property { get; set; }
        /// <summary>
        /// All four class dates are nullable and stay null when their column is DBNull.
        /// </summary>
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
        public long Class_Term_Ref { get; set; }
        public long Class_Course_Ref { get; set; }
        public long Class_ClassType_Ref { get; set; }
        public long CourseGroup_ID { get; set; }

        public string Course_Name { get; set; }
        public string Course_LName { get; set; }

        public string Student_NCode { get; set; }
        public string Student_FName { get; set; }
        public string Student_LName { get; set; }
        public string Student_LFName { get; set; }
        public string Student_LLName { get; set; }
        public string Student_Picture { get; set; }
        public string Student_Father { get; set; }
        public string Student_Code { get; set; }
        public string Student_Phone { get; set; }
        public string Student_Mobile { get; set; }

        public string Department_Name { get; set; }
        public long Class_Branch_Ref { get; set; }
        public string CourseGroup_Name { get; set; }
        public string ClassType_Name { get; set; }

        public long Teacher_ID { get; set; }
        public string Teacher_Code { get; set; }
        public string Teacher_NCode { get; set; }
        public string Teacher_Picture { get; set; }
        public string Teacher_FName { get; set; }
        public string Teacher_LName { get; set; }
        public string Teacher_LFName { get; set; }
        public string Teacher_LLName { get; set; }

        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }

        public string Term_Name { get; set; }
        public string Term_LName { get; set; }

        /// <summary>
        /// Both SkyUser values are nullable. A row whose SkyUser columns are DBNull keeps null
        /// here, which a caller can tell apart from a real ID.
        /// </summary>
        public long? SkyUser_ID { get; set; }
        public long? SkyUser_User_ID { get; set; }

        /// <summary>
        /// Returns one page of registrations. Every filter is an optional nullable argument. Only
        /// the filters the caller sets become procedure parameters, so what an omitted filter means
        /// is up to the stored procedure. PageNo and RowCount are always sent and are passed
        /// through without any check; zero or negative values reach the procedure unchanged. The
        /// result is a new list holding one new object per row, in the order the reader returns the
        /// rows.
        /// </summary>
        public static List<RegistrationSkyUser> SelectAllRegistration(int PageNo, int RowCount, long? Registration_Class_Ref = null, bool? Registration_Ok = null, bool? Registration_Canceled = null, bool? Registration_Suspended = null, long? Registration_Student_Ref = null, long? Class_Term_Ref = null, long? Teacher_ID = null, long? Department_ID = null, long? Class_ClassType_Ref = null, long? Class_Course_Ref = null, long? CourseGroup_ID = null, long? Class_Branch_Ref = null, long? Registration_Exam_Ref = null, DateTime? Registration_BeginRegDate = null, DateTime? Registration_EndRegDate = null)
        {
            // Created before the query runs, so a result set with no rows yields an empty list,
            // never null.
            List<RegistrationSkyUser> retVal = new List<RegistrationSkyUser>();


            // The connection string is looked up on every call. If no "DefaultConnection" entry
            // exists, the indexer returns null and reading .ConnectionString throws before any
            // database work starts.
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // The command text is a procedure name, not SQL. It only works because CommandType is
            // set to StoredProcedure on the next line.
            SqlCommand cmd = new SqlCommand("SelectAllRegistrationWithSkyUser", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            // AddWithValue takes the SQL type from the boxed value. A long? that has a value boxes
            // as a long and goes out as BigInt; the bool? filters below go out as Bit. A null
            // argument adds no parameter at all, rather than sending DBNull.
            if (Registration_Class_Ref != null)
                cmd.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);

            if (Registration_Ok != null)
                cmd.Parameters.AddWithValue("@Registration_Ok", Registration_Ok);

            if (Registration_Canceled != null)
                cmd.Parameters.AddWithValue("@Registration_Canceled", Registration_Canceled);

            if (Registration_Suspended != null)
                cmd.Parameters.AddWithValue("@Registration_Suspended", Registration_Suspended);

            if (Registration_Student_Ref != null)
                cmd.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);

            if (Class_Term_Ref != null)
                cmd.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);

            if (Teacher_ID != null)
                cmd.Parameters.AddWithValue("@Teacher_ID", Teacher_ID);

            if (Department_ID != null)
                cmd.Parameters.AddWithValue("@Department_ID", Department_ID);

            if (Class_ClassType_Ref != null)
                cmd.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);

            if (Class_Course_Ref != null)
                cmd.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);

            if (CourseGroup_ID != null)
                cmd.Parameters.AddWithValue("@CourseGroup_ID", CourseGroup_ID);

            if (Class_Branch_Ref != null)
                cmd.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);

            if (Registration_Exam_Ref != null)
                cmd.Parameters.AddWithValue("@Registration_Exam_Ref", Registration_Exam_Ref);

            // The two registration-date bounds are independent. Either one, both or neither may be
            // sent, and whether a bound is inclusive depends on the procedure.
            if (Registration_BeginRegDate != null)
                cmd.Parameters.AddWithValue("@Registration_BeginRegDate", Registration_BeginRegDate);

            if (Registration_EndRegDate != null)
                cmd.Parameters.AddWithValue("@Registration_EndRegDate", Registration_EndRegDate);

            // Paging is sent on every call, unlike the filters. For example, PageNo 2 with
            // RowCount 50 sends exactly those two integers, and which rows that selects is left to
            // the procedure.
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);

            // The connection must be open before ExecuteReader. It stays open while the reader is
            // read and is closed after the loop.
            cnn.Open();

            // Uses the default CommandBehavior. Closing the reader does not close the connection,
            // which is why both are closed separately at the end.
            SqlDataReader dr = cmd.ExecuteReader();

            // Each Read moves to the next row and returns false after the last one. With no
            // matching rows the loop body never runs.
            while (dr.Read())
            {
                // A fresh object for each row, so every property starts at its default. A column
                // that is skipped because it is DBNull therefore never carries a value over from
                // the previous row.
                RegistrationSkyUser fm = new RegistrationSkyUser();

                // Every mapping below follows the same pattern: look the column up by name, skip
                // it if DBNull, otherwise convert it. Looking up a name the result set lacks
                // throws IndexOutOfRangeException, so the procedure must return every column named
                // here.
                if (dr["Registration_ID"] != DBNull.Value)
                    fm.Registration_ID = Convert.ToInt64(dr["Registration_ID"]);

                // A DBNull registration date leaves this non-nullable property at
                // DateTime.MinValue.
                if (dr["Registration_RegDate"] != DBNull.Value)
                    fm.Registration_RegDate = Convert.ToDateTime(dr["Registration_RegDate"]);

                // Assigning a DateTime to the nullable property wraps it. A DBNull column leaves
                // the property null.
                if (dr["Registration_CancelDate"] != DBNull.Value)
                    fm.Registration_CancelDate = Convert.ToDateTime(dr["Registration_CancelDate"]);

                // The three int columns go through Convert.ToInt32. A stored value outside the
                // Int32 range would throw OverflowException here.
                if (dr["Registration_SessionCount"] != DBNull.Value)
                    fm.Registration_SessionCount = Convert.ToInt32(dr["Registration_SessionCount"]);

                if (dr["Registration_Tax"] != DBNull.Value)
                    fm.Registration_Tax = Convert.ToInt32(dr["Registration_Tax"]);

                if (dr["Registration_ForceTax"] != DBNull.Value)
                    fm.Registration_ForceTax = Convert.ToInt32(dr["Registration_ForceTax"]);

                // The money-like columns from here down are read with Convert.ToDecimal and stay 0
                // when DBNull.
                if (dr["Registration_Salary"] != DBNull.Value)
                    fm.Registration_Salary = Convert.ToDecimal(dr["Registration_Salary"]);

                if (dr["Registration_SessionSalary"] != DBNull.Value)
                    fm.Registration_SessionSalary = Convert.ToDecimal(dr["Registration_SessionSalary"]);

                if (dr["Registration_CancelWage"] != DBNull.Value)
                    fm.Registration_CancelWage = Convert.ToDecimal(dr["Registration_CancelWage"]);

                if (dr["Registration_Stuff"] != DBNull.Value)
                    fm.Registration_Stuff = Convert.ToDecimal(dr["Registration_Stuff"]);

                if (dr["Registration_FinalSalary"] != DBNull.Value)
                    fm.Registration_FinalSalary = Convert.ToDecimal(dr["Registration_FinalSalary"]);

                if (dr["Registration_Remain"] != DBNull.Value)
                    fm.Registration_Remain = Convert.ToDecimal(dr["Registration_Remain"]);

                if (dr["Registration_Paid"] != DBNull.Value)
                    fm.Registration_Paid = Convert.ToDecimal(dr["Registration_Paid"]);

                if (dr["Registration_Return"] != DBNull.Value)
                    fm.Registration_Return = Convert.ToDecimal(dr["Registration_Return"]);

                if (dr["Registration_OrgSalary"] != DBNull.Value)
                    fm.Registration_OrgSalary = Convert.ToDecimal(dr["Registration_OrgSalary"]);

                // Convert.ToSingle narrows a database double to float. A DBNull score and a real
                // score of 0 both end up as 0 in the object.
                if (dr["Registration_Score"] != DBNull.Value)
                    fm.Registration_Score = Convert.ToSingle(dr["Registration_Score"]);

                if (dr["Registration_Unit"] != DBNull.Value)
                    fm.Registration_Unit = Convert.ToSingle(dr["Registration_Unit"]);

                // Convert.ToBoolean accepts a boxed bool, as returned for a bit column, and also
                // numbers, where any nonzero value gives true. A DBNull flag stays false.
                if (dr["Registration_Ok"] != DBNull.Value)
                    fm.Registration_Ok = Convert.ToBoolean(dr["Registration_Ok"]);

                if (dr["Registration_FromWeb"] != DBNull.Value)
                    fm.Registration_FromWeb = Convert.ToBoolean(dr["Registration_FromWeb"]);

                if (dr["Registration_Canceled"] != DBNull.Value)
                    fm.Registration_Canceled = Convert.ToBoolean(dr["Registration_Canceled"]);

                if (dr["Registration_Suspended"] != DBNull.Value)
                    fm.Registration_Suspended = Convert.ToBoolean(dr["Registration_Suspended"]);

                if (dr["Registration_IsCompany"] != DBNull.Value)
                    fm.Registration_IsCompany = Convert.ToBoolean(dr["Registration_IsCompany"]);

                if (dr["Registration_Class_Ref"] != DBNull.Value)
                    fm.Registration_Class_Ref = Convert.ToInt64(dr["Registration_Class_Ref"]);

                if (dr["Registration_Student_Ref"] != DBNull.Value)
                    fm.Registration_Student_Ref = Convert.ToInt64(dr["Registration_Student_Ref"]);

                // The nullable references stay null when their column is DBNull, while the
                // non-nullable Class and Student references just above fall back to 0.
                if (dr["Registration_User_Ref"] != DBNull.Value)
                    fm.Registration_User_Ref = Convert.ToInt64(dr["Registration_User_Ref"]);

                if (dr["Registration_Exam_Ref"] != DBNull.Value)
                    fm.Registration_Exam_Ref = Convert.ToInt64(dr["Registration_Exam_Ref"]);

                if (dr["Registration_ExamScore_Ref"] != DBNull.Value)
                    fm.Registration_ExamScore_Ref = Convert.ToInt64(dr["Registration_ExamScore_Ref"]);

                // String columns stay null, not empty, when DBNull. Code that uses them has to
                // handle null.
                if (dr["Registration_CancelDesc"] != DBNull.Value)
                    fm.Registration_CancelDesc = Convert.ToString(dr["Registration_CancelDesc"]);

                if (dr["Registration_Description"] != DBNull.Value)
                    fm.Registration_Description = Convert.ToString(dr["Registration_Description"]);

                // The class columns follow, with the same conversions as the registration columns:
                // int, long, decimal, nullable dates, then strings.
                if (dr["Class_Capacity"] != DBNull.Value)
                    fm.Class_Capacity = Convert.ToInt32(dr["Class_Capacity"]);

                if (dr["Class_SessionCount"] != DBNull.Value)
                    fm.Class_SessionCount = Convert.ToInt32(dr["Class_SessionCount"]);

                if (dr["Class_Duration"] != DBNull.Value)
                    fm.Class_Duration = Convert.ToInt32(dr["Class_Duration"]);

                if (dr["Class_Sex"] != DBNull.Value)
                    fm.Class_Sex = Convert.ToInt32(dr["Class_Sex"]);

                if (dr["Class_Term_Ref"] != DBNull.Value)
                    fm.Class_Term_Ref = Convert.ToInt64(dr["Class_Term_Ref"]);

                if (dr["Class_Course_Ref"] != DBNull.Value)
                    fm.Class_Course_Ref = Convert.ToInt64(dr["Class_Course_Ref"]);

                if (dr["Class_ClassType_Ref"] != DBNull.Value)
                    fm.Class_ClassType_Ref = Convert.ToInt64(dr["Class_ClassType_Ref"]);

                if (dr["CourseGroup_ID"] != DBNull.Value)
                    fm.CourseGroup_ID = Convert.ToInt64(dr["CourseGroup_ID"]);

                if (dr["Class_Salary"] != DBNull.Value)
                    fm.Class_Salary = Convert.ToDecimal(dr["Class_Salary"]);

                if (dr["Class_SessionSalary"] != DBNull.Value)
                    fm.Class_SessionSalary = Convert.ToDecimal(dr["Class_SessionSalary"]);

                if (dr["Class_BeginDate"] != DBNull.Value)
                    fm.Class_BeginDate = Convert.ToDateTime(dr["Class_BeginDate"]);

                if (dr["Class_MidTermDate"] != DBNull.Value)
                    fm.Class_MidTermDate = Convert.ToDateTime(dr["Class_MidTermDate"]);

                if (dr["Class_EndDate"] != DBNull.Value)
                    fm.Class_EndDate = Convert.ToDateTime(dr["Class_EndDate"]);

                if (dr["Class_ExamDate"] != DBNull.Value)
                    fm.Class_ExamDate = Convert.ToDateTime(dr["Class_ExamDate"]);

                if (dr["Class_Title"] != DBNull.Value)
                    fm.Class_Title = Convert.ToString(dr["Class_Title"]);

                if (dr["Class_Property"] != DBNull.Value)
                    fm.Class_Property = Convert.ToString(dr["Class_Property"]);

                if (dr["Class_Description"] != DBNull.Value)
                    fm.Class_Description = Convert.ToString(dr["Class_Description"]);

                if (dr["Course_Name"] != DBNull.Value)
                    fm.Course_Name = Convert.ToString(dr["Course_Name"]);

                if (dr["Course_LName"] != DBNull.Value)
                    fm.Course_LName = Convert.ToString(dr["Course_LName"]);

                // Student text columns are copied as they are, with no trimming or formatting. A
                // DBNull value leaves null.
                if (dr["Student_NCode"] != DBNull.Value)
                    fm.Student_NCode = Convert.ToString(dr["Student_NCode"]);

                if (dr["Student_FName"] != DBNull.Value)
                    fm.Student_FName = Convert.ToString(dr["Student_FName"]);

                if (dr["Student_LName"] != DBNull.Value)
                    fm.Student_LName = Convert.ToString(dr["Student_LName"]);

                if (dr["Student_LFName"] != DBNull.Value)
                    fm.Student_LFName = Convert.ToString(dr["Student_LFName"]);

                if (dr["Student_LLName"] != DBNull.Value)
                    fm.Student_LLName = Convert.ToString(dr["Student_LLName"]);

                if (dr["Student_Code"] != DBNull.Value)
                    fm.Student_Code = Convert.ToString(dr["Student_Code"]);

                if (dr["Student_Father"] != DBNull.Value)
                    fm.Student_Father = Convert.ToString(dr["Student_Father"]);

                if (dr["Student_Picture"] != DBNull.Value)
                    fm.Student_Picture = Convert.ToString(dr["Student_Picture"]);

                if (dr["Department_Name"] != DBNull.Value)
                    fm.Department_Name = Convert.ToString(dr["Department_Name"]);

                if (dr["Class_Branch_Ref"] != DBNull.Value)
                    fm.Class_Branch_Ref = Convert.ToInt64(dr["Class_Branch_Ref"]);

                if (dr["ClassType_Name"] != DBNull.Value)
                    fm.ClassType_Name = Convert.ToString(dr["ClassType_Name"]);

                if (dr["CourseGroup_Name"] != DBNull.Value)
                    fm.CourseGroup_Name = Convert.ToString(dr["CourseGroup_Name"]);

                // Teacher_ID is a non-nullable long, so a row without a teacher value reads as 0.
                if (dr["Teacher_ID"] != DBNull.Value)
                    fm.Teacher_ID = Convert.ToInt64(dr["Teacher_ID"]);

                if (dr["Teacher_Code"] != DBNull.Value)
                    fm.Teacher_Code = Convert.ToString(dr["Teacher_Code"]);

                if (dr["Teacher_NCode"] != DBNull.Value)
                    fm.Teacher_NCode = Convert.ToString(dr["Teacher_NCode"]);

                if (dr["Teacher_FName"] != DBNull.Value)
                    fm.Teacher_FName = Convert.ToString(dr["Teacher_FName"]);

                if (dr["Teacher_LName"] != DBNull.Value)
                    fm.Teacher_LName = Convert.ToString(dr["Teacher_LName"]);

                if (dr["Teacher_Picture"] != DBNull.Value)
                    fm.Teacher_Picture = Convert.ToString(dr["Teacher_Picture"]);

                if (dr["Teacher_LFName"] != DBNull.Value)
                    fm.Teacher_LFName = Convert.ToString(dr["Teacher_LFName"]);

                if (dr["Teacher_LLName"] != DBNull.Value)
                    fm.Teacher_LLName = Convert.ToString(dr["Teacher_LLName"]);

                // Branch and term names are mapped the same way as the other strings and stay null
                // when DBNull.
                if (dr["Branch_Name"] != DBNull.Value)
                    fm.Branch_Name = Convert.ToString(dr["Branch_Name"]);

                if (dr["Branch_LName"] != DBNull.Value)
                    fm.Branch_LName = Convert.ToString(dr["Branch_LName"]);

                if (dr["Term_Name"] != DBNull.Value)
                    fm.Term_Name = Convert.ToString(dr["Term_Name"]);

                if (dr["Term_LName"] != DBNull.Value)
                    fm.Term_LName = Convert.ToString(dr["Term_LName"]);

                // Read into nullable longs, so a row without SkyUser data keeps null in both
                // properties.
                if (dr["SkyUser_ID"] != DBNull.Value)
                    fm.SkyUser_ID = Convert.ToInt64(dr["SkyUser_ID"]);

                if (dr["SkyUser_User_ID"] != DBNull.Value)
                    fm.SkyUser_User_ID = Convert.ToInt64(dr["SkyUser_User_ID"]);

                // Added in the order the reader returns the rows. This method applies no sorting
                // or removal of duplicates of its own.
                retVal.Add(fm);

            }
            // The reader is closed before the connection, which ends the read before the
            // connection shuts.
            dr.Close();
            cnn.Close();
            return retVal;


        }

        public static RegistrationSkyUser SelectRegistration(long Registration_ID)
        {
            // Built before the query so there is something to return even when the reader yields
            // no row.
            RegistrationSkyUser fm = new RegistrationSkyUser();


            // Same connection setup as SelectAllRegistration, with the same failure if the
            // "DefaultConnection" entry is absent.
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllRegistrationWithSkyUser", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            // Page 1 with row count 1 asks the procedure for only the first matching row.
            cmd.Parameters.AddWithValue("@PageNo", 1);
            cmd.Parameters.AddWithValue("@RowCount", 1);

            cnn.Open();

            // Default CommandBehavior again, so the reader and the connection are each closed
            // explicitly below.
            SqlDataReader dr = cmd.ExecuteReader();

            // An if, not a loop: at most the first row is mapped, even if the procedure returns
            // more than one.
            if (dr.Read())
            {

                // The mappings match those in SelectAllRegistration, only in a different order.
                // Each property is set on its own, so the order of the steps does not change the
                // result.
                if (dr["Registration_RegDate"] != DBNull.Value)
                    fm.Registration_RegDate = Convert.ToDateTime(dr["Registration_RegDate"]);

                if (dr["Registration_CancelDate"] != DBNull.Value)
                    fm.Registration_CancelDate = Convert.ToDateTime(dr["Registration_CancelDate"]);

                // The int columns use Convert.ToInt32, as in the list version, and stay 0 when
                // DBNull.
                if (dr["Registration_SessionCount"] != DBNull.Value)
                    fm.Registration_SessionCount = Convert.ToInt32(dr["Registration_SessionCount"]);

                if (dr["Registration_Tax"] != DBNull.Value)
                    fm.Registration_Tax = Convert.ToInt32(dr["Registration_Tax"]);

                if (dr["Registration_ForceTax"] != DBNull.Value)
                    fm.Registration_ForceTax = Convert.ToInt32(dr["Registration_ForceTax"]);

                if (dr["Class_Capacity"] != DBNull.Value)
                    fm.Class_Capacity = Convert.ToInt32(dr["Class_Capacity"]);

                if (dr["Class_SessionCount"] != DBNull.Value)
                    fm.Class_SessionCount = Convert.ToInt32(dr["Class_SessionCount"]);

                if (dr["Class_Duration"] != DBNull.Value)
                    fm.Class_Duration = Convert.ToInt32(dr["Class_Duration"]);

                if (dr["Class_Sex"] != DBNull.Value)
                    fm.Class_Sex = Convert.ToInt32(dr["Class_Sex"]);

                // The decimal amounts stay 0 when their column is DBNull. The same holds for the
                // class prices further down.
                if (dr["Registration_Salary"] != DBNull.Value)
                    fm.Registration_Salary = Convert.ToDecimal(dr["Registration_Salary"]);

                if (dr["Registration_SessionSalary"] != DBNull.Value)
                    fm.Registration_SessionSalary = Convert.ToDecimal(dr["Registration_SessionSalary"]);

                if (dr["Registration_CancelWage"] != DBNull.Value)
                    fm.Registration_CancelWage = Convert.ToDecimal(dr["Registration_CancelWage"]);

                if (dr["Registration_OrgSalary"] != DBNull.Value)
                    fm.Registration_OrgSalary = Convert.ToDecimal(dr["Registration_OrgSalary"]);

                if (dr["Registration_Stuff"] != DBNull.Value)
                    fm.Registration_Stuff = Convert.ToDecimal(dr["Registration_Stuff"]);

                if (dr["Registration_FinalSalary"] != DBNull.Value)
                    fm.Registration_FinalSalary = Convert.ToDecimal(dr["Registration_FinalSalary"]);

                if (dr["Registration_Remain"] != DBNull.Value)
                    fm.Registration_Remain = Convert.ToDecimal(dr["Registration_Remain"]);

                if (dr["Registration_Paid"] != DBNull.Value)
                    fm.Registration_Paid = Convert.ToDecimal(dr["Registration_Paid"]);

                if (dr["Registration_Return"] != DBNull.Value)
                    fm.Registration_Return = Convert.ToDecimal(dr["Registration_Return"]);

                if (dr["Class_Salary"] != DBNull.Value)
                    fm.Class_Salary = Convert.ToDecimal(dr["Class_Salary"]);

                if (dr["Class_SessionSalary"] != DBNull.Value)
                    fm.Class_SessionSalary = Convert.ToDecimal(dr["Class_SessionSalary"]);

                // The class dates remain null when DBNull, as their properties are nullable.
                if (dr["Class_BeginDate"] != DBNull.Value)
                    fm.Class_BeginDate = Convert.ToDateTime(dr["Class_BeginDate"]);

                if (dr["Class_MidTermDate"] != DBNull.Value)
                    fm.Class_MidTermDate = Convert.ToDateTime(dr["Class_MidTermDate"]);

                if (dr["Class_EndDate"] != DBNull.Value)
                    fm.Class_EndDate = Convert.ToDateTime(dr["Class_EndDate"]);

                if (dr["Class_ExamDate"] != DBNull.Value)
                    fm.Class_ExamDate = Convert.ToDateTime(dr["Class_ExamDate"]);

                // Narrowed to float by Convert.ToSingle, the same as in the list version.
                if (dr["Registration_Score"] != DBNull.Value)
                    fm.Registration_Score = Convert.ToSingle(dr["Registration_Score"]);

                if (dr["Registration_Unit"] != DBNull.Value)
                    fm.Registration_Unit = Convert.ToSingle(dr["Registration_Unit"]);

                // The boolean flags default to false when their column is DBNull.
                if (dr["Registration_Ok"] != DBNull.Value)
                    fm.Registration_Ok = Convert.ToBoolean(dr["Registration_Ok"]);

                if (dr["Registration_FromWeb"] != DBNull.Value)
                    fm.Registration_FromWeb = Convert.ToBoolean(dr["Registration_FromWeb"]);

                if (dr["Registration_Canceled"] != DBNull.Value)
                    fm.Registration_Canceled = Convert.ToBoolean(dr["Registration_Canceled"]);

                if (dr["Registration_Suspended"] != DBNull.Value)
                    fm.Registration_Suspended = Convert.ToBoolean(dr["Registration_Suspended"]);

                if (dr["Registration_IsCompany"] != DBNull.Value)
                    fm.Registration_IsCompany = Convert.ToBoolean(dr["Registration_IsCompany"]);

                // The ID is read here, among the other references. A DBNull ID leaves 0, the same
                // value a missing row produces.
                if (dr["Registration_ID"] != DBNull.Value)
                    fm.Registration_ID = Convert.ToInt64(dr["Registration_ID"]);

                if (dr["Registration_Class_Ref"] != DBNull.Value)
                    fm.Registration_Class_Ref = Convert.ToInt64(dr["Registration_Class_Ref"]);

                if (dr["Registration_Student_Ref"] != DBNull.Value)
                    fm.Registration_Student_Ref = Convert.ToInt64(dr["Registration_Student_Ref"]);

                // The nullable references keep null when DBNull; the non-nullable ones nearby keep
                // 0.
                if (dr["Registration_User_Ref"] != DBNull.Value)
                    fm.Registration_User_Ref = Convert.ToInt64(dr["Registration_User_Ref"]);

                if (dr["Registration_Exam_Ref"] != DBNull.Value)
                    fm.Registration_Exam_Ref = Convert.ToInt64(dr["Registration_Exam_Ref"]);

                if (dr["Registration_ExamScore_Ref"] != DBNull.Value)
                    fm.Registration_ExamScore_Ref = Convert.ToInt64(dr["Registration_ExamScore_Ref"]);

                if (dr["Class_Term_Ref"] != DBNull.Value)
                    fm.Class_Term_Ref = Convert.ToInt64(dr["Class_Term_Ref"]);

                if (dr["Class_Course_Ref"] != DBNull.Value)
                    fm.Class_Course_Ref = Convert.ToInt64(dr["Class_Course_Ref"]);

                if (dr["Department_Name"] != DBNull.Value)
                    fm.Department_Name = Convert.ToString(dr["Department_Name"]);

                if (dr["Class_Branch_Ref"] != DBNull.Value)
                    fm.Class_Branch_Ref = Convert.ToInt64(dr["Class_Branch_Ref"]);

                if (dr["Class_ClassType_Ref"] != DBNull.Value)
                    fm.Class_ClassType_Ref = Convert.ToInt64(dr["Class_ClassType_Ref"]);

                if (dr["CourseGroup_ID"] != DBNull.Value)
                    fm.CourseGroup_ID = Convert.ToInt64(dr["CourseGroup_ID"]);

                if (dr["ClassType_Name"] != DBNull.Value)
                    fm.ClassType_Name = Convert.ToString(dr["ClassType_Name"]);

                if (dr["CourseGroup_Name"] != DBNull.Value)
                    fm.CourseGroup_Name = Convert.ToString(dr["CourseGroup_Name"]);

                if (dr["Teacher_ID"] != DBNull.Value)
                    fm.Teacher_ID = Convert.ToInt64(dr["Teacher_ID"]);

                // String columns are left null when DBNull, the same as in the list version.
                if (dr["Registration_CancelDesc"] != DBNull.Value)
                    fm.Registration_CancelDesc = Convert.ToString(dr["Registration_CancelDesc"]);

                if (dr["Registration_Description"] != DBNull.Value)
                    fm.Registration_Description = Convert.ToString(dr["Registration_Description"]);

                if (dr["Class_Title"] != DBNull.Value)
                    fm.Class_Title = Convert.ToString(dr["Class_Title"]);

                if (dr["Class_Property"] != DBNull.Value)
                    fm.Class_Property = Convert.ToString(dr["Class_Property"]);

                if (dr["Class_Description"] != DBNull.Value)
                    fm.Class_Description = Convert.ToString(dr["Class_Description"]);

                if (dr["Course_Name"] != DBNull.Value)
                    fm.Course_Name = Convert.ToString(dr["Course_Name"]);

                if (dr["Teacher_FName"] != DBNull.Value)
                    fm.Teacher_FName = Convert.ToString(dr["Teacher_FName"]);

                if (dr["Teacher_LName"] != DBNull.Value)
                    fm.Teacher_LName = Convert.ToString(dr["Teacher_LName"]);

                if (dr["Course_LName"] != DBNull.Value)
                    fm.Course_LName = Convert.ToString(dr["Course_LName"]);

                // The student text columns are copied as stored, with no formatting.
                if (dr["Student_NCode"] != DBNull.Value)
                    fm.Student_NCode = Convert.ToString(dr["Student_NCode"]);

                if (dr["Student_FName"] != DBNull.Value)
                    fm.Student_FName = Convert.ToString(dr["Student_FName"]);

                if (dr["Student_LName"] != DBNull.Value)
                    fm.Student_LName = Convert.ToString(dr["Student_LName"]);

                if (dr["Student_LFName"] != DBNull.Value)
                    fm.Student_LFName = Convert.ToString(dr["Student_LFName"]);

                if (dr["Student_LLName"] != DBNull.Value)
                    fm.Student_LLName = Convert.ToString(dr["Student_LLName"]);

                if (dr["Student_Code"] != DBNull.Value)
                    fm.Student_Code = Convert.ToString(dr["Student_Code"]);

                if (dr["Student_Father"] != DBNull.Value)
                    fm.Student_Father = Convert.ToString(dr["Student_Father"]);

                if (dr["Student_Picture"] != DBNull.Value)
                    fm.Student_Picture = Convert.ToString(dr["Student_Picture"]);

                // The teacher columns are read in a different order than the student ones, but
                // each is set independently, so the order does not matter.
                if (dr["Teacher_Code"] != DBNull.Value)
                    fm.Teacher_Code = Convert.ToString(dr["Teacher_Code"]);

                if (dr["Teacher_NCode"] != DBNull.Value)
                    fm.Teacher_NCode = Convert.ToString(dr["Teacher_NCode"]);

                if (dr["Teacher_Picture"] != DBNull.Value)
                    fm.Teacher_Picture = Convert.ToString(dr["Teacher_Picture"]);

                if (dr["Teacher_LFName"] != DBNull.Value)
                    fm.Teacher_LFName = Convert.ToString(dr["Teacher_LFName"]);

                if (dr["Teacher_LLName"] != DBNull.Value)
                    fm.Teacher_LLName = Convert.ToString(dr["Teacher_LLName"]);

                if (dr["Branch_Name"] != DBNull.Value)
                    fm.Branch_Name = Convert.ToString(dr["Branch_Name"]);

                if (dr["Branch_LName"] != DBNull.Value)
                    fm.Branch_LName = Convert.ToString(dr["Branch_LName"]);

                if (dr["Term_Name"] != DBNull.Value)
                    fm.Term_Name = Convert.ToString(dr["Term_Name"]);

                if (dr["Term_LName"] != DBNull.Value)
                    fm.Term_LName = Convert.ToString(dr["Term_LName"]);

                // The SkyUser values are nullable and keep null when the row has none.
                if (dr["SkyUser_ID"] != DBNull.Value)
                    fm.SkyUser_ID = Convert.ToInt64(dr["SkyUser_ID"]);

                if (dr["SkyUser_User_ID"] != DBNull.Value)
                    fm.SkyUser_User_ID = Convert.ToInt64(dr["SkyUser_User_ID"]);

            }
            // The reader is closed first, then the connection, as in SelectAllRegistration.
            dr.Close();
            cnn.Close();
            // Never null. A caller has to check a field such as Registration_ID to tell a found
            // registration from an empty default object.
            return fm;
        }


    }



}
