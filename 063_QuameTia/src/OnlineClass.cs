/*
 * Fetches class records for a branch, customer and term, optionally limited to one department,
 * through the SelectAllTeacherOnlineClass stored procedure, and turns each row into an
 * OnlineClass. The properties mirror the result columns, including the course and class-type names
 * returned with each class, and the static method fills them. The method holds its connection and
 * reader only for the length of the call and releases both whether reading succeeds or throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    public class OnlineClass
    {
        public int Class_Sex { get; set; }
        public int Class_Capacity { get; set; }
        public int Class_SessionCount { get; set; }
        public int Class_Duration { get; set; }
        public int Class_RollPrintCount { get; set; }
        public int Class_AllowedAbsentCount { get; set; }
        public decimal Class_Salary { get; set; }
        public decimal Class_SessionSalary { get; set; }
        public decimal Class_ForceSalary { get; set; }
        /// <summary>
        /// The four dates are nullable, so a NULL column stays null and can be told apart from a
        /// real date. The int, decimal and bool properties cannot do that: a NULL there reads the
        /// same as 0 or false.
        /// </summary>
        public DateTime? Class_BeginDate { get; set; }
        public DateTime? Class_MidTermDate { get; set; }
        public DateTime? Class_EndDate { get; set; }
        public DateTime? Class_ExamDate { get; set; }
        public bool Class_Closed { get; set; }
        public bool Class_StudentShow { get; set; }
        public bool Class_GuestShow { get; set; }
        public Int64 Class_ID { get; set; }
        public Int64 Class_Term_Ref { get; set; }
        public Int64 Class_Department_Ref { get; set; }
        public Int64 Class_Course_Ref { get; set; }
        public Int64 Class_ClassType_Ref { get; set; }
        public string Class_Property { get; set; }
        public string Class_Title { get; set; }
        public string Class_Description { get; set; }
        public string Class_EduDescription { get; set; }
        public bool Class_Suspend { get; set; }
        public bool Class_Out { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public string ClassType_Name { get; set; }

        /// <summary>
        /// Branch_ID, Customer_ID and Term_ID are always sent, and Department_ID only when it has a
        /// value. Returns an empty list when no rows match. Any exception from opening, executing
        /// or converting reaches the caller after the finally block has run.
        /// </summary>
        public static List<OnlineClass> SelectAllTeacherOnlineClass(Int64 Branch_ID, Int64 Customer_ID, Int64 Term_ID, Int64? Department_ID = null)
        {
            List<OnlineClass> resultList = new List<OnlineClass>();

            // The connection and reader are closed in the finally block, also when Open,
            // ExecuteReader or a conversion throws.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // Declared outside the try and set to null so the finally block can tell whether
            // ExecuteReader ever returned a reader.
            SqlDataReader dreader = null;
            try
            {

            SqlCommand dcmd = new SqlCommand("SelectAllTeacherOnlineClass", con);
            dcmd.CommandType = CommandType.StoredProcedure;

            dcmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            dcmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            dcmd.Parameters.AddWithValue("@Term_ID", Term_ID);
            // A null Department_ID omits the parameter rather than passing NULL, so the procedure
            // receives only the three required values.
            if (Department_ID != null)
                dcmd.Parameters.AddWithValue("@Department_ID", Department_ID);

            con.Open();

            dreader = dcmd.ExecuteReader();

            // Each Read advances one row, and the loop builds one OnlineClass per row in the order
            // the procedure returns them.
            while (dreader.Read())
            {
                OnlineClass item = new OnlineClass();
                // Columns are looked up by name, so the reads here need not follow the column
                // order of the result set. Each name must still be present, or the indexer throws
                // IndexOutOfRangeException.
                if (dreader["Class_Out"] != DBNull.Value)
                    item.Class_Out = Convert.ToBoolean(dreader["Class_Out"]);
                if (dreader["Class_Suspend"] != DBNull.Value)
                    item.Class_Suspend = Convert.ToBoolean(dreader["Class_Suspend"]);
                // Convert.ToInt32 throws OverflowException when the stored value is outside the
                // int range, for example a bigint 3000000000. That ends the whole call rather than
                // skipping the row.
                if (dreader["Class_Sex"] != DBNull.Value)
                    item.Class_Sex = Convert.ToInt32(dreader["Class_Sex"]);
                if (dreader["Class_Capacity"] != DBNull.Value)
                    item.Class_Capacity = Convert.ToInt32(dreader["Class_Capacity"]);
                if (dreader["Class_SessionCount"] != DBNull.Value)
                    item.Class_SessionCount = Convert.ToInt32(dreader["Class_SessionCount"]);
                if (dreader["Class_Duration"] != DBNull.Value)
                    item.Class_Duration = Convert.ToInt32(dreader["Class_Duration"]);
                if (dreader["Class_RollPrintCount"] != DBNull.Value)
                    item.Class_RollPrintCount = Convert.ToInt32(dreader["Class_RollPrintCount"]);
                if (dreader["Class_AllowedAbsentCount"] != DBNull.Value)
                    item.Class_AllowedAbsentCount = Convert.ToInt32(dreader["Class_AllowedAbsentCount"]);
                // A NULL salary leaves 0, the same as a stored 0, and the session and forced
                // salaries follow the same rule.
                if (dreader["Class_Salary"] != DBNull.Value)
                    item.Class_Salary = Convert.ToDecimal(dreader["Class_Salary"]);
                if (dreader["Class_SessionSalary"] != DBNull.Value)
                    item.Class_SessionSalary = Convert.ToDecimal(dreader["Class_SessionSalary"]);
                if (dreader["Class_ForceSalary"] != DBNull.Value)
                    item.Class_ForceSalary = Convert.ToDecimal(dreader["Class_ForceSalary"]);
                if (dreader["Class_BeginDate"] != DBNull.Value)
                    item.Class_BeginDate = Convert.ToDateTime(dreader["Class_BeginDate"]);
                if (dreader["Class_MidTermDate"] != DBNull.Value)
                    item.Class_MidTermDate = Convert.ToDateTime(dreader["Class_MidTermDate"]);
                if (dreader["Class_EndDate"] != DBNull.Value)
                    item.Class_EndDate = Convert.ToDateTime(dreader["Class_EndDate"]);
                if (dreader["Class_ExamDate"] != DBNull.Value)
                    item.Class_ExamDate = Convert.ToDateTime(dreader["Class_ExamDate"]);
                if (dreader["Class_Closed"] != DBNull.Value)
                    item.Class_Closed = Convert.ToBoolean(dreader["Class_Closed"]);
                if (dreader["Class_StudentShow"] != DBNull.Value)
                    item.Class_StudentShow = Convert.ToBoolean(dreader["Class_StudentShow"]);
                if (dreader["Class_GuestShow"] != DBNull.Value)
                    item.Class_GuestShow = Convert.ToBoolean(dreader["Class_GuestShow"]);
                // Keys and references are read as Int64 to match their properties, and a NULL
                // Class_ID leaves 0.
                if (dreader["Class_ID"] != DBNull.Value)
                    item.Class_ID = Convert.ToInt64(dreader["Class_ID"]);
                if (dreader["Class_Term_Ref"] != DBNull.Value)
                    item.Class_Term_Ref = Convert.ToInt64(dreader["Class_Term_Ref"]);
                if (dreader["Class_Department_Ref"] != DBNull.Value)
                    item.Class_Department_Ref = Convert.ToInt64(dreader["Class_Department_Ref"]);
                if (dreader["Class_Course_Ref"] != DBNull.Value)
                    item.Class_Course_Ref = Convert.ToInt64(dreader["Class_Course_Ref"]);
                if (dreader["Class_ClassType_Ref"] != DBNull.Value)
                    item.Class_ClassType_Ref = Convert.ToInt64(dreader["Class_ClassType_Ref"]);
                if (dreader["Class_Property"] != DBNull.Value)
                    item.Class_Property = Convert.ToString(dreader["Class_Property"]);
                if (dreader["Class_Title"] != DBNull.Value)
                    item.Class_Title = Convert.ToString(dreader["Class_Title"]);
                if (dreader["Class_Description"] != DBNull.Value)
                    item.Class_Description = Convert.ToString(dreader["Class_Description"]);
                if (dreader["Class_EduDescription"] != DBNull.Value)
                    item.Class_EduDescription = Convert.ToString(dreader["Class_EduDescription"]);
                if (dreader["Course_Name"] != DBNull.Value)
                    item.Course_Name = Convert.ToString(dreader["Course_Name"]);
                if (dreader["Course_LName"] != DBNull.Value)
                    item.Course_LName = Convert.ToString(dreader["Course_LName"]);
                if (dreader["ClassType_Name"] != DBNull.Value)
                    item.ClassType_Name = Convert.ToString(dreader["ClassType_Name"]);

                resultList.Add(item);
            }

            }
            finally
            {
                // The reader is null when Open or ExecuteReader threw before a reader existed. It
                // is closed before the connection it reads from.
                if (dreader != null)
                    dreader.Close();

                // Close on a connection that never opened does not throw, so this line runs on
                // every path out of the try.
                con.Close();
            }

            // Reached only when the try completed; after an exception, the finally block runs and
            // the exception carries on past this return.
            return resultList;
        }
    }
}
