/*
 * Reads the joined records of class sessions on a given date for one branch and turns each result
 * row into a flat object. The object combines registration, session, class, course, term, teacher,
 * student, room and branch columns. The static SelectTodayStudents method calls the stored
 * procedure of the same name over the DefaultConnection connection string and walks the reader
 * forward row by row. It copies each non-null column into a new instance and collects the
 * instances in a list. A column that comes back as DBNull leaves its property at the type default,
 * so a stored zero, false or DateTime.MinValue looks the same as a database null. Only Teacher_ID
 * and Transfer_Class_Ref can be null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// Holds data only. Every property is publicly settable, so instances can also be built or
    /// changed by hand after SelectTodayStudents returns them.
    /// </summary>
    public class ClassSessionStudents
    {

        #region properties

        /// <summary>
        /// Stays DateTime.MinValue when the Registration_RegDate column is null, because the reader
        /// assigns non-null values only.
        /// </summary>
        public DateTime Registration_RegDate { get; set; }
        /// <summary>
        /// Filled by Convert.ToDateTime. It passes a DateTime column through unchanged, but a text
        /// column would be parsed with the current culture.
        /// </summary>
        public DateTime ClassSessions_Date { get; set; }
        /// <summary>
        /// These long keys default to 0 when their column is null, so an ID of 0 on a returned
        /// object may mean the database had no value.
        /// </summary>
        public long Registration_ID { get; set; }
        public long Registration_Student_Ref { get; set; }
        public long ClassSessions_ID { get; set; }
        public long ClassSessions_Class_Ref { get; set; }
        public long ClassSessions_Room_Ref { get; set; }
        public long Class_Term_Ref { get; set; }
        public long Class_Branch_Ref { get; set; }
        public long Class_Department_Ref { get; set; }
        public long Class_Course_Ref { get; set; }
        public long CourseGroup_ID { get; set; }
        /// <summary>
        /// Nullable, unlike the other long keys, so a null Teacher_ID column stays null instead of
        /// collapsing to 0.
        /// </summary>
        public Nullable<long> Teacher_ID { get; set; }
        /// <summary>
        /// Session times are kept as text because the reader uses Convert.ToString. A SQL time
        /// value arrives in its string form, e.g. 08:30:00, and nothing here parses or checks it.
        /// </summary>
        public string ClassSessions_BeginTime { get; set; }
        public string ClassSessions_EndTime { get; set; }
        public string ClassSessions_Description { get; set; }
        public string Class_Title { get; set; }
        public string Class_Property { get; set; }
        public string Course_Name { get; set; }
        public string Teacher_LLName { get; set; }
        public string Teacher_Code { get; set; }
        public string Teacher_NCode { get; set; }
        public string Teacher_Picture { get; set; }
        public string Teacher_FName { get; set; }
        public string Teacher_LName { get; set; }
        public string Teacher_LFName { get; set; }
        public string Student_LName { get; set; }
        public string Student_LFName { get; set; }
        public string Student_LLName { get; set; }
        public string Student_Father { get; set; }
        public string Student_Picture { get; set; }
        public string Student_Code { get; set; }
        public string Branch_LName { get; set; }
        public string ClassType_Name { get; set; }
        public string Room_Name { get; set; }
        public string Room_Number { get; set; }
        /// <summary>
        /// Convert.ToInt32 fills this field and the other int fields. A column value outside the
        /// Int32 range, e.g. a bigint of 3000000000, throws OverflowException and aborts the whole
        /// read.
        /// </summary>
        public int ClassSessions_No { get; set; }
        public string Student_NCode { get; set; }
        public string Student_FName { get; set; }
        public string Course_LName { get; set; }
        public string CourseGroup_Name { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Department_Name { get; set; }
        public string Branch_Name { get; set; }
        public int ClassSessions_Day { get; set; }
        public int ClassSessions_Delay { get; set; }
        public int ClassSessions_Status { get; set; }
        public int Class_Sex { get; set; }
        /// <summary>
        /// ToDecimal keeps decimal and money values exactly, with no floating-point rounding in
        /// between.
        /// </summary>
        public decimal ClassSessions_SessionSalary { get; set; }
        public decimal Registration_Remain { get; set; }
        /// <summary>
        /// Convert.ToBoolean takes a bit column directly, and a text column only if it holds True
        /// or False. A null column leaves the flag false.
        /// </summary>
        public bool Registration_Suspended { get; set; }
        public bool Registration_Canceled { get; set; }
        public bool ClassSessions_TeacherConfirmed { get; set; }
        public bool ClassSessions_StudentConfirmed { get; set; }
        // as transfer information
        public Nullable<long> Transfer_Class_Ref { get; set; } 

        #endregion

        #region procedure call

        /// <summary>
        /// Branch, date and Status are always sent. AddWithValue infers the SQL types from the C#
        /// types, so the byte Status goes as tinyint and the longs as bigint. Returns a new list
        /// with one object per result row, in the order the procedure yields them, and an empty
        /// list when no rows come back.
        /// </summary>
        public static List<ClassSessionStudents> SelectTodayStudents(long Class_Branch_Ref, DateTime ClassSessions_Date, byte Status, long? Registration_Student_Ref = null)
        {
            // Created before any database work, so the method returns this same empty list when
            // the procedure yields no rows.
            List<ClassSessionStudents> list = new List<ClassSessionStudents>();
            // ConnectionStrings returns null for a missing DefaultConnection entry. That gap would
            // surface here as a NullReferenceException before any SQL runs.
            SqlConnection sqlConnection_MyConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand_SelectCommand = new SqlCommand("SelectTodayStudents", sqlConnection_MyConnection);
            // Without StoredProcedure the text SelectTodayStudents would run as a batch, and the
            // named parameters would not bind to the procedure's arguments.
            sqlCommand_SelectCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand_SelectCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            // The full DateTime is sent, including its time part. Any reduction to a calendar day
            // happens inside the procedure.
            sqlCommand_SelectCommand.Parameters.AddWithValue("@ClassSessions_Date", ClassSessions_Date);
            sqlCommand_SelectCommand.Parameters.AddWithValue("@Status", Status);
            // When no student is given, the parameter is left off the command rather than sent as
            // DBNull, so this call passes no value for it. With a value such as 42, it goes as a
            // bigint of 42.
            if (Registration_Student_Ref != null)
            {
                sqlCommand_SelectCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            }
            // Opened only after every parameter is in place. The connection must stay open while
            // the reader below streams rows over it.
            sqlConnection_MyConnection.Open();
            SqlDataReader sqlDataReader = sqlCommand_SelectCommand.ExecuteReader();
            // Read advances one row at a time and returns false after the last one, so the loop
            // body runs once per returned row.
            while (sqlDataReader.Read())
            {
                ClassSessionStudents classSessionStudents = new ClassSessionStudents();
                // Each column is looked up by name, so the result set must contain every column
                // read below, or the indexer throws IndexOutOfRangeException. The DBNull guard
                // exists because Convert would throw InvalidCastException on DBNull for the date,
                // number and bool conversions.
                if (sqlDataReader["Registration_RegDate"] != DBNull.Value)
                {
                    classSessionStudents.Registration_RegDate = Convert.ToDateTime(sqlDataReader["Registration_RegDate"]);
                }
                if (sqlDataReader["ClassSessions_Date"] != DBNull.Value)
                {
                    classSessionStudents.ClassSessions_Date = Convert.ToDateTime(sqlDataReader["ClassSessions_Date"]);
                }
                if (sqlDataReader["ClassSessions_No"] != DBNull.Value)
                {
                    classSessionStudents.ClassSessions_No = Convert.ToInt32(sqlDataReader["ClassSessions_No"]);
                }
                if (sqlDataReader["ClassSessions_Day"] != DBNull.Value)
                {
                    classSessionStudents.ClassSessions_Day = Convert.ToInt32(sqlDataReader["ClassSessions_Day"]);
                }
                if (sqlDataReader["ClassSessions_Delay"] != DBNull.Value)
                {
                    classSessionStudents.ClassSessions_Delay = Convert.ToInt32(sqlDataReader["ClassSessions_Delay"]);
                }
                if (sqlDataReader["ClassSessions_Status"] != DBNull.Value)
                {
                    classSessionStudents.ClassSessions_Status = Convert.ToInt32(sqlDataReader["ClassSessions_Status"]);
                }
                if (sqlDataReader["Class_Sex"] != DBNull.Value)
                {
                    classSessionStudents.Class_Sex = Convert.ToInt32(sqlDataReader["Class_Sex"]);
                }
                // A null salary or remaining amount leaves 0m, the same as a stored zero.
                if (sqlDataReader["ClassSessions_SessionSalary"] != DBNull.Value)
                {
                    classSessionStudents.ClassSessions_SessionSalary = Convert.ToDecimal(sqlDataReader["ClassSessions_SessionSalary"]);
                }
                if (sqlDataReader["Registration_Remain"] != DBNull.Value)
                {
                    classSessionStudents.Registration_Remain = Convert.ToDecimal(sqlDataReader["Registration_Remain"]);
                }
                if (sqlDataReader["Registration_Suspended"] != DBNull.Value)
                {
                    classSessionStudents.Registration_Suspended = Convert.ToBoolean(sqlDataReader["Registration_Suspended"]);
                }
                if (sqlDataReader["Registration_Canceled"] != DBNull.Value)
                {
                    classSessionStudents.Registration_Canceled = Convert.ToBoolean(sqlDataReader["Registration_Canceled"]);
                }
                if (sqlDataReader["ClassSessions_TeacherConfirmed"] != DBNull.Value)
                {
                    classSessionStudents.ClassSessions_TeacherConfirmed = Convert.ToBoolean(sqlDataReader["ClassSessions_TeacherConfirmed"]);
                }
                if (sqlDataReader["ClassSessions_StudentConfirmed"] != DBNull.Value)
                {
                    classSessionStudents.ClassSessions_StudentConfirmed = Convert.ToBoolean(sqlDataReader["ClassSessions_StudentConfirmed"]);
                }
                // The key columns follow the same pattern: a null column leaves 0, while a value
                // such as 1005 from a bigint or int column becomes 1005L.
                if (sqlDataReader["Registration_ID"] != DBNull.Value)
                {
                    classSessionStudents.Registration_ID = Convert.ToInt64(sqlDataReader["Registration_ID"]);
                }
                if (sqlDataReader["Registration_Student_Ref"] != DBNull.Value)
                {
                    classSessionStudents.Registration_Student_Ref = Convert.ToInt64(sqlDataReader["Registration_Student_Ref"]);
                }
                if (sqlDataReader["ClassSessions_ID"] != DBNull.Value)
                {
                    classSessionStudents.ClassSessions_ID = Convert.ToInt64(sqlDataReader["ClassSessions_ID"]);
                }
                if (sqlDataReader["ClassSessions_Class_Ref"] != DBNull.Value)
                {
                    classSessionStudents.ClassSessions_Class_Ref = Convert.ToInt64(sqlDataReader["ClassSessions_Class_Ref"]);
                }
                if (sqlDataReader["ClassSessions_Room_Ref"] != DBNull.Value)
                {
                    classSessionStudents.ClassSessions_Room_Ref = Convert.ToInt64(sqlDataReader["ClassSessions_Room_Ref"]);
                }
                if (sqlDataReader["Class_Term_Ref"] != DBNull.Value)
                {
                    classSessionStudents.Class_Term_Ref = Convert.ToInt64(sqlDataReader["Class_Term_Ref"]);
                }
                if (sqlDataReader["Class_Branch_Ref"] != DBNull.Value)
                {
                    classSessionStudents.Class_Branch_Ref = Convert.ToInt64(sqlDataReader["Class_Branch_Ref"]);
                }
                if (sqlDataReader["Class_Department_Ref"] != DBNull.Value)
                {
                    classSessionStudents.Class_Department_Ref = Convert.ToInt64(sqlDataReader["Class_Department_Ref"]);
                }
                if (sqlDataReader["Class_Course_Ref"] != DBNull.Value)
                {
                    classSessionStudents.Class_Course_Ref = Convert.ToInt64(sqlDataReader["Class_Course_Ref"]);
                }
                if (sqlDataReader["CourseGroup_ID"] != DBNull.Value)
                {
                    classSessionStudents.CourseGroup_ID = Convert.ToInt64(sqlDataReader["CourseGroup_ID"]);
                }
                // Here the null check keeps a real distinction. A null column leaves Teacher_ID
                // null, while a value such as 17 becomes 17L inside the nullable.
                if (sqlDataReader["Teacher_ID"] != DBNull.Value)
                {
                    classSessionStudents.Teacher_ID = Convert.ToInt64(sqlDataReader["Teacher_ID"]);
                }
                // Text columns are copied only when non-null, so missing text stays null on the
                // object rather than becoming some string.
                if (sqlDataReader["ClassSessions_BeginTime"] != DBNull.Value)
                {
                    classSessionStudents.ClassSessions_BeginTime = Convert.ToString(sqlDataReader["ClassSessions_BeginTime"]);
                }
                if (sqlDataReader["ClassSessions_EndTime"] != DBNull.Value)
                {
                    classSessionStudents.ClassSessions_EndTime = Convert.ToString(sqlDataReader["ClassSessions_EndTime"]);
                }
                if (sqlDataReader["ClassSessions_Description"] != DBNull.Value)
                {
                    classSessionStudents.ClassSessions_Description = Convert.ToString(sqlDataReader["ClassSessions_Description"]);
                }
                if (sqlDataReader["Class_Title"] != DBNull.Value)
                {
                    classSessionStudents.Class_Title = Convert.ToString(sqlDataReader["Class_Title"]);
                }
                if (sqlDataReader["Class_Property"] != DBNull.Value)
                {
                    classSessionStudents.Class_Property = Convert.ToString(sqlDataReader["Class_Property"]);
                }
                if (sqlDataReader["Teacher_LFName"] != DBNull.Value)
                {
                    classSessionStudents.Teacher_LFName = Convert.ToString(sqlDataReader["Teacher_LFName"]);
                }
                if (sqlDataReader["Teacher_LLName"] != DBNull.Value)
                {
                    classSessionStudents.Teacher_LLName = Convert.ToString(sqlDataReader["Teacher_LLName"]);
                }
                if (sqlDataReader["Student_Code"] != DBNull.Value)
                {
                    classSessionStudents.Student_Code = Convert.ToString(sqlDataReader["Student_Code"]);
                }
                if (sqlDataReader["Teacher_Code"] != DBNull.Value)
                {
                    classSessionStudents.Teacher_Code = Convert.ToString(sqlDataReader["Teacher_Code"]);
                }
                if (sqlDataReader["Teacher_NCode"] != DBNull.Value)
                {
                    classSessionStudents.Teacher_NCode = Convert.ToString(sqlDataReader["Teacher_NCode"]);
                }
                if (sqlDataReader["Teacher_Picture"] != DBNull.Value)
                {
                    classSessionStudents.Teacher_Picture = Convert.ToString(sqlDataReader["Teacher_Picture"]);
                }
                if (sqlDataReader["Teacher_FName"] != DBNull.Value)
                {
                    classSessionStudents.Teacher_FName = Convert.ToString(sqlDataReader["Teacher_FName"]);
                }
                if (sqlDataReader["Teacher_LName"] != DBNull.Value)
                {
                    classSessionStudents.Teacher_LName = Convert.ToString(sqlDataReader["Teacher_LName"]);
                }
                if (sqlDataReader["Student_FName"] != DBNull.Value)
                {
                    classSessionStudents.Student_FName = Convert.ToString(sqlDataReader["Student_FName"]);
                }
                if (sqlDataReader["Student_LName"] != DBNull.Value)
                {
                    classSessionStudents.Student_LName = Convert.ToString(sqlDataReader["Student_LName"]);
                }
                if (sqlDataReader["Student_LFName"] != DBNull.Value)
                {
                    classSessionStudents.Student_LFName = Convert.ToString(sqlDataReader["Student_LFName"]);
                }
                if (sqlDataReader["Student_LLName"] != DBNull.Value)
                {
                    classSessionStudents.Student_LLName = Convert.ToString(sqlDataReader["Student_LLName"]);
                }
                if (sqlDataReader["Student_Father"] != DBNull.Value)
                {
                    classSessionStudents.Student_Father = Convert.ToString(sqlDataReader["Student_Father"]);
                }
                if (sqlDataReader["Student_Picture"] != DBNull.Value)
                {
                    classSessionStudents.Student_Picture = Convert.ToString(sqlDataReader["Student_Picture"]);
                }
                if (sqlDataReader["Branch_Name"] != DBNull.Value)
                {
                    classSessionStudents.Branch_Name = Convert.ToString(sqlDataReader["Branch_Name"]);
                }
                if (sqlDataReader["Branch_LName"] != DBNull.Value)
                {
                    classSessionStudents.Branch_LName = Convert.ToString(sqlDataReader["Branch_LName"]);
                }
                if (sqlDataReader["ClassType_Name"] != DBNull.Value)
                {
                    classSessionStudents.ClassType_Name = Convert.ToString(sqlDataReader["ClassType_Name"]);
                }
                if (sqlDataReader["Room_Name"] != DBNull.Value)
                {
                    classSessionStudents.Room_Name = Convert.ToString(sqlDataReader["Room_Name"]);
                }
                if (sqlDataReader["Room_Number"] != DBNull.Value)
                {
                    classSessionStudents.Room_Number = Convert.ToString(sqlDataReader["Room_Number"]);
                }
                if (sqlDataReader["Student_NCode"] != DBNull.Value)
                {
                    classSessionStudents.Student_NCode = Convert.ToString(sqlDataReader["Student_NCode"]);
                }
                if (sqlDataReader["Course_Name"] != DBNull.Value)
                {
                    classSessionStudents.Course_Name = Convert.ToString(sqlDataReader["Course_Name"]);
                }
                if (sqlDataReader["Course_LName"] != DBNull.Value)
                {
                    classSessionStudents.Course_LName = Convert.ToString(sqlDataReader["Course_LName"]);
                }
                if (sqlDataReader["CourseGroup_Name"] != DBNull.Value)
                {
                    classSessionStudents.CourseGroup_Name = Convert.ToString(sqlDataReader["CourseGroup_Name"]);
                }
                if (sqlDataReader["Term_Name"] != DBNull.Value)
                {
                    classSessionStudents.Term_Name = Convert.ToString(sqlDataReader["Term_Name"]);
                }
                if (sqlDataReader["Term_LName"] != DBNull.Value)
                {
                    classSessionStudents.Term_LName = Convert.ToString(sqlDataReader["Term_LName"]);
                }
                if (sqlDataReader["Department_Name"] != DBNull.Value)
                {
                    classSessionStudents.Department_Name = Convert.ToString(sqlDataReader["Department_Name"]);
                }
                // Nullable like Teacher_ID, so a null column stays null and can be tested with
                // HasValue.
                if (sqlDataReader["Transfer_Class_Ref"] != DBNull.Value)
                {
                    classSessionStudents.Transfer_Class_Ref = Convert.ToInt64(sqlDataReader["Transfer_Class_Ref"]);
                }

                // A fresh instance is added for every row, so entries never share state, even when
                // two rows describe the same student.
                list.Add(classSessionStudents);
            }
            // The reader is closed before its connection. After that the list holds only copied
            // values and needs no open resources.
            sqlDataReader.Close();
            sqlConnection_MyConnection.Close();
            // Returned after both close calls, so the caller gets a list that is fully built and
            // no longer tied to the database.
            return list;
        }

    #endregion
    }
}
