/*
 * Maps one row of the class table to an object of settable properties and moves it to and from SQL
 * Server through named stored procedures, one static method per procedure. Every method builds its
 * own SqlConnection from the "DefaultConnection" entry in the application configuration, opens it
 * just before executing and closes it afterwards, so no connection or other state is shared
 * between calls. Inserting sends every property except the ID and writes the ID returned by the
 * procedure back into the caller's object. Reading fills a fresh object column by column and
 * leaves defaults where the database holds NULL, while the narrow updates each change a single
 * column.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{

    /// <summary>
    /// Plain data holder: the static methods take or return instances, and nothing on an instance
    /// reaches the database by itself.
    /// </summary>
    public class Edu_Class
    {
        /// <summary>
        /// Key assigned by the database; it stays 0 on a new object until InsertEdu_Class writes
        /// back the procedure's return value, and UpdateEdu_Class, the delete method and the
        /// single-column updates find the row by it.
        /// </summary>
        public Int64 Class_ID { get; set; }
        /// <summary>
        /// The _Ref properties hold IDs of related rows and go to the procedures as bigint values;
        /// SelectEdu_Class leaves them at 0 when the column is NULL or no row matched.
        /// </summary>
        public Int64 Class_Branch_Ref { get; set; }
        public Int64 Class_Term_Ref { get; set; }
        public Int64 Class_Department_Ref { get; set; }
        public Int64 Class_Course_Ref { get; set; }
        public Int64 Class_ClassType_Ref { get; set; }
        public String Class_Property { get; set; }
        public String Class_Title { get; set; }
        /// <summary>
        /// The four dates are nullable so a NULL column can round-trip: SelectEdu_Class leaves them
        /// null when the database value is DBNull.
        /// </summary>
        public DateTime? Class_BeginDate { get; set; }
        public DateTime? Class_MidTermDate { get; set; }
        public DateTime? Class_EndDate { get; set; }
        public DateTime? Class_ExamDate { get; set; }
        public Int32 Class_Sex { get; set; }
        public Int32 Class_Capacity { get; set; }
        public Int32 Class_SessionCount { get; set; }
        public Int32 Class_Duration { get; set; }
        public String Class_Description { get; set; }
        public String Class_EduDescription { get; set; }
        public Decimal Class_Salary { get; set; }
        public Decimal Class_SessionSalary { get; set; }
        /// <summary>
        /// Boolean flags are sent as bit parameters and read back with Convert.ToBoolean; a NULL
        /// column reads as false.
        /// </summary>
        public Boolean Class_Closed { get; set; }
        public Int32 Class_RollPrintCount { get; set; }
        public Int32 Class_AllowedAbsentCount { get; set; }
        public Boolean Class_StudentShow { get; set; }
        public Boolean Class_GuestShow { get; set; }
        public Decimal Class_ForceSalary { get; set; }
        public Int32 Class_MinCapacity { get; set; }
        /// <summary>
        /// Byte-typed, so AddWithValue sends it as a tinyint parameter and only 0 to 255 fit.
        /// </summary>
        public Byte Class_SalaryType { get; set; }
        public Boolean Class_Confirmed { get; set; }
        public Boolean Class_Suspend { get; set; }
        public Boolean Class_Out { get; set; }
        public Byte Class_Online { get; set; }

        /// <summary>
        /// Removes the row with the given ID and returns the count from ExecuteNonQuery, which is 0
        /// when no row matched and -1 if the procedure turns row counting off.
        /// </summary>
        public static int DeleteEdu_Class(Int64 Class_ID)
        {
            // The connection string is looked up on each call; if the "DefaultConnection" entry is
            // missing, the indexer returns null and reading ConnectionString throws before any
            // command is built.
            SqlConnection Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SqlComm = new SqlCommand("DeleteEdu_Class", Connection);
            SqlComm.CommandType = CommandType.StoredProcedure;
            SqlComm.Parameters.AddWithValue("@Class_ID", Class_ID);
            Connection.Open();
            int result = SqlComm.ExecuteNonQuery();
            Connection.Close();
            return result;
        }

        /// <summary>
        /// Takes the object by ref and sets its Class_ID to the new key after the procedure runs;
        /// Class_ID itself is not sent, so whatever it held beforehand is ignored and overwritten.
        /// </summary>
        public static void InsertEdu_Class(ref Edu_Class cls)
        {
            SqlConnection Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SqlComm = new SqlCommand("InsertEdu_Class", Connection);
            SqlComm.CommandType = CommandType.StoredProcedure;            
            // Parameter names must match the procedure's declared parameters; AddWithValue infers
            // each SQL type from the property's .NET type, e.g. Int64 to bigint, Decimal to
            // decimal, Boolean to bit.
            SqlComm.Parameters.AddWithValue("@Class_Branch_Ref", cls.Class_Branch_Ref);
            SqlComm.Parameters.AddWithValue("@Class_Term_Ref", cls.Class_Term_Ref);
            SqlComm.Parameters.AddWithValue("@Class_Department_Ref", cls.Class_Department_Ref);
            SqlComm.Parameters.AddWithValue("@Class_Course_Ref", cls.Class_Course_Ref);
            SqlComm.Parameters.AddWithValue("@Class_ClassType_Ref", cls.Class_ClassType_Ref);
            SqlComm.Parameters.AddWithValue("@Class_Property", cls.Class_Property);
            SqlComm.Parameters.AddWithValue("@Class_Title", cls.Class_Title);
            SqlComm.Parameters.AddWithValue("@Class_BeginDate", cls.Class_BeginDate);
            SqlComm.Parameters.AddWithValue("@Class_MidTermDate", cls.Class_MidTermDate);
            SqlComm.Parameters.AddWithValue("@Class_EndDate", cls.Class_EndDate);
            SqlComm.Parameters.AddWithValue("@Class_ExamDate", cls.Class_ExamDate);
            SqlComm.Parameters.AddWithValue("@Class_Sex", cls.Class_Sex);
            SqlComm.Parameters.AddWithValue("@Class_Capacity", cls.Class_Capacity);
            SqlComm.Parameters.AddWithValue("@Class_SessionCount", cls.Class_SessionCount);
            SqlComm.Parameters.AddWithValue("@Class_Duration", cls.Class_Duration);
            SqlComm.Parameters.AddWithValue("@Class_Description", cls.Class_Description);
            SqlComm.Parameters.AddWithValue("@Class_EduDescription", cls.Class_EduDescription);
            SqlComm.Parameters.AddWithValue("@Class_Salary", cls.Class_Salary);
            SqlComm.Parameters.AddWithValue("@Class_SessionSalary", cls.Class_SessionSalary);
            SqlComm.Parameters.AddWithValue("@Class_Closed", cls.Class_Closed);
            SqlComm.Parameters.AddWithValue("@Class_RollPrintCount", cls.Class_RollPrintCount);
            SqlComm.Parameters.AddWithValue("@Class_AllowedAbsentCount", cls.Class_AllowedAbsentCount);
            SqlComm.Parameters.AddWithValue("@Class_StudentShow", cls.Class_StudentShow);
            SqlComm.Parameters.AddWithValue("@Class_GuestShow", cls.Class_GuestShow);
            SqlComm.Parameters.AddWithValue("@Class_ForceSalary", cls.Class_ForceSalary);
            SqlComm.Parameters.AddWithValue("@Class_MinCapacity", cls.Class_MinCapacity);
            SqlComm.Parameters.AddWithValue("@Class_SalaryType", cls.Class_SalaryType);
            SqlComm.Parameters.AddWithValue("@Class_Confirmed", cls.Class_Confirmed);
            SqlComm.Parameters.AddWithValue("@Class_Suspend", cls.Class_Suspend);
            SqlComm.Parameters.AddWithValue("@Class_Out", cls.Class_Out);
            SqlComm.Parameters.AddWithValue("@Class_Online", cls.Class_Online);
            // The ReturnValue direction captures the integer the procedure hands back with RETURN,
            // which here carries the newly created key.
            SqlParameter outPutParameter = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            outPutParameter.Direction = System.Data.ParameterDirection.ReturnValue;
            SqlComm.Parameters.Add(outPutParameter);
            // The connection opens only once every parameter is in place; any rows the procedure
            // might return are not read.
            Connection.Open();
            SqlComm.ExecuteNonQuery();
            // The return value is filled in only after ExecuteNonQuery completes, so this read
            // must follow the execute; Convert.ToInt64 turns it into the Int64 key.
            cls.Class_ID = Convert.ToInt64(outPutParameter.Value);
            Connection.Close();
        }

        /// <summary>
        /// Rewrites the row identified by cls.Class_ID with the object's current values; nothing is
        /// returned, so the caller gets no row count to tell whether the ID existed.
        /// </summary>
        public static void UpdateEdu_Class(Edu_Class cls)
        {
            SqlConnection Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SqlComm = new SqlCommand("UpdateEdu_Class", Connection);
            SqlComm.CommandType = CommandType.StoredProcedure;
            SqlComm.Parameters.AddWithValue("@Class_ID", cls.Class_ID);
            // The parameter list has no Class_Branch_Ref or Class_Department_Ref, so changes to
            // those two properties are not passed to the procedure by this method.
            SqlComm.Parameters.AddWithValue("@Class_Course_Ref", cls.Class_Course_Ref);
            SqlComm.Parameters.AddWithValue("@Class_ClassType_Ref", cls.Class_ClassType_Ref);            
            SqlComm.Parameters.AddWithValue("@Class_Term_Ref", cls.Class_Term_Ref);
            SqlComm.Parameters.AddWithValue("@Class_Property", cls.Class_Property);
            SqlComm.Parameters.AddWithValue("@Class_Title", cls.Class_Title);
            SqlComm.Parameters.AddWithValue("@Class_BeginDate", cls.Class_BeginDate);
            SqlComm.Parameters.AddWithValue("@Class_MidTermDate", cls.Class_MidTermDate);
            SqlComm.Parameters.AddWithValue("@Class_EndDate", cls.Class_EndDate);
            SqlComm.Parameters.AddWithValue("@Class_ExamDate", cls.Class_ExamDate);
            SqlComm.Parameters.AddWithValue("@Class_Sex", cls.Class_Sex);
            SqlComm.Parameters.AddWithValue("@Class_Capacity", cls.Class_Capacity);
            SqlComm.Parameters.AddWithValue("@Class_SessionCount", cls.Class_SessionCount);
            SqlComm.Parameters.AddWithValue("@Class_Duration", cls.Class_Duration);
            SqlComm.Parameters.AddWithValue("@Class_Description", cls.Class_Description);
            SqlComm.Parameters.AddWithValue("@Class_EduDescription", cls.Class_EduDescription);
            SqlComm.Parameters.AddWithValue("@Class_Salary", cls.Class_Salary);
            SqlComm.Parameters.AddWithValue("@Class_SessionSalary", cls.Class_SessionSalary);
            SqlComm.Parameters.AddWithValue("@Class_Closed", cls.Class_Closed);
            SqlComm.Parameters.AddWithValue("@Class_RollPrintCount", cls.Class_RollPrintCount);
            SqlComm.Parameters.AddWithValue("@Class_AllowedAbsentCount", cls.Class_AllowedAbsentCount);
            SqlComm.Parameters.AddWithValue("@Class_StudentShow", cls.Class_StudentShow);
            SqlComm.Parameters.AddWithValue("@Class_GuestShow", cls.Class_GuestShow);
            SqlComm.Parameters.AddWithValue("@Class_ForceSalary", cls.Class_ForceSalary);
            SqlComm.Parameters.AddWithValue("@Class_MinCapacity", cls.Class_MinCapacity);
            SqlComm.Parameters.AddWithValue("@Class_SalaryType", cls.Class_SalaryType);
            SqlComm.Parameters.AddWithValue("@Class_Confirmed", cls.Class_Confirmed);
            SqlComm.Parameters.AddWithValue("@Class_Suspend", cls.Class_Suspend);
            SqlComm.Parameters.AddWithValue("@Class_Out", cls.Class_Out);
            SqlComm.Parameters.AddWithValue("@Class_Online", cls.Class_Online);
            Connection.Open();
            SqlComm.ExecuteNonQuery();
            Connection.Close();
        }
        
        /// <summary>
        /// Loads the class with the given ID into a new object; when no row matches, the result is
        /// not null but holds only defaults (IDs 0, strings and dates null, flags false), so a miss
        /// shows as Class_ID 0 rather than a null reference.
        /// </summary>
        public static Edu_Class SelectEdu_Class(Int64 Class_ID)
        {
            
            Edu_Class table = new Edu_Class();
            SqlConnection Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SqlComm = new SqlCommand("SelectEdu_Class", Connection);
            SqlComm.CommandType = CommandType.StoredProcedure;
            SqlComm.Parameters.AddWithValue("@Class_ID", Class_ID);
            Connection.Open();
            // Only the first row is read; any further rows from the procedure are discarded when
            // the reader closes.
            SqlDataReader reader = SqlComm.ExecuteReader();
            if(reader.Read())
            {
                // Each column is tested against DBNull before conversion because the Convert
                // methods throw InvalidCastException on DBNull; a NULL column leaves the property
                // at its default, e.g. a NULL Class_Capacity stays 0. Lookups are by column name,
                // so a column absent from the result set throws IndexOutOfRangeException.
                if (reader["Class_Confirmed"] != DBNull.Value)
                    table.Class_Confirmed = Convert.ToBoolean(reader["Class_Confirmed"]);
                if (reader["Class_Online"] != DBNull.Value)
                    table.Class_Online = Convert.ToByte(reader["Class_Online"]);
                if (reader["Class_Out"] != DBNull.Value)
                    table.Class_Out = Convert.ToBoolean(reader["Class_Out"]);
                if (reader["Class_Suspend"] != DBNull.Value)
                    table.Class_Suspend = Convert.ToBoolean(reader["Class_Suspend"]);
                if (reader["Class_SalaryType"] != DBNull.Value)
                    table.Class_SalaryType = Convert.ToByte(reader["Class_SalaryType"]);
                if (reader["Class_MinCapacity"] != DBNull.Value)
                    table.Class_MinCapacity = Convert.ToInt32(reader["Class_MinCapacity"]);
                if (reader["Class_Sex"] != DBNull.Value)
                    table.Class_Sex = Convert.ToInt32(reader["Class_Sex"]);
                if (reader["Class_Capacity"] != DBNull.Value)
                    table.Class_Capacity = Convert.ToInt32(reader["Class_Capacity"]);
                if (reader["Class_SessionCount"] != DBNull.Value)
                    table.Class_SessionCount = Convert.ToInt32(reader["Class_SessionCount"]);
                if (reader["Class_Duration"] != DBNull.Value)
                    table.Class_Duration = Convert.ToInt32(reader["Class_Duration"]);
                if (reader["Class_RollPrintCount"] != DBNull.Value)
                    table.Class_RollPrintCount = Convert.ToInt32(reader["Class_RollPrintCount"]);
                if (reader["Class_AllowedAbsentCount"] != DBNull.Value)
                    table.Class_AllowedAbsentCount = Convert.ToInt32(reader["Class_AllowedAbsentCount"]);
                if (reader["Class_Salary"] != DBNull.Value)
                    table.Class_Salary = Convert.ToDecimal(reader["Class_Salary"]);
                if (reader["Class_SessionSalary"] != DBNull.Value)
                    table.Class_SessionSalary = Convert.ToDecimal(reader["Class_SessionSalary"]);
                if (reader["Class_ForceSalary"] != DBNull.Value)
                    table.Class_ForceSalary = Convert.ToDecimal(reader["Class_ForceSalary"]);
                if (reader["Class_BeginDate"] != DBNull.Value)
                    table.Class_BeginDate = Convert.ToDateTime(reader["Class_BeginDate"]);
                if (reader["Class_MidTermDate"] != DBNull.Value)
                    table.Class_MidTermDate = Convert.ToDateTime(reader["Class_MidTermDate"]);
                if (reader["Class_EndDate"] != DBNull.Value)
                    table.Class_EndDate = Convert.ToDateTime(reader["Class_EndDate"]);
                if (reader["Class_ExamDate"] != DBNull.Value)
                    table.Class_ExamDate = Convert.ToDateTime(reader["Class_ExamDate"]);
                if (reader["Class_Closed"] != DBNull.Value)
                    table.Class_Closed = Convert.ToBoolean(reader["Class_Closed"]);
                if (reader["Class_StudentShow"] != DBNull.Value)
                    table.Class_StudentShow = Convert.ToBoolean(reader["Class_StudentShow"]);
                if (reader["Class_GuestShow"] != DBNull.Value)
                    table.Class_GuestShow = Convert.ToBoolean(reader["Class_GuestShow"]);
                if (reader["Class_ID"] != DBNull.Value)
                    table.Class_ID = Convert.ToInt64(reader["Class_ID"]);
                if (reader["Class_Branch_Ref"] != DBNull.Value)
                    table.Class_Branch_Ref = Convert.ToInt64(reader["Class_Branch_Ref"]);
                if (reader["Class_Term_Ref"] != DBNull.Value)
                    table.Class_Term_Ref = Convert.ToInt64(reader["Class_Term_Ref"]);
                if (reader["Class_Department_Ref"] != DBNull.Value)
                    table.Class_Department_Ref = Convert.ToInt64(reader["Class_Department_Ref"]);
                if (reader["Class_Course_Ref"] != DBNull.Value)
                    table.Class_Course_Ref = Convert.ToInt64(reader["Class_Course_Ref"]);
                if (reader["Class_ClassType_Ref"] != DBNull.Value)
                    table.Class_ClassType_Ref = Convert.ToInt64(reader["Class_ClassType_Ref"]);
                // Text columns go through Convert.ToString; a NULL leaves the property null rather
                // than an empty string.
                if (reader["Class_Property"] != DBNull.Value)
                    table.Class_Property = Convert.ToString(reader["Class_Property"]);
                if (reader["Class_Title"] != DBNull.Value)
                    table.Class_Title = Convert.ToString(reader["Class_Title"]);
                if (reader["Class_Description"] != DBNull.Value)
                    table.Class_Description = Convert.ToString(reader["Class_Description"]);
                if (reader["Class_EduDescription"] != DBNull.Value)
                    table.Class_EduDescription = Convert.ToString(reader["Class_EduDescription"]);
            }
            // Closing the reader and then the connection returns the connection to ADO.NET's pool;
            // the filled object does not depend on either staying open.
            reader.Close();
            Connection.Close();
            return table;
        }

        /// <summary>
        /// Changes only the end date of one class and returns the ExecuteNonQuery count. The
        /// parameter is a non-nullable DateTime, unlike the property, so this method cannot set the
        /// column to NULL.
        /// </summary>
        public static int UpdateEdu_Class_EndDate(Int64 Class_ID, DateTime Class_EndDate)
        {
            SqlConnection Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SqlComm = new SqlCommand("UpdateEdu_Class_EndDate", Connection);
            SqlComm.CommandType = CommandType.StoredProcedure;
            SqlComm.Parameters.AddWithValue("@Class_ID", Class_ID);
            SqlComm.Parameters.AddWithValue("@Class_EndDate", Class_EndDate);
            Connection.Open();
            int result = SqlComm.ExecuteNonQuery();
            Connection.Close();
            return result;
        }

        /// <summary>
        /// Same shape as UpdateEdu_Class_EndDate, sending the given roll print count for one class
        /// and returning the ExecuteNonQuery count.
        /// </summary>
        public static int UpdateEdu_Class_RollPrintCount(Int64 Class_ID, Int32 Class_RollPrintCount)
        {
            SqlConnection Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SqlComm = new SqlCommand("UpdateEdu_Class_RollPrintCount", Connection);
            SqlComm.CommandType = CommandType.StoredProcedure;
            SqlComm.Parameters.AddWithValue("@Class_ID", Class_ID);
            SqlComm.Parameters.AddWithValue("@Class_RollPrintCount", Class_RollPrintCount);
            Connection.Open();
            int result = SqlComm.ExecuteNonQuery();
            Connection.Close();
            return result;
        }

        /// <summary>
        /// Sets or clears the confirmed flag of one class without sending any of its other columns.
        /// </summary>
        public static int UpdateEdu_Class_Confirmed(Int64 Class_ID, Boolean Class_Confirmed)
        {
            SqlConnection Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SqlComm = new SqlCommand("UpdateEdu_Class_Confirmed", Connection);
            SqlComm.CommandType = CommandType.StoredProcedure;
            SqlComm.Parameters.AddWithValue("@Class_ID", Class_ID);
            SqlComm.Parameters.AddWithValue("@Class_Confirmed", Class_Confirmed);
            Connection.Open();
            int result = SqlComm.ExecuteNonQuery();
            Connection.Close();
            return result;
        }

        /// <summary>
        /// Returns the procedure's answer as text: the first column of the first row, or an empty
        /// string when there is no row. A NULL in that column also becomes empty, since
        /// Convert.ToString on DBNull.Value yields an empty string.
        /// </summary>
        public static string CanDeleteClass(Int64 Class_ID)
        {
            string message = "";
            SqlConnection Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SqlComm = new SqlCommand("CanDeleteClass", Connection);
            SqlComm.CommandType = CommandType.StoredProcedure;
            SqlComm.Parameters.AddWithValue("@Class_ID", Class_ID);
            Connection.Open();
            SqlDataReader reader = SqlComm.ExecuteReader();
            if (reader.Read())
            {
                // reader[0] takes the column by position, so the column's name in the result set
                // does not matter, only that it comes first.
                message = Convert.ToString(reader[0]);
            }
            reader.Close();
            Connection.Close();
            return message;
        }
    }


}
