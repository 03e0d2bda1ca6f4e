/*
 * Reads class-session rows from SQL Server stored procedures and turns them into ClassSessions
 * objects or a DataTable. Every static method builds its own connection from the
 * "DefaultConnection" connection string and adds the required reference parameters. Optional
 * filters are added only when the caller supplies them, so an omitted filter is never sent as null
 * and the procedure decides how to treat its absence. Rows are read in the order the procedure
 * returns them. Nothing here sorts, filters or changes the data. A DBNull column leaves the
 * matching property at its type default.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;


namespace QuameTia
{
    /// <summary>
    /// One instance holds one session row. The instance methods are plain properties, and the
    /// static query methods create and fill new instances, so no state is shared between calls.
    /// </summary>
    public class ClassSessions
    {
        /// <summary>
        /// Key of the session row. It stays 0 if the column comes back as DBNull.
        /// </summary>
        public long ClassSessions_ID { get; set; }
        public long ClassSessions_Class_Ref { get; set; }
        public long ClassSessions_Room_Ref { get; set; }
        public int ClassSessions_No { get; set; }
        public DateTime ClassSessions_Date { get; set; }
        /// <summary>
        /// Kept as text exactly as Convert.ToString renders the column, so its format depends on
        /// the column's SQL type rather than on any parsing here.
        /// </summary>
        public string ClassSessions_BeginTime { get; set; }
        public string ClassSessions_EndTime { get; set; }
        public int ClassSessions_Day { get; set; }
        public int ClassSessions_Delay { get; set; }
        public int ClassSessions_Status { get; set; }
        public decimal ClassSessions_SessionSalary { get; set; }
        public string ClassSessions_Description { get; set; }
        /// <summary>
        /// Filled only by SelectAllTeacherClassSessionsHeld and
        /// SelectAllTeacherClassSessionsNoStatus. In objects from the other methods it stays 0.
        /// </summary>
        public decimal ClassSessionTeacherRel_Payment { get; set; }
        /// <summary>
        /// Like the payment field, this is read only by the two teacher methods. Elsewhere it is 0,
        /// so a 0 cannot be told apart from "not loaded".
        /// </summary>
        public int ClassTeacherRel_PaymentType { get; set; }
        /// <summary>
        /// False both when the column is false and when it is DBNull, because the null check skips
        /// the assignment.
        /// </summary>
        public bool ClassSessions_TeacherConfirmed { get; set; }
        public bool ClassSessions_StudentConfirmed { get; set; }


        /// <summary>
        /// Room columns come from the procedure's result row, not from a separate lookup. They are
        /// null when the column is DBNull.
        /// </summary>
        public string Room_Name { get; set; }
        public string Room_Number { get; set; }



        public static List<ClassSessions> SelectAllClassSessions(long ClassSessions_Class_Ref, Int64? ClassSessions_ID = null, int? ClassSessions_BeginNo = null, int?ClassSessions_EndNo = null)
        {
            List<ClassSessions> ClassSessionsList = new List<ClassSessions>();
            // A new connection per call keeps calls independent, but it means each call pays for
            // opening a pooled connection.
            SqlConnection DBConn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand DBComm = new SqlCommand("SelectAllClassSessions", DBConn);
            DBComm.CommandType = CommandType.StoredProcedure;
            DBComm.Parameters.AddWithValue("@ClassSessions_Class_Ref", ClassSessions_Class_Ref);
            // A null ID leaves the parameter out entirely rather than passing DBNull, so the
            // procedure sees it as not supplied.
            if (ClassSessions_ID!=null)
            {
                DBComm.Parameters.AddWithValue("@ClassSessions_ID", ClassSessions_ID);
            }
            if (ClassSessions_BeginNo != null)
            {
                DBComm.Parameters.AddWithValue("@ClassSessions_BeginNo",ClassSessions_BeginNo);
            }
            if (ClassSessions_EndNo != null)
            {
                DBComm.Parameters.AddWithValue("@ClassSessions_EndNo", ClassSessions_EndNo);
            }



            // Open sits before the try, so a failed open throws straight to the caller without
            // reaching finally. Once open, the finally guarantees the connection is closed.
            DBConn.Open();
            try
            {
            // Reading by column name means the procedure must return every column named below. A
            // missing column makes the indexer throw IndexOutOfRangeException, even if it would
            // only be DBNull.
            SqlDataReader DBReader = DBComm.ExecuteReader();
            while (DBReader.Read())
            {
                // A fresh object per row, so any column skipped as DBNull keeps its default: 0,
                // false, DateTime.MinValue or null.
                ClassSessions ClassSessions = new ClassSessions();

                // Each column is checked for DBNull before converting, because Convert.ToBoolean
                // and the other Convert calls would throw on DBNull.
                if (DBReader["ClassSessions_StudentConfirmed"] != DBNull.Value) { ClassSessions.ClassSessions_StudentConfirmed = Convert.ToBoolean(DBReader["ClassSessions_StudentConfirmed"]); }
                if (DBReader["ClassSessions_TeacherConfirmed"] != DBNull.Value) { ClassSessions.ClassSessions_TeacherConfirmed = Convert.ToBoolean(DBReader["ClassSessions_TeacherConfirmed"]); }
                if (DBReader["ClassSessions_No"] != DBNull.Value) { ClassSessions.ClassSessions_No = Convert.ToInt32(DBReader["ClassSessions_No"]); }
                if (DBReader["ClassSessions_Day"] != DBNull.Value) { ClassSessions.ClassSessions_Day = Convert.ToInt32(DBReader["ClassSessions_Day"]); }
                if (DBReader["ClassSessions_Delay"] != DBNull.Value) { ClassSessions.ClassSessions_Delay = Convert.ToInt32(DBReader["ClassSessions_Delay"]); }
                if (DBReader["ClassSessions_Status"] != DBNull.Value) { ClassSessions.ClassSessions_Status = Convert.ToInt32(DBReader["ClassSessions_Status"]); }
                if (DBReader["ClassSessions_SessionSalary"] != DBNull.Value) { ClassSessions.ClassSessions_SessionSalary = Convert.ToDecimal(DBReader["ClassSessions_SessionSalary"]); }
                // Convert.ToDateTime takes the value as the reader returns it, with no time-zone
                // or kind adjustment.
                if (DBReader["ClassSessions_Date"] != DBNull.Value) { ClassSessions.ClassSessions_Date = Convert.ToDateTime(DBReader["ClassSessions_Date"]); }
                if (DBReader["ClassSessions_ID"] != DBNull.Value) { ClassSessions.ClassSessions_ID = Convert.ToInt64(DBReader["ClassSessions_ID"]); }
                if (DBReader["ClassSessions_Class_Ref"] != DBNull.Value) { ClassSessions.ClassSessions_Class_Ref = Convert.ToInt64(DBReader["ClassSessions_Class_Ref"]); }
                if (DBReader["ClassSessions_Room_Ref"] != DBNull.Value) { ClassSessions.ClassSessions_Room_Ref = Convert.ToInt64(DBReader["ClassSessions_Room_Ref"]); }
                if (DBReader["ClassSessions_BeginTime"] != DBNull.Value) { ClassSessions.ClassSessions_BeginTime = Convert.ToString(DBReader["ClassSessions_BeginTime"]); }
                if (DBReader["ClassSessions_EndTime"] != DBNull.Value) { ClassSessions.ClassSessions_EndTime = Convert.ToString(DBReader["ClassSessions_EndTime"]); }
                if (DBReader["ClassSessions_Description"] != DBNull.Value) { ClassSessions.ClassSessions_Description = Convert.ToString(DBReader["ClassSessions_Description"]); }



                // This method does not read the teacher payment columns, so its procedure does not
                // need to return them.
                if (DBReader["Room_Name"] != DBNull.Value) { ClassSessions.Room_Name = Convert.ToString(DBReader["Room_Name"]); }
                if (DBReader["Room_Number"] != DBNull.Value) { ClassSessions.Room_Number = Convert.ToString(DBReader["Room_Number"]); }




                // Rows are appended in reader order, so the list order is whatever order the
                // procedure produces.
                ClassSessionsList.Add(ClassSessions);
            }
            DBReader.Close();
            }
            finally
            {
            DBConn.Close();
            }
            // If the procedure returns no rows, the result is an empty list, not null.
            return ClassSessionsList;
        }


        /// <summary>
        /// Same procedure and the same parameter rules as SelectAllClassSessions. Instead of
        /// mapping rows to objects, it returns the raw result, with every column the procedure
        /// returns and DBNull values left as DBNull.
        /// </summary>
        public static DataTable SelectAllClassSessionsDT(long ClassSessions_Class_Ref, Int64? ClassSessions_ID = null, int? ClassSessions_BeginNo = null, int? ClassSessions_EndNo = null)
        {
            // The table is named after the procedure. The name has no effect on the query.
            var table = new DataTable("SelectAllClassSessions");
            SqlConnection DBConn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand DBComm = new SqlCommand("SelectAllClassSessions", DBConn);
            DBComm.CommandType = CommandType.StoredProcedure;
            DBComm.Parameters.AddWithValue("@ClassSessions_Class_Ref", ClassSessions_Class_Ref);
            if (ClassSessions_ID != null)
            {
                DBComm.Parameters.AddWithValue("@ClassSessions_ID", ClassSessions_ID);
            }
            if (ClassSessions_BeginNo != null)
            {
                DBComm.Parameters.AddWithValue("@ClassSessions_BeginNo", ClassSessions_BeginNo);
            }
            if (ClassSessions_EndNo != null)
            {
                DBComm.Parameters.AddWithValue("@ClassSessions_EndNo", ClassSessions_EndNo);
            }
            // The adapter uses DBComm as its select command, so the parameters added above travel
            // with it.
            var DA = new SqlDataAdapter(DBComm);
            // Fill leaves a connection in the state it found it. Because it is opened here, it
            // stays open after Fill, and the finally below must close it.
            DBConn.Open();
            try
            {
                // Fill adds columns to the empty table from the result schema, then loads all rows
                // in one pass.
                DA.Fill(table);
            }
            finally
            {
                DBConn.Close();
            }
            return table;
        }


        public static List<ClassSessions> SelectAllTeacherClassSessionsHeld(long ClassSessions_Class_Ref, long ClassSessionTeacherRel_Teacher_Ref, DateTime? ClassSessions_BeginDate = null, DateTime? ClassSessions_EndDate = null)
        {
            List<ClassSessions> ClassSessionsList = new List<ClassSessions>();
            SqlConnection DBConn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand DBComm = new SqlCommand("SelectAllTeacherClassSessionsHeld", DBConn);
            DBComm.CommandType = CommandType.StoredProcedure;
            DBComm.Parameters.AddWithValue("@ClassSessions_Class_Ref", ClassSessions_Class_Ref);
            DBComm.Parameters.AddWithValue("@ClassSessionTeacherRel_Teacher_Ref", ClassSessionTeacherRel_Teacher_Ref);
            // The begin date is added before the try and the end date inside it. Both end up on
            // the same command before it runs, so this placement does not change the query.
            if (ClassSessions_BeginDate!=null)
            {
                DBComm.Parameters.AddWithValue("@ClassSessions_BeginDate", ClassSessions_BeginDate);
            }
            // Here Open is inside the try, unlike SelectAllClassSessions. If opening fails, the
            // finally still calls Close, which does nothing on a connection that was never opened.
            try
            {
            if (ClassSessions_EndDate!=null)
            {
                DBComm.Parameters.AddWithValue("@ClassSessions_EndDate", ClassSessions_EndDate);
            }


            DBConn.Open();
            // Uses the same column-name reads as the other list methods. This procedure must also
            // return ClassSessionTeacherRel_Payment and ClassTeacherRel_PaymentType, or the
            // indexer throws.
            SqlDataReader DBReader = DBComm.ExecuteReader();
            while (DBReader.Read())
            {
                ClassSessions ClassSessions = new ClassSessions();


                if (DBReader["ClassSessions_StudentConfirmed"] != DBNull.Value) { ClassSessions.ClassSessions_StudentConfirmed = Convert.ToBoolean(DBReader["ClassSessions_StudentConfirmed"]); }
                if (DBReader["ClassSessions_TeacherConfirmed"] != DBNull.Value) { ClassSessions.ClassSessions_TeacherConfirmed = Convert.ToBoolean(DBReader["ClassSessions_TeacherConfirmed"]); }
                if (DBReader["ClassSessions_No"] != DBNull.Value) { ClassSessions.ClassSessions_No = Convert.ToInt32(DBReader["ClassSessions_No"]); }
                if (DBReader["ClassSessions_Day"] != DBNull.Value) { ClassSessions.ClassSessions_Day = Convert.ToInt32(DBReader["ClassSessions_Day"]); }
                if (DBReader["ClassSessions_Delay"] != DBNull.Value) { ClassSessions.ClassSessions_Delay = Convert.ToInt32(DBReader["ClassSessions_Delay"]); }
                if (DBReader["ClassSessions_Status"] != DBNull.Value) { ClassSessions.ClassSessions_Status = Convert.ToInt32(DBReader["ClassSessions_Status"]); }
                if (DBReader["ClassSessions_SessionSalary"] != DBNull.Value) { ClassSessions.ClassSessions_SessionSalary = Convert.ToDecimal(DBReader["ClassSessions_SessionSalary"]); }
                if (DBReader["ClassSessions_Date"] != DBNull.Value) { ClassSessions.ClassSessions_Date = Convert.ToDateTime(DBReader["ClassSessions_Date"]); }
                if (DBReader["ClassSessions_ID"] != DBNull.Value) { ClassSessions.ClassSessions_ID = Convert.ToInt64(DBReader["ClassSessions_ID"]); }
                if (DBReader["ClassSessions_Class_Ref"] != DBNull.Value) { ClassSessions.ClassSessions_Class_Ref = Convert.ToInt64(DBReader["ClassSessions_Class_Ref"]); }
                if (DBReader["ClassSessions_Room_Ref"] != DBNull.Value) { ClassSessions.ClassSessions_Room_Ref = Convert.ToInt64(DBReader["ClassSessions_Room_Ref"]); }
                if (DBReader["ClassSessions_BeginTime"] != DBNull.Value) { ClassSessions.ClassSessions_BeginTime = Convert.ToString(DBReader["ClassSessions_BeginTime"]); }
                if (DBReader["ClassSessions_EndTime"] != DBNull.Value) { ClassSessions.ClassSessions_EndTime = Convert.ToString(DBReader["ClassSessions_EndTime"]); }
                if (DBReader["ClassSessions_Description"] != DBNull.Value) { ClassSessions.ClassSessions_Description = Convert.ToString(DBReader["ClassSessions_Description"]); }
                // Payment values come from the same result row as the session, so each object
                // carries this teacher's payment data alongside the session fields.
                if (DBReader["ClassSessionTeacherRel_Payment"] != DBNull.Value) { ClassSessions.ClassSessionTeacherRel_Payment = Convert.ToDecimal(DBReader["ClassSessionTeacherRel_Payment"]); }
                if (DBReader["ClassTeacherRel_PaymentType"] != DBNull.Value) { ClassSessions.ClassTeacherRel_PaymentType = Convert.ToInt32(DBReader["ClassTeacherRel_PaymentType"]); }
                if (DBReader["Room_Name"] != DBNull.Value) { ClassSessions.Room_Name = Convert.ToString(DBReader["Room_Name"]); }
                if (DBReader["Room_Number"] != DBNull.Value) { ClassSessions.Room_Number = Convert.ToString(DBReader["Room_Number"]); }



                // Each mapped session is added in reader order. The caller gets an empty list when
                // the teacher has no matching rows.
                ClassSessionsList.Add(ClassSessions);
            }
            DBReader.Close();
            }
            finally
            {
            DBConn.Close();
            }
            return ClassSessionsList;
        }









        /// <summary>
        /// Takes only the class reference and passes it as the single parameter. Its row mapping
        /// matches SelectAllClassSessions exactly, so payment fields stay 0 here.
        /// </summary>
        public static List<ClassSessions> Portal_SelectAllClassSessionsWithEduContent(long ClassSessions_Class_Ref)
        {
            List<ClassSessions> ClassSessionsList = new List<ClassSessions>();
            SqlConnection DBConn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand DBComm = new SqlCommand("Portal_SelectAllClassSessionsWithEduContent", DBConn);
            DBComm.CommandType = CommandType.StoredProcedure;
            try
            {
            // Adding the parameter inside the try changes nothing about error handling. A failure
            // before Open still reaches the finally, where Close is harmless.
            DBComm.Parameters.AddWithValue("@ClassSessions_Class_Ref", ClassSessions_Class_Ref);




            DBConn.Open();
            // Columns the procedure may return beyond those named below are ignored, because rows
            // are read only by the names listed.
            SqlDataReader DBReader = DBComm.ExecuteReader();
            while (DBReader.Read())
            {
                ClassSessions ClassSessions = new ClassSessions();

                if (DBReader["ClassSessions_StudentConfirmed"] != DBNull.Value) { ClassSessions.ClassSessions_StudentConfirmed = Convert.ToBoolean(DBReader["ClassSessions_StudentConfirmed"]); }
                if (DBReader["ClassSessions_TeacherConfirmed"] != DBNull.Value) { ClassSessions.ClassSessions_TeacherConfirmed = Convert.ToBoolean(DBReader["ClassSessions_TeacherConfirmed"]); }
                if (DBReader["ClassSessions_No"] != DBNull.Value) { ClassSessions.ClassSessions_No = Convert.ToInt32(DBReader["ClassSessions_No"]); }
                if (DBReader["ClassSessions_Day"] != DBNull.Value) { ClassSessions.ClassSessions_Day = Convert.ToInt32(DBReader["ClassSessions_Day"]); }
                if (DBReader["ClassSessions_Delay"] != DBNull.Value) { ClassSessions.ClassSessions_Delay = Convert.ToInt32(DBReader["ClassSessions_Delay"]); }
                if (DBReader["ClassSessions_Status"] != DBNull.Value) { ClassSessions.ClassSessions_Status = Convert.ToInt32(DBReader["ClassSessions_Status"]); }
                if (DBReader["ClassSessions_SessionSalary"] != DBNull.Value) { ClassSessions.ClassSessions_SessionSalary = Convert.ToDecimal(DBReader["ClassSessions_SessionSalary"]); }
                if (DBReader["ClassSessions_Date"] != DBNull.Value) { ClassSessions.ClassSessions_Date = Convert.ToDateTime(DBReader["ClassSessions_Date"]); }
                if (DBReader["ClassSessions_ID"] != DBNull.Value) { ClassSessions.ClassSessions_ID = Convert.ToInt64(DBReader["ClassSessions_ID"]); }
                if (DBReader["ClassSessions_Class_Ref"] != DBNull.Value) { ClassSessions.ClassSessions_Class_Ref = Convert.ToInt64(DBReader["ClassSessions_Class_Ref"]); }
                if (DBReader["ClassSessions_Room_Ref"] != DBNull.Value) { ClassSessions.ClassSessions_Room_Ref = Convert.ToInt64(DBReader["ClassSessions_Room_Ref"]); }
                if (DBReader["ClassSessions_BeginTime"] != DBNull.Value) { ClassSessions.ClassSessions_BeginTime = Convert.ToString(DBReader["ClassSessions_BeginTime"]); }
                if (DBReader["ClassSessions_EndTime"] != DBNull.Value) { ClassSessions.ClassSessions_EndTime = Convert.ToString(DBReader["ClassSessions_EndTime"]); }
                if (DBReader["ClassSessions_Description"] != DBNull.Value) { ClassSessions.ClassSessions_Description = Convert.ToString(DBReader["ClassSessions_Description"]); }



                // Room fields are read the same way as in the other methods, and stay null when
                // the column is DBNull.
                if (DBReader["Room_Name"] != DBNull.Value) { ClassSessions.Room_Name = Convert.ToString(DBReader["Room_Name"]); }
                if (DBReader["Room_Number"] != DBNull.Value) { ClassSessions.Room_Number = Convert.ToString(DBReader["Room_Number"]); }







                ClassSessionsList.Add(ClassSessions);
            }
            // Closing the reader before the finally closes the connection. The reader must be
            // closed before the connection can serve another command.
            DBReader.Close();
            }
            finally
            {
            DBConn.Close();
            }
            return ClassSessionsList;
        }



        /// <summary>
        /// Same signature, parameters and mapping as SelectAllTeacherClassSessionsHeld, but it
        /// calls a different procedure. Any difference in which sessions come back is decided
        /// entirely by that procedure.
        /// </summary>
        public static List<ClassSessions> SelectAllTeacherClassSessionsNoStatus(long ClassSessions_Class_Ref, long ClassSessionTeacherRel_Teacher_Ref, DateTime? ClassSessions_BeginDate = null, DateTime? ClassSessions_EndDate = null)
        {
            List<ClassSessions> ClassSessionsList = new List<ClassSessions>();
            SqlConnection DBConn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand DBComm = new SqlCommand("SelectAllTeacherClassSessionsNoStatus", DBConn);
            DBComm.CommandType = CommandType.StoredProcedure;
            DBComm.Parameters.AddWithValue("@ClassSessions_Class_Ref", ClassSessions_Class_Ref);
            DBComm.Parameters.AddWithValue("@ClassSessionTeacherRel_Teacher_Ref", ClassSessionTeacherRel_Teacher_Ref);
            try
            {
            // Both optional dates are added inside the try here. As in the other methods, a null
            // date leaves the parameter out rather than sending DBNull.
            if (ClassSessions_BeginDate != null)
            {
                DBComm.Parameters.AddWithValue("@ClassSessions_BeginDate", ClassSessions_BeginDate);
            }
            if (ClassSessions_EndDate != null)
            {
                DBComm.Parameters.AddWithValue("@ClassSessions_EndDate", ClassSessions_EndDate);
            }


            // Open is inside the try, so the finally runs whether opening, executing or reading
            // throws.
            DBConn.Open();
            SqlDataReader DBReader = DBComm.ExecuteReader();
            while (DBReader.Read())
            {
                ClassSessions ClassSessions = new ClassSessions();


                if (DBReader["ClassSessions_StudentConfirmed"] != DBNull.Value) { ClassSessions.ClassSessions_StudentConfirmed = Convert.ToBoolean(DBReader["ClassSessions_StudentConfirmed"]); }
                if (DBReader["ClassSessions_TeacherConfirmed"] != DBNull.Value) { ClassSessions.ClassSessions_TeacherConfirmed = Convert.ToBoolean(DBReader["ClassSessions_TeacherConfirmed"]); }
                if (DBReader["ClassSessions_No"] != DBNull.Value) { ClassSessions.ClassSessions_No = Convert.ToInt32(DBReader["ClassSessions_No"]); }
                if (DBReader["ClassSessions_Day"] != DBNull.Value) { ClassSessions.ClassSessions_Day = Convert.ToInt32(DBReader["ClassSessions_Day"]); }
                if (DBReader["ClassSessions_Delay"] != DBNull.Value) { ClassSessions.ClassSessions_Delay = Convert.ToInt32(DBReader["ClassSessions_Delay"]); }
                if (DBReader["ClassSessions_Status"] != DBNull.Value) { ClassSessions.ClassSessions_Status = Convert.ToInt32(DBReader["ClassSessions_Status"]); }
                if (DBReader["ClassSessions_SessionSalary"] != DBNull.Value) { ClassSessions.ClassSessions_SessionSalary = Convert.ToDecimal(DBReader["ClassSessions_SessionSalary"]); }
                if (DBReader["ClassSessions_Date"] != DBNull.Value) { ClassSessions.ClassSessions_Date = Convert.ToDateTime(DBReader["ClassSessions_Date"]); }
                if (DBReader["ClassSessions_ID"] != DBNull.Value) { ClassSessions.ClassSessions_ID = Convert.ToInt64(DBReader["ClassSessions_ID"]); }
                if (DBReader["ClassSessions_Class_Ref"] != DBNull.Value) { ClassSessions.ClassSessions_Class_Ref = Convert.ToInt64(DBReader["ClassSessions_Class_Ref"]); }
                if (DBReader["ClassSessions_Room_Ref"] != DBNull.Value) { ClassSessions.ClassSessions_Room_Ref = Convert.ToInt64(DBReader["ClassSessions_Room_Ref"]); }
                if (DBReader["ClassSessions_BeginTime"] != DBNull.Value) { ClassSessions.ClassSessions_BeginTime = Convert.ToString(DBReader["ClassSessions_BeginTime"]); }
                if (DBReader["ClassSessions_EndTime"] != DBNull.Value) { ClassSessions.ClassSessions_EndTime = Convert.ToString(DBReader["ClassSessions_EndTime"]); }
                if (DBReader["ClassSessions_Description"] != DBNull.Value) { ClassSessions.ClassSessions_Description = Convert.ToString(DBReader["ClassSessions_Description"]); }
                // As in the held-sessions method, the payment columns are required in this
                // procedure's result. DBNull leaves the payment at 0 and the payment type at 0.
                if (DBReader["ClassSessionTeacherRel_Payment"] != DBNull.Value) { ClassSessions.ClassSessionTeacherRel_Payment = Convert.ToDecimal(DBReader["ClassSessionTeacherRel_Payment"]); }
                if (DBReader["ClassTeacherRel_PaymentType"] != DBNull.Value) { ClassSessions.ClassTeacherRel_PaymentType = Convert.ToInt32(DBReader["ClassTeacherRel_PaymentType"]); }
                if (DBReader["Room_Name"] != DBNull.Value) { ClassSessions.Room_Name = Convert.ToString(DBReader["Room_Name"]); }
                if (DBReader["Room_Number"] != DBNull.Value) { ClassSessions.Room_Number = Convert.ToString(DBReader["Room_Number"]); }



                // The list keeps the procedure's row order. No de-duplication is done, so repeated
                // rows produce repeated objects.
                ClassSessionsList.Add(ClassSessions);
            }
            DBReader.Close();
            }
            finally
            {
            DBConn.Close();
            }
            // Returns the filled list, or an empty one if no rows matched. Exceptions from
            // conversion or reading propagate after the connection is closed.
            return ClassSessionsList;
        }
    }
}
