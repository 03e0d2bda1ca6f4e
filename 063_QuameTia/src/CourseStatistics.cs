/*
 * Reads course statistics for a report from SQL Server stored procedures, with results filtered by
 * company and by optional branch, department, term, course group, course, class type and
 * registration date range. All three methods build the same filter parameter set. Each opens its
 * own connection from the "DefaultConnection" string, runs one procedure and closes the connection
 * before returning. SelectAllCourseStatisticsReportCount returns the total row count. The other
 * two methods ask for one page through PageNo and RowCount. A caller can use the count to size its
 * pager and fetch pages as a typed list or as a DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// One instance holds one report row. The five counts and Course_ID stay 0, and the two names
    /// stay null, whenever the matching column comes back NULL.
    /// </summary>
    public class CourseStatistics
    {
        public int    Student_Count { get; set; }
        public int    Canceled_Count { get; set; }
        public int    New_Count { get; set; }
        public int    Old_Count { get; set; }
        public int    FromWeb_Count { get; set; }
        public long   Course_ID { get; set; }
        /// <summary>
        /// Course_Name and Course_LName are filled from separate columns of the same name and are
        /// copied unchanged.
        /// </summary>
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }

        /// <summary>
        /// Returns the value of the first column of the first row produced by the count procedure.
        /// It takes the same filters as the paged methods but not PageNo or RowCount, so its result
        /// can be set against a page size. If paging follows RowCount rows per page, a count of 45
        /// with RowCount 20 gives three pages, the last holding 5 rows.
        /// </summary>
        public static int SelectAllCourseStatisticsReportCount(long    Branch_Company_Ref,
                                                               long?   Class_Branch_Ref       = null,
                                                               long?   Class_Department_Ref   = null,
                                                               long?   Class_Term_Ref         = null,
                                                               long?   Course_CourseGroup_Ref = null,
                                                               long?   Class_Course_Ref       = null,
                                                               long?   Class_ClassType_Ref    = null,
                                                               DateTime?   Registration_RegDateFrom = null,
                                                               DateTime?   Registration_RegDateTo  = null)
        {
            // Starting at 0 means an empty result set returns 0 instead of failing.
            int _Count = 0;
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllCourseStatisticsReportCount", con);
            cmd.CommandType = CommandType.StoredProcedure;

            // The company filter is always sent. It is the only filter that is not optional.
            cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            // Each optional filter becomes a parameter only when it has a value. For an omitted
            // parameter SQL Server uses the default declared in the procedure, and the call fails
            // if the procedure declares none.
            if (Class_Branch_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }
            if (Class_Department_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }
            if (Class_Term_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }
            if (Course_CourseGroup_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }
            if (Class_Course_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Class_ClassType_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            }
            // The two date bounds are checked separately, so either can be sent without the other.
            if (Registration_RegDateFrom != null)
            {
                cmd.Parameters.AddWithValue("@Registration_RegDateFrom", Registration_RegDateFrom);
            }
            if (Registration_RegDateTo != null)
            {
                cmd.Parameters.AddWithValue("@Registration_RegDateTo", Registration_RegDateTo);
            }

            // The connection opens only after every parameter is attached. It stays open until the
            // reader has been consumed.
            con.Open();
            SqlDataReader drd = cmd.ExecuteReader();
            // Read returns false when there are no rows, which leaves _Count at 0. Any further
            // rows or columns are ignored.
            if (drd.Read())
            {
                _Count = Convert.ToInt32(drd[0]);
            }
            // The reader is closed before its connection, in reverse order of opening.
            drd.Close();
            con.Close();
            return _Count;
        }
        /// <summary>
        /// Runs the paged report procedure and turns each returned row into a CourseStatistics.
        /// PageNo and RowCount are passed through unchanged, so the procedure alone decides how a
        /// page is cut. The filters match those of the count method, so the two stay in agreement.
        /// </summary>
        public static List<CourseStatistics> SelectAllCourseStatisticsReport(int    PageNo,
                                                                             int    RowCount,
                                                                             long   Branch_Company_Ref,
                                                                             long?  Class_Branch_Ref       = null,
                                                                             long?  Class_Department_Ref   = null,
                                                                             long?  Class_Term_Ref         = null,
                                                                             long?  Course_CourseGroup_Ref = null,
                                                                             long?  Class_Course_Ref       = null,
                                                                             long?  Class_ClassType_Ref    = null,
                                                                             DateTime?   Registration_RegDateFrom = null,
                                                                             DateTime?   Registration_RegDateTo  = null)
        {
            // The list stays empty when the procedure returns no rows, and it is never null.
            List<CourseStatistics> _list = new List<CourseStatistics>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllCourseStatisticsReport", con);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }
            if (Class_Department_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }
            if (Class_Term_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }
            if (Course_CourseGroup_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }
            if (Class_Course_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Class_ClassType_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            }
            if (Registration_RegDateFrom != null)
            {
                cmd.Parameters.AddWithValue("@Registration_RegDateFrom", Registration_RegDateFrom);
            }
            if (Registration_RegDateTo != null)
            {
                cmd.Parameters.AddWithValue("@Registration_RegDateTo", Registration_RegDateTo);
            }
            // The paging parameters come after the filters. For a stored procedure SqlClient binds
            // parameters by name, so their order does not matter.
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);

            con.Open();
            SqlDataReader drd = cmd.ExecuteReader();
            // One object is created per row, in the order the procedure returns the rows.
            while (drd.Read())
            {
                CourseStatistics _item = new CourseStatistics();
                // Each column is read by name. A NULL leaves the property at its default, and a
                // column missing from the result set throws IndexOutOfRangeException.
                if (drd["Student_Count"] != DBNull.Value)
                {
                    _item.Student_Count = Convert.ToInt32(drd["Student_Count"]);
                }
                if (drd["Canceled_Count"] != DBNull.Value)
                {
                    _item.Canceled_Count = Convert.ToInt32(drd["Canceled_Count"]);
                }
                if (drd["New_Count"] != DBNull.Value)
                {
                    _item.New_Count = Convert.ToInt32(drd["New_Count"]);
                }
                if (drd["Old_Count"] != DBNull.Value)
                {
                    _item.Old_Count = Convert.ToInt32(drd["Old_Count"]);
                }
                if (drd["FromWeb_Count"] != DBNull.Value)
                {
                    _item.FromWeb_Count = Convert.ToInt32(drd["FromWeb_Count"]);
                }
                if (drd["Course_ID"] != DBNull.Value)
                {
                    // Course_ID is converted with ToInt64 to match its long property. The counts
                    // use ToInt32.
                    _item.Course_ID = Convert.ToInt64(drd["Course_ID"]);
                }
                if (drd["Course_Name"] != DBNull.Value)
                {
                    _item.Course_Name = Convert.ToString(drd["Course_Name"]);
                }
                if (drd["Course_LName"] != DBNull.Value)
                {
                    _item.Course_LName = Convert.ToString(drd["Course_LName"]);
                }
                _list.Add(_item);
            }
            drd.Close();
            con.Close();
            return _list;
        }
        /// <summary>
        /// Runs the same paged procedure as SelectAllCourseStatisticsReport with the same
        /// parameters, but returns the raw result as a DataTable. This suits data binding, and it
        /// keeps every column the procedure returns, not only the eight mapped properties.
        /// </summary>
        public static DataTable SelectAllCourseStatisticsReportDT(int    PageNo,
                                                                  int    RowCount,
                                                                  long   Branch_Company_Ref,
                                                                  long?  Class_Branch_Ref       = null,
                                                                  long?  Class_Department_Ref   = null,
                                                                  long?  Class_Term_Ref         = null,
                                                                  long?  Course_CourseGroup_Ref = null,
                                                                  long?  Class_Course_Ref       = null,
                                                                  long?  Class_ClassType_Ref    = null,
                                                                  DateTime?   Registration_RegDateFrom = null,
                                                                  DateTime?   Registration_RegDateTo  = null)
        {
            // The table takes the procedure's name as its TableName.
            DataTable dt = new DataTable("SelectAllCourseStatisticsReport");
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllCourseStatisticsReport", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }
            if (Class_Department_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }
            if (Class_Term_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }
            if (Course_CourseGroup_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }
            if (Class_Course_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Class_ClassType_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            }
            if (Registration_RegDateFrom != null)
            {
                cmd.Parameters.AddWithValue("@Registration_RegDateFrom", Registration_RegDateFrom);
            }
            if (Registration_RegDateTo != null)
            {
                cmd.Parameters.AddWithValue("@Registration_RegDateTo", Registration_RegDateTo);
            }

            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            // The adapter reuses cmd as its SelectCommand, so all the parameters added above go
            // with it.
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            con.Open();
            // Fill builds the columns from the result schema. NULL values stay DBNull.Value here,
            // unlike the list method, which turns them into property defaults.
            da.Fill(dt);
            con.Close();
            return dt;
        }
    }
}
