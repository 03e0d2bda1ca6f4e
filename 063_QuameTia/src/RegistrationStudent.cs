/*
 * Loads student course registrations from SQL Server stored procedures and turns each result row
 * into a RegistrationStudent object for portal pages. Each of the four static methods follows the
 * same steps: read the "DefaultConnection" string from configuration, build a stored-procedure
 * command, add the required ids and any optional filters that were given, open the connection,
 * read rows, copy each non-null column into the matching property, then close the reader and the
 * connection. Three methods return a list with one object per row, and one returns a single object
 * built from the first row. The methods read different column sets, so some properties stay at
 * their default values depending on which method produced the object. The only property that
 * computes its value is Registration_Condition, which makes a fresh lookup by Registration_ID each
 * time it is read.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Web.SessionState;

namespace QuameTia
{
    /// <summary>
    /// Holds one row of registration data joined with class, course, term, teacher, department and
    /// exam details, plus money totals and status flags. Its properties are filled only by the
    /// static Portal_ methods below, which map each result column by name. A column that comes back
    /// as DBNull leaves the property at its default: null for strings and nullable types, 0 for
    /// numbers, false for bools, and DateTime.MinValue for Registration_RegDate.
    /// </summary>
    public class RegistrationStudent
    {
        #region Data

        /// <summary>
        /// Primary key of the registration, read from the "Registration_ID" column by all four
        /// loaders. The Registration_Condition getter passes this value to its lookup. On an object
        /// returned by Portal_SelectStudentRegistration when no row matched, it stays 0.
        /// </summary>
        public long Registration_ID { get; set; }
        /// <summary>
        /// Not nullable, so a DBNull registration date leaves DateTime.MinValue here rather than
        /// null. Callers that display or compare dates must treat that value as "no date".
        /// </summary>
        public DateTime Registration_RegDate { get; set; }
        /// <summary>
        /// Nullable, so it remains null when the column is DBNull. This differs from
        /// Registration_RegDate above, which falls back to DateTime.MinValue.
        /// </summary>
        public DateTime? Registration_CancelDate { get; set; }
        public long Registration_Class_Ref { get; set; }
        public long Registration_Student_Ref { get; set; }
        /// <summary>
        /// Both references are nullable and stay null when their columns are DBNull. Callers must
        /// check HasValue before using .Value.
        /// </summary>
        public long? Registration_User_Ref { get; set; }
        public long? Registration_Exam_Ref { get; set; }
        public long Class_Branch_Ref { get; set; }
        public long? Teacher_ID { get; set; }
        /// <summary>
        /// Registration_SessionCount is read by all four loaders. Class_SessionCount on the next
        /// line is read only by Portal_SelectStudentRegistration, so objects from the list methods
        /// always carry 0 for it.
        /// </summary>
        public int Registration_SessionCount { get; set; }
        public int Class_SessionCount { get; set; }
        /// <summary>
        /// The money properties on the following lines are decimals converted with
        /// Convert.ToDecimal. Each one is read from its own column with no arithmetic in this
        /// class, so any relation between them, such as salary minus discount, comes only from the
        /// stored procedure.
        /// </summary>
        public decimal Registration_Salary { get; set; }
        public decimal Registration_SessionSalary { get; set; }
        public decimal Registration_CancelWage { get; set; }
        public decimal Registration_OrgSalary { get; set; }
        public decimal Registration_Discount { get; set; }
        /// <summary>
        /// Registration_Tax and Registration_ForceTax are ints read with Convert.ToInt32. They are
        /// separate from the decimal Tax and ForceTax properties further down, which come from
        /// their own "Tax" and "ForceTax" columns.
        /// </summary>
        public int Registration_Tax { get; set; }
        public int Registration_ForceTax { get; set; }
        public decimal Registration_FinalSalary { get; set; }
        /// <summary>
        /// Unlike every other member, this getter does not return stored state. Each read calls
        /// Edu_Registration.SelectRegistrationCondition with the current Registration_ID and
        /// returns the ToString() of its result. Binding a list of 50 rows that shows this column
        /// therefore makes 50 separate calls, and reading it before Registration_ID is set passes
        /// 0.
        /// </summary>
        public string Registration_Condition { get
            {
                return Edu_Registration.SelectRegistrationCondition(Registration_ID).ToString();
            } 

            // The setter body is empty, so any assigned value is discarded. A later read still
            // returns the result of a fresh lookup, never the assigned string.
            set
            {
            }
        }
        /// <summary>
        /// CancelWage is filled from the "CancelWage" column and is distinct from
        /// Registration_CancelWage, which comes from "Registration_CancelWage". All four loaders
        /// read both columns.
        /// </summary>
        public decimal CancelWage { get; set; }
        public decimal Registration_Paid { get; set; }
        public decimal Registration_Remain { get; set; }
        public decimal Registration_Return { get; set; }
        public decimal Registration_Stuff { get; set; }
        /// <summary>
        /// Decimal Tax and ForceTax come from their own columns and sit alongside the int
        /// Registration_Tax and Registration_ForceTax. None of these values is derived from another
        /// inside this class.
        /// </summary>
        public decimal Tax { get; set; }
        public decimal ForceTax { get; set; }
        /// <summary>
        /// The bool flags from here down come from Convert.ToBoolean and stay false when the column
        /// is DBNull. A null flag and an explicit false therefore look the same to callers.
        /// </summary>
        public bool Registration_Canceled { get; set; }
        public long? Registration_ExamScore_Ref { get; set; }
        public bool Registration_Suspended { get; set; }
        public bool Registration_IsCompany { get; set; }
        public bool Registration_Ok { get; set; }
        /// <summary>
        /// HasDue and HasStuff are read by all four loaders, so they are the only Has* flags
        /// present on every object.
        /// </summary>
        public bool HasDue { get; set; }
        public bool HasStuff { get; set; }
        /// <summary>
        /// HasEduContent is filled only by Portal_SelectAllStudentRegistration and
        /// Portal_SelectAllStudentClassesWithContent. On objects from the other two loaders it
        /// stays false whatever the data says.
        /// </summary>
        public bool HasEduContent { get; set; }
        /// <summary>
        /// HasPollReg and HasPollRep are filled only by Portal_SelectAllStudentRegistration and
        /// Portal_SelectStudentRegistration. They stay false on objects from the online and
        /// with-content lists.
        /// </summary>
        public bool HasPollReg { get; set; }
        public bool HasPollRep { get; set; }
        /// <summary>
        /// Nullable row number filled only by Portal_SelectAllStudentRegistration and
        /// Portal_SelectAllStudentClassesWithContent, and converted with Convert.ToInt64. It stays
        /// null on objects from the other loaders or when the column is DBNull.
        /// </summary>
        public long? Row { get; set; }
        public string Registration_CancelDesc { get; set; }
        public string Registration_Description { get; set; }
        /// <summary>
        /// The class, term, course, type and group ids are non-nullable longs, so a DBNull column
        /// leaves 0. Callers cannot tell a missing id from an id of 0.
        /// </summary>
        public long Class_ID { get; set; }
        public long Class_Term_Ref { get; set; }
        public long Class_Course_Ref { get; set; }
        public long Class_ClassType_Ref { get; set; }
        public long CourseGroup_ID { get; set; }

        public string ClassType_Name { get; set; }

        public string CourseGroup_Name { get; set; }

        public string Class_Title { get; set; }
        /// <summary>
        /// All four class dates are nullable and stay null on DBNull. This allows a class without a
        /// mid-term or exam date to be told apart from one that has a real date.
        /// </summary>
        public DateTime? Class_BeginDate { get; set; }
        public DateTime? Class_MidTermDate { get; set; }
        public DateTime? Class_EndDate { get; set; }
        public DateTime? Class_ExamDate { get; set; }
        public string Class_Property { get; set; }


        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        /// <summary>
        /// Teacher_NCode is read by all four loaders. Teacher_Code, declared further down, is read
        /// only by Portal_SelectAllStudentRegistration and Portal_SelectStudentRegistration, so it
        /// stays null on the other two lists.
        /// </summary>
        public string Teacher_NCode { get; set; }
        public string Teacher_FName { get; set; }
        public string Teacher_LName { get; set; }
        public string Teacher_LFName { get; set; }
        public string Teacher_LLName { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Department_Name { get; set; }

        public string Exam_Name { get; set; }
        public string Exam_LName { get; set; }
        public string Teacher_Code { get; set; }
        /// <summary>
        /// Registration_Score and Registration_Unit are doubles set through Convert.ToSingle and
        /// keep 0 when the column is DBNull. A real score of 0 and a missing score therefore look
        /// the same here.
        /// </summary>
        public double Registration_Score { get; set; }
        public double Registration_Unit { get; set; }

        /// <summary>
        /// RankInClass is read by all four loaders and defaults to 0 on DBNull, which is
        /// indistinguishable from a stored rank of 0.
        /// </summary>
        public int RankInClass { get; set; }

        /// <summary>
        /// OtherExamCount is read by the three list loaders but not by
        /// Portal_SelectStudentRegistration. PollCount on the next line is read only by
        /// Portal_SelectAllStudentRegistration and the single-row loader, so each property stays 0
        /// where its loader skips it.
        /// </summary>
        public int OtherExamCount { get; set; }
        public int PollCount { get; set; }
        /// <summary>
        /// Filled only by Portal_SelectStudentRegistration. Every list loader leaves it null.
        /// </summary>
        public string Class_EduDescription { get; set; }


        #endregion


        #region Portal

        /// <summary>
        /// Returns every registration matching the customer and branch, optionally narrowed by
        /// department and term, using the "Portal_SelectAllStudentRegistration" procedure. This
        /// loader reads the widest column set of the three list loaders, including Row, PollCount,
        /// HasEduContent, both poll flags and Teacher_Code. Only Class_SessionCount and
        /// Class_EduDescription are left unset. Row order is whatever the procedure returns,
        /// because nothing is sorted here.
        /// </summary>
        public static List<RegistrationStudent> Portal_SelectAllStudentRegistration(long Customer_ID,long Branch_ID, long? Department_ID = null, long? Term_ID = null)
        {
            // The list starts empty, so when the procedure returns no rows the caller gets an
            // empty list rather than null.
            List<RegistrationStudent> lstrep = new List<RegistrationStudent>();
            // The connection string comes from the "DefaultConnection" entry of the application
            // config. If that entry is absent, the indexer returns null and reading
            // .ConnectionString throws before any query runs.
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("Portal_SelectAllStudentRegistration", myConnection);
            // Setting StoredProcedure makes the command text the procedure name and binds
            // parameters by name, so each "@..." name must match a declared parameter of the
            // procedure.
            comm.CommandType = System.Data.CommandType.StoredProcedure;
            // AddWithValue infers the SQL type from the CLR value, so these long ids are sent as
            // bigint.
            comm.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            comm.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            // Department and term filters are added only when they have values. When one is null,
            // the parameter is omitted entirely and the procedure falls back on its own default
            // for it, which must therefore be declared in the procedure.
            if (Department_ID != null)
                comm.Parameters.AddWithValue("@Department_ID", Department_ID);
            if (Term_ID != null)
                comm.Parameters.AddWithValue("@Term_ID", Term_ID);
            // The connection is opened only after all parameters are attached, and it stays open
            // for the whole read loop because SqlDataReader streams rows over the open connection.
            myConnection.Open();
            SqlDataReader dr = comm.ExecuteReader();
            // Each Read advances one row, and the loop ends when Read returns false, so the list
            // length equals the row count returned by the procedure.
            while (dr.Read())
            {
                // A fresh object for every row means a column that is DBNull on this row keeps its
                // type default. It can never inherit a value from the previous row.
                RegistrationStudent rep = new RegistrationStudent();
                // Every read below uses the same pattern: look up the column by name, skip it if
                // it is DBNull, otherwise convert it. The name lookup throws
                // IndexOutOfRangeException if the procedure's result set lacks that column, so
                // each column named here must exist in the output even when its value is null.
                if (dr["Registration_RegDate"] != DBNull.Value)
                    rep.Registration_RegDate = Convert.ToDateTime(dr["Registration_RegDate"]);
                if (dr["Registration_CancelDate"] != DBNull.Value)
                    rep.Registration_CancelDate = Convert.ToDateTime(dr["Registration_CancelDate"]);
                if (dr["Registration_SessionCount"] != DBNull.Value)
                    rep.Registration_SessionCount = Convert.ToInt32(dr["Registration_SessionCount"]);
                if (dr["Registration_Tax"] != DBNull.Value)
                    rep.Registration_Tax = Convert.ToInt32(dr["Registration_Tax"]);
                if (dr["Registration_ForceTax"] != DBNull.Value)
                    rep.Registration_ForceTax = Convert.ToInt32(dr["Registration_ForceTax"]);
                if (dr["RankInClass"] != DBNull.Value)
                    rep.RankInClass = Convert.ToInt32(dr["RankInClass"]);
                if (dr["OtherExamCount"] != DBNull.Value)
                    rep.OtherExamCount = Convert.ToInt32(dr["OtherExamCount"]);
                if (dr["PollCount"] != DBNull.Value)
                    rep.PollCount = Convert.ToInt32(dr["PollCount"]);
                // Money columns go through Convert.ToDecimal, which accepts SQL money, decimal and
                // numeric values as well as integers.
                if (dr["Registration_Salary"] != DBNull.Value)
                    rep.Registration_Salary = Convert.ToDecimal(dr["Registration_Salary"]);
                if (dr["Registration_SessionSalary"] != DBNull.Value)
                    rep.Registration_SessionSalary = Convert.ToDecimal(dr["Registration_SessionSalary"]);
                if (dr["Registration_CancelWage"] != DBNull.Value)
                    rep.Registration_CancelWage = Convert.ToDecimal(dr["Registration_CancelWage"]);
                if (dr["Registration_OrgSalary"] != DBNull.Value)
                    rep.Registration_OrgSalary = Convert.ToDecimal(dr["Registration_OrgSalary"]);
                if (dr["Registration_Discount"] != DBNull.Value)
                    rep.Registration_Discount = Convert.ToDecimal(dr["Registration_Discount"]);
                if (dr["Registration_FinalSalary"] != DBNull.Value)
                    rep.Registration_FinalSalary = Convert.ToDecimal(dr["Registration_FinalSalary"]);
                if (dr["CancelWage"] != DBNull.Value)
                    rep.CancelWage = Convert.ToDecimal(dr["CancelWage"]);
                if (dr["Registration_Paid"] != DBNull.Value)
                    rep.Registration_Paid = Convert.ToDecimal(dr["Registration_Paid"]);
                if (dr["Registration_Remain"] != DBNull.Value)
                    rep.Registration_Remain = Convert.ToDecimal(dr["Registration_Remain"]);
                if (dr["Registration_Return"] != DBNull.Value)
                    rep.Registration_Return = Convert.ToDecimal(dr["Registration_Return"]);
                if (dr["Registration_Stuff"] != DBNull.Value)
                    rep.Registration_Stuff = Convert.ToDecimal(dr["Registration_Stuff"]);
                if (dr["Tax"] != DBNull.Value)
                    rep.Tax = Convert.ToDecimal(dr["Tax"]);
                if (dr["ForceTax"] != DBNull.Value)
                    rep.ForceTax = Convert.ToDecimal(dr["ForceTax"]);
                // Class dates are assigned only when present. Skipping DBNull keeps these nullable
                // properties at null instead of throwing inside Convert.ToDateTime.
                if (dr["Class_BeginDate"] != DBNull.Value)
                    rep.Class_BeginDate = Convert.ToDateTime(dr["Class_BeginDate"]);
                if (dr["Class_MidTermDate"] != DBNull.Value)
                    rep.Class_MidTermDate = Convert.ToDateTime(dr["Class_MidTermDate"]);
                if (dr["Class_EndDate"] != DBNull.Value)
                    rep.Class_EndDate = Convert.ToDateTime(dr["Class_EndDate"]);
                if (dr["Class_ExamDate"] != DBNull.Value)
                    rep.Class_ExamDate = Convert.ToDateTime(dr["Class_ExamDate"]);
                if (dr["Registration_Score"] != DBNull.Value)
                    rep.Registration_Score = Convert.ToSingle(dr["Registration_Score"]);
                if (dr["Registration_Unit"] != DBNull.Value)
                    rep.Registration_Unit = Convert.ToSingle(dr["Registration_Unit"]);
                // Convert.ToBoolean on a SQL bit yields true for 1 and false for 0, while DBNull
                // is skipped and leaves false.
                if (dr["Registration_Canceled"] != DBNull.Value)
                    rep.Registration_Canceled = Convert.ToBoolean(dr["Registration_Canceled"]);
                if (dr["Registration_Suspended"] != DBNull.Value)
                    rep.Registration_Suspended = Convert.ToBoolean(dr["Registration_Suspended"]);
                if (dr["Registration_IsCompany"] != DBNull.Value)
                    rep.Registration_IsCompany = Convert.ToBoolean(dr["Registration_IsCompany"]);
                if (dr["Registration_Ok"] != DBNull.Value)
                    rep.Registration_Ok = Convert.ToBoolean(dr["Registration_Ok"]);
                if (dr["HasDue"] != DBNull.Value)
                    rep.HasDue = Convert.ToBoolean(dr["HasDue"]);
                if (dr["HasStuff"] != DBNull.Value)
                    rep.HasStuff = Convert.ToBoolean(dr["HasStuff"]);
                 // HasEduContent, HasPollReg and HasPollRep are read in this loader, so the
                 // procedure must return all three columns.
                 if (dr["HasEduContent"] != DBNull.Value)
                    rep.HasEduContent = Convert.ToBoolean(dr["HasEduContent"]);
                  if (dr["HasPollReg"] != DBNull.Value)
                    rep.HasPollReg = Convert.ToBoolean(dr["HasPollReg"]);
                  if (dr["HasPollRep"] != DBNull.Value)
                    rep.HasPollRep = Convert.ToBoolean(dr["HasPollRep"]);

                // Row is read only here and in Portal_SelectAllStudentClassesWithContent.
                // Convert.ToInt64 widens int or bigint row numbers into the nullable long.
                if (dr["Row"] != DBNull.Value)
                    rep.Row = Convert.ToInt64(dr["Row"]);
                // Id columns use Convert.ToInt64. For the non-nullable ids a DBNull leaves 0,
                // while Registration_User_Ref, Registration_Exam_Ref, Teacher_ID and
                // Registration_ExamScore_Ref stay null.
                if (dr["Registration_ID"] != DBNull.Value)
                    rep.Registration_ID = Convert.ToInt64(dr["Registration_ID"]);
                if (dr["Registration_Class_Ref"] != DBNull.Value)
                    rep.Registration_Class_Ref = Convert.ToInt64(dr["Registration_Class_Ref"]);
                if (dr["Registration_Student_Ref"] != DBNull.Value)
                    rep.Registration_Student_Ref = Convert.ToInt64(dr["Registration_Student_Ref"]);
                if (dr["Registration_User_Ref"] != DBNull.Value)
                    rep.Registration_User_Ref = Convert.ToInt64(dr["Registration_User_Ref"]);
                if (dr["Registration_Exam_Ref"] != DBNull.Value)
                    rep.Registration_Exam_Ref = Convert.ToInt64(dr["Registration_Exam_Ref"]);
                if (dr["Class_Branch_Ref"] != DBNull.Value)
                    rep.Class_Branch_Ref = Convert.ToInt64(dr["Class_Branch_Ref"]);
                if (dr["Teacher_ID"] != DBNull.Value)
                    rep.Teacher_ID = Convert.ToInt64(dr["Teacher_ID"]);
                if (dr["Registration_ExamScore_Ref"] != DBNull.Value)
                    rep.Registration_ExamScore_Ref = Convert.ToInt64(dr["Registration_ExamScore_Ref"]);
                if (dr["Class_ID"] != DBNull.Value)
                    rep.Class_ID = Convert.ToInt64(dr["Class_ID"]);
                if (dr["Class_Term_Ref"] != DBNull.Value)
                    rep.Class_Term_Ref = Convert.ToInt64(dr["Class_Term_Ref"]);
                if (dr["Class_Course_Ref"] != DBNull.Value)
                    rep.Class_Course_Ref = Convert.ToInt64(dr["Class_Course_Ref"]);
                if (dr["Class_ClassType_Ref"] != DBNull.Value)
                    rep.Class_ClassType_Ref = Convert.ToInt64(dr["Class_ClassType_Ref"]);
                if (dr["CourseGroup_ID"] != DBNull.Value)
                    rep.CourseGroup_ID = Convert.ToInt64(dr["CourseGroup_ID"]);
                // Text columns go through Convert.ToString. A DBNull value leaves the property
                // null rather than the empty string.
                if (dr["Registration_CancelDesc"] != DBNull.Value)
                    rep.Registration_CancelDesc = Convert.ToString(dr["Registration_CancelDesc"]);
             
                if (dr["Registration_Description"] != DBNull.Value)
                    rep.Registration_Description = Convert.ToString(dr["Registration_Description"]);
                if (dr["CourseGroup_Name"] != DBNull.Value)
                    rep.CourseGroup_Name = Convert.ToString(dr["CourseGroup_Name"]);
       
                if (dr["ClassType_Name"] != DBNull.Value)
                    rep.ClassType_Name = Convert.ToString(dr["ClassType_Name"]);
                if (dr["Class_Title"] != DBNull.Value)
                    rep.Class_Title = Convert.ToString(dr["Class_Title"]);
                if (dr["Class_Property"] != DBNull.Value)
                    rep.Class_Property = Convert.ToString(dr["Class_Property"]);
                if (dr["Course_Name"] != DBNull.Value)
                    rep.Course_Name = Convert.ToString(dr["Course_Name"]);
                if (dr["Course_LName"] != DBNull.Value)
                    rep.Course_LName = Convert.ToString(dr["Course_LName"]);
                if (dr["Term_Name"] != DBNull.Value)
                    rep.Term_Name = Convert.ToString(dr["Term_Name"]);
                if (dr["Teacher_FName"] != DBNull.Value)
                    rep.Teacher_FName = Convert.ToString(dr["Teacher_FName"]);
                if (dr["Teacher_LName"] != DBNull.Value)
                    rep.Teacher_LName = Convert.ToString(dr["Teacher_LName"]);
                if (dr["Teacher_LFName"] != DBNull.Value)
                    rep.Teacher_LFName = Convert.ToString(dr["Teacher_LFName"]);
                if (dr["Teacher_LLName"] != DBNull.Value)
                    rep.Teacher_LLName = Convert.ToString(dr["Teacher_LLName"]);
                if (dr["Term_LName"] != DBNull.Value)
                    rep.Term_LName = Convert.ToString(dr["Term_LName"]);
                if (dr["Department_Name"] != DBNull.Value)
                    rep.Department_Name = Convert.ToString(dr["Department_Name"]);

                if (dr["Exam_Name"] != DBNull.Value)
                    rep.Exam_Name = Convert.ToString(dr["Exam_Name"]);
                if (dr["Exam_LName"] != DBNull.Value)
                    rep.Exam_LName = Convert.ToString(dr["Exam_LName"]);
                // Teacher_Code is read here and in the single-row loader only, so this procedure's
                // result set must include it.
                if (dr["Teacher_Code"] != DBNull.Value)
                    rep.Teacher_Code = Convert.ToString(dr["Teacher_Code"]);
                if (dr["Teacher_NCode"] != DBNull.Value)
                    rep.Teacher_NCode = Convert.ToString(dr["Teacher_NCode"]);

                // The object is added only after all columns are mapped. A conversion exception on
                // any column stops the loop, so no partly filled object reaches the list.
                lstrep.Add(rep);
            }
            // The reader is closed before the connection, and the list is complete at this point,
            // so callers never need an open connection to use the results.
            dr.Close();
            myConnection.Close();
            return lstrep;
        }


        /// <summary>
        /// Loads one registration by id through "Portal_SelectStudentRegistration", optionally
        /// restricted to a customer. It always returns an object and never null. When no row
        /// matches, every property keeps its default and Registration_ID stays 0, so callers test
        /// that value to detect "not found".
        /// </summary>
        public static RegistrationStudent Portal_SelectStudentRegistration(long Registration_ID, long? Customer_ID = null)
        {
            // The object is created before the query, which is how an empty result becomes an
            // all-default object instead of null.
            RegistrationStudent rep = new RegistrationStudent();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("Portal_SelectStudentRegistration", myConnection);
            comm.CommandType = System.Data.CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            // The customer filter is sent only when supplied. Without it the procedure is called
            // with the registration id alone and relies on its own default for @Customer_ID.
            if (Customer_ID != null)
                comm.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            myConnection.Open();
            SqlDataReader dr = comm.ExecuteReader();
            // Uses if rather than while, so only the first row is mapped and any further rows are
            // ignored.
            if (dr.Read())
            {
                if (dr["Registration_RegDate"] != DBNull.Value)
                    rep.Registration_RegDate = Convert.ToDateTime(dr["Registration_RegDate"]);
                if (dr["Registration_CancelDate"] != DBNull.Value)
                    rep.Registration_CancelDate = Convert.ToDateTime(dr["Registration_CancelDate"]);
                if (dr["Registration_SessionCount"] != DBNull.Value)
                    rep.Registration_SessionCount = Convert.ToInt32(dr["Registration_SessionCount"]);
                if (dr["Registration_Tax"] != DBNull.Value)
                    rep.Registration_Tax = Convert.ToInt32(dr["Registration_Tax"]);
                if (dr["Registration_ForceTax"] != DBNull.Value)
                    rep.Registration_ForceTax = Convert.ToInt32(dr["Registration_ForceTax"]);
                if (dr["RankInClass"] != DBNull.Value)
                    rep.RankInClass = Convert.ToInt32(dr["RankInClass"]);
                // PollCount is read here. OtherExamCount, which the list loaders read, is not, so
                // it stays 0 on this object.
                if (dr["PollCount"] != DBNull.Value)
                    rep.PollCount = Convert.ToInt32(dr["PollCount"]);
                // Class_SessionCount is filled only by this loader, so this procedure must return
                // that column.
                if (dr["Class_SessionCount"] != DBNull.Value)
                    rep.Class_SessionCount = Convert.ToInt32(dr["Class_SessionCount"]);
                if (dr["Registration_Salary"] != DBNull.Value)
                    rep.Registration_Salary = Convert.ToDecimal(dr["Registration_Salary"]);
                if (dr["Registration_SessionSalary"] != DBNull.Value)
                    rep.Registration_SessionSalary = Convert.ToDecimal(dr["Registration_SessionSalary"]);
                if (dr["Registration_CancelWage"] != DBNull.Value)
                    rep.Registration_CancelWage = Convert.ToDecimal(dr["Registration_CancelWage"]);
                if (dr["Registration_OrgSalary"] != DBNull.Value)
                    rep.Registration_OrgSalary = Convert.ToDecimal(dr["Registration_OrgSalary"]);
                if (dr["Registration_Discount"] != DBNull.Value)
                    rep.Registration_Discount = Convert.ToDecimal(dr["Registration_Discount"]);
                // Columns are read in a different order from the list loaders. Because each value
                // is fetched by name, the order of these statements has no effect on the result.
                if (dr["ForceTax"] != DBNull.Value)
                    rep.ForceTax = Convert.ToDecimal(dr["ForceTax"]);
                if (dr["CancelWage"] != DBNull.Value)
                    rep.CancelWage = Convert.ToDecimal(dr["CancelWage"]);
                if (dr["Registration_FinalSalary"] != DBNull.Value)
                    rep.Registration_FinalSalary = Convert.ToDecimal(dr["Registration_FinalSalary"]);
                if (dr["Registration_Paid"] != DBNull.Value)
                    rep.Registration_Paid = Convert.ToDecimal(dr["Registration_Paid"]);
                if (dr["Registration_Remain"] != DBNull.Value)
                    rep.Registration_Remain = Convert.ToDecimal(dr["Registration_Remain"]);
                if (dr["Registration_Return"] != DBNull.Value)
                    rep.Registration_Return = Convert.ToDecimal(dr["Registration_Return"]);
                if (dr["Registration_Stuff"] != DBNull.Value)
                    rep.Registration_Stuff = Convert.ToDecimal(dr["Registration_Stuff"]);
                if (dr["Tax"] != DBNull.Value)
                    rep.Tax = Convert.ToDecimal(dr["Tax"]);
                if (dr["Class_BeginDate"] != DBNull.Value)
                    rep.Class_BeginDate = Convert.ToDateTime(dr["Class_BeginDate"]);
                if (dr["Class_MidTermDate"] != DBNull.Value)
                    rep.Class_MidTermDate = Convert.ToDateTime(dr["Class_MidTermDate"]);
                if (dr["Class_EndDate"] != DBNull.Value)
                    rep.Class_EndDate = Convert.ToDateTime(dr["Class_EndDate"]);
                if (dr["Class_ExamDate"] != DBNull.Value)
                    rep.Class_ExamDate = Convert.ToDateTime(dr["Class_ExamDate"]);
                if (dr["Registration_Score"] != DBNull.Value)
                    rep.Registration_Score = Convert.ToSingle(dr["Registration_Score"]);
                if (dr["Registration_Unit"] != DBNull.Value)
                    rep.Registration_Unit = Convert.ToSingle(dr["Registration_Unit"]);
                if (dr["Registration_Canceled"] != DBNull.Value)
                    rep.Registration_Canceled = Convert.ToBoolean(dr["Registration_Canceled"]);
                if (dr["Registration_Suspended"] != DBNull.Value)
                    rep.Registration_Suspended = Convert.ToBoolean(dr["Registration_Suspended"]);
                if (dr["Registration_IsCompany"] != DBNull.Value)
                    rep.Registration_IsCompany = Convert.ToBoolean(dr["Registration_IsCompany"]);
                if (dr["Registration_Ok"] != DBNull.Value)
                    rep.Registration_Ok = Convert.ToBoolean(dr["Registration_Ok"]);
                if (dr["HasDue"] != DBNull.Value)
                    rep.HasDue = Convert.ToBoolean(dr["HasDue"]);
                if (dr["HasStuff"] != DBNull.Value)
                    rep.HasStuff = Convert.ToBoolean(dr["HasStuff"]);

                // The poll flags are read here but HasEduContent is not, so HasEduContent is
                // always false on objects from this method.
                if (dr["HasPollReg"] != DBNull.Value)
                    rep.HasPollReg = Convert.ToBoolean(dr["HasPollReg"]);
                if (dr["HasPollRep"] != DBNull.Value)
                    rep.HasPollRep = Convert.ToBoolean(dr["HasPollRep"]);

                // Registration_ID is taken from the row rather than copied from the parameter. Any
                // value the procedure returns in that column ends up on the object.
                if (dr["Registration_ID"] != DBNull.Value)
                    rep.Registration_ID = Convert.ToInt64(dr["Registration_ID"]);
                if (dr["Registration_Class_Ref"] != DBNull.Value)
                    rep.Registration_Class_Ref = Convert.ToInt64(dr["Registration_Class_Ref"]);
                if (dr["Registration_Student_Ref"] != DBNull.Value)
                    rep.Registration_Student_Ref = Convert.ToInt64(dr["Registration_Student_Ref"]);
                if (dr["Registration_User_Ref"] != DBNull.Value)
                    rep.Registration_User_Ref = Convert.ToInt64(dr["Registration_User_Ref"]);
                if (dr["Registration_Exam_Ref"] != DBNull.Value)
                    rep.Registration_Exam_Ref = Convert.ToInt64(dr["Registration_Exam_Ref"]);
                if (dr["Class_Branch_Ref"] != DBNull.Value)
                    rep.Class_Branch_Ref = Convert.ToInt64(dr["Class_Branch_Ref"]);
                if (dr["Teacher_ID"] != DBNull.Value)
                    rep.Teacher_ID = Convert.ToInt64(dr["Teacher_ID"]);
                if (dr["Registration_ExamScore_Ref"] != DBNull.Value)
                    rep.Registration_ExamScore_Ref = Convert.ToInt64(dr["Registration_ExamScore_Ref"]);
                if (dr["Class_ID"] != DBNull.Value)
                    rep.Class_ID = Convert.ToInt64(dr["Class_ID"]);
                if (dr["Class_Term_Ref"] != DBNull.Value)
                    rep.Class_Term_Ref = Convert.ToInt64(dr["Class_Term_Ref"]);
                if (dr["Class_Course_Ref"] != DBNull.Value)
                    rep.Class_Course_Ref = Convert.ToInt64(dr["Class_Course_Ref"]);
                if (dr["Class_ClassType_Ref"] != DBNull.Value)
                    rep.Class_ClassType_Ref = Convert.ToInt64(dr["Class_ClassType_Ref"]);
                if (dr["CourseGroup_ID"] != DBNull.Value)
                    rep.CourseGroup_ID = Convert.ToInt64(dr["CourseGroup_ID"]);
                if (dr["Registration_CancelDesc"] != DBNull.Value)
                    rep.Registration_CancelDesc = Convert.ToString(dr["Registration_CancelDesc"]);
                if (dr["Registration_Description"] != DBNull.Value)
                    rep.Registration_Description = Convert.ToString(dr["Registration_Description"]);
                if (dr["CourseGroup_Name"] != DBNull.Value)
                    rep.CourseGroup_Name = Convert.ToString(dr["CourseGroup_Name"]);
                if (dr["ClassType_Name"] != DBNull.Value)
                    rep.ClassType_Name = Convert.ToString(dr["ClassType_Name"]);
                if (dr["Class_Title"] != DBNull.Value)
                    rep.Class_Title = Convert.ToString(dr["Class_Title"]);
                if (dr["Class_Property"] != DBNull.Value)
                    rep.Class_Property = Convert.ToString(dr["Class_Property"]);
                if (dr["Course_Name"] != DBNull.Value)
                    rep.Course_Name = Convert.ToString(dr["Course_Name"]);
                if (dr["Course_LName"] != DBNull.Value)
                    rep.Course_LName = Convert.ToString(dr["Course_LName"]);
                // Teacher_Code and Teacher_NCode are both read here, along with all four teacher
                // name columns.
                if (dr["Teacher_LLName"] != DBNull.Value)
                    rep.Teacher_LLName = Convert.ToString(dr["Teacher_LLName"]);
                if (dr["Teacher_Code"] != DBNull.Value)
                    rep.Teacher_Code = Convert.ToString(dr["Teacher_Code"]);
                if (dr["Teacher_NCode"] != DBNull.Value)
                    rep.Teacher_NCode = Convert.ToString(dr["Teacher_NCode"]);
                if (dr["Teacher_FName"] != DBNull.Value)
                    rep.Teacher_FName = Convert.ToString(dr["Teacher_FName"]);
                if (dr["Teacher_LName"] != DBNull.Value)
                    rep.Teacher_LName = Convert.ToString(dr["Teacher_LName"]);
                if (dr["Teacher_LFName"] != DBNull.Value)
                    rep.Teacher_LFName = Convert.ToString(dr["Teacher_LFName"]);
                if (dr["Term_Name"] != DBNull.Value)
                    rep.Term_Name = Convert.ToString(dr["Term_Name"]);
                if (dr["Term_LName"] != DBNull.Value)
                    rep.Term_LName = Convert.ToString(dr["Term_LName"]);
                if (dr["Department_Name"] != DBNull.Value)
                    rep.Department_Name = Convert.ToString(dr["Department_Name"]);
                if (dr["Exam_Name"] != DBNull.Value)
                    rep.Exam_Name = Convert.ToString(dr["Exam_Name"]);
                if (dr["Exam_LName"] != DBNull.Value)
                    rep.Exam_LName = Convert.ToString(dr["Exam_LName"]);
               
                // Class_EduDescription is filled only by this loader, which makes it the only way
                // to obtain that text through this class.
                if (dr["Class_EduDescription"] != DBNull.Value)
                    rep.Class_EduDescription = Convert.ToString(dr["Class_EduDescription"]);
            }
            // Closing happens only after the single row has been mapped, and the same object is
            // returned whether or not a row was found.
            dr.Close();
            myConnection.Close();
            return rep;
        }



        /// <summary>
        /// Same customer, branch, department and term filtering as
        /// Portal_SelectAllStudentRegistration, but it calls
        /// "Portal_SelectAllStudentRegistrationOnline" and reads a smaller column set. PollCount,
        /// HasEduContent, HasPollReg, HasPollRep, Row, Teacher_Code, Class_SessionCount and
        /// Class_EduDescription are not read, so they keep their defaults on every returned object.
        /// </summary>
        public static List<RegistrationStudent> Portal_SelectAllStudentRegistrationOnline(long Customer_ID,long Branch_ID, long? Department_ID = null, long? Term_ID = null)
        {
            List<RegistrationStudent> lstrep = new List<RegistrationStudent>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("Portal_SelectAllStudentRegistrationOnline", myConnection);
            comm.CommandType = System.Data.CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            comm.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            // Null filters are left off the command, so the procedure's own defaults decide what
            // an absent department or term means.
            if (Department_ID != null)
                comm.Parameters.AddWithValue("@Department_ID", Department_ID);
            if (Term_ID != null)
                comm.Parameters.AddWithValue("@Term_ID", Term_ID);
            myConnection.Open();
            SqlDataReader dr = comm.ExecuteReader();
            // One new object per row, added in the order the procedure returns.
            while (dr.Read())
            {
                RegistrationStudent rep = new RegistrationStudent();
                if (dr["Registration_RegDate"] != DBNull.Value)
                    rep.Registration_RegDate = Convert.ToDateTime(dr["Registration_RegDate"]);
                if (dr["Registration_CancelDate"] != DBNull.Value)
                    rep.Registration_CancelDate = Convert.ToDateTime(dr["Registration_CancelDate"]);
                if (dr["Registration_SessionCount"] != DBNull.Value)
                    rep.Registration_SessionCount = Convert.ToInt32(dr["Registration_SessionCount"]);
                if (dr["Registration_Tax"] != DBNull.Value)
                    rep.Registration_Tax = Convert.ToInt32(dr["Registration_Tax"]);
                if (dr["Registration_ForceTax"] != DBNull.Value)
                    rep.Registration_ForceTax = Convert.ToInt32(dr["Registration_ForceTax"]);
                if (dr["RankInClass"] != DBNull.Value)
                    rep.RankInClass = Convert.ToInt32(dr["RankInClass"]);
                // OtherExamCount is read here, but PollCount is not, so PollCount is always 0 on
                // these objects.
                if (dr["OtherExamCount"] != DBNull.Value)
                    rep.OtherExamCount = Convert.ToInt32(dr["OtherExamCount"]);
                if (dr["Registration_Salary"] != DBNull.Value)
                    rep.Registration_Salary = Convert.ToDecimal(dr["Registration_Salary"]);
                if (dr["Registration_SessionSalary"] != DBNull.Value)
                    rep.Registration_SessionSalary = Convert.ToDecimal(dr["Registration_SessionSalary"]);
                if (dr["Registration_CancelWage"] != DBNull.Value)
                    rep.Registration_CancelWage = Convert.ToDecimal(dr["Registration_CancelWage"]);
                if (dr["Registration_OrgSalary"] != DBNull.Value)
                    rep.Registration_OrgSalary = Convert.ToDecimal(dr["Registration_OrgSalary"]);
                if (dr["Registration_Discount"] != DBNull.Value)
                    rep.Registration_Discount = Convert.ToDecimal(dr["Registration_Discount"]);
                if (dr["Registration_FinalSalary"] != DBNull.Value)
                    rep.Registration_FinalSalary = Convert.ToDecimal(dr["Registration_FinalSalary"]);
                if (dr["CancelWage"] != DBNull.Value)
                    rep.CancelWage = Convert.ToDecimal(dr["CancelWage"]);
                if (dr["Registration_Paid"] != DBNull.Value)
                    rep.Registration_Paid = Convert.ToDecimal(dr["Registration_Paid"]);
                if (dr["Registration_Remain"] != DBNull.Value)
                    rep.Registration_Remain = Convert.ToDecimal(dr["Registration_Remain"]);
                if (dr["Registration_Return"] != DBNull.Value)
                    rep.Registration_Return = Convert.ToDecimal(dr["Registration_Return"]);
                if (dr["Registration_Stuff"] != DBNull.Value)
                    rep.Registration_Stuff = Convert.ToDecimal(dr["Registration_Stuff"]);
                if (dr["Tax"] != DBNull.Value)
                    rep.Tax = Convert.ToDecimal(dr["Tax"]);
                if (dr["ForceTax"] != DBNull.Value)
                    rep.ForceTax = Convert.ToDecimal(dr["ForceTax"]);
                if (dr["Class_BeginDate"] != DBNull.Value)
                    rep.Class_BeginDate = Convert.ToDateTime(dr["Class_BeginDate"]);
                if (dr["Class_MidTermDate"] != DBNull.Value)
                    rep.Class_MidTermDate = Convert.ToDateTime(dr["Class_MidTermDate"]);
                if (dr["Class_EndDate"] != DBNull.Value)
                    rep.Class_EndDate = Convert.ToDateTime(dr["Class_EndDate"]);
                if (dr["Class_ExamDate"] != DBNull.Value)
                    rep.Class_ExamDate = Convert.ToDateTime(dr["Class_ExamDate"]);
                if (dr["Registration_Score"] != DBNull.Value)
                    rep.Registration_Score = Convert.ToSingle(dr["Registration_Score"]);
                if (dr["Registration_Unit"] != DBNull.Value)
                    rep.Registration_Unit = Convert.ToSingle(dr["Registration_Unit"]);
                if (dr["Registration_Canceled"] != DBNull.Value)
                    rep.Registration_Canceled = Convert.ToBoolean(dr["Registration_Canceled"]);
                if (dr["Registration_Suspended"] != DBNull.Value)
                    rep.Registration_Suspended = Convert.ToBoolean(dr["Registration_Suspended"]);
                if (dr["Registration_IsCompany"] != DBNull.Value)
                    rep.Registration_IsCompany = Convert.ToBoolean(dr["Registration_IsCompany"]);
                if (dr["Registration_Ok"] != DBNull.Value)
                    rep.Registration_Ok = Convert.ToBoolean(dr["Registration_Ok"]);
                if (dr["HasDue"] != DBNull.Value)
                    rep.HasDue = Convert.ToBoolean(dr["HasDue"]);
                // HasStuff is the last flag read in this loader. No Has* columns beyond HasDue and
                // HasStuff are required from this procedure.
                if (dr["HasStuff"] != DBNull.Value)
                    rep.HasStuff = Convert.ToBoolean(dr["HasStuff"]);

                // Row is not read here, so it stays null on every object from this method.
                if (dr["Registration_ID"] != DBNull.Value)
                    rep.Registration_ID = Convert.ToInt64(dr["Registration_ID"]);
                if (dr["Registration_Class_Ref"] != DBNull.Value)
                    rep.Registration_Class_Ref = Convert.ToInt64(dr["Registration_Class_Ref"]);
                if (dr["Registration_Student_Ref"] != DBNull.Value)
                    rep.Registration_Student_Ref = Convert.ToInt64(dr["Registration_Student_Ref"]);
                if (dr["Registration_User_Ref"] != DBNull.Value)
                    rep.Registration_User_Ref = Convert.ToInt64(dr["Registration_User_Ref"]);
                if (dr["Registration_Exam_Ref"] != DBNull.Value)
                    rep.Registration_Exam_Ref = Convert.ToInt64(dr["Registration_Exam_Ref"]);
                if (dr["Class_Branch_Ref"] != DBNull.Value)
                    rep.Class_Branch_Ref = Convert.ToInt64(dr["Class_Branch_Ref"]);
                if (dr["Teacher_ID"] != DBNull.Value)
                    rep.Teacher_ID = Convert.ToInt64(dr["Teacher_ID"]);
                if (dr["Registration_ExamScore_Ref"] != DBNull.Value)
                    rep.Registration_ExamScore_Ref = Convert.ToInt64(dr["Registration_ExamScore_Ref"]);
                if (dr["Class_ID"] != DBNull.Value)
                    rep.Class_ID = Convert.ToInt64(dr["Class_ID"]);
                if (dr["Class_Term_Ref"] != DBNull.Value)
                    rep.Class_Term_Ref = Convert.ToInt64(dr["Class_Term_Ref"]);
                if (dr["Class_Course_Ref"] != DBNull.Value)
                    rep.Class_Course_Ref = Convert.ToInt64(dr["Class_Course_Ref"]);
                if (dr["Class_ClassType_Ref"] != DBNull.Value)
                    rep.Class_ClassType_Ref = Convert.ToInt64(dr["Class_ClassType_Ref"]);
                if (dr["CourseGroup_ID"] != DBNull.Value)
                    rep.CourseGroup_ID = Convert.ToInt64(dr["CourseGroup_ID"]);
                if (dr["Registration_CancelDesc"] != DBNull.Value)
                    rep.Registration_CancelDesc = Convert.ToString(dr["Registration_CancelDesc"]);
                if (dr["Registration_Description"] != DBNull.Value)
                    rep.Registration_Description = Convert.ToString(dr["Registration_Description"]);
                if (dr["CourseGroup_Name"] != DBNull.Value)
                    rep.CourseGroup_Name = Convert.ToString(dr["CourseGroup_Name"]);
                if (dr["ClassType_Name"] != DBNull.Value)
                    rep.ClassType_Name = Convert.ToString(dr["ClassType_Name"]);
                if (dr["Class_Title"] != DBNull.Value)
                    rep.Class_Title = Convert.ToString(dr["Class_Title"]);
                if (dr["Class_Property"] != DBNull.Value)
                    rep.Class_Property = Convert.ToString(dr["Class_Property"]);
                if (dr["Course_Name"] != DBNull.Value)
                    rep.Course_Name = Convert.ToString(dr["Course_Name"]);
                if (dr["Course_LName"] != DBNull.Value)
                    rep.Course_LName = Convert.ToString(dr["Course_LName"]);
                // Teacher_NCode is read but Teacher_Code is not, so Teacher_Code stays null on
                // these objects.
                if (dr["Teacher_NCode"] != DBNull.Value)
                    rep.Teacher_NCode = Convert.ToString(dr["Teacher_NCode"]);
                if (dr["Teacher_FName"] != DBNull.Value)
                    rep.Teacher_FName = Convert.ToString(dr["Teacher_FName"]);
                if (dr["Teacher_LName"] != DBNull.Value)
                    rep.Teacher_LName = Convert.ToString(dr["Teacher_LName"]);
                if (dr["Teacher_LFName"] != DBNull.Value)
                    rep.Teacher_LFName = Convert.ToString(dr["Teacher_LFName"]);
                if (dr["Teacher_LLName"] != DBNull.Value)
                    rep.Teacher_LLName = Convert.ToString(dr["Teacher_LLName"]);
                if (dr["Term_Name"] != DBNull.Value)
                    rep.Term_Name = Convert.ToString(dr["Term_Name"]);
                if (dr["Term_LName"] != DBNull.Value)
                    rep.Term_LName = Convert.ToString(dr["Term_LName"]);
                if (dr["Department_Name"] != DBNull.Value)
                    rep.Department_Name = Convert.ToString(dr["Department_Name"]);
                if (dr["Exam_Name"] != DBNull.Value)
                    rep.Exam_Name = Convert.ToString(dr["Exam_Name"]);
                if (dr["Exam_LName"] != DBNull.Value)
                    rep.Exam_LName = Convert.ToString(dr["Exam_LName"]);
               

                // Each completed object is appended as soon as its row has been mapped.
                lstrep.Add(rep);
            }
            // Reader and connection are closed in that order after the last row. An empty result
            // gives back an empty list.
            dr.Close();
            myConnection.Close();
            return lstrep;
        }


        /// <summary>
        /// Same filters as the other list loaders, calling
        /// "Portal_SelectAllStudentClassesWithContent". Its column set matches
        /// Portal_SelectAllStudentRegistration except that PollCount, HasPollReg, HasPollRep,
        /// Teacher_Code, Class_SessionCount and Class_EduDescription are not read. Those properties
        /// keep their defaults on every returned object.
        /// </summary>
        public static List<RegistrationStudent> Portal_SelectAllStudentClassesWithContent(long Customer_ID,long Branch_ID, long? Department_ID = null, long? Term_ID = null)
        {
            List<RegistrationStudent> lstrep = new List<RegistrationStudent>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("Portal_SelectAllStudentClassesWithContent", myConnection);
            comm.CommandType = System.Data.CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            comm.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            // Department and term are optional here as in the other list loaders, and each is sent
            // only when the caller supplies it.
            if (Department_ID != null)
                comm.Parameters.AddWithValue("@Department_ID", Department_ID);
            if (Term_ID != null)
                comm.Parameters.AddWithValue("@Term_ID", Term_ID);
            myConnection.Open();
            SqlDataReader dr = comm.ExecuteReader();
            // The loop maps each row into its own new object, so defaults from DBNull never carry
            // over between rows.
            while (dr.Read())
            {
                RegistrationStudent rep = new RegistrationStudent();
                if (dr["Registration_RegDate"] != DBNull.Value)
                    rep.Registration_RegDate = Convert.ToDateTime(dr["Registration_RegDate"]);
                if (dr["Registration_CancelDate"] != DBNull.Value)
                    rep.Registration_CancelDate = Convert.ToDateTime(dr["Registration_CancelDate"]);
                if (dr["Registration_SessionCount"] != DBNull.Value)
                    rep.Registration_SessionCount = Convert.ToInt32(dr["Registration_SessionCount"]);
                if (dr["Registration_Tax"] != DBNull.Value)
                    rep.Registration_Tax = Convert.ToInt32(dr["Registration_Tax"]);
                if (dr["Registration_ForceTax"] != DBNull.Value)
                    rep.Registration_ForceTax = Convert.ToInt32(dr["Registration_ForceTax"]);
                if (dr["RankInClass"] != DBNull.Value)
                    rep.RankInClass = Convert.ToInt32(dr["RankInClass"]);
                // OtherExamCount is read, but PollCount is not, so PollCount stays 0 on objects
                // from this method.
                if (dr["OtherExamCount"] != DBNull.Value)
                    rep.OtherExamCount = Convert.ToInt32(dr["OtherExamCount"]);
                if (dr["Registration_Salary"] != DBNull.Value)
                    rep.Registration_Salary = Convert.ToDecimal(dr["Registration_Salary"]);
                if (dr["Registration_SessionSalary"] != DBNull.Value)
                    rep.Registration_SessionSalary = Convert.ToDecimal(dr["Registration_SessionSalary"]);
                if (dr["Registration_CancelWage"] != DBNull.Value)
                    rep.Registration_CancelWage = Convert.ToDecimal(dr["Registration_CancelWage"]);
                if (dr["Registration_OrgSalary"] != DBNull.Value)
                    rep.Registration_OrgSalary = Convert.ToDecimal(dr["Registration_OrgSalary"]);
                if (dr["Registration_Discount"] != DBNull.Value)
                    rep.Registration_Discount = Convert.ToDecimal(dr["Registration_Discount"]);
                if (dr["Registration_FinalSalary"] != DBNull.Value)
                    rep.Registration_FinalSalary = Convert.ToDecimal(dr["Registration_FinalSalary"]);
                if (dr["CancelWage"] != DBNull.Value)
                    rep.CancelWage = Convert.ToDecimal(dr["CancelWage"]);
                if (dr["Registration_Paid"] != DBNull.Value)
                    rep.Registration_Paid = Convert.ToDecimal(dr["Registration_Paid"]);
                if (dr["Registration_Remain"] != DBNull.Value)
                    rep.Registration_Remain = Convert.ToDecimal(dr["Registration_Remain"]);
                if (dr["Registration_Return"] != DBNull.Value)
                    rep.Registration_Return = Convert.ToDecimal(dr["Registration_Return"]);
                if (dr["Registration_Stuff"] != DBNull.Value)
                    rep.Registration_Stuff = Convert.ToDecimal(dr["Registration_Stuff"]);
                if (dr["Tax"] != DBNull.Value)
                    rep.Tax = Convert.ToDecimal(dr["Tax"]);
                if (dr["ForceTax"] != DBNull.Value)
                    rep.ForceTax = Convert.ToDecimal(dr["ForceTax"]);
                if (dr["Class_BeginDate"] != DBNull.Value)
                    rep.Class_BeginDate = Convert.ToDateTime(dr["Class_BeginDate"]);
                if (dr["Class_MidTermDate"] != DBNull.Value)
                    rep.Class_MidTermDate = Convert.ToDateTime(dr["Class_MidTermDate"]);
                if (dr["Class_EndDate"] != DBNull.Value)
                    rep.Class_EndDate = Convert.ToDateTime(dr["Class_EndDate"]);
                if (dr["Class_ExamDate"] != DBNull.Value)
                    rep.Class_ExamDate = Convert.ToDateTime(dr["Class_ExamDate"]);
                if (dr["Registration_Score"] != DBNull.Value)
                    rep.Registration_Score = Convert.ToSingle(dr["Registration_Score"]);
                if (dr["Registration_Unit"] != DBNull.Value)
                    rep.Registration_Unit = Convert.ToSingle(dr["Registration_Unit"]);
                if (dr["Registration_Canceled"] != DBNull.Value)
                    rep.Registration_Canceled = Convert.ToBoolean(dr["Registration_Canceled"]);
                if (dr["Registration_Suspended"] != DBNull.Value)
                    rep.Registration_Suspended = Convert.ToBoolean(dr["Registration_Suspended"]);
                if (dr["Registration_IsCompany"] != DBNull.Value)
                    rep.Registration_IsCompany = Convert.ToBoolean(dr["Registration_IsCompany"]);
                if (dr["Registration_Ok"] != DBNull.Value)
                    rep.Registration_Ok = Convert.ToBoolean(dr["Registration_Ok"]);
                if (dr["HasDue"] != DBNull.Value)
                    rep.HasDue = Convert.ToBoolean(dr["HasDue"]);
                if (dr["HasStuff"] != DBNull.Value)
                    rep.HasStuff = Convert.ToBoolean(dr["HasStuff"]);
                // HasEduContent is read here, making this and Portal_SelectAllStudentRegistration
                // the only loaders that can set it to true.
                if (dr["HasEduContent"] != DBNull.Value)
                    rep.HasEduContent = Convert.ToBoolean(dr["HasEduContent"]);
                // Row is read here as in Portal_SelectAllStudentRegistration and stays null when
                // the column is DBNull.
                if (dr["Row"] != DBNull.Value)
                    rep.Row = Convert.ToInt64(dr["Row"]);
                if (dr["Registration_ID"] != DBNull.Value)
                    rep.Registration_ID = Convert.ToInt64(dr["Registration_ID"]);
                if (dr["Registration_Class_Ref"] != DBNull.Value)
                    rep.Registration_Class_Ref = Convert.ToInt64(dr["Registration_Class_Ref"]);
                if (dr["Registration_Student_Ref"] != DBNull.Value)
                    rep.Registration_Student_Ref = Convert.ToInt64(dr["Registration_Student_Ref"]);
                if (dr["Registration_User_Ref"] != DBNull.Value)
                    rep.Registration_User_Ref = Convert.ToInt64(dr["Registration_User_Ref"]);
                if (dr["Registration_Exam_Ref"] != DBNull.Value)
                    rep.Registration_Exam_Ref = Convert.ToInt64(dr["Registration_Exam_Ref"]);
                if (dr["Class_Branch_Ref"] != DBNull.Value)
                    rep.Class_Branch_Ref = Convert.ToInt64(dr["Class_Branch_Ref"]);
                if (dr["Teacher_ID"] != DBNull.Value)
                    rep.Teacher_ID = Convert.ToInt64(dr["Teacher_ID"]);
                if (dr["Registration_ExamScore_Ref"] != DBNull.Value)
                    rep.Registration_ExamScore_Ref = Convert.ToInt64(dr["Registration_ExamScore_Ref"]);
                if (dr["Class_ID"] != DBNull.Value)
                    rep.Class_ID = Convert.ToInt64(dr["Class_ID"]);
                if (dr["Class_Term_Ref"] != DBNull.Value)
                    rep.Class_Term_Ref = Convert.ToInt64(dr["Class_Term_Ref"]);
                if (dr["Class_Course_Ref"] != DBNull.Value)
                    rep.Class_Course_Ref = Convert.ToInt64(dr["Class_Course_Ref"]);
                if (dr["Class_ClassType_Ref"] != DBNull.Value)
                    rep.Class_ClassType_Ref = Convert.ToInt64(dr["Class_ClassType_Ref"]);
                if (dr["CourseGroup_ID"] != DBNull.Value)
                    rep.CourseGroup_ID = Convert.ToInt64(dr["CourseGroup_ID"]);
                if (dr["Registration_CancelDesc"] != DBNull.Value)
                    rep.Registration_CancelDesc = Convert.ToString(dr["Registration_CancelDesc"]);

                if (dr["Registration_Description"] != DBNull.Value)
                    rep.Registration_Description = Convert.ToString(dr["Registration_Description"]);
                if (dr["CourseGroup_Name"] != DBNull.Value)
                    rep.CourseGroup_Name = Convert.ToString(dr["CourseGroup_Name"]);
                if (dr["ClassType_Name"] != DBNull.Value)
                    rep.ClassType_Name = Convert.ToString(dr["ClassType_Name"]);
                if (dr["Class_Title"] != DBNull.Value)
                    rep.Class_Title = Convert.ToString(dr["Class_Title"]);
                if (dr["Class_Property"] != DBNull.Value)
                    rep.Class_Property = Convert.ToString(dr["Class_Property"]);
                if (dr["Course_Name"] != DBNull.Value)
                    rep.Course_Name = Convert.ToString(dr["Course_Name"]);
                if (dr["Course_LName"] != DBNull.Value)
                    rep.Course_LName = Convert.ToString(dr["Course_LName"]);
                // Only Teacher_NCode is read here, not Teacher_Code, so Teacher_Code stays null on
                // these objects.
                if (dr["Teacher_NCode"] != DBNull.Value)
                    rep.Teacher_NCode = Convert.ToString(dr["Teacher_NCode"]);
                if (dr["Teacher_FName"] != DBNull.Value)
                    rep.Teacher_FName = Convert.ToString(dr["Teacher_FName"]);
                if (dr["Teacher_LName"] != DBNull.Value)
                    rep.Teacher_LName = Convert.ToString(dr["Teacher_LName"]);
                if (dr["Teacher_LFName"] != DBNull.Value)
                    rep.Teacher_LFName = Convert.ToString(dr["Teacher_LFName"]);
                if (dr["Teacher_LLName"] != DBNull.Value)
                    rep.Teacher_LLName = Convert.ToString(dr["Teacher_LLName"]);
                if (dr["Term_Name"] != DBNull.Value)
                    rep.Term_Name = Convert.ToString(dr["Term_Name"]);
                if (dr["Term_LName"] != DBNull.Value)
                    rep.Term_LName = Convert.ToString(dr["Term_LName"]);
                if (dr["Department_Name"] != DBNull.Value)
                    rep.Department_Name = Convert.ToString(dr["Department_Name"]);
                if (dr["Exam_Name"] != DBNull.Value)
                    rep.Exam_Name = Convert.ToString(dr["Exam_Name"]);
                if (dr["Exam_LName"] != DBNull.Value)
                    rep.Exam_LName = Convert.ToString(dr["Exam_LName"]);


                // The object joins the list only after every column read above has succeeded.
                lstrep.Add(rep);
            }
            // Closing order matches the other loaders: reader first, then connection, then the
            // filled list is returned.
            dr.Close();
            myConnection.Close();
            return lstrep;
        }
        #endregion
    }
}
