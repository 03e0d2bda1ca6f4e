/*
 * Reads waiting-list entries, together with joined student, course, term, branch and marketing
 * details, from SQL Server stored procedures, and maps them onto WaitingList objects or
 * DataTables. Each static method reads the DefaultConnection string from configuration and builds
 * a stored-procedure command with its required parameters. Where a method takes optional filters,
 * it adds one parameter for each filter that has a value. It then opens the connection, reads, and
 * closes. The two paged readers, SelectAllWaitingList and SelectAllWaitingListReport, each have a
 * count method that takes the same filters without PageNo and RowCount. Each call uses its own
 * connection and shares no state with other calls.
 */
namespace QuameTia
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// One instance holds one mapped row. The WaitingList_* properties mirror the waiting-list
    /// columns, and the rest are display values the procedures return alongside them. The readers
    /// never assign a property whose column comes back NULL, so it keeps its type default: 0 for
    /// numbers, false for flags, null for strings and nullable ids, DateTime.MinValue for dates,
    /// and Guid.Empty for Customer_UserID.
    /// </summary>
    public class WaitingList
    {
        /// <summary>
        /// The full readers fill this from the WaitingList_ID column. SelectAllWaitingListCourses
        /// never reads it, so it stays 0 on objects from that method. SelectWaitingList also leaves
        /// it 0 when no row matches the requested id.
        /// </summary>
        public Int64 WaitingList_ID { get; set; }
        public Int64 WaitingList_Course_Ref { get; set; }
        /// <summary>
        /// This is nullable, so a NULL class-type column stays null instead of turning into 0. The
        /// non-nullable Int64 ids around it read as 0 when their column is NULL, which can't be
        /// told apart from a stored 0.
        /// </summary>
        public Nullable<Int64> WaitingList_ClassType_Ref { get; set; }
        public Int64 WaitingList_Student_Ref { get; set; }
        public Int64 WaitingList_Branch_Ref { get; set; }
        public Int64 WaitingList_Department_Ref { get; set; }
        public Int64 WaitingList_Term_Ref { get; set; }
        /// <summary>
        /// This is nullable like WaitingList_ClassType_Ref, so an entry whose registration column
        /// is NULL shows null here rather than 0.
        /// </summary>
        public Nullable<Int64> WaitingList_Registration_Ref { get; set; }
        /// <summary>
        /// WaitingList_RegDate and WaitingList_Date are separate columns, read separately. The
        /// report methods filter on each through their own From/To pair, so the two must not be
        /// swapped when a filter is added.
        /// </summary>
        public DateTime WaitingList_RegDate { get; set; }
        public String WaitingList_Description { get; set; }
        /// <summary>
        /// WaitingList_Registered, WaitingList_Ok and WaitingList_Canceled are read as flags. The
        /// list methods also accept them as Nullable&lt;Boolean&gt; filters, where null means the
        /// filter is not sent at all and false is sent as a value.
        /// </summary>
        public Boolean WaitingList_Registered { get; set; }
        public Boolean WaitingList_Ok { get; set; }
        /// <summary>
        /// The money fields are decimal and are converted with Convert.ToDecimal, so a money or
        /// numeric column keeps its exact value. For example, a stored 1250000.50 arrives as
        /// 1250000.50m without floating-point rounding.
        /// </summary>
        public decimal WaitingList_Salary { get; set; }
        public decimal WaitingList_SessionSalary { get; set; }
        /// <summary>
        /// WaitingList_SessionCount is the entry's own session count. Course_SessionCount further
        /// down comes from the course and is read separately, so the two can differ for the same
        /// row.
        /// </summary>
        public Int32 WaitingList_SessionCount { get; set; }
        public DateTime WaitingList_Date { get; set; }
        /// <summary>
        /// The readers convert this with Convert.ToByte, which throws OverflowException for a
        /// stored value outside 0 to 255. The report methods filter on it through a
        /// Nullable&lt;Byte&gt;, so 0 is a real filter value and only null leaves it out.
        /// </summary>
        public Byte WaitingList_Referral { get; set; }
        public decimal WaitingList_FinalSalary { get; set; }
        public decimal WaitingList_Remain { get; set; }
        /// <summary>
        /// Of the readers here, only SelectWaitingList fills WaitingList_Paid and
        /// WaitingList_Return. Rows from the list and report readers leave both at 0, so code that
        /// needs them must fetch the entry by id.
        /// </summary>
        public decimal WaitingList_Paid { get; set; }
        public decimal WaitingList_Return { get; set; }
        public decimal WaitingList_Discount { get; set; }
        public decimal WaitingList_Stuff { get; set; }
        /// <summary>
        /// WaitingList_Canceled is read first in each full reader. WaitingList_CancelWage is read
        /// by the same three readers: list, report and single-row.
        /// </summary>
        public Boolean WaitingList_Canceled { get; set; }
        public decimal WaitingList_CancelWage { get; set; }

        /// <summary>
        /// From here down, the properties hold values returned alongside the entry rather than
        /// waiting-list columns. The readers only set them, and no method here writes them back.
        /// This property is nullable, so a NULL country stays null.
        /// </summary>
        public Nullable<Int64> Customer_Country_Ref { get; set; }
        public string Customer_NCode { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public bool Customer_IsStudent { get; set; }
        public string Customer_Picture { get; set; }
        /// <summary>
        /// The list and report readers fill Customer_Phone, Customer_Mobile, Customer_IsStudent and
        /// Customer_UserID, but SelectWaitingList does not. An entry fetched by id therefore has
        /// null, null, false and Guid.Empty in these four.
        /// </summary>
        public string Customer_Phone { get; set; }
        public string Customer_Mobile { get; set; }
        /// <summary>
        /// This is filled with Guid.Parse on the column's string form. That works for a
        /// uniqueidentifier column, whose ToString gives the standard format. A text column holding
        /// anything that is not a GUID string makes the whole read throw FormatException.
        /// </summary>
        public Guid Customer_UserID { get; set; }
        /// <summary>
        /// The name and LName pairs for term, course and branch are separate columns. Each is read
        /// on its own DBNull guard, so either half can be null while the other is set.
        /// </summary>
        public String Term_Name { get; set; }
        public String Term_LName { get; set; }
        public String Course_Name { get; set; }
        public String Course_LName { get; set; }
        public Int32 Course_SessionCount { get; set; }
        /// <summary>
        /// CourseGroup_Department_Ref is nullable, so NULL stays null. CourseGroup_ID is a plain
        /// Int64 and reads 0 when NULL. The report methods filter by course group through
        /// Course_CourseGroup_Ref, not through this property.
        /// </summary>
        public Nullable<Int64> CourseGroup_Department_Ref { get; set; }
        public Int64 CourseGroup_ID { get; set; }
        public String ClassType_Name { get; set; }
        public String Department_Name { get; set; }
        public String Branch_Name { get; set; }
        public String Branch_LName { get; set; }
        /// <summary>
        /// The Reagent_* and Visitor_* name pairs are only read, never sent. The report methods
        /// filter on the matching CustomerBranchRel_Reagent_Ref and CustomerBranchRel_Visitor_Ref
        /// ids, which no property here holds.
        /// </summary>
        public String Reagent_FName { get; set; }
        public String Reagent_LName { get; set; }
        public String Visitor_FName { get; set; }
        public String Visitor_LName { get; set; }
        /// <summary>
        /// The report methods filter on CustomerBranchRel_MarketingType_Ref, while the rows carry
        /// only this name.
        /// </summary>
        public String MarketingType_Name { get; set; }
        /// <summary>
        /// Only SelectAllWaitingListCourses sets this, and it reads it from a result column named
        /// RegisteredCount, not RegisteredStudentsCount. On every other path it stays 0.
        /// </summary>
        public int RegisteredStudentsCount { get; set; }
        /// <summary>
        /// Returns how many waiting-list rows match the filters SelectAllWaitingList also accepts,
        /// so the two can be called with the same arguments to size the pages. The result is the
        /// first column of the first row the procedure returns.
        /// </summary>
        public static int SelectAllWaitingListCount(String Keyword, Nullable<Boolean> WaitingList_Ok = null, Nullable<Int64> WaitingList_Course_Ref = null, Nullable<Int64> WaitingList_Term_Ref = null, Nullable<Int64> WaitingList_Student_Ref = null, Nullable<Boolean> WaitingList_Registered = null, Nullable<Int64> WaitingList_Department_Ref = null, Nullable<Int64> WaitingList_Branch_Ref = null, Nullable<Boolean> WaitingList_Canceled = null)
        {
            // This stays 0 when the procedure returns no row at all.
            int r = 0;
            SqlConnection cnn = new SqlConnection();
            // ConnectionStrings returns null for a missing DefaultConnection entry. A config file
            // without it fails here with a NullReferenceException before any database work.
            cnn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmd = new SqlCommand("SelectAllWaitingListCount", cnn);
            // With CommandType.StoredProcedure, the command text is the procedure name and the
            // parameters below are bound to it by name, so the order in which they are added does
            // not matter.
            cmd.CommandType = CommandType.StoredProcedure;
            // Keyword is always added. If the argument is null, the parameter carries no value, so
            // SQL Server uses the procedure's declared default for @Keyword, or rejects the call
            // if none is declared.
            cmd.Parameters.AddWithValue("@Keyword", Keyword);
            // Each optional filter is added only when it has a value, so a null argument leaves
            // the parameter out and the procedure's own default applies. The same pattern repeats
            // for every filter below.
            if (WaitingList_Ok != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Ok", WaitingList_Ok);
            }
            if (WaitingList_Course_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Course_Ref", WaitingList_Course_Ref);
            }
            if (WaitingList_Term_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Term_Ref", WaitingList_Term_Ref);
            }
            if (WaitingList_Student_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Student_Ref", WaitingList_Student_Ref);
            }
            if (WaitingList_Registered != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Registered", WaitingList_Registered);
            }
            if (WaitingList_Department_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Department_Ref", WaitingList_Department_Ref);
            }
            if (WaitingList_Branch_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Branch_Ref", WaitingList_Branch_Ref);
            }
            if (WaitingList_Canceled != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Canceled", WaitingList_Canceled);
            }
            // The connection is opened only after the parameter list is complete. It stays open
            // while the reader is in use, until the Close calls below.
            cnn.Open();
            SqlDataReader Reader = cmd.ExecuteReader();
            // Only the first row is examined. Convert.ToInt32 accepts any integer type that fits,
            // so a bigint 45 becomes 45, but it throws InvalidCastException if that first column
            // is NULL.
            if (Reader.Read())
            {
                r = Convert.ToInt32(Reader[0]);
            }
            // The reader is closed before the connection because an open reader keeps the
            // connection busy.
            Reader.Close();
            cnn.Close();
            return r;
        }
        /// <summary>
        /// Returns one page of waiting-list entries with their joined customer, course, term and
        /// branch details, using the same filters as SelectAllWaitingListCount. PageNo and RowCount
        /// go straight to the procedure, which decides how they pick the page.
        /// </summary>
        public static List<WaitingList> SelectAllWaitingList(Int32 PageNo, Int32 RowCount, String Keyword, Nullable<Boolean> WaitingList_Ok = null, Nullable<Int64> WaitingList_Course_Ref = null, Nullable<Int64> WaitingList_Term_Ref = null, Nullable<Int64> WaitingList_Student_Ref = null, Nullable<Boolean> WaitingList_Registered = null, Nullable<Int64> WaitingList_Department_Ref = null, Nullable<Int64> WaitingList_Branch_Ref = null, Nullable<Boolean> WaitingList_Canceled = null)
        {
            // When the page has no rows, the caller gets this empty list, never null.
            List<WaitingList> r = new List<WaitingList>();
            SqlConnection cnn = new SqlConnection();
            cnn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmd = new SqlCommand("SelectAllWaitingList", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Keyword", Keyword);
            if (WaitingList_Ok != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Ok", WaitingList_Ok);
            }
            if (WaitingList_Course_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Course_Ref", WaitingList_Course_Ref);
            }
            if (WaitingList_Term_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Term_Ref", WaitingList_Term_Ref);
            }
            if (WaitingList_Student_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Student_Ref", WaitingList_Student_Ref);
            }
            if (WaitingList_Registered != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Registered", WaitingList_Registered);
            }
            if (WaitingList_Department_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Department_Ref", WaitingList_Department_Ref);
            }
            if (WaitingList_Branch_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Branch_Ref", WaitingList_Branch_Ref);
            }
            if (WaitingList_Canceled != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Canceled", WaitingList_Canceled);
            }
            // The paging parameters are always sent, after the filters. Because stored-procedure
            // parameters bind by name, their position in the collection has no effect.
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            cnn.Open();
            SqlDataReader Reader = cmd.ExecuteReader();
            // Each row gets a fresh object, so no value carries over from one row into the next.
            // Every column named below must be in the result set, because the name indexer throws
            // IndexOutOfRangeException for an unknown column even before the DBNull check.
            while (Reader.Read())
            {
                WaitingList obj = new WaitingList();
                // Every read follows the same guard. A DBNull value skips the assignment and the
                // property keeps its default, and any other value is converted to the property's
                // type.
                if (Reader["WaitingList_Canceled"] != DBNull.Value)
                {
                    obj.WaitingList_Canceled = Convert.ToBoolean(Reader["WaitingList_Canceled"]);
                }
                if (Reader["WaitingList_Referral"] != DBNull.Value)
                {
                    obj.WaitingList_Referral = Convert.ToByte(Reader["WaitingList_Referral"]);
                }
                if (Reader["WaitingList_RegDate"] != DBNull.Value)
                {
                    obj.WaitingList_RegDate = Convert.ToDateTime(Reader["WaitingList_RegDate"]);
                }
                if (Reader["WaitingList_CancelWage"] != DBNull.Value)
                {
                    obj.WaitingList_CancelWage = Convert.ToDecimal(Reader["WaitingList_CancelWage"]);
                }
                if (Reader["WaitingList_Discount"] != DBNull.Value)
                {
                    obj.WaitingList_Discount = Convert.ToDecimal(Reader["WaitingList_Discount"]);
                }
                if (Reader["WaitingList_Remain"] != DBNull.Value)
                {
                    obj.WaitingList_Remain = Convert.ToDecimal(Reader["WaitingList_Remain"]);
                }
                if (Reader["WaitingList_FinalSalary"] != DBNull.Value)
                {
                    obj.WaitingList_FinalSalary = Convert.ToDecimal(Reader["WaitingList_FinalSalary"]);
                }
                if (Reader["WaitingList_Stuff"] != DBNull.Value)
                {
                    obj.WaitingList_Stuff = Convert.ToDecimal(Reader["WaitingList_Stuff"]);
                }
                if (Reader["WaitingList_Salary"] != DBNull.Value)
                {
                    obj.WaitingList_Salary = Convert.ToDecimal(Reader["WaitingList_Salary"]);
                }
                if (Reader["WaitingList_SessionSalary"] != DBNull.Value)
                {
                    obj.WaitingList_SessionSalary = Convert.ToDecimal(Reader["WaitingList_SessionSalary"]);
                }
                if (Reader["WaitingList_SessionCount"] != DBNull.Value)
                {
                    obj.WaitingList_SessionCount = Convert.ToInt32(Reader["WaitingList_SessionCount"]);
                }
                if (Reader["WaitingList_Registered"] != DBNull.Value)
                {
                    obj.WaitingList_Registered = Convert.ToBoolean(Reader["WaitingList_Registered"]);
                }
                if (Reader["WaitingList_Ok"] != DBNull.Value)
                {
                    obj.WaitingList_Ok = Convert.ToBoolean(Reader["WaitingList_Ok"]);
                }
                // The id is guarded like the other columns, so a NULL id column would give an
                // object whose WaitingList_ID is 0.
                if (Reader["WaitingList_ID"] != DBNull.Value)
                {
                    obj.WaitingList_ID = Convert.ToInt64(Reader["WaitingList_ID"]);
                }
                if (Reader["WaitingList_Course_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Course_Ref = Convert.ToInt64(Reader["WaitingList_Course_Ref"]);
                }
                // Assigning the converted long to the Nullable<Int64> property gives it a value.
                // It stays null only when the column is NULL.
                if (Reader["WaitingList_ClassType_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_ClassType_Ref = Convert.ToInt64(Reader["WaitingList_ClassType_Ref"]);
                }
                if (Reader["WaitingList_Student_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Student_Ref = Convert.ToInt64(Reader["WaitingList_Student_Ref"]);
                }
                if (Reader["WaitingList_Department_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Department_Ref = Convert.ToInt64(Reader["WaitingList_Department_Ref"]);
                }
                if (Reader["WaitingList_Term_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Term_Ref = Convert.ToInt64(Reader["WaitingList_Term_Ref"]);
                }
                if (Reader["WaitingList_Registration_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Registration_Ref = Convert.ToInt64(Reader["WaitingList_Registration_Ref"]);
                }
                if (Reader["WaitingList_Date"] != DBNull.Value)
                {
                    obj.WaitingList_Date = Convert.ToDateTime(Reader["WaitingList_Date"]);
                }
                if (Reader["WaitingList_Branch_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Branch_Ref = Convert.ToInt64(Reader["WaitingList_Branch_Ref"]);
                }
                if (Reader["WaitingList_Description"] != DBNull.Value)
                {
                    obj.WaitingList_Description = Convert.ToString(Reader["WaitingList_Description"]);
                }
                // Both course-group values are read from the result set rather than from
                // waiting-list columns. The nullable one stays null on NULL, and CourseGroup_ID
                // falls back to 0.
                if (Reader["CourseGroup_Department_Ref"] != DBNull.Value)
                {
                    obj.CourseGroup_Department_Ref = Convert.ToInt64(Reader["CourseGroup_Department_Ref"]);
                }
                if (Reader["CourseGroup_ID"] != DBNull.Value)
                {
                    obj.CourseGroup_ID = Convert.ToInt64(Reader["CourseGroup_ID"]);
                }
                if (Reader["Customer_Country_Ref"] != DBNull.Value)
                {
                    obj.Customer_Country_Ref = Convert.ToInt64(Reader["Customer_Country_Ref"]);
                }
                if (Reader["Customer_NCode"] != DBNull.Value)
                {
                    obj.Customer_NCode = Convert.ToString(Reader["Customer_NCode"]);
                }
                if (Reader["Customer_FName"] != DBNull.Value)
                {
                    obj.Customer_FName = Convert.ToString(Reader["Customer_FName"]);
                }
                if (Reader["Customer_LName"] != DBNull.Value)
                {
                    obj.Customer_LName = Convert.ToString(Reader["Customer_LName"]);
                }
                if (Reader["Customer_IsStudent"] != DBNull.Value)
                {
                    obj.Customer_IsStudent = Convert.ToBoolean(Reader["Customer_IsStudent"]);
                }
                if (Reader["Customer_Picture"] != DBNull.Value)
                {
                    obj.Customer_Picture = Convert.ToString(Reader["Customer_Picture"]);
                }
                if (Reader["Customer_Phone"] != DBNull.Value)
                {
                    obj.Customer_Phone = Convert.ToString(Reader["Customer_Phone"]);
                }
                if (Reader["Customer_Mobile"] != DBNull.Value)
                {
                    obj.Customer_Mobile = Convert.ToString(Reader["Customer_Mobile"]);
                }
                // The value is parsed from its string form. A malformed value throws
                // FormatException and ends the whole call, not just this row.
                if (Reader["Customer_UserID"] != DBNull.Value)
                {
                    obj.Customer_UserID = Guid.Parse(Reader["Customer_UserID"].ToString());
                }
                if (Reader["Term_Name"] != DBNull.Value)
                {
                    obj.Term_Name = Convert.ToString(Reader["Term_Name"]);
                }
                if (Reader["Term_LName"] != DBNull.Value)
                {
                    obj.Term_LName = Convert.ToString(Reader["Term_LName"]);
                }
                if (Reader["Course_Name"] != DBNull.Value)
                {
                    obj.Course_Name = Convert.ToString(Reader["Course_Name"]);
                }
                if (Reader["Course_LName"] != DBNull.Value)
                {
                    obj.Course_LName = Convert.ToString(Reader["Course_LName"]);
                }
                // Course_SessionCount is converted to Int32, so a stored value above
                // Int32.MaxValue would throw OverflowException.
                if (Reader["Course_SessionCount"] != DBNull.Value)
                {
                    obj.Course_SessionCount = Convert.ToInt32(Reader["Course_SessionCount"]);
                }
                if (Reader["ClassType_Name"] != DBNull.Value)
                {
                    obj.ClassType_Name = Convert.ToString(Reader["ClassType_Name"]);
                }
                if (Reader["Department_Name"] != DBNull.Value)
                {
                    obj.Department_Name = Convert.ToString(Reader["Department_Name"]);
                }
                if (Reader["Branch_Name"] != DBNull.Value)
                {
                    obj.Branch_Name = Convert.ToString(Reader["Branch_Name"]);
                }
                if (Reader["Branch_LName"] != DBNull.Value)
                {
                    obj.Branch_LName = Convert.ToString(Reader["Branch_LName"]);
                }
                if (Reader["Reagent_FName"] != DBNull.Value)
                {
                    obj.Reagent_FName = Convert.ToString(Reader["Reagent_FName"]);
                }
                if (Reader["Reagent_LName"] != DBNull.Value)
                {
                    obj.Reagent_LName = Convert.ToString(Reader["Reagent_LName"]);
                }
                if (Reader["Visitor_FName"] != DBNull.Value)
                {
                    obj.Visitor_FName = Convert.ToString(Reader["Visitor_FName"]);
                }
                if (Reader["Visitor_LName"] != DBNull.Value)
                {
                    obj.Visitor_LName = Convert.ToString(Reader["Visitor_LName"]);
                }
                if (Reader["MarketingType_Name"] != DBNull.Value)
                {
                    obj.MarketingType_Name = Convert.ToString(Reader["MarketingType_Name"]);
                }
                // An object is added only after all its columns are mapped. A conversion failure
                // on any row ends the call with an exception, and none of the rows gathered so far
                // reach the caller.
                r.Add(obj);
            }
            Reader.Close();
            cnn.Close();
            // The list keeps the procedure's row order, because rows are appended as they are
            // read.
            return r;
        }
        /// <summary>
        /// Runs the same SelectAllWaitingList procedure with the same parameters, but returns a
        /// DataTable. Columns keep the procedure's names and types, and NULLs stay DBNull instead
        /// of turning into property defaults.
        /// </summary>
        public static DataTable SelectAllWaitingListDT(Int32 PageNo, Int32 RowCount, String Keyword, Nullable<Boolean> WaitingList_Ok = null, Nullable<Int64> WaitingList_Course_Ref = null, Nullable<Int64> WaitingList_Term_Ref = null, Nullable<Int64> WaitingList_Student_Ref = null, Nullable<Boolean> WaitingList_Registered = null, Nullable<Int64> WaitingList_Department_Ref = null, Nullable<Int64> WaitingList_Branch_Ref = null, Nullable<Boolean> WaitingList_Canceled = null)
        {
            // The table is named after the procedure, not after this method, which is worth
            // knowing for code that looks tables up by name.
            DataTable t = new DataTable("SelectAllWaitingList");
            SqlConnection cnn = new SqlConnection();
            cnn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmd = new SqlCommand("SelectAllWaitingList", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Keyword", Keyword);
            if (WaitingList_Ok != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Ok", WaitingList_Ok);
            }
            if (WaitingList_Course_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Course_Ref", WaitingList_Course_Ref);
            }
            if (WaitingList_Term_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Term_Ref", WaitingList_Term_Ref);
            }
            if (WaitingList_Student_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Student_Ref", WaitingList_Student_Ref);
            }
            if (WaitingList_Registered != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Registered", WaitingList_Registered);
            }
            if (WaitingList_Department_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Department_Ref", WaitingList_Department_Ref);
            }
            if (WaitingList_Branch_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Branch_Ref", WaitingList_Branch_Ref);
            }
            if (WaitingList_Canceled != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Canceled", WaitingList_Canceled);
            }
            // The paging parameters must be sent here too. Without them, the procedure falls back
            // to its own defaults or rejects the call.
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            // The adapter uses cmd as its select command. Because the connection is opened first,
            // Fill leaves it open, and the explicit Close below releases it.
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            cnn.Open();
            // Fill appends the result rows to t. Since t is new, it ends up holding exactly the
            // rows of the requested page, and an empty page leaves it with no rows.
            da.Fill(t);
            cnn.Close();
            return t;

        }
        /// <summary>
        /// Returns one page of the waiting-list report for one company. Branch_Company_Ref is
        /// always sent, and the other sixteen filters, including separate From and To bounds for
        /// RegDate and Date, are sent only when they have a value.
        /// </summary>
        public static List<WaitingList> SelectAllWaitingListReport(Int32 PageNo, Int32 RowCount, Int64 Branch_Company_Ref, Nullable<Int64> WaitingList_Branch_Ref = null, Nullable<Int64> WaitingList_Department_Ref = null, Nullable<Int64> WaitingList_Term_Ref = null, Nullable<Int64> Course_CourseGroup_Ref = null, Nullable<Int64> WaitingList_Course_Ref = null, Nullable<Int64> WaitingList_ClassType_Ref = null, Nullable<Int64> WaitingList_Student_Ref = null, Nullable<Int64> CustomerBranchRel_Reagent_Ref = null, Nullable<Int64> CustomerBranchRel_Visitor_Ref = null, Nullable<Byte> WaitingList_Referral = null, Nullable<Int64> CustomerBranchRel_MarketingType_Ref = null, Nullable<DateTime> WaitingList_RegDateFrom = null, Nullable<DateTime> WaitingList_RegDateTo = null, Nullable<DateTime> WaitingList_DateFrom = null, Nullable<DateTime> WaitingList_DateTo = null, Nullable<Boolean> WaitingList_Registered = null)
        {
            List<WaitingList> r = new List<WaitingList>();
            SqlConnection cnn = new SqlConnection();
            cnn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            // The report uses its own procedure, which must return every column the reader below
            // names.
            SqlCommand cmd = new SqlCommand("SelectAllWaitingListReport", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            // The report takes no Keyword. The company id is required and is sent even when it is
            // 0, since a plain Int64 can't be left out.
            cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (WaitingList_Branch_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Branch_Ref", WaitingList_Branch_Ref);
            }
            if (WaitingList_Department_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Department_Ref", WaitingList_Department_Ref);
            }
            if (WaitingList_Term_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Term_Ref", WaitingList_Term_Ref);
            }
            // Course_CourseGroup_Ref and the three CustomerBranchRel_* ids filter on values that
            // are not waiting-list columns. The returned rows carry CourseGroup_ID and the
            // reagent, visitor and marketing-type names, not those ids.
            if (Course_CourseGroup_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }
            if (WaitingList_Course_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Course_Ref", WaitingList_Course_Ref);
            }
            if (WaitingList_ClassType_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_ClassType_Ref", WaitingList_ClassType_Ref);
            }
            if (WaitingList_Student_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Student_Ref", WaitingList_Student_Ref);
            }
            if (CustomerBranchRel_Reagent_Ref != null)
            {
                cmd.Parameters.AddWithValue("@CustomerBranchRel_Reagent_Ref", CustomerBranchRel_Reagent_Ref);
            }
            if (CustomerBranchRel_Visitor_Ref != null)
            {
                cmd.Parameters.AddWithValue("@CustomerBranchRel_Visitor_Ref", CustomerBranchRel_Visitor_Ref);
            }
            // The referral filter is a Nullable<Byte>, so 0 is sent as a real value and only null
            // leaves it out.
            if (WaitingList_Referral != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Referral", WaitingList_Referral);
            }
            if (CustomerBranchRel_MarketingType_Ref != null)
            {
                cmd.Parameters.AddWithValue("@CustomerBranchRel_MarketingType_Ref", CustomerBranchRel_MarketingType_Ref);
            }
            // Each date bound is sent on its own, so a caller can give only From, only To, both,
            // or neither. Whether a bound is inclusive and how any time part is compared is
            // decided in the procedure.
            if (WaitingList_RegDateFrom != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_RegDateFrom", WaitingList_RegDateFrom);
            }
            if (WaitingList_RegDateTo != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_RegDateTo", WaitingList_RegDateTo);
            }
            if (WaitingList_DateFrom != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_DateFrom", WaitingList_DateFrom);
            }
            if (WaitingList_DateTo != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_DateTo", WaitingList_DateTo);
            }
            // The report filters on WaitingList_Registered but not on WaitingList_Ok or
            // WaitingList_Canceled, unlike SelectAllWaitingList.
            if (WaitingList_Registered != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Registered", WaitingList_Registered);
            }
            // As in the plain list, paging is always sent and is applied by the procedure.
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            cnn.Open();
            SqlDataReader Reader = cmd.ExecuteReader();
            while (Reader.Read())
            {
                // This mapping covers the same columns as SelectAllWaitingList's reader, in a
                // different order. WaitingList_Paid and WaitingList_Return are not read here
                // either.
                WaitingList obj = new WaitingList();
                if (Reader["WaitingList_Canceled"] != DBNull.Value)
                {
                    obj.WaitingList_Canceled = Convert.ToBoolean(Reader["WaitingList_Canceled"]);
                }
                if (Reader["WaitingList_Referral"] != DBNull.Value)
                {
                    obj.WaitingList_Referral = Convert.ToByte(Reader["WaitingList_Referral"]);
                }
                if (Reader["WaitingList_RegDate"] != DBNull.Value)
                {
                    obj.WaitingList_RegDate = Convert.ToDateTime(Reader["WaitingList_RegDate"]);
                }
                if (Reader["WaitingList_CancelWage"] != DBNull.Value)
                {
                    obj.WaitingList_CancelWage = Convert.ToDecimal(Reader["WaitingList_CancelWage"]);
                }
                if (Reader["WaitingList_Salary"] != DBNull.Value)
                {
                    obj.WaitingList_Salary = Convert.ToDecimal(Reader["WaitingList_Salary"]);
                }
                if (Reader["WaitingList_SessionSalary"] != DBNull.Value)
                {
                    obj.WaitingList_SessionSalary = Convert.ToDecimal(Reader["WaitingList_SessionSalary"]);
                }
                if (Reader["WaitingList_SessionCount"] != DBNull.Value)
                {
                    obj.WaitingList_SessionCount = Convert.ToInt32(Reader["WaitingList_SessionCount"]);
                }
                if (Reader["WaitingList_Discount"] != DBNull.Value)
                {
                    obj.WaitingList_Discount = Convert.ToDecimal(Reader["WaitingList_Discount"]);
                }
                if (Reader["WaitingList_Remain"] != DBNull.Value)
                {
                    obj.WaitingList_Remain = Convert.ToDecimal(Reader["WaitingList_Remain"]);
                }
                if (Reader["WaitingList_FinalSalary"] != DBNull.Value)
                {
                    obj.WaitingList_FinalSalary = Convert.ToDecimal(Reader["WaitingList_FinalSalary"]);
                }
                if (Reader["WaitingList_Stuff"] != DBNull.Value)
                {
                    obj.WaitingList_Stuff = Convert.ToDecimal(Reader["WaitingList_Stuff"]);
                }
                if (Reader["WaitingList_Registered"] != DBNull.Value)
                {
                    obj.WaitingList_Registered = Convert.ToBoolean(Reader["WaitingList_Registered"]);
                }
                if (Reader["WaitingList_Ok"] != DBNull.Value)
                {
                    obj.WaitingList_Ok = Convert.ToBoolean(Reader["WaitingList_Ok"]);
                }
                if (Reader["WaitingList_ID"] != DBNull.Value)
                {
                    obj.WaitingList_ID = Convert.ToInt64(Reader["WaitingList_ID"]);
                }
                if (Reader["WaitingList_Course_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Course_Ref = Convert.ToInt64(Reader["WaitingList_Course_Ref"]);
                }
                if (Reader["WaitingList_ClassType_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_ClassType_Ref = Convert.ToInt64(Reader["WaitingList_ClassType_Ref"]);
                }
                if (Reader["WaitingList_Student_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Student_Ref = Convert.ToInt64(Reader["WaitingList_Student_Ref"]);
                }
                if (Reader["WaitingList_Department_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Department_Ref = Convert.ToInt64(Reader["WaitingList_Department_Ref"]);
                }
                if (Reader["WaitingList_Term_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Term_Ref = Convert.ToInt64(Reader["WaitingList_Term_Ref"]);
                }
                if (Reader["WaitingList_Registration_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Registration_Ref = Convert.ToInt64(Reader["WaitingList_Registration_Ref"]);
                }
                if (Reader["WaitingList_Date"] != DBNull.Value)
                {
                    obj.WaitingList_Date = Convert.ToDateTime(Reader["WaitingList_Date"]);
                }
                if (Reader["WaitingList_Branch_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Branch_Ref = Convert.ToInt64(Reader["WaitingList_Branch_Ref"]);
                }
                if (Reader["WaitingList_Description"] != DBNull.Value)
                {
                    obj.WaitingList_Description = Convert.ToString(Reader["WaitingList_Description"]);
                }
                if (Reader["Customer_Country_Ref"] != DBNull.Value)
                {
                    obj.Customer_Country_Ref = Convert.ToInt64(Reader["Customer_Country_Ref"]);
                }
                if (Reader["CourseGroup_Department_Ref"] != DBNull.Value)
                {
                    obj.CourseGroup_Department_Ref = Convert.ToInt64(Reader["CourseGroup_Department_Ref"]);
                }
                if (Reader["CourseGroup_ID"] != DBNull.Value)
                {
                    obj.CourseGroup_ID = Convert.ToInt64(Reader["CourseGroup_ID"]);
                }
                if (Reader["Customer_NCode"] != DBNull.Value)
                {
                    obj.Customer_NCode = Convert.ToString(Reader["Customer_NCode"]);
                }
                if (Reader["Customer_FName"] != DBNull.Value)
                {
                    obj.Customer_FName = Convert.ToString(Reader["Customer_FName"]);
                }
                if (Reader["Customer_LName"] != DBNull.Value)
                {
                    obj.Customer_LName = Convert.ToString(Reader["Customer_LName"]);
                }
                if (Reader["Customer_Picture"] != DBNull.Value)
                {
                    obj.Customer_Picture = Convert.ToString(Reader["Customer_Picture"]);
                }
                if (Reader["Customer_Phone"] != DBNull.Value)
                {
                    obj.Customer_Phone = Convert.ToString(Reader["Customer_Phone"]);
                }
                if (Reader["Customer_Mobile"] != DBNull.Value)
                {
                    obj.Customer_Mobile = Convert.ToString(Reader["Customer_Mobile"]);
                }
                if (Reader["Customer_IsStudent"] != DBNull.Value)
                {
                    obj.Customer_IsStudent = Convert.ToBoolean(Reader["Customer_IsStudent"]);
                }
                // As in the plain list, the GUID is parsed from text, and a malformed value stops
                // the whole call with FormatException.
                if (Reader["Customer_UserID"] != DBNull.Value)
                {
                    obj.Customer_UserID = Guid.Parse(Reader["Customer_UserID"].ToString());
                }
                if (Reader["Term_Name"] != DBNull.Value)
                {
                    obj.Term_Name = Convert.ToString(Reader["Term_Name"]);
                }
                if (Reader["Term_LName"] != DBNull.Value)
                {
                    obj.Term_LName = Convert.ToString(Reader["Term_LName"]);
                }
                if (Reader["Course_Name"] != DBNull.Value)
                {
                    obj.Course_Name = Convert.ToString(Reader["Course_Name"]);
                }
                if (Reader["Course_LName"] != DBNull.Value)
                {
                    obj.Course_LName = Convert.ToString(Reader["Course_LName"]);
                }
                if (Reader["Course_SessionCount"] != DBNull.Value)
                {
                    obj.Course_SessionCount = Convert.ToInt32(Reader["Course_SessionCount"]);
                }
                if (Reader["ClassType_Name"] != DBNull.Value)
                {
                    obj.ClassType_Name = Convert.ToString(Reader["ClassType_Name"]);
                }
                if (Reader["Department_Name"] != DBNull.Value)
                {
                    obj.Department_Name = Convert.ToString(Reader["Department_Name"]);
                }
                if (Reader["Branch_Name"] != DBNull.Value)
                {
                    obj.Branch_Name = Convert.ToString(Reader["Branch_Name"]);
                }
                if (Reader["Branch_LName"] != DBNull.Value)
                {
                    obj.Branch_LName = Convert.ToString(Reader["Branch_LName"]);
                }
                if (Reader["Reagent_FName"] != DBNull.Value)
                {
                    obj.Reagent_FName = Convert.ToString(Reader["Reagent_FName"]);
                }
                if (Reader["Reagent_LName"] != DBNull.Value)
                {
                    obj.Reagent_LName = Convert.ToString(Reader["Reagent_LName"]);
                }
                if (Reader["Visitor_FName"] != DBNull.Value)
                {
                    obj.Visitor_FName = Convert.ToString(Reader["Visitor_FName"]);
                }
                if (Reader["Visitor_LName"] != DBNull.Value)
                {
                    obj.Visitor_LName = Convert.ToString(Reader["Visitor_LName"]);
                }
                if (Reader["MarketingType_Name"] != DBNull.Value)
                {
                    obj.MarketingType_Name = Convert.ToString(Reader["MarketingType_Name"]);
                }
                // Rows are appended in the order the report procedure returns them.
                r.Add(obj);
            }
            Reader.Close();
            cnn.Close();
            return r;
        }
        /// <summary>
        /// Runs SelectAllWaitingListReport with the same parameters as the list version and returns
        /// the raw result table. This keeps NULLs as DBNull and also keeps any columns the object
        /// mapping ignores.
        /// </summary>
        public static DataTable SelectAllWaitingListReportDT(Int32 PageNo, Int32 RowCount, Int64 Branch_Company_Ref, Nullable<Int64> WaitingList_Branch_Ref = null, Nullable<Int64> WaitingList_Department_Ref = null, Nullable<Int64> WaitingList_Term_Ref = null, Nullable<Int64> Course_CourseGroup_Ref = null, Nullable<Int64> WaitingList_Course_Ref = null, Nullable<Int64> WaitingList_ClassType_Ref = null, Nullable<Int64> WaitingList_Student_Ref = null, Nullable<Int64> CustomerBranchRel_Reagent_Ref = null, Nullable<Int64> CustomerBranchRel_Visitor_Ref = null, Nullable<Byte> WaitingList_Referral = null, Nullable<Int64> CustomerBranchRel_MarketingType_Ref = null, Nullable<DateTime> WaitingList_RegDateFrom = null, Nullable<DateTime> WaitingList_RegDateTo = null, Nullable<DateTime> WaitingList_DateFrom = null, Nullable<DateTime> WaitingList_DateTo = null, Nullable<Boolean> WaitingList_Registered = null)
        {
            // The table takes the procedure's name, SelectAllWaitingListReport.
            DataTable t = new DataTable("SelectAllWaitingListReport");
            SqlConnection cnn = new SqlConnection();
            cnn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmd = new SqlCommand("SelectAllWaitingListReport", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (WaitingList_Branch_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Branch_Ref", WaitingList_Branch_Ref);
            }
            if (WaitingList_Department_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Department_Ref", WaitingList_Department_Ref);
            }
            if (WaitingList_Term_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Term_Ref", WaitingList_Term_Ref);
            }
            if (Course_CourseGroup_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }
            if (WaitingList_Course_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Course_Ref", WaitingList_Course_Ref);
            }
            if (WaitingList_ClassType_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_ClassType_Ref", WaitingList_ClassType_Ref);
            }
            if (WaitingList_Student_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Student_Ref", WaitingList_Student_Ref);
            }
            if (CustomerBranchRel_Reagent_Ref != null)
            {
                cmd.Parameters.AddWithValue("@CustomerBranchRel_Reagent_Ref", CustomerBranchRel_Reagent_Ref);
            }
            if (CustomerBranchRel_Visitor_Ref != null)
            {
                cmd.Parameters.AddWithValue("@CustomerBranchRel_Visitor_Ref", CustomerBranchRel_Visitor_Ref);
            }
            if (WaitingList_Referral != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Referral", WaitingList_Referral);
            }
            if (CustomerBranchRel_MarketingType_Ref != null)
            {
                cmd.Parameters.AddWithValue("@CustomerBranchRel_MarketingType_Ref", CustomerBranchRel_MarketingType_Ref);
            }
            if (WaitingList_RegDateFrom != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_RegDateFrom", WaitingList_RegDateFrom);
            }
            if (WaitingList_RegDateTo != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_RegDateTo", WaitingList_RegDateTo);
            }
            if (WaitingList_DateFrom != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_DateFrom", WaitingList_DateFrom);
            }
            if (WaitingList_DateTo != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_DateTo", WaitingList_DateTo);
            }
            if (WaitingList_Registered != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Registered", WaitingList_Registered);
            }
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            // The connection is opened before Fill, so Fill leaves it open and the Close below is
            // what releases it.
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            cnn.Open();
            da.Fill(t);
            cnn.Close();
            return t;

        }
        /// <summary>
        /// Counts the rows the report would return for the same filter values, without PageNo and
        /// RowCount. A count and a page match only when both methods get identical filter
        /// arguments.
        /// </summary>
        public static int SelectAllWaitingListReportCount(Int64 Branch_Company_Ref, Nullable<Int64> WaitingList_Branch_Ref = null, Nullable<Int64> WaitingList_Department_Ref = null, Nullable<Int64> WaitingList_Term_Ref = null, Nullable<Int64> Course_CourseGroup_Ref = null, Nullable<Int64> WaitingList_Course_Ref = null, Nullable<Int64> WaitingList_ClassType_Ref = null, Nullable<Int64> WaitingList_Student_Ref = null, Nullable<Int64> CustomerBranchRel_Reagent_Ref = null, Nullable<Int64> CustomerBranchRel_Visitor_Ref = null, Nullable<Byte> WaitingList_Referral = null, Nullable<Int64> CustomerBranchRel_MarketingType_Ref = null, Nullable<DateTime> WaitingList_RegDateFrom = null, Nullable<DateTime> WaitingList_RegDateTo = null, Nullable<DateTime> WaitingList_DateFrom = null, Nullable<DateTime> WaitingList_DateTo = null, Nullable<Boolean> WaitingList_Registered = null)
        {
            int r = 0;
            SqlConnection cnn = new SqlConnection();
            cnn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmd = new SqlCommand("SelectAllWaitingListReportCount", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            // The company id is required here too, so the count is always limited to one company's
            // data as the procedure defines it.
            cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (WaitingList_Branch_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Branch_Ref", WaitingList_Branch_Ref);
            }
            if (WaitingList_Department_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Department_Ref", WaitingList_Department_Ref);
            }
            if (WaitingList_Term_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Term_Ref", WaitingList_Term_Ref);
            }
            if (Course_CourseGroup_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }
            if (WaitingList_Course_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Course_Ref", WaitingList_Course_Ref);
            }
            if (WaitingList_ClassType_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_ClassType_Ref", WaitingList_ClassType_Ref);
            }
            if (WaitingList_Student_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Student_Ref", WaitingList_Student_Ref);
            }
            if (CustomerBranchRel_Reagent_Ref != null)
            {
                cmd.Parameters.AddWithValue("@CustomerBranchRel_Reagent_Ref", CustomerBranchRel_Reagent_Ref);
            }
            if (CustomerBranchRel_Visitor_Ref != null)
            {
                cmd.Parameters.AddWithValue("@CustomerBranchRel_Visitor_Ref", CustomerBranchRel_Visitor_Ref);
            }
            if (WaitingList_Referral != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Referral", WaitingList_Referral);
            }
            if (CustomerBranchRel_MarketingType_Ref != null)
            {
                cmd.Parameters.AddWithValue("@CustomerBranchRel_MarketingType_Ref", CustomerBranchRel_MarketingType_Ref);
            }
            if (WaitingList_RegDateFrom != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_RegDateFrom", WaitingList_RegDateFrom);
            }
            if (WaitingList_RegDateTo != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_RegDateTo", WaitingList_RegDateTo);
            }
            if (WaitingList_DateFrom != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_DateFrom", WaitingList_DateFrom);
            }
            if (WaitingList_DateTo != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_DateTo", WaitingList_DateTo);
            }
            if (WaitingList_Registered != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Registered", WaitingList_Registered);
            }
            // The connection opens after the sixteen optional filters and the company id are in
            // place.
            cnn.Open();
            SqlDataReader Reader = cmd.ExecuteReader();
            // Only the first column of the first row is used. No row gives 0, and a NULL value
            // there makes Convert.ToInt32 throw InvalidCastException.
            if (Reader.Read())
            {
                r = Convert.ToInt32(Reader[0]);
            }
            Reader.Close();
            cnn.Close();
            return r;
        }
        /// <summary>
        /// Loads one entry by id. The object is created before the query, so when no row matches,
        /// the caller gets an empty object with WaitingList_ID 0 and null strings rather than null.
        /// Only the first row is mapped if more come back.
        /// </summary>
        public static WaitingList SelectWaitingList(Int64 WaitingList_ID)
        {
            WaitingList obj = new WaitingList();
            SqlConnection cnn = new SqlConnection();
            cnn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmd = new SqlCommand("SelectWaitingList", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@WaitingList_ID", WaitingList_ID);
            cnn.Open();
            SqlDataReader Reader = cmd.ExecuteReader();
            // Using if rather than while means any extra rows from the procedure are ignored.
            if (Reader.Read())
            {
                if (Reader["WaitingList_Canceled"] != DBNull.Value)
                {
                    obj.WaitingList_Canceled = Convert.ToBoolean(Reader["WaitingList_Canceled"]);
                }
                if (Reader["WaitingList_Referral"] != DBNull.Value)
                {
                    obj.WaitingList_Referral = Convert.ToByte(Reader["WaitingList_Referral"]);
                }
                if (Reader["WaitingList_RegDate"] != DBNull.Value)
                {
                    obj.WaitingList_RegDate = Convert.ToDateTime(Reader["WaitingList_RegDate"]);
                }
                if (Reader["WaitingList_CancelWage"] != DBNull.Value)
                {
                    obj.WaitingList_CancelWage = Convert.ToDecimal(Reader["WaitingList_CancelWage"]);
                }
                if (Reader["WaitingList_Discount"] != DBNull.Value)
                {
                    obj.WaitingList_Discount = Convert.ToDecimal(Reader["WaitingList_Discount"]);
                }
                if (Reader["WaitingList_Remain"] != DBNull.Value)
                {
                    obj.WaitingList_Remain = Convert.ToDecimal(Reader["WaitingList_Remain"]);
                }
                if (Reader["WaitingList_FinalSalary"] != DBNull.Value)
                {
                    obj.WaitingList_FinalSalary = Convert.ToDecimal(Reader["WaitingList_FinalSalary"]);
                }
                // WaitingList_Paid and WaitingList_Return are read only on this single-row path,
                // so the procedure behind it must return both columns.
                if (Reader["WaitingList_Paid"] != DBNull.Value)
                {
                    obj.WaitingList_Paid = Convert.ToDecimal(Reader["WaitingList_Paid"]);
                }
                if (Reader["WaitingList_Return"] != DBNull.Value)
                {
                    obj.WaitingList_Return = Convert.ToDecimal(Reader["WaitingList_Return"]);
                }
                if (Reader["WaitingList_Stuff"] != DBNull.Value)
                {
                    obj.WaitingList_Stuff = Convert.ToDecimal(Reader["WaitingList_Stuff"]);
                }
                if (Reader["WaitingList_Salary"] != DBNull.Value)
                {
                    obj.WaitingList_Salary = Convert.ToDecimal(Reader["WaitingList_Salary"]);
                }
                if (Reader["WaitingList_SessionSalary"] != DBNull.Value)
                {
                    obj.WaitingList_SessionSalary = Convert.ToDecimal(Reader["WaitingList_SessionSalary"]);
                }
                if (Reader["WaitingList_SessionCount"] != DBNull.Value)
                {
                    obj.WaitingList_SessionCount = Convert.ToInt32(Reader["WaitingList_SessionCount"]);
                }
                if (Reader["WaitingList_Registered"] != DBNull.Value)
                {
                    obj.WaitingList_Registered = Convert.ToBoolean(Reader["WaitingList_Registered"]);
                }
                if (Reader["WaitingList_Ok"] != DBNull.Value)
                {
                    obj.WaitingList_Ok = Convert.ToBoolean(Reader["WaitingList_Ok"]);
                }
                if (Reader["WaitingList_ID"] != DBNull.Value)
                {
                    obj.WaitingList_ID = Convert.ToInt64(Reader["WaitingList_ID"]);
                }
                if (Reader["WaitingList_Course_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Course_Ref = Convert.ToInt64(Reader["WaitingList_Course_Ref"]);
                }
                if (Reader["WaitingList_ClassType_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_ClassType_Ref = Convert.ToInt64(Reader["WaitingList_ClassType_Ref"]);
                }
                if (Reader["WaitingList_Student_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Student_Ref = Convert.ToInt64(Reader["WaitingList_Student_Ref"]);
                }
                if (Reader["WaitingList_Department_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Department_Ref = Convert.ToInt64(Reader["WaitingList_Department_Ref"]);
                }
                if (Reader["WaitingList_Term_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Term_Ref = Convert.ToInt64(Reader["WaitingList_Term_Ref"]);
                }
                if (Reader["WaitingList_Registration_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Registration_Ref = Convert.ToInt64(Reader["WaitingList_Registration_Ref"]);
                }
                if (Reader["WaitingList_Date"] != DBNull.Value)
                {
                    obj.WaitingList_Date = Convert.ToDateTime(Reader["WaitingList_Date"]);
                }
                if (Reader["WaitingList_Branch_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Branch_Ref = Convert.ToInt64(Reader["WaitingList_Branch_Ref"]);
                }
                if (Reader["WaitingList_Description"] != DBNull.Value)
                {
                    obj.WaitingList_Description = Convert.ToString(Reader["WaitingList_Description"]);
                }
                if (Reader["CourseGroup_Department_Ref"] != DBNull.Value)
                {
                    obj.CourseGroup_Department_Ref = Convert.ToInt64(Reader["CourseGroup_Department_Ref"]);
                }
                if (Reader["CourseGroup_ID"] != DBNull.Value)
                {
                    obj.CourseGroup_ID = Convert.ToInt64(Reader["CourseGroup_ID"]);
                }
                if (Reader["Customer_Country_Ref"] != DBNull.Value)
                {
                    obj.Customer_Country_Ref = Convert.ToInt64(Reader["Customer_Country_Ref"]);
                }
                if (Reader["Customer_NCode"] != DBNull.Value)
                {
                    obj.Customer_NCode = Convert.ToString(Reader["Customer_NCode"]);
                }
                if (Reader["Customer_FName"] != DBNull.Value)
                {
                    obj.Customer_FName = Convert.ToString(Reader["Customer_FName"]);
                }
                if (Reader["Customer_LName"] != DBNull.Value)
                {
                    obj.Customer_LName = Convert.ToString(Reader["Customer_LName"]);
                }
                // After Customer_Picture this reader moves on to the term columns. Customer_Phone,
                // Customer_Mobile, Customer_IsStudent and Customer_UserID are not read here, so an
                // object from this method leaves them null, null, false and Guid.Empty.
                if (Reader["Customer_Picture"] != DBNull.Value)
                {
                    obj.Customer_Picture = Convert.ToString(Reader["Customer_Picture"]);
                }
                if (Reader["Term_Name"] != DBNull.Value)
                {
                    obj.Term_Name = Convert.ToString(Reader["Term_Name"]);
                }
                if (Reader["Term_LName"] != DBNull.Value)
                {
                    obj.Term_LName = Convert.ToString(Reader["Term_LName"]);
                }
                if (Reader["Course_Name"] != DBNull.Value)
                {
                    obj.Course_Name = Convert.ToString(Reader["Course_Name"]);
                }
                if (Reader["Course_LName"] != DBNull.Value)
                {
                    obj.Course_LName = Convert.ToString(Reader["Course_LName"]);
                }
                if (Reader["Course_SessionCount"] != DBNull.Value)
                {
                    obj.Course_SessionCount = Convert.ToInt32(Reader["Course_SessionCount"]);
                }
                if (Reader["ClassType_Name"] != DBNull.Value)
                {
                    obj.ClassType_Name = Convert.ToString(Reader["ClassType_Name"]);
                }
                if (Reader["Department_Name"] != DBNull.Value)
                {
                    obj.Department_Name = Convert.ToString(Reader["Department_Name"]);
                }
                if (Reader["Branch_Name"] != DBNull.Value)
                {
                    obj.Branch_Name = Convert.ToString(Reader["Branch_Name"]);
                }
                if (Reader["Branch_LName"] != DBNull.Value)
                {
                    obj.Branch_LName = Convert.ToString(Reader["Branch_LName"]);
                }
                if (Reader["Reagent_FName"] != DBNull.Value)
                {
                    obj.Reagent_FName = Convert.ToString(Reader["Reagent_FName"]);
                }
                if (Reader["Reagent_LName"] != DBNull.Value)
                {
                    obj.Reagent_LName = Convert.ToString(Reader["Reagent_LName"]);
                }
                if (Reader["Visitor_FName"] != DBNull.Value)
                {
                    obj.Visitor_FName = Convert.ToString(Reader["Visitor_FName"]);
                }
                if (Reader["Visitor_LName"] != DBNull.Value)
                {
                    obj.Visitor_LName = Convert.ToString(Reader["Visitor_LName"]);
                }
                if (Reader["MarketingType_Name"] != DBNull.Value)
                {
                    obj.MarketingType_Name = Convert.ToString(Reader["MarketingType_Name"]);
                }
            }
            Reader.Close();
            cnn.Close();
            // Returns the pre-built object whether or not a row was read, so checking
            // WaitingList_ID for 0 is how an absent id shows up.
            return obj;
        }
        /// <summary>
        /// Runs SelectWaitingList for one id and returns the raw result table, named after the
        /// procedure. Unlike SelectWaitingList, no row gives a table with no rows instead of a
        /// default-filled object, and every returned column is kept.
        /// </summary>
        public static DataTable SelectWaitingListDT(Int64 WaitingList_ID)
        {
            DataTable t = new DataTable("SelectWaitingList");
            SqlConnection cnn = new SqlConnection();
            cnn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmd = new SqlCommand("SelectWaitingList", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@WaitingList_ID", WaitingList_ID);
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            cnn.Open();
            // Fill appends every row the procedure returns, so unlike SelectWaitingList this table
            // can hold more than one row if the procedure yields them.
            da.Fill(t);
            cnn.Close();
            return t;
        }
        /// <summary>
        /// Returns one object per row of SelectAllWaitingListCourses for one branch. Each object
        /// carries only Course_Name, WaitingList_Course_Ref and RegisteredStudentsCount, and every
        /// other property stays at its default.
        /// </summary>
        public static List<WaitingList> SelectAllWaitingListCourses(Int64 WaitingList_Branch_Ref, Nullable<Int64> WaitingList_Department_Ref = null, Nullable<Int64> WaitingList_Term_Ref = null, Nullable<Int64> CourseGroup_ID = null, Nullable<Boolean> WaitingList_Registered = null, Nullable<Boolean> WaitingList_Canceled = null, Nullable<Int64> Course_ID = null, Nullable<Int64> User_ID = null)
        {
            List<WaitingList> r = new List<WaitingList>();
            SqlConnection cnn = new SqlConnection();
            cnn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmd = new SqlCommand("SelectAllWaitingListCourses", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            // The branch is required and always sent. The seven filters after it are nullable and
            // sent only when they have a value.
            cmd.Parameters.AddWithValue("@WaitingList_Branch_Ref", WaitingList_Branch_Ref);
            // The filters are added in a different order than the signature lists them. This has
            // no effect, because stored-procedure parameters bind by name.
            if (WaitingList_Term_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Term_Ref", WaitingList_Term_Ref);
            }
            if (WaitingList_Department_Ref != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Department_Ref", WaitingList_Department_Ref);
            }
            if (WaitingList_Registered != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Registered", WaitingList_Registered);
            }
            if (WaitingList_Canceled != null)
            {
                cmd.Parameters.AddWithValue("@WaitingList_Canceled", WaitingList_Canceled);
            }
            if (CourseGroup_ID != null)
            {
                cmd.Parameters.AddWithValue("@CourseGroup_ID", CourseGroup_ID);
            }
            if (Course_ID != null)
            {
                cmd.Parameters.AddWithValue("@Course_ID", Course_ID);
            }
            // When User_ID is given it is sent like the other filters. None of the returned
            // objects record which user or filters produced them.
            if (User_ID != null)
            {
                cmd.Parameters.AddWithValue("@User_ID", User_ID);
            }
            cnn.Open();
            SqlDataReader Reader = cmd.ExecuteReader();
            while (Reader.Read())
            {
                WaitingList obj = new WaitingList();
                // The count comes from a column named RegisteredCount and lands in
                // RegisteredStudentsCount. A NULL leaves it 0, the same as a real count of zero.
                if (Reader["RegisteredCount"] != DBNull.Value)
                {
                    obj.RegisteredStudentsCount = Convert.ToInt32(Reader["RegisteredCount"]);
                }
                if (Reader["Course_Name"] != DBNull.Value)
                {
                    obj.Course_Name = Convert.ToString(Reader["Course_Name"]);
                }
                // WaitingList_Course_Ref here holds the course id for the row. WaitingList_ID
                // stays 0 because this result is not per entry.
                if (Reader["WaitingList_Course_Ref"] != DBNull.Value)
                {
                    obj.WaitingList_Course_Ref = Convert.ToInt64(Reader["WaitingList_Course_Ref"]);
                }
                // One object is added per result row, so a course appears as many times as the
                // procedure returns it.
                r.Add(obj);
            }
            Reader.Close();
            cnn.Close();
            return r;
        }
        /// <summary>
        /// Returns the first column of the first row from CanDeleteWaitingList, converted to a
        /// string. This method passes the text on as is and does not interpret it.
        /// </summary>
        public static string CanDeleteWaitingList(Int64 WaitingList_ID)
        {
            // This keeps its initial value when the procedure returns no row.
            string r = "";
            SqlConnection cnn = new SqlConnection();
            cnn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmd = new SqlCommand("CanDeleteWaitingList", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@WaitingList_ID", WaitingList_ID);
            cnn.Open();
            SqlDataReader Reader = cmd.ExecuteReader();
            if (Reader.Read())
            {
                // Convert.ToString turns a NULL column into an empty string, so a NULL result and
                // no row at all come back the same way. Any other type is returned in its string
                // form.
                r = Convert.ToString(Reader[0]);
            }
            Reader.Close();
            cnn.Close();
            return r;
        }
    }
}
