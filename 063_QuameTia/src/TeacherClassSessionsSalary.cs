/*
 * Loads per-class teacher salary rows from the SelectAllTeacherClassSessionsSalary stored
 * procedure for one company and one customer. The list method maps each row onto a
 * TeacherClassSessionsSalary object. That object combines class settings, the class–teacher link
 * with its payment terms, lookup names for course, term, class type and branch, and session and
 * registration counts and prices. The DataTable method runs the same procedure and hands back the
 * raw rows. Neither method keeps state between calls; each opens and closes its own connection
 * from the DefaultConnection string.
 */
namespace QuameTia
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Collections.Generic;
    using System.Web.Security;
    using System.Configuration;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// One result row. Properties prefixed Class_ mirror the class, those prefixed ClassTeacherRel_
    /// mirror the link to a teacher, and the remaining ones are counts, amounts and names read from
    /// columns of the same name. A property whose column is DBNull keeps its default value.
    /// </summary>
    public class TeacherClassSessionsSalary
    {
        public long Class_ID { get; set; }
        public long Class_Term_Ref { get; set; }
        public long Class_Department_Ref { get; set; }
        public long Class_Course_Ref { get; set; }
        public long Class_ClassType_Ref { get; set; }
        public string Class_Property { get; set; }
        public string Class_Title { get; set; }
        /// <summary>
        /// The four class dates are nullable, so a DBNull date stays null rather than becoming
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? Class_BeginDate { get; set; }
        public DateTime? Class_MidTermDate { get; set; }
        public DateTime? Class_EndDate { get; set; }
        public DateTime? Class_ExamDate { get; set; }
        public int Class_Sex { get; set; }
        public int Class_Capacity { get; set; }
        public int Class_SessionCount { get; set; }
        public int Class_Duration { get; set; }
        public string Class_Description { get; set; }
        public string Class_EduDescription { get; set; }
        public decimal Class_Salary { get; set; }
        public decimal Class_SessionSalary { get; set; }
        public Boolean Class_Closed { get; set; }
        public int Class_RollPrintCount { get; set; }
        public int Class_AllowedAbsentCount { get; set; }
        public Boolean Class_StudentShow { get; set; }
        public Boolean Class_GuestShow { get; set; }
        public decimal Class_ForceSalary { get; set; }
        public long ClassTeacherRel_ID { get; set; }
        public long ClassTeacherRel_Class_Ref { get; set; }
        public long ClassTeacherRel_Teacher_Ref { get; set; }
        /// <summary>
        /// ClassTeacherRel_Payment and ClassTeacherRel_PaymentPercent are carried exactly as read;
        /// this class computes no salary of its own.
        /// </summary>
        public decimal ClassTeacherRel_Payment { get; set; }
        public int ClassTeacherRel_PaymentType { get; set; }
        public Boolean ClassTeacherRel_MainTeacher { get; set; }
        /// <summary>
        /// Single precision, unlike the decimal payment amount beside it.
        /// </summary>
        public float ClassTeacherRel_PaymentPercent { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string ClassType_Name { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }
        /// <summary>
        /// AllSession, SessionHeld, AllSessionHeld and RegisteredStudentsCount are taken directly
        /// from the result; nothing here derives one from another.
        /// </summary>
        public int AllSession { get; set; }
        public int RegisteredStudentsCount { get; set; }
        public int SessionHeld { get; set; }
        public int AllSessionHeld { get; set; }
        /// <summary>
        /// SessionCleared is read with Convert.ToInt64, while the other session counts are Int32.
        /// </summary>
        public long SessionCleared { get; set; }
        public decimal SessionClearedPrice { get; set; }
        public decimal RegistrationPrice { get; set; }
        /// <summary>
        /// Company_ID and Customer_ID are always sent. Branch_ID, Department_ID, Term_ID, FromDate
        /// and ToDate are sent only when not null, so leaving one out omits that parameter instead
        /// of matching NULL. Returns an empty list when the procedure yields no rows.
        /// </summary>
        public static List<TeacherClassSessionsSalary> SelectAllTeacherClassSessionsSalary(long Company_ID, long Customer_ID, long? Branch_ID = null, long? Department_ID = null,  long? Term_ID = null, DateTime? FromDate = null, DateTime? ToDate = null)
        {
            List<TeacherClassSessionsSalary> returnValue = new List<TeacherClassSessionsSalary>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllTeacherClassSessionsSalary", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Company_ID", Company_ID);
            if(Branch_ID!=null)
                cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID); 
            // Customer_ID is added after the optional Branch_ID. This is harmless because stored
            // procedure parameters bind by name, not by position.
            cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            if(Department_ID != null)
                cmd.Parameters.AddWithValue("@Department_ID", Department_ID);
            if (Term_ID != null)
                cmd.Parameters.AddWithValue("@Term_ID", Term_ID);
            // AddWithValue infers the SQL type from the boxed value, so dates go as datetime and
            // the long identifiers as bigint.
            if (FromDate != null)
                cmd.Parameters.AddWithValue("@FromDate", FromDate);
            if (ToDate != null)
                cmd.Parameters.AddWithValue("@ToDate", ToDate);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                // Each column is tested for DBNull first because the Convert methods throw on it.
                // The indexer lookups throw IndexOutOfRangeException if the procedure stops
                // returning any of these column names.
                TeacherClassSessionsSalary newTeacherClassSessionsSalary = new TeacherClassSessionsSalary();
                if (dr["Class_Sex"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_Sex = Convert.ToInt32(dr["Class_Sex"]);
                if (dr["Class_Capacity"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_Capacity = Convert.ToInt32(dr["Class_Capacity"]);
                if (dr["Class_SessionCount"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_SessionCount = Convert.ToInt32(dr["Class_SessionCount"]);
                if (dr["Class_Duration"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_Duration = Convert.ToInt32(dr["Class_Duration"]);
                if (dr["Class_RollPrintCount"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_RollPrintCount = Convert.ToInt32(dr["Class_RollPrintCount"]);
                if (dr["Class_AllowedAbsentCount"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_AllowedAbsentCount = Convert.ToInt32(dr["Class_AllowedAbsentCount"]);
                // ClassTeacherRel_PaymentType, like Class_Sex, is kept as a plain integer; its
                // meaning is left to callers.
                if (dr["ClassTeacherRel_PaymentType"] != DBNull.Value)
                    newTeacherClassSessionsSalary.ClassTeacherRel_PaymentType = Convert.ToInt32(dr["ClassTeacherRel_PaymentType"]);
                if (dr["AllSession"] != DBNull.Value)
                    newTeacherClassSessionsSalary.AllSession = Convert.ToInt32(dr["AllSession"]);
                if (dr["RegisteredStudentsCount"] != DBNull.Value)
                    newTeacherClassSessionsSalary.RegisteredStudentsCount = Convert.ToInt32(dr["RegisteredStudentsCount"]);
                if (dr["AllSessionHeld"] != DBNull.Value)
                    newTeacherClassSessionsSalary.AllSessionHeld = Convert.ToInt32(dr["AllSessionHeld"]);
                if (dr["SessionHeld"] != DBNull.Value)
                    newTeacherClassSessionsSalary.SessionHeld = Convert.ToInt32(dr["SessionHeld"]);
                // Money columns go through Convert.ToDecimal to keep their exact scale, unlike the
                // percent that is narrowed to float further down.
                if (dr["RegistrationPrice"] != DBNull.Value)
                    newTeacherClassSessionsSalary.RegistrationPrice = Convert.ToDecimal(dr["RegistrationPrice"]);
                if (dr["SessionClearedPrice"] != DBNull.Value)
                    newTeacherClassSessionsSalary.SessionClearedPrice = Convert.ToDecimal(dr["SessionClearedPrice"]);
                if (dr["Class_Salary"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_Salary = Convert.ToDecimal(dr["Class_Salary"]);
                if (dr["Class_SessionSalary"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_SessionSalary = Convert.ToDecimal(dr["Class_SessionSalary"]);
                if (dr["Class_ForceSalary"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_ForceSalary = Convert.ToDecimal(dr["Class_ForceSalary"]);
                if (dr["ClassTeacherRel_Payment"] != DBNull.Value)
                    newTeacherClassSessionsSalary.ClassTeacherRel_Payment = Convert.ToDecimal(dr["ClassTeacherRel_Payment"]);
                // Convert.ToDateTime returns a DateTime cell unchanged; a string cell would be
                // parsed with the current culture.
                if (dr["Class_BeginDate"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_BeginDate = Convert.ToDateTime(dr["Class_BeginDate"]);
                if (dr["Class_MidTermDate"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_MidTermDate = Convert.ToDateTime(dr["Class_MidTermDate"]);
                if (dr["Class_EndDate"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_EndDate = Convert.ToDateTime(dr["Class_EndDate"]);
                if (dr["Class_ExamDate"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_ExamDate = Convert.ToDateTime(dr["Class_ExamDate"]);
                // Convert.ToBoolean turns a bit value of 1 into true and 0 into false.
                if (dr["Class_Closed"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_Closed = Convert.ToBoolean(dr["Class_Closed"]);
                if (dr["Class_StudentShow"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_StudentShow = Convert.ToBoolean(dr["Class_StudentShow"]);
                if (dr["Class_GuestShow"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_GuestShow = Convert.ToBoolean(dr["Class_GuestShow"]);
                if (dr["ClassTeacherRel_MainTeacher"] != DBNull.Value)
                    newTeacherClassSessionsSalary.ClassTeacherRel_MainTeacher = Convert.ToBoolean(dr["ClassTeacherRel_MainTeacher"]);
                if (dr["Class_ID"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_ID = Convert.ToInt64(dr["Class_ID"]);
                if (dr["Class_Term_Ref"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_Term_Ref = Convert.ToInt64(dr["Class_Term_Ref"]);
                if (dr["Class_Department_Ref"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_Department_Ref = Convert.ToInt64(dr["Class_Department_Ref"]);
                if (dr["Class_Course_Ref"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_Course_Ref = Convert.ToInt64(dr["Class_Course_Ref"]);
                if (dr["Class_ClassType_Ref"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_ClassType_Ref = Convert.ToInt64(dr["Class_ClassType_Ref"]);
                if (dr["ClassTeacherRel_ID"] != DBNull.Value)
                    newTeacherClassSessionsSalary.ClassTeacherRel_ID = Convert.ToInt64(dr["ClassTeacherRel_ID"]);
                if (dr["ClassTeacherRel_Class_Ref"] != DBNull.Value)
                    newTeacherClassSessionsSalary.ClassTeacherRel_Class_Ref = Convert.ToInt64(dr["ClassTeacherRel_Class_Ref"]);
                if (dr["ClassTeacherRel_Teacher_Ref"] != DBNull.Value)
                    newTeacherClassSessionsSalary.ClassTeacherRel_Teacher_Ref = Convert.ToInt64(dr["ClassTeacherRel_Teacher_Ref"]);
                // Convert.ToSingle narrows a decimal or float column to single precision, which
                // keeps about seven significant digits; for example, 12.345678901 becomes about
                // 12.34568.
                if (dr["ClassTeacherRel_PaymentPercent"] != DBNull.Value)
                    newTeacherClassSessionsSalary.ClassTeacherRel_PaymentPercent = Convert.ToSingle(dr["ClassTeacherRel_PaymentPercent"]);
                if (dr["SessionCleared"] != DBNull.Value)
                    newTeacherClassSessionsSalary.SessionCleared = Convert.ToInt64(dr["SessionCleared"]);
                // Text columns are checked for DBNull too, so a NULL title or name reaches callers
                // as null, not as an empty string.
                if (dr["Class_Property"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_Property = Convert.ToString(dr["Class_Property"]);
                if (dr["Class_Title"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_Title = Convert.ToString(dr["Class_Title"]);
                if (dr["Class_Description"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_Description = Convert.ToString(dr["Class_Description"]);
                if (dr["Class_EduDescription"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Class_EduDescription = Convert.ToString(dr["Class_EduDescription"]);
                if (dr["ClassType_Name"] != DBNull.Value)
                    newTeacherClassSessionsSalary.ClassType_Name = Convert.ToString(dr["ClassType_Name"]);
                if (dr["Course_Name"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Course_Name = Convert.ToString(dr["Course_Name"]);
                if (dr["Course_LName"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Course_LName = Convert.ToString(dr["Course_LName"]);
                if (dr["Term_Name"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Term_Name = Convert.ToString(dr["Term_Name"]);
                if (dr["Term_LName"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Term_LName = Convert.ToString(dr["Term_LName"]);
                if (dr["Branch_Name"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                if (dr["Branch_LName"] != DBNull.Value)
                    newTeacherClassSessionsSalary.Branch_LName = Convert.ToString(dr["Branch_LName"]);
                // Rows are added in the order the reader returns them; no sorting or merging
                // happens here.
                returnValue.Add(newTeacherClassSessionsSalary);
            }
            dr.Close();
            conn.Close();
            return returnValue;
        }
        /// <summary>
        /// Returns the rows as an untyped DataTable named after the procedure. Unlike the list
        /// method, it has no Department_ID argument, so department filtering is only available
        /// through SelectAllTeacherClassSessionsSalary. DBNull cells stay DBNull in the table.
        /// </summary>
        public static DataTable SelectAllTeacherClassSessionsSalaryDT(long Company_ID, long Customer_ID, long? Branch_ID = null, long? Term_ID = null, DateTime? FromDate = null, DateTime? ToDate = null)
        {
            DataTable returnValue = new DataTable("SelectAllTeacherClassSessionsSalary");
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllTeacherClassSessionsSalary", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Company_ID", Company_ID);
            if(Branch_ID!=null)
                cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID); 
            cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            if (Term_ID != null)
                cmd.Parameters.AddWithValue("@Term_ID", Term_ID);
            if (FromDate != null)
                cmd.Parameters.AddWithValue("@FromDate", FromDate);
            if (ToDate != null)
                cmd.Parameters.AddWithValue("@ToDate", ToDate);
            // Fill does not close a connection that was already open before it ran, so the
            // explicit Close below is what releases it.
            SqlDataAdapter reader = new SqlDataAdapter(cmd);
            conn.Open();
            reader.Fill(returnValue);
            conn.Close();
            return returnValue;
        }
    }
}
