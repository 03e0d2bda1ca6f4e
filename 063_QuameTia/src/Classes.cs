/*
 * Reads classes from a SQL Server database through stored procedures and turns each result row
 * into a flat Classes object, or hands the raw rows back as a DataTable or a single count. Each
 * static method builds its own SqlConnection from the DefaultConnection string and names one
 * procedure as the command text. It sends the required keys and only those optional filters that
 * are not null, opens the connection, and either copies columns into Classes properties one by one
 * or lets a SqlDataAdapter fill a DataTable. List, DataTable and count methods come in families
 * that take the same filters, so a paged list and its count agree only while their filter lists
 * stay alike. No state is kept between calls.
 */
#region

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

#endregion

namespace QuameTia
{
    /// <summary>
    /// One row of a class listing: the class's own columns plus names read from the same result row
    /// for its course, term, department, branch, class type, course group and teacher. The readers
    /// below leave a property at its type default (0, false or null) whenever its column is DBNull,
    /// so a 0 or false here can mean either a stored value or a database null. Not every query
    /// method fills every property; the property comments below say which ones are filled only by
    /// some methods.
    /// </summary>
    public class Classes
    {
        /// <summary>
        /// Key of the class. SelectClasses filters on it, and Portal_SelectAllClasses can too. When
        /// SelectClasses finds no row, the object it returns keeps Class_ID at 0, which is the only
        /// sign that the lookup came back empty.
        /// </summary>
        public Int64 Class_ID { get; set; }
        /// <summary>
        /// The _Ref properties hold the keys of the branch, term, department, course and class
        /// type. Each is read with Convert.ToInt64 and stays 0 when its column is DBNull.
        /// Branch_Name, Term_Name and the other name properties come from the same row as these
        /// keys.
        /// </summary>
        public Int64 Class_Branch_Ref { get; set; }
        public Int64 Class_Term_Ref { get; set; }
        public Int64 Class_Department_Ref { get; set; }
        public Int64 Class_Course_Ref { get; set; }
        public Int64 Class_ClassType_Ref { get; set; }
        public string Class_Property { get; set; }
        public string Class_Title { get; set; }
        /// <summary>
        /// The four dates are nullable, so a DBNull column leaves them null rather than the
        /// DateTime default. Code that formats or compares them has to check HasValue first.
        /// </summary>
        public DateTime? Class_BeginDate { get; set; }
        public DateTime? Class_MidTermDate { get; set; }
        public DateTime? Class_EndDate { get; set; }
        public DateTime? Class_ExamDate { get; set; }
        /// <summary>
        /// Stored as a plain Int32 and read with Convert.ToInt32. Every filter parameter named
        /// Class_Sex is Nullable&lt;Int32&gt;, where null means no filter and any number is sent as
        /// is.
        /// </summary>
        public Int32 Class_Sex { get; set; }
        public Int32 Class_Capacity { get; set; }
        public Int32 Class_SessionCount { get; set; }
        public Int32 Class_Duration { get; set; }
        public string Class_Description { get; set; }
        public string Class_EduDescription { get; set; }
        /// <summary>
        /// The three salary amounts are read with Convert.ToDecimal and stay 0 when their column is
        /// DBNull. No method here computes or checks them; they are copied from the result row as
        /// they are.
        /// </summary>
        public Decimal Class_Salary { get; set; }
        public Decimal Class_SessionSalary { get; set; }
        public Boolean Class_Closed { get; set; }
        public Int32 Class_RollPrintCount { get; set; }
        public Int32 Class_AllowedAbsentCount { get; set; }
        public Boolean Class_StudentShow { get; set; }
        public Boolean Class_GuestShow { get; set; }
        public Decimal Class_ForceSalary { get; set; }
        public Int32 Class_MinCapacity { get; set; }
        /// <summary>
        /// Read with Convert.ToByte, which throws OverflowException for a column value below 0 or
        /// above 255. That exception would end the whole read, not just skip this field.
        /// </summary>
        public byte Class_SalaryType { get; set; }
        public Boolean Class_Confirmed { get; set; }
        public Boolean Class_Suspend { get; set; }
        public Boolean Class_Out { get; set; }
        /// <summary>
        /// A byte, like Class_SalaryType, so Convert.ToByte takes the same 0–255 range.
        /// </summary>
        public byte Class_Online { get; set; }
        /// <summary>
        /// Only Portal_SelectAllClasses and SelectAllClassesForStudent read a Class_Discount
        /// column. Objects built by the other methods keep this at 0 whatever the database holds.
        /// </summary>
        public Decimal Class_Discount { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        /// <summary>
        /// Nullable, unlike the other keys, so a class whose CourseGroup_ID column is DBNull keeps
        /// null here rather than 0. That lets a caller tell no group apart from a group keyed 0.
        /// </summary>
        public Nullable<Int64> CourseGroup_ID { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Department_Name { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }
        /// <summary>
        /// Filled by SelectAllClasses, SelectClasses and SelectAllClassesReport.
        /// Portal_SelectAllClasses and SelectAllClassesForStudent do not read a Teacher_ID column,
        /// so their objects keep 0 here even though they still fill the teacher name and code
        /// properties.
        /// </summary>
        public Int64 Teacher_ID { get; set; }
        public string Teacher_FName { get; set; }
        public string Teacher_Code { get; set; }
        public string Teacher_NCode { get; set; }
        public string Teacher_Picture { get; set; }
        public string Teacher_LName { get; set; }
        public string Teacher_LFName { get; set; }
        public string Teacher_LLName { get; set; }
        public string ClassType_Name { get; set; }
        public string CourseGroup_Name { get; set; }
        /// <summary>
        /// Read only by SelectAllClasses, SelectClasses and SelectAllClassesReport. Objects built
        /// by the portal and student methods keep 0.
        /// </summary>
        public Int32 RegisteredStudentsCount { get; set; }
        /// <summary>
        /// Only SelectAllClassesReport reads a Class_Times column. Every other method leaves this
        /// null.
        /// </summary>
        public String Class_Times { get; set; }


        #region -- SelectAllClasses --

    /// <summary>
    /// Returns one page of classes from the SelectAllClasses procedure. It writes the total match
    /// count into TotalCount, taken from a TotalCount column on the rows. Branch_Company_Ref,
    /// PageNo and RowCount are always sent. Each optional filter is sent only when it is not null.
    /// The rows are then mapped column by column into Classes objects in the order the reader
    /// returns them. If TotalCount is 0 after reading, the list is emptied before it is returned.
    /// </summary>
    public static List<Classes> SelectAllClasses(
      Int32 PageNo,
Int32 RowCount,
ref Int32 TotalCount,
Int64 Branch_Company_Ref,
      Nullable<Int64> User_ID = null,
Nullable<Int64> Class_Branch_Ref = null,
Nullable<Int64> Class_Department_Ref= null,
string Class_Term_Ref= null,
Nullable<Int64> Class_ClassType_Ref= null,
      Nullable<Int64> CourseGroup_ID = null,
Nullable<Int64> Class_Course_Ref = null,
      Nullable<Int64> Teacher_ID = null,
string Keyword= null,
      Nullable<bool> Class_Closed = null,
      Nullable<bool> Term_Closed = null,
      Nullable<bool> Class_Suspend = null,
Nullable<Byte> Class_Status = null,
Nullable<Int32> Class_Sex = null
    )
    {
        // Starts empty and is returned empty when the procedure yields no rows. The method never
        // returns null.
        List<Classes> Result = new List<Classes>();

        // ConfigurationManager.ConnectionStrings returns null for a name that is not configured,
        // so without a DefaultConnection entry this line throws NullReferenceException before any
        // database work starts.
        SqlConnection DBConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        // The command text is a procedure name rather than SQL, and CommandType.StoredProcedure on
        // the next line makes SqlClient call it by that name. The parameters are bound by their
        // names, not by the order they are added.
        SqlCommand DBCommand = new SqlCommand("SelectAllClasses", DBConnection);
        DBCommand.CommandType = CommandType.StoredProcedure;

        // The one filter always sent. Every other filter in this method is optional.
        DBCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
      // A null filter is never added to Parameters at all. SQL Server rejects a procedure call
      // that leaves out a parameter with no default, so the procedure has to declare a default for
      // each optional filter. For example, with only Branch_Company_Ref, PageNo and RowCount
      // given, just those three parameters are sent.
      if(User_ID!=null){
      // The cast unwraps the nullable, so AddWithValue sees an Int64 and infers a BigInt
      // parameter.
      DBCommand.Parameters.AddWithValue("@User_ID", (Int64)User_ID);}
      if (Class_Branch_Ref != null)
        {
            DBCommand.Parameters.AddWithValue("@Class_Branch_Ref", (Int64)Class_Branch_Ref);
    }

            if(Class_Department_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_Department_Ref", (Int64)Class_Department_Ref);}
            // Typed as string here and in the DataTable and count variants, and sent as text
            // without conversion. The report methods take Class_Term_Ref as Int64 instead, so the
            // same name has different parameter types across the procedures.
            if(Class_Term_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);}
            if(Class_ClassType_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_ClassType_Ref", (Int64)Class_ClassType_Ref);}
            if(Class_Course_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_Course_Ref", (Int64)Class_Course_Ref);}
            if(CourseGroup_ID!=null){
            DBCommand.Parameters.AddWithValue("@CourseGroup_ID", (Int64)CourseGroup_ID);}
        if (Teacher_ID != null)
        {
            DBCommand.Parameters.AddWithValue("@Teacher_ID", (Int64)Teacher_ID);
        }

        // Sent only when not null. The text goes to the procedure unchanged and is not trimmed or
        // escaped here, because it travels as a parameter value and not as part of the command
        // text.
        if (Keyword != null)
        {
            DBCommand.Parameters.AddWithValue("@Keyword", Keyword);
        }

        // Passed without a cast. Boxing a nullable that holds a value yields a plain boxed bool,
        // so AddWithValue still infers a Bit parameter.
        if (Class_Closed != null)
        {
            DBCommand.Parameters.AddWithValue("@Class_Closed", Class_Closed);
        }
              if(Term_Closed!=null){
              DBCommand.Parameters.AddWithValue("@Term_Closed", Term_Closed);}
              if(Class_Suspend!=null){
              DBCommand.Parameters.AddWithValue("@Class_Suspend", Class_Suspend);}
      // Sent as a TinyInt. Classes has no matching property, so this value only filters rows and
      // is never read back.
      if (Class_Status != null)
      {
          DBCommand.Parameters.AddWithValue("@Class_Status", Class_Status);
      }
      if (Class_Sex != null)
      {
          DBCommand.Parameters.AddWithValue("@Class_Sex", Class_Sex);
      }

            // Both paging values are always sent and are not checked here. A RowCount of 0 or a
            // PageNo of 0 reaches the procedure as given.
            DBCommand.Parameters.AddWithValue("@PageNo", PageNo);
            DBCommand.Parameters.AddWithValue("@RowCount", RowCount);

            // The connection is opened only after every parameter is in place. ExecuteReader then
            // returns a forward-only reader, so each row can be read once, in the order the
            // procedure sends them.
            DBConnection.Open();
            SqlDataReader DBReader = DBCommand.ExecuteReader();
            while (DBReader.Read())
            {
                // A new object per row, so no value carries over from the previous row. Any column
                // that is DBNull leaves its property at the type default.
                Classes NewClasses = new Classes();

            // Reading a column by name throws IndexOutOfRangeException when the result set has no
            // such column. So the procedure's result has to include every column named in this
            // loop, even if its values are all DBNull. The DBNull test only guards the value, not
            // the column's presence.
            if (DBReader["Class_Online"] != DBNull.Value)
        {
              NewClasses.Class_Online = Convert.ToByte(DBReader["Class_Online"]);
        }
            if (DBReader["Class_Out"] != DBNull.Value)
        {
              // Convert.ToBoolean takes a bit column as a bool. For a numeric column it gives true
              // for any nonzero value, so 2 would also read as true.
              NewClasses.Class_Out = Convert.ToBoolean(DBReader["Class_Out"]);
        }
            if (DBReader["Class_Suspend"] != DBNull.Value)
        {
              NewClasses.Class_Suspend = Convert.ToBoolean(DBReader["Class_Suspend"]);
        }
            if (DBReader["Class_Confirmed"] != DBNull.Value)
        {
              NewClasses.Class_Confirmed = Convert.ToBoolean(DBReader["Class_Confirmed"]);
        }
            if (DBReader["Class_SalaryType"] != DBNull.Value)
        {
              NewClasses.Class_SalaryType = Convert.ToByte(DBReader["Class_SalaryType"]);
        }
            if (DBReader["Class_MinCapacity"] != DBNull.Value)
        {
              NewClasses.Class_MinCapacity = Convert.ToInt32(DBReader["Class_MinCapacity"]);
        }
            if (DBReader["Class_Sex"] != DBNull.Value)
        {
              NewClasses.Class_Sex = Convert.ToInt32(DBReader["Class_Sex"]);
        }
            if (DBReader["Class_Capacity"] != DBNull.Value)
        {
              NewClasses.Class_Capacity = Convert.ToInt32(DBReader["Class_Capacity"]);
        }
            if (DBReader["Class_SessionCount"] != DBNull.Value)
        {
              NewClasses.Class_SessionCount = Convert.ToInt32(DBReader["Class_SessionCount"]);
        }
            if (DBReader["Class_Duration"] != DBNull.Value)
        {
              NewClasses.Class_Duration = Convert.ToInt32(DBReader["Class_Duration"]);
        }
            if (DBReader["Class_RollPrintCount"] != DBNull.Value)
        {
              NewClasses.Class_RollPrintCount = Convert.ToInt32(DBReader["Class_RollPrintCount"]);
        }
            if (DBReader["Class_AllowedAbsentCount"] != DBNull.Value)
        {
              NewClasses.Class_AllowedAbsentCount = Convert.ToInt32(DBReader["Class_AllowedAbsentCount"]);
        }
            if (DBReader["Class_Salary"] != DBNull.Value)
        {
              NewClasses.Class_Salary = Convert.ToDecimal(DBReader["Class_Salary"]);
        }
            if (DBReader["Class_SessionSalary"] != DBNull.Value)
        {
              NewClasses.Class_SessionSalary = Convert.ToDecimal(DBReader["Class_SessionSalary"]);
        }
            if (DBReader["Class_ForceSalary"] != DBNull.Value)
        {
              NewClasses.Class_ForceSalary = Convert.ToDecimal(DBReader["Class_ForceSalary"]);
        }
            // The date properties are nullable, so skipping this assignment on DBNull leaves
            // Class_BeginDate null, not DateTime.MinValue.
            if (DBReader["Class_BeginDate"] != DBNull.Value)
        {
              NewClasses.Class_BeginDate = Convert.ToDateTime(DBReader["Class_BeginDate"]);
        }
            if (DBReader["Class_MidTermDate"] != DBNull.Value)
        {
              NewClasses.Class_MidTermDate = Convert.ToDateTime(DBReader["Class_MidTermDate"]);
        }
            if (DBReader["Class_EndDate"] != DBNull.Value)
        {
              NewClasses.Class_EndDate = Convert.ToDateTime(DBReader["Class_EndDate"]);
        }
            if (DBReader["Class_ExamDate"] != DBNull.Value)
        {
              NewClasses.Class_ExamDate = Convert.ToDateTime(DBReader["Class_ExamDate"]);
        }
            if (DBReader["Class_Closed"] != DBNull.Value)
        {
              NewClasses.Class_Closed = Convert.ToBoolean(DBReader["Class_Closed"]);
        }
            if (DBReader["Class_StudentShow"] != DBNull.Value)
        {
              NewClasses.Class_StudentShow = Convert.ToBoolean(DBReader["Class_StudentShow"]);
        }
            if (DBReader["Class_GuestShow"] != DBNull.Value)
        {
              NewClasses.Class_GuestShow = Convert.ToBoolean(DBReader["Class_GuestShow"]);
        }
            // Read as Int64 like the other keys. A DBNull here leaves 0, the same value
            // SelectClasses uses for no row found.
            if (DBReader["Class_ID"] != DBNull.Value)
        {
              NewClasses.Class_ID = Convert.ToInt64(DBReader["Class_ID"]);
        }
            if (DBReader["Class_Term_Ref"] != DBNull.Value)
        {
              NewClasses.Class_Term_Ref = Convert.ToInt64(DBReader["Class_Term_Ref"]);
        }
            if (DBReader["Class_Department_Ref"] != DBNull.Value)
        {
              NewClasses.Class_Department_Ref = Convert.ToInt64(DBReader["Class_Department_Ref"]);
        }
            if (DBReader["Class_Course_Ref"] != DBNull.Value)
        {
              NewClasses.Class_Course_Ref = Convert.ToInt64(DBReader["Class_Course_Ref"]);
        }
            if (DBReader["Teacher_ID"] != DBNull.Value)
        {
              NewClasses.Teacher_ID = Convert.ToInt64(DBReader["Teacher_ID"]);
        }
            if (DBReader["Class_ClassType_Ref"] != DBNull.Value)
        {
              NewClasses.Class_ClassType_Ref = Convert.ToInt64(DBReader["Class_ClassType_Ref"]);
        }
            // Assigned into a Nullable<Int64>, so skipping it on DBNull keeps null rather than 0.
            if (DBReader["CourseGroup_ID"] != DBNull.Value)
        {
              NewClasses.CourseGroup_ID = Convert.ToInt64(DBReader["CourseGroup_ID"]);
        }
            // The count comes from the result row; it is not computed here. It is not checked
            // against Class_Capacity either.
            if (DBReader["RegisteredStudentsCount"] != DBNull.Value)
        {
              NewClasses.RegisteredStudentsCount = Convert.ToInt32(DBReader["RegisteredStudentsCount"]);
        }
            if (DBReader["Class_Property"] != DBNull.Value)
        {
              NewClasses.Class_Property = Convert.ToString(DBReader["Class_Property"]);
        }
            if (DBReader["Class_Title"] != DBNull.Value)
        {
              NewClasses.Class_Title = Convert.ToString(DBReader["Class_Title"]);
        }
            if (DBReader["Class_Description"] != DBNull.Value)
        {
              NewClasses.Class_Description = Convert.ToString(DBReader["Class_Description"]);
        }
            if (DBReader["Class_EduDescription"] != DBNull.Value)
        {
              NewClasses.Class_EduDescription = Convert.ToString(DBReader["Class_EduDescription"]);
        }
            if (DBReader["Course_Name"] != DBNull.Value)
        {
              NewClasses.Course_Name = Convert.ToString(DBReader["Course_Name"]);
        }
            if (DBReader["Course_LName"] != DBNull.Value)
        {
              NewClasses.Course_LName = Convert.ToString(DBReader["Course_LName"]);
        }
            if (DBReader["ClassType_Name"] != DBNull.Value)
        {
              NewClasses.ClassType_Name = Convert.ToString(DBReader["ClassType_Name"]);
        }
            if (DBReader["CourseGroup_Name"] != DBNull.Value)
        {
              NewClasses.CourseGroup_Name = Convert.ToString(DBReader["CourseGroup_Name"]);
        }
            if (DBReader["Term_Name"] != DBNull.Value)
        {
              NewClasses.Term_Name = Convert.ToString(DBReader["Term_Name"]);
        }
            if (DBReader["Term_LName"] != DBNull.Value)
        {
              NewClasses.Term_LName = Convert.ToString(DBReader["Term_LName"]);
        }
            if (DBReader["Department_Name"] != DBNull.Value)
        {
              NewClasses.Department_Name = Convert.ToString(DBReader["Department_Name"]);
        }
            // The branch key is read after the department name, but the order of these blocks does
            // not matter: each reads its column by name from the current row.
            if (DBReader["Class_Branch_Ref"] != DBNull.Value)
        {
              NewClasses.Class_Branch_Ref = Convert.ToInt64(DBReader["Class_Branch_Ref"]);
        }
            if (DBReader["Branch_Name"] != DBNull.Value)
        {
              NewClasses.Branch_Name = Convert.ToString(DBReader["Branch_Name"]);
        }
            if (DBReader["Branch_LName"] != DBNull.Value)
        {
              NewClasses.Branch_LName = Convert.ToString(DBReader["Branch_LName"]);
        }
            if (DBReader["Teacher_Code"] != DBNull.Value)
        {
              NewClasses.Teacher_Code = Convert.ToString(DBReader["Teacher_Code"]);
        }
            if (DBReader["Teacher_NCode"] != DBNull.Value)
        {
              NewClasses.Teacher_NCode = Convert.ToString(DBReader["Teacher_NCode"]);
        }
            if (DBReader["Teacher_Picture"] != DBNull.Value)
        {
              NewClasses.Teacher_Picture = Convert.ToString(DBReader["Teacher_Picture"]);
        }
            if (DBReader["Teacher_FName"] != DBNull.Value)
        {
              NewClasses.Teacher_FName = Convert.ToString(DBReader["Teacher_FName"]);
        }
            if (DBReader["Teacher_LName"] != DBNull.Value)
        {
              NewClasses.Teacher_LName = Convert.ToString(DBReader["Teacher_LName"]);
        }
            if (DBReader["Teacher_LFName"] != DBNull.Value)
        {
              NewClasses.Teacher_LFName = Convert.ToString(DBReader["Teacher_LFName"]);
        }
            if (DBReader["Teacher_LLName"] != DBNull.Value)
        {
              NewClasses.Teacher_LLName = Convert.ToString(DBReader["Teacher_LLName"]);
        }

    // TotalCount is read from every row and each non-null value overwrites the last, so the value
    // from the last row wins. For example, three rows each carrying 42 leave TotalCount at 42.
    // When the reader returns no rows at all, this never runs and TotalCount keeps whatever value
    // the caller passed in.
    if (DBReader["TotalCount"] != DBNull.Value)
    {
        TotalCount = Convert.ToInt32(DBReader["TotalCount"]);
    }

            // Rows are appended in reader order, so the list keeps whatever sort the procedure
            // applies.
            Result.Add(NewClasses);
            }
            // The reader is closed before the connection. Only one open reader is allowed per
            // connection, and its data is no longer needed once the loop ends.
            DBReader.Close();
            DBConnection.Close();

            // The list is cleared whenever the count is 0 after reading. Traced: a caller passes
            // TotalCount = 0 and the procedure returns two rows whose TotalCount is DBNull;
            // TotalCount stays 0 and both rows are thrown away. If the caller passes 7 and no rows
            // come back, the list is empty and TotalCount is still 7.
            if (TotalCount == 0)
            {
                Result.Clear();
            }
            return Result;
        }
        #endregion

        #region -- SelectAllClassesDT --

    /// <summary>
    /// Runs the same SelectAllClasses procedure with the same optional filters, but takes no paging
    /// arguments and no TotalCount. It returns the raw result as a DataTable whose columns are
    /// whatever the procedure emits, with no Classes mapping and no column checks.
    /// </summary>
    public static DataTable SelectAllClassesDT(
Int64 Branch_Company_Ref,
      Nullable<Int64> User_ID = null,
Nullable<Int64> Class_Branch_Ref = null,
Nullable<Int64> Class_Department_Ref = null,
string Class_Term_Ref = null,
Nullable<Int64> Class_ClassType_Ref = null,
      Nullable<Int64> CourseGroup_ID = null,
      Nullable<Int64> Class_Course_Ref = null,
Nullable<Int64> Teacher_ID = null,
string Keyword = null,
      Nullable<bool> Class_Closed = null,
      Nullable<bool> Term_Closed = null,
      Nullable<bool> Class_Suspend = null,
Nullable<Byte> Class_Status = null,
Nullable<Int32> Class_Sex = null
    )
    {

        // The DataTable is named after the procedure it is filled from, which lets callers tell
        // tables from different methods apart by TableName.
        DataTable dt = new DataTable("SelectAllClasses");
        SqlConnection DBConnection = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand DBCommand = new SqlCommand("SelectAllClasses", DBConnection);
        DBCommand.CommandType = CommandType.StoredProcedure;

        DBCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
      // These filters are added in a different order than in SelectAllClasses. That changes
      // nothing, because SqlClient binds stored procedure parameters by name.
      if(User_ID!=null){
      DBCommand.Parameters.AddWithValue("@User_ID", (Int64)User_ID);}
            if(Class_Department_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_Department_Ref", (Int64)Class_Department_Ref);}
            if(Class_Term_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);}
            if(Class_ClassType_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_ClassType_Ref", (Int64)Class_ClassType_Ref);}
            if(CourseGroup_ID!=null){
            DBCommand.Parameters.AddWithValue("@CourseGroup_ID", (Int64)CourseGroup_ID);}
            if(Class_Course_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_Course_Ref", (Int64)Class_Course_Ref);}
            if(Class_Branch_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_Branch_Ref", (Int64)Class_Branch_Ref);}
      if (Teacher_ID != null)
      {
          DBCommand.Parameters.AddWithValue("@Teacher_ID", (Int64)Teacher_ID);
      }

        if (Keyword != null)
        {
            DBCommand.Parameters.AddWithValue("@Keyword", Keyword);
        }

        if (Class_Closed != null)
        {
            DBCommand.Parameters.AddWithValue("@Class_Closed", Class_Closed);
        }
              if(Term_Closed!=null){
              DBCommand.Parameters.AddWithValue("@Term_Closed", Term_Closed);}
              if(Class_Suspend!=null){
              DBCommand.Parameters.AddWithValue("@Class_Suspend", Class_Suspend);}
      if (Class_Status != null)
      {
          DBCommand.Parameters.AddWithValue("@Class_Status", Class_Status);
      }
      if (Class_Sex != null)
      {
          DBCommand.Parameters.AddWithValue("@Class_Sex", Class_Sex);
      }

      // Asks for page 1 with int.MaxValue (2,147,483,647) rows per page. That first page is large
      // enough to hold every row the filters match, so one call gives the whole unpaged result.
      DBCommand.Parameters.AddWithValue("@PageNo", 1);
      DBCommand.Parameters.AddWithValue("@RowCount", int.MaxValue);
      // The adapter uses DBCommand as its SelectCommand, so it runs the procedure with every
      // parameter set above.
      SqlDataAdapter da = new SqlDataAdapter(DBCommand);
      // Because the connection is opened before Fill, the adapter leaves it open afterwards; the
      // explicit Close below is what releases it. Had it been closed, Fill would have opened and
      // closed it itself.
      DBConnection.Open();

      // Fill creates columns from the result set's schema and adds one DataRow per row. An empty
      // result gives a table with columns but no rows, not null.
      da.Fill(dt);
      DBConnection.Close();

      return dt;
    }
        #endregion
    #region -- SelectAllClassesCount --

    /// <summary>
    /// Counts the classes that match the same filters as SelectAllClasses, through the separate
    /// SelectAllClassesCount procedure, with no paging parameters. It returns the first column of
    /// the first row as an Int32, or 0 when no row comes back.
    /// </summary>
    public static Int32 SelectAllClassesCount(
Int64 Branch_Company_Ref,
      Nullable<Int64> User_ID = null,
Nullable<Int64> Class_Branch_Ref = null,
Nullable<Int64> Class_Department_Ref = null,
string Class_Term_Ref = null,
Nullable<Int64> Class_ClassType_Ref = null,
      Nullable<Int64> CourseGroup_ID = null,
      Nullable<Int64> Class_Course_Ref = null,
Nullable<Int64> Teacher_ID = null,
string Keyword = null,
      Nullable<bool> Class_Closed = null,
      Nullable<bool> Term_Closed = null,
      Nullable<bool> Class_Suspend = null,
Nullable<Byte> Class_Status = null,
Nullable<Int32> Class_Sex = null
    )
    {

        Int32 Result = 0;

        SqlConnection DBConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        // A different procedure from the list method. Keeping the two in step is what makes a
        // count match the paged list for the same filters.
        SqlCommand DBCommand = new SqlCommand("SelectAllClassesCount", DBConnection);
        DBCommand.CommandType = CommandType.StoredProcedure;

        // Parameter handling matches SelectAllClasses: Branch_Company_Ref always, each other
        // filter only when not null, so the count procedure needs the same defaults.
        DBCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
        if (User_ID != null)
        {
            DBCommand.Parameters.AddWithValue("@User_ID", (Int64) User_ID);
        }
        if (Class_Department_Ref != null)
        {
            DBCommand.Parameters.AddWithValue("@Class_Department_Ref", (Int64) Class_Department_Ref);
        }
        if (Class_Term_Ref != null)
        {
            DBCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
        }
        if (Class_ClassType_Ref != null)
        {
            DBCommand.Parameters.AddWithValue("@Class_ClassType_Ref", (Int64) Class_ClassType_Ref);
        }
        if (Class_Course_Ref != null)
        {
            DBCommand.Parameters.AddWithValue("@Class_Course_Ref", (Int64) Class_Course_Ref);
        }
        if (CourseGroup_ID != null)
        {
            DBCommand.Parameters.AddWithValue("@CourseGroup_ID", (Int64) CourseGroup_ID);
        }
        if (Class_Branch_Ref != null)
        {
            DBCommand.Parameters.AddWithValue("@Class_Branch_Ref", (Int64) Class_Branch_Ref);
        }
        if (Teacher_ID != null)
        {
            DBCommand.Parameters.AddWithValue("@Teacher_ID", (Int64) Teacher_ID);
      }

        if (Keyword != null)
        {
            DBCommand.Parameters.AddWithValue("@Keyword", Keyword);
        }

        if (Class_Closed != null)
        {
            DBCommand.Parameters.AddWithValue("@Class_Closed", Class_Closed);
        }
        if (Term_Closed != null)
        {
            DBCommand.Parameters.AddWithValue("@Term_Closed", Term_Closed);
        }
        if (Class_Suspend != null)
        {
            DBCommand.Parameters.AddWithValue("@Class_Suspend", Class_Suspend);
    }
      if (Class_Status != null)
      {
          DBCommand.Parameters.AddWithValue("@Class_Status", Class_Status);
      }
      if (Class_Sex != null)
      {
          DBCommand.Parameters.AddWithValue("@Class_Sex", Class_Sex);
      }


        // One reader pass is enough because only a single value is taken.
        DBConnection.Open();
        SqlDataReader DBReader = DBCommand.ExecuteReader();
        // If the procedure returns no row, Result keeps its initial 0. Callers cannot tell that
        // apart from a real count of 0.
        if (DBReader.Read())
        {
            // Reads the first column by position, not by name, so the column's name does not
            // matter. A DBNull there makes Convert.ToInt32 throw InvalidCastException.
            Result = Convert.ToInt32(DBReader[0]);
        }
        DBReader.Close();
        DBConnection.Close();

        return Result;
    }
        #endregion

        /// <summary>
        /// Loads one class by key through the SelectClasses procedure. It copies the same columns
        /// as SelectAllClasses, without TotalCount, into a single Classes object. The return value
        /// is never null; when no row matches, a fresh object with every property at its default
        /// comes back, so Class_ID is 0.
        /// </summary>
        public static Classes SelectClasses(Int64 Class_ID)
        {
            // Created before the query so that an empty result still returns an object rather than
            // null.
            Classes Result = new Classes();

            SqlConnection DBConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand DBCommand = new SqlCommand("SelectClasses", DBConnection);
            DBCommand.CommandType = CommandType.StoredProcedure;

            DBCommand.Parameters.AddWithValue("@Class_ID", Class_ID);

            DBConnection.Open();
            SqlDataReader DBReader = DBCommand.ExecuteReader();
            // Only the first row is used. If the procedure returned several rows for one key, the
            // rest would be left unread and dropped when the reader closes.
            if (DBReader.Read())
            {
            // The same column list as SelectAllClasses without TotalCount. Each name must be
            // present in the result set, or the indexer throws IndexOutOfRangeException.
            if (DBReader["Class_Online"] != DBNull.Value)
        {
              Result.Class_Online = Convert.ToByte(DBReader["Class_Online"]);
        }
            if (DBReader["Class_Out"] != DBNull.Value)
        {
              Result.Class_Out = Convert.ToBoolean(DBReader["Class_Out"]);
        }
            if (DBReader["Class_Suspend"] != DBNull.Value)
        {
              Result.Class_Suspend = Convert.ToBoolean(DBReader["Class_Suspend"]);
        }
            if (DBReader["Class_Confirmed"] != DBNull.Value)
        {
              Result.Class_Confirmed = Convert.ToBoolean(DBReader["Class_Confirmed"]);
        }
            if (DBReader["Class_SalaryType"] != DBNull.Value)
        {
              Result.Class_SalaryType = Convert.ToByte(DBReader["Class_SalaryType"]);
        }
            if (DBReader["Class_MinCapacity"] != DBNull.Value)
        {
              Result.Class_MinCapacity = Convert.ToInt32(DBReader["Class_MinCapacity"]);
        }
            if (DBReader["Class_Sex"] != DBNull.Value)
        {
              Result.Class_Sex = Convert.ToInt32(DBReader["Class_Sex"]);
        }
            if (DBReader["Class_Capacity"] != DBNull.Value)
        {
              Result.Class_Capacity = Convert.ToInt32(DBReader["Class_Capacity"]);
        }
            if (DBReader["Class_SessionCount"] != DBNull.Value)
        {
              Result.Class_SessionCount = Convert.ToInt32(DBReader["Class_SessionCount"]);
        }
            if (DBReader["Class_Duration"] != DBNull.Value)
        {
              Result.Class_Duration = Convert.ToInt32(DBReader["Class_Duration"]);
        }
            if (DBReader["Class_RollPrintCount"] != DBNull.Value)
        {
              Result.Class_RollPrintCount = Convert.ToInt32(DBReader["Class_RollPrintCount"]);
        }
            if (DBReader["Class_AllowedAbsentCount"] != DBNull.Value)
        {
              Result.Class_AllowedAbsentCount = Convert.ToInt32(DBReader["Class_AllowedAbsentCount"]);
        }
            if (DBReader["Class_Salary"] != DBNull.Value)
        {
              Result.Class_Salary = Convert.ToDecimal(DBReader["Class_Salary"]);
        }
            if (DBReader["Class_SessionSalary"] != DBNull.Value)
        {
              Result.Class_SessionSalary = Convert.ToDecimal(DBReader["Class_SessionSalary"]);
        }
            if (DBReader["Class_ForceSalary"] != DBNull.Value)
        {
              Result.Class_ForceSalary = Convert.ToDecimal(DBReader["Class_ForceSalary"]);
        }
            if (DBReader["Class_BeginDate"] != DBNull.Value)
        {
              Result.Class_BeginDate = Convert.ToDateTime(DBReader["Class_BeginDate"]);
        }
            if (DBReader["Class_MidTermDate"] != DBNull.Value)
        {
              Result.Class_MidTermDate = Convert.ToDateTime(DBReader["Class_MidTermDate"]);
        }
            if (DBReader["Class_EndDate"] != DBNull.Value)
        {
              Result.Class_EndDate = Convert.ToDateTime(DBReader["Class_EndDate"]);
        }
            if (DBReader["Class_ExamDate"] != DBNull.Value)
        {
              Result.Class_ExamDate = Convert.ToDateTime(DBReader["Class_ExamDate"]);
        }
            if (DBReader["Class_Closed"] != DBNull.Value)
        {
              Result.Class_Closed = Convert.ToBoolean(DBReader["Class_Closed"]);
        }
            if (DBReader["Class_StudentShow"] != DBNull.Value)
        {
              Result.Class_StudentShow = Convert.ToBoolean(DBReader["Class_StudentShow"]);
        }
            if (DBReader["Class_GuestShow"] != DBNull.Value)
        {
              Result.Class_GuestShow = Convert.ToBoolean(DBReader["Class_GuestShow"]);
        }
            if (DBReader["Class_ID"] != DBNull.Value)
        {
              Result.Class_ID = Convert.ToInt64(DBReader["Class_ID"]);
        }
            if (DBReader["Class_Term_Ref"] != DBNull.Value)
        {
              Result.Class_Term_Ref = Convert.ToInt64(DBReader["Class_Term_Ref"]);
        }
            if (DBReader["Class_Department_Ref"] != DBNull.Value)
        {
              Result.Class_Department_Ref = Convert.ToInt64(DBReader["Class_Department_Ref"]);
        }
            if (DBReader["Class_Course_Ref"] != DBNull.Value)
        {
              Result.Class_Course_Ref = Convert.ToInt64(DBReader["Class_Course_Ref"]);
        }
            if (DBReader["Teacher_ID"] != DBNull.Value)
        {
              Result.Teacher_ID = Convert.ToInt64(DBReader["Teacher_ID"]);
        }
            if (DBReader["Class_ClassType_Ref"] != DBNull.Value)
        {
              Result.Class_ClassType_Ref = Convert.ToInt64(DBReader["Class_ClassType_Ref"]);
        }
            if (DBReader["CourseGroup_ID"] != DBNull.Value)
        {
              Result.CourseGroup_ID = Convert.ToInt64(DBReader["CourseGroup_ID"]);
        }
            // Filled here as in the list method, so a single-class view sees the same registered
            // count as the paged listing.
            if (DBReader["RegisteredStudentsCount"] != DBNull.Value)
        {
              Result.RegisteredStudentsCount = Convert.ToInt32(DBReader["RegisteredStudentsCount"]);
        }
            if (DBReader["Class_Property"] != DBNull.Value)
        {
              Result.Class_Property = Convert.ToString(DBReader["Class_Property"]);
        }
            if (DBReader["Class_Title"] != DBNull.Value)
        {
              Result.Class_Title = Convert.ToString(DBReader["Class_Title"]);
        }
            if (DBReader["Class_Description"] != DBNull.Value)
        {
              Result.Class_Description = Convert.ToString(DBReader["Class_Description"]);
        }
            if (DBReader["Class_EduDescription"] != DBNull.Value)
        {
              Result.Class_EduDescription = Convert.ToString(DBReader["Class_EduDescription"]);
        }
            if (DBReader["Course_Name"] != DBNull.Value)
        {
              Result.Course_Name = Convert.ToString(DBReader["Course_Name"]);
        }
            if (DBReader["Course_LName"] != DBNull.Value)
        {
              Result.Course_LName = Convert.ToString(DBReader["Course_LName"]);
        }
            if (DBReader["ClassType_Name"] != DBNull.Value)
        {
              Result.ClassType_Name = Convert.ToString(DBReader["ClassType_Name"]);
        }
            if (DBReader["CourseGroup_Name"] != DBNull.Value)
        {
              Result.CourseGroup_Name = Convert.ToString(DBReader["CourseGroup_Name"]);
        }
            if (DBReader["Term_Name"] != DBNull.Value)
        {
              Result.Term_Name = Convert.ToString(DBReader["Term_Name"]);
        }
            if (DBReader["Term_LName"] != DBNull.Value)
        {
              Result.Term_LName = Convert.ToString(DBReader["Term_LName"]);
        }
            if (DBReader["Department_Name"] != DBNull.Value)
        {
              Result.Department_Name = Convert.ToString(DBReader["Department_Name"]);
        }
            if (DBReader["Class_Branch_Ref"] != DBNull.Value)
        {
              Result.Class_Branch_Ref = Convert.ToInt64(DBReader["Class_Branch_Ref"]);
        }
            if (DBReader["Branch_Name"] != DBNull.Value)
        {
              Result.Branch_Name = Convert.ToString(DBReader["Branch_Name"]);
        }
            if (DBReader["Branch_LName"] != DBNull.Value)
        {
              Result.Branch_LName = Convert.ToString(DBReader["Branch_LName"]);
        }
            if (DBReader["Teacher_Code"] != DBNull.Value)
        {
              Result.Teacher_Code = Convert.ToString(DBReader["Teacher_Code"]);
        }
            if (DBReader["Teacher_NCode"] != DBNull.Value)
        {
              Result.Teacher_NCode = Convert.ToString(DBReader["Teacher_NCode"]);
        }
            if (DBReader["Teacher_Picture"] != DBNull.Value)
        {
              Result.Teacher_Picture = Convert.ToString(DBReader["Teacher_Picture"]);
        }
            if (DBReader["Teacher_FName"] != DBNull.Value)
        {
              Result.Teacher_FName = Convert.ToString(DBReader["Teacher_FName"]);
        }
            if (DBReader["Teacher_LName"] != DBNull.Value)
        {
              Result.Teacher_LName = Convert.ToString(DBReader["Teacher_LName"]);
        }
            if (DBReader["Teacher_LFName"] != DBNull.Value)
        {
              Result.Teacher_LFName = Convert.ToString(DBReader["Teacher_LFName"]);
        }
            if (DBReader["Teacher_LLName"] != DBNull.Value)
        {
              Result.Teacher_LLName = Convert.ToString(DBReader["Teacher_LLName"]);
        }
            }
            // The reader is closed before the connection, as in the other reader methods. Result
            // is complete by this point.
            DBReader.Close();
            DBConnection.Close();
            return Result;
        }

    /// <summary>
    /// The DataTable form of SelectClasses. It passes the same Class_ID but returns every row and
    /// column the procedure emits, without taking only the first row and without mapping to
    /// Classes.
    /// </summary>
    public static DataTable SelectClassesDT(Int64 Class_ID)
    {
        DataTable dt = new DataTable("SelectClasses");
        SqlConnection DBConnection = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand DBCommand = new SqlCommand("SelectClasses", DBConnection);
        DBCommand.CommandType = CommandType.StoredProcedure;
        DBCommand.Parameters.AddWithValue("@Class_ID", Class_ID);

        // Wraps the command so Fill can run it. Opening the connection first means Fill leaves it
        // open, which is why Close follows.
        SqlDataAdapter da = new SqlDataAdapter(DBCommand);

        DBConnection.Open();
        da.Fill(dt);
        DBConnection.Close();

        return dt;
    }



      #region -- SelectAllClassesReportCount --

      /// <summary>
      /// Counts classes for the report family through the SelectAllClassesReportCount procedure.
      /// Branch_Company_Ref is required and the other filters are optional. It takes range bounds
      /// on capacity, session count and three dates, plus room, day and time filters on class
      /// times. The result is the first column of the first row, or 0 when there is no row.
      /// </summary>
      public static Int32 SelectAllClassesReportCount(
Int64 Branch_Company_Ref,
      Nullable<Int64> Class_Branch_Ref = null,
Nullable<Int64> Class_Department_Ref = null,
Nullable<Int64> Class_Term_Ref = null,
Nullable<Int64> Class_ClassType_Ref = null,
Nullable<Int64> Class_Course_Ref = null,
Nullable<Int32> Class_CapacityFrom = null,
Nullable<Int32> Class_CapacityTo = null,
Nullable<Int32> Class_SessionCountFrom = null,
Nullable<Int32> Class_SessionCountTo = null,
Nullable<DateTime> Class_BeginDateFrom = null,
Nullable<DateTime> Class_BeginDateTo = null,
Nullable<DateTime> Class_EndDateFrom = null,
Nullable<DateTime> Class_EndDateTo = null,
Nullable<DateTime> Class_ExamDateFrom = null,
Nullable<DateTime> Class_ExamDateTo = null,
      Nullable<Int64> CourseGroup_ID = null,
Nullable<Int64> Teacher_ID = null,
Nullable<Int64> ClassTime_Room_Ref = null,
Nullable<byte> ClassTime_Day = null,
string ClassTime_BeginTime = null,
string ClassTime_EndTime = null,
      Nullable<bool> Class_Closed = null,
      Nullable<bool> Class_Suspend = null,
Nullable<Int32> Class_Sex = null
    )
    {

        Int32 Result = 0;

        SqlConnection DBConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        // Its filter list matches SelectAllClassesReport and SelectAllClassesReportDT, so one
        // count can back a paged report built with the same arguments.
        SqlCommand DBCommand = new SqlCommand("SelectAllClassesReportCount", DBConnection);
        DBCommand.CommandType = CommandType.StoredProcedure;

        DBCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
      if(Class_Branch_Ref!=null){
      DBCommand.Parameters.AddWithValue("@Class_Branch_Ref", (Int64)Class_Branch_Ref);}
            if(Class_Department_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_Department_Ref", (Int64)Class_Department_Ref);}
            // Int64 in the report methods, unlike the string Class_Term_Ref taken by
            // SelectAllClasses. The procedures receive BigInt here and NVarChar there.
            if(Class_Term_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_Term_Ref", (Int64)Class_Term_Ref);}
            if(Class_ClassType_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_ClassType_Ref", (Int64)Class_ClassType_Ref);}
            if(Class_Course_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_Course_Ref", (Int64)Class_Course_Ref);}
            // Each bound of a range is sent on its own, so a caller can give only a lower or only
            // an upper limit. For example, Class_CapacityFrom = 10 with Class_CapacityTo null
            // sends just @Class_CapacityFrom.
            if(Class_CapacityFrom!=null){
            DBCommand.Parameters.AddWithValue("@Class_CapacityFrom", (Int32)Class_CapacityFrom);}
            if(Class_CapacityTo!=null){
            DBCommand.Parameters.AddWithValue("@Class_CapacityTo", (Int32)Class_CapacityTo);}
            if(Class_SessionCountFrom!=null){
            DBCommand.Parameters.AddWithValue("@Class_SessionCountFrom", (Int32)Class_SessionCountFrom);}
            if(Class_SessionCountTo!=null){
            DBCommand.Parameters.AddWithValue("@Class_SessionCountTo", (Int32)Class_SessionCountTo);}
            // A DateTime value is inferred as SqlDbType.DateTime, whose range starts in the year
            // 1753. An earlier date, such as DateTime.MinValue, makes the command fail when it
            // runs.
            if(Class_BeginDateFrom!=null){
            DBCommand.Parameters.AddWithValue("@Class_BeginDateFrom", (DateTime)Class_BeginDateFrom);}
            if(Class_BeginDateTo!=null){
            DBCommand.Parameters.AddWithValue("@Class_BeginDateTo", (DateTime)Class_BeginDateTo);}
            if(Class_EndDateFrom!=null){
            DBCommand.Parameters.AddWithValue("@Class_EndDateFrom", (DateTime)Class_EndDateFrom);}
            if(Class_EndDateTo!=null){
            DBCommand.Parameters.AddWithValue("@Class_EndDateTo", (DateTime)Class_EndDateTo);}
            if(Class_ExamDateFrom!=null){
            DBCommand.Parameters.AddWithValue("@Class_ExamDateFrom", (DateTime)Class_ExamDateFrom);}
            if(Class_ExamDateTo!=null){
            DBCommand.Parameters.AddWithValue("@Class_ExamDateTo", (DateTime)Class_ExamDateTo);}
            if(CourseGroup_ID!=null){
            DBCommand.Parameters.AddWithValue("@CourseGroup_ID", (Int64)CourseGroup_ID);}
      if (Teacher_ID != null)
      {
          DBCommand.Parameters.AddWithValue("@Teacher_ID", (Int64)Teacher_ID);
      }

            // The room and day filters apply to class times rather than to the class row. Day is
            // cast to byte, so it is sent as a TinyInt.
            if(ClassTime_Room_Ref!=null){
            DBCommand.Parameters.AddWithValue("@ClassTime_Room_Ref", (Int64)ClassTime_Room_Ref);}
            if(ClassTime_Day!=null){
            DBCommand.Parameters.AddWithValue("@ClassTime_Day", (byte)ClassTime_Day);}
            // Begin and end times are passed as strings exactly as given. Their format is not
            // parsed or checked here; the procedure receives the text.
            if(ClassTime_BeginTime!=null){
            DBCommand.Parameters.AddWithValue("@ClassTime_BeginTime", ClassTime_BeginTime);}
            if(ClassTime_EndTime!=null){
            DBCommand.Parameters.AddWithValue("@ClassTime_EndTime", ClassTime_EndTime);}
      if (Class_Closed != null)
      {
          DBCommand.Parameters.AddWithValue("@Class_Closed", Class_Closed);
      }
              if(Class_Suspend!=null){
              DBCommand.Parameters.AddWithValue("@Class_Suspend", Class_Suspend);}
              // Class_Sex is boxed without a cast; a non-null Int32? boxes to a plain Int32, sent
              // as Int.
              if(Class_Sex!=null){
              DBCommand.Parameters.AddWithValue("@Class_Sex", Class_Sex);}


        DBConnection.Open();
        SqlDataReader DBReader = DBCommand.ExecuteReader();
        // As in SelectAllClassesCount: no row leaves 0, and a DBNull in the first column throws.
        if (DBReader.Read())
        {
            Result = Convert.ToInt32(DBReader[0]);
        }
        DBReader.Close();
        DBConnection.Close();

        return Result;
    }
      #endregion

      #region -- SelectAllClassesReport --

        /// <summary>
        /// Returns one page of the class report from the SelectAllClassesReport procedure, with the
        /// same filters as SelectAllClassesReportCount plus PageNo and RowCount. Rows map to
        /// Classes as in SelectAllClasses, and Class_Times is also read. There is no TotalCount
        /// parameter and no clearing step, so every row the reader yields is returned, and the
        /// total comes from SelectAllClassesReportCount.
        /// </summary>
        public static List<Classes> SelectAllClassesReport(
   Int32 PageNo,
Int32 RowCount,
Int64 Branch_Company_Ref,
Nullable<Int64> Class_Branch_Ref = null,
Nullable<Int64> Class_Department_Ref= null,
Nullable<Int64> Class_Term_Ref= null,
Nullable<Int64> Class_ClassType_Ref= null,
Nullable<Int64> Class_Course_Ref= null,
Nullable<Int32> Class_CapacityFrom= null,
Nullable<Int32> Class_CapacityTo= null,
Nullable<Int32> Class_SessionCountFrom= null,
Nullable<Int32> Class_SessionCountTo= null,
Nullable<DateTime> Class_BeginDateFrom= null,
Nullable<DateTime> Class_BeginDateTo= null,
Nullable<DateTime> Class_EndDateFrom= null,
Nullable<DateTime> Class_EndDateTo= null,
Nullable<DateTime> Class_ExamDateFrom= null,
Nullable<DateTime> Class_ExamDateTo= null,
Nullable<Int64> CourseGroup_ID= null,
Nullable<Int64> Teacher_ID= null,
Nullable<Int64> ClassTime_Room_Ref= null,
Nullable<byte> ClassTime_Day= null,
string ClassTime_BeginTime= null,
string ClassTime_EndTime= null,
Nullable<bool> Class_Closed= null,
Nullable<bool> Class_Suspend= null,
Nullable<Int32> Class_Sex= null
    )
        {
            List<Classes> Result = new List<Classes>();

            SqlConnection DBConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // The same procedure name that SelectAllClassesReportDT calls, so both see the same
            // rows for the same arguments.
            SqlCommand DBCommand = new SqlCommand("SelectAllClassesReport", DBConnection);
            DBCommand.CommandType = CommandType.StoredProcedure;

            // Branch_Company_Ref is always sent; the filters below follow the same null-skipping
            // pattern as the count method.
            DBCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
      if(Class_Branch_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_Branch_Ref", (Int64)Class_Branch_Ref);}
            if(Class_Department_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_Department_Ref", (Int64)Class_Department_Ref);}
            if(Class_Term_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_Term_Ref", (Int64)Class_Term_Ref);}
            if(Class_ClassType_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_ClassType_Ref", (Int64)Class_ClassType_Ref);}
            if(Class_Course_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_Course_Ref", (Int64)Class_Course_Ref);}
            if(Class_CapacityFrom!=null){
            DBCommand.Parameters.AddWithValue("@Class_CapacityFrom", (Int32)Class_CapacityFrom);}
            if(Class_CapacityTo!=null){
            DBCommand.Parameters.AddWithValue("@Class_CapacityTo", (Int32)Class_CapacityTo);}
            if(Class_SessionCountFrom!=null){
            DBCommand.Parameters.AddWithValue("@Class_SessionCountFrom", (Int32)Class_SessionCountFrom);}
            if(Class_SessionCountTo!=null){
            DBCommand.Parameters.AddWithValue("@Class_SessionCountTo", (Int32)Class_SessionCountTo);}
            if(Class_BeginDateFrom!=null){
            DBCommand.Parameters.AddWithValue("@Class_BeginDateFrom", (DateTime)Class_BeginDateFrom);}
            if(Class_BeginDateTo!=null){
            DBCommand.Parameters.AddWithValue("@Class_BeginDateTo", (DateTime)Class_BeginDateTo);}
            if(Class_EndDateFrom!=null){
            DBCommand.Parameters.AddWithValue("@Class_EndDateFrom", (DateTime)Class_EndDateFrom);}
            if(Class_EndDateTo!=null){
            DBCommand.Parameters.AddWithValue("@Class_EndDateTo", (DateTime)Class_EndDateTo);}
            if(Class_ExamDateFrom!=null){
            DBCommand.Parameters.AddWithValue("@Class_ExamDateFrom", (DateTime)Class_ExamDateFrom);}
            if(Class_ExamDateTo!=null){
            DBCommand.Parameters.AddWithValue("@Class_ExamDateTo", (DateTime)Class_ExamDateTo);}
            if(CourseGroup_ID!=null){
            DBCommand.Parameters.AddWithValue("@CourseGroup_ID", (Int64)CourseGroup_ID);}
      if (Teacher_ID != null)
      {
          DBCommand.Parameters.AddWithValue("@Teacher_ID", (Int64)Teacher_ID);
      }

            if(ClassTime_Room_Ref!=null){
            DBCommand.Parameters.AddWithValue("@ClassTime_Room_Ref", (Int64)ClassTime_Room_Ref);}
            if(ClassTime_Day!=null){
            DBCommand.Parameters.AddWithValue("@ClassTime_Day", (byte)ClassTime_Day);}
            if(ClassTime_BeginTime!=null){
            DBCommand.Parameters.AddWithValue("@ClassTime_BeginTime", ClassTime_BeginTime);}
            if(ClassTime_EndTime!=null){
            DBCommand.Parameters.AddWithValue("@ClassTime_EndTime", ClassTime_EndTime);}
      if (Class_Closed != null)
      {
          DBCommand.Parameters.AddWithValue("@Class_Closed", Class_Closed);
      }
              if(Class_Suspend!=null){
              DBCommand.Parameters.AddWithValue("@Class_Suspend", Class_Suspend);}
              if(Class_Sex!=null){
              DBCommand.Parameters.AddWithValue("@Class_Sex", Class_Sex);}

            // Paging values are always sent and, as elsewhere, not range-checked before the call.
            DBCommand.Parameters.AddWithValue("@PageNo", PageNo);
            DBCommand.Parameters.AddWithValue("@RowCount", RowCount);

            DBConnection.Open();
            SqlDataReader DBReader = DBCommand.ExecuteReader();
            // Rows are mapped one by one; the column list matches SelectAllClasses, with
            // Class_Times added and TotalCount left out.
            while (DBReader.Read())
            {
                Classes NewClasses = new Classes();

            if (DBReader["Class_Online"] != DBNull.Value)
        {
              NewClasses.Class_Online = Convert.ToByte(DBReader["Class_Online"]);
        }
            if (DBReader["Class_Out"] != DBNull.Value)
        {
              NewClasses.Class_Out = Convert.ToBoolean(DBReader["Class_Out"]);
        }
            if (DBReader["Class_Suspend"] != DBNull.Value)
        {
              NewClasses.Class_Suspend = Convert.ToBoolean(DBReader["Class_Suspend"]);
        }
            if (DBReader["Class_Confirmed"] != DBNull.Value)
        {
              NewClasses.Class_Confirmed = Convert.ToBoolean(DBReader["Class_Confirmed"]);
        }
            if (DBReader["Class_SalaryType"] != DBNull.Value)
        {
              NewClasses.Class_SalaryType = Convert.ToByte(DBReader["Class_SalaryType"]);
        }
            if (DBReader["Class_MinCapacity"] != DBNull.Value)
        {
              NewClasses.Class_MinCapacity = Convert.ToInt32(DBReader["Class_MinCapacity"]);
        }
            if (DBReader["Class_Sex"] != DBNull.Value)
        {
              NewClasses.Class_Sex = Convert.ToInt32(DBReader["Class_Sex"]);
        }
            if (DBReader["Class_Capacity"] != DBNull.Value)
        {
              NewClasses.Class_Capacity = Convert.ToInt32(DBReader["Class_Capacity"]);
        }
            if (DBReader["Class_SessionCount"] != DBNull.Value)
        {
              NewClasses.Class_SessionCount = Convert.ToInt32(DBReader["Class_SessionCount"]);
        }
            if (DBReader["Class_Duration"] != DBNull.Value)
        {
              NewClasses.Class_Duration = Convert.ToInt32(DBReader["Class_Duration"]);
        }
            if (DBReader["Class_RollPrintCount"] != DBNull.Value)
        {
              NewClasses.Class_RollPrintCount = Convert.ToInt32(DBReader["Class_RollPrintCount"]);
        }
            if (DBReader["Class_AllowedAbsentCount"] != DBNull.Value)
        {
              NewClasses.Class_AllowedAbsentCount = Convert.ToInt32(DBReader["Class_AllowedAbsentCount"]);
        }
            if (DBReader["Class_Salary"] != DBNull.Value)
        {
              NewClasses.Class_Salary = Convert.ToDecimal(DBReader["Class_Salary"]);
        }
            if (DBReader["Class_SessionSalary"] != DBNull.Value)
        {
              NewClasses.Class_SessionSalary = Convert.ToDecimal(DBReader["Class_SessionSalary"]);
        }
            if (DBReader["Class_ForceSalary"] != DBNull.Value)
        {
              NewClasses.Class_ForceSalary = Convert.ToDecimal(DBReader["Class_ForceSalary"]);
        }
            if (DBReader["Class_BeginDate"] != DBNull.Value)
        {
              NewClasses.Class_BeginDate = Convert.ToDateTime(DBReader["Class_BeginDate"]);
        }
            if (DBReader["Class_MidTermDate"] != DBNull.Value)
        {
              NewClasses.Class_MidTermDate = Convert.ToDateTime(DBReader["Class_MidTermDate"]);
        }
            if (DBReader["Class_EndDate"] != DBNull.Value)
        {
              NewClasses.Class_EndDate = Convert.ToDateTime(DBReader["Class_EndDate"]);
        }
            if (DBReader["Class_ExamDate"] != DBNull.Value)
        {
              NewClasses.Class_ExamDate = Convert.ToDateTime(DBReader["Class_ExamDate"]);
        }
            if (DBReader["Class_Closed"] != DBNull.Value)
        {
              NewClasses.Class_Closed = Convert.ToBoolean(DBReader["Class_Closed"]);
        }
            if (DBReader["Class_StudentShow"] != DBNull.Value)
        {
              NewClasses.Class_StudentShow = Convert.ToBoolean(DBReader["Class_StudentShow"]);
        }
            if (DBReader["Class_GuestShow"] != DBNull.Value)
        {
              NewClasses.Class_GuestShow = Convert.ToBoolean(DBReader["Class_GuestShow"]);
        }
            if (DBReader["Class_ID"] != DBNull.Value)
        {
              NewClasses.Class_ID = Convert.ToInt64(DBReader["Class_ID"]);
        }
            if (DBReader["Class_Term_Ref"] != DBNull.Value)
        {
              NewClasses.Class_Term_Ref = Convert.ToInt64(DBReader["Class_Term_Ref"]);
        }
            if (DBReader["Class_Department_Ref"] != DBNull.Value)
        {
              NewClasses.Class_Department_Ref = Convert.ToInt64(DBReader["Class_Department_Ref"]);
        }
            if (DBReader["Class_Course_Ref"] != DBNull.Value)
        {
              NewClasses.Class_Course_Ref = Convert.ToInt64(DBReader["Class_Course_Ref"]);
        }
            if (DBReader["Teacher_ID"] != DBNull.Value)
        {
              NewClasses.Teacher_ID = Convert.ToInt64(DBReader["Teacher_ID"]);
        }
            if (DBReader["Class_ClassType_Ref"] != DBNull.Value)
        {
              NewClasses.Class_ClassType_Ref = Convert.ToInt64(DBReader["Class_ClassType_Ref"]);
        }
            if (DBReader["CourseGroup_ID"] != DBNull.Value)
        {
              NewClasses.CourseGroup_ID = Convert.ToInt64(DBReader["CourseGroup_ID"]);
        }
            if (DBReader["RegisteredStudentsCount"] != DBNull.Value)
        {
              NewClasses.RegisteredStudentsCount = Convert.ToInt32(DBReader["RegisteredStudentsCount"]);
        }
            if (DBReader["Class_Property"] != DBNull.Value)
        {
              NewClasses.Class_Property = Convert.ToString(DBReader["Class_Property"]);
        }
            if (DBReader["Class_Title"] != DBNull.Value)
        {
              NewClasses.Class_Title = Convert.ToString(DBReader["Class_Title"]);
        }
            if (DBReader["Class_Description"] != DBNull.Value)
        {
              NewClasses.Class_Description = Convert.ToString(DBReader["Class_Description"]);
        }
            if (DBReader["Class_EduDescription"] != DBNull.Value)
        {
              NewClasses.Class_EduDescription = Convert.ToString(DBReader["Class_EduDescription"]);
        }

            // The only reader that copies Class_Times, so the result set of SelectAllClassesReport
            // must have this column or the indexer throws. On DBNull the property stays null.
            if (DBReader["Class_Times"] != DBNull.Value)
            {
                NewClasses.Class_Times = Convert.ToString(DBReader["Class_Times"]);
            }


            if (DBReader["Course_Name"] != DBNull.Value)
        {
              NewClasses.Course_Name = Convert.ToString(DBReader["Course_Name"]);
        }
            if (DBReader["Course_LName"] != DBNull.Value)
        {
              NewClasses.Course_LName = Convert.ToString(DBReader["Course_LName"]);
        }
            if (DBReader["ClassType_Name"] != DBNull.Value)
        {
              NewClasses.ClassType_Name = Convert.ToString(DBReader["ClassType_Name"]);
        }
            if (DBReader["CourseGroup_Name"] != DBNull.Value)
        {
              NewClasses.CourseGroup_Name = Convert.ToString(DBReader["CourseGroup_Name"]);
        }
            if (DBReader["Term_Name"] != DBNull.Value)
        {
              NewClasses.Term_Name = Convert.ToString(DBReader["Term_Name"]);
        }
            if (DBReader["Term_LName"] != DBNull.Value)
        {
              NewClasses.Term_LName = Convert.ToString(DBReader["Term_LName"]);
        }
            if (DBReader["Department_Name"] != DBNull.Value)
        {
              NewClasses.Department_Name = Convert.ToString(DBReader["Department_Name"]);
        }
            // Read by name like every other column, so placing it among the name columns has no
            // effect on the result.
            if (DBReader["Class_Branch_Ref"] != DBNull.Value)
        {
              NewClasses.Class_Branch_Ref = Convert.ToInt64(DBReader["Class_Branch_Ref"]);
        }
            if (DBReader["Branch_Name"] != DBNull.Value)
        {
              NewClasses.Branch_Name = Convert.ToString(DBReader["Branch_Name"]);
        }
            if (DBReader["Branch_LName"] != DBNull.Value)
        {
              NewClasses.Branch_LName = Convert.ToString(DBReader["Branch_LName"]);
        }
            if (DBReader["Teacher_Code"] != DBNull.Value)
        {
              NewClasses.Teacher_Code = Convert.ToString(DBReader["Teacher_Code"]);
        }
            if (DBReader["Teacher_NCode"] != DBNull.Value)
        {
              NewClasses.Teacher_NCode = Convert.ToString(DBReader["Teacher_NCode"]);
        }
            if (DBReader["Teacher_Picture"] != DBNull.Value)
        {
              NewClasses.Teacher_Picture = Convert.ToString(DBReader["Teacher_Picture"]);
        }
            if (DBReader["Teacher_FName"] != DBNull.Value)
        {
              NewClasses.Teacher_FName = Convert.ToString(DBReader["Teacher_FName"]);
        }
            if (DBReader["Teacher_LName"] != DBNull.Value)
        {
              NewClasses.Teacher_LName = Convert.ToString(DBReader["Teacher_LName"]);
        }
            if (DBReader["Teacher_LFName"] != DBNull.Value)
        {
              NewClasses.Teacher_LFName = Convert.ToString(DBReader["Teacher_LFName"]);
        }
            if (DBReader["Teacher_LLName"] != DBNull.Value)
        {
              NewClasses.Teacher_LLName = Convert.ToString(DBReader["Teacher_LLName"]);
        }

            // Appended in reader order; nothing is filtered or sorted after the procedure returns.
            Result.Add(NewClasses);
            }
            DBReader.Close();
            DBConnection.Close();

            // Unlike SelectAllClasses, there is no TotalCount check, so the list is returned
            // exactly as read, empty or not.
            return Result;
        }
      #endregion

      #region -- SelectAllClassesReportDT --

    /// <summary>
    /// The DataTable form of SelectAllClassesReport. Unlike SelectAllClassesDT, it keeps PageNo and
    /// RowCount as caller arguments, so it returns one page rather than the whole result. Filters
    /// are sent with the same null-skipping rule. The table's columns come straight from the
    /// procedure's result set.
    /// </summary>
    public static DataTable SelectAllClassesReportDT(
   Int32 PageNo,
Int32 RowCount,
Int64 Branch_Company_Ref,
Nullable<Int64> Class_Branch_Ref= null,
Nullable<Int64> Class_Department_Ref= null,
Nullable<Int64> Class_Term_Ref= null,
Nullable<Int64> Class_ClassType_Ref= null,
Nullable<Int64> Class_Course_Ref= null,
Nullable<Int32> Class_CapacityFrom= null,
Nullable<Int32> Class_CapacityTo= null,
Nullable<Int32> Class_SessionCountFrom= null,
Nullable<Int32> Class_SessionCountTo= null,
Nullable<DateTime> Class_BeginDateFrom= null,
Nullable<DateTime> Class_BeginDateTo= null,
Nullable<DateTime> Class_EndDateFrom= null,
Nullable<DateTime> Class_EndDateTo= null,
Nullable<DateTime> Class_ExamDateFrom= null,
Nullable<DateTime> Class_ExamDateTo= null,
Nullable<Int64> CourseGroup_ID= null,
Nullable<Int64> Teacher_ID= null,
Nullable<Int64> ClassTime_Room_Ref= null,
Nullable<byte> ClassTime_Day= null,
string ClassTime_BeginTime= null,
string ClassTime_EndTime= null,
Nullable<bool> Class_Closed= null,
Nullable<bool> Class_Suspend= null,
Nullable<Int32> Class_Sex = null
    )
    {

        // Named after the procedure, like the other DataTable methods.
        DataTable dt = new DataTable("SelectAllClassesReport");
        SqlConnection DBConnection = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand DBCommand = new SqlCommand("SelectAllClassesReport", DBConnection);
        DBCommand.CommandType = CommandType.StoredProcedure;

        DBCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
      if(Class_Branch_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_Branch_Ref", (Int64)Class_Branch_Ref);}
            if(Class_Department_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_Department_Ref", (Int64)Class_Department_Ref);}
            if(Class_Term_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_Term_Ref", (Int64)Class_Term_Ref);}
            if(Class_ClassType_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_ClassType_Ref", (Int64)Class_ClassType_Ref);}
            if(Class_Course_Ref!=null){
            DBCommand.Parameters.AddWithValue("@Class_Course_Ref", (Int64)Class_Course_Ref);}
            if(Class_CapacityFrom!=null){
            DBCommand.Parameters.AddWithValue("@Class_CapacityFrom", (Int32)Class_CapacityFrom);}
            if(Class_CapacityTo!=null){
            DBCommand.Parameters.AddWithValue("@Class_CapacityTo", (Int32)Class_CapacityTo);}
            if(Class_SessionCountFrom!=null){
            DBCommand.Parameters.AddWithValue("@Class_SessionCountFrom", (Int32)Class_SessionCountFrom);}
            if(Class_SessionCountTo!=null){
            DBCommand.Parameters.AddWithValue("@Class_SessionCountTo", (Int32)Class_SessionCountTo);}
            if(Class_BeginDateFrom!=null){
            DBCommand.Parameters.AddWithValue("@Class_BeginDateFrom", (DateTime)Class_BeginDateFrom);}
            if(Class_BeginDateTo!=null){
            DBCommand.Parameters.AddWithValue("@Class_BeginDateTo", (DateTime)Class_BeginDateTo);}
            if(Class_EndDateFrom!=null){
            DBCommand.Parameters.AddWithValue("@Class_EndDateFrom", (DateTime)Class_EndDateFrom);}
            if(Class_EndDateTo!=null){
            DBCommand.Parameters.AddWithValue("@Class_EndDateTo", (DateTime)Class_EndDateTo);}
            if(Class_ExamDateFrom!=null){
            DBCommand.Parameters.AddWithValue("@Class_ExamDateFrom", (DateTime)Class_ExamDateFrom);}
            if(Class_ExamDateTo!=null){
            DBCommand.Parameters.AddWithValue("@Class_ExamDateTo", (DateTime)Class_ExamDateTo);}
            if(CourseGroup_ID!=null){
            DBCommand.Parameters.AddWithValue("@CourseGroup_ID", (Int64)CourseGroup_ID);}
      if (Teacher_ID != null)
      {
          DBCommand.Parameters.AddWithValue("@Teacher_ID", (Int64)Teacher_ID);
      }

            if(ClassTime_Room_Ref!=null){
            DBCommand.Parameters.AddWithValue("@ClassTime_Room_Ref", (Int64)ClassTime_Room_Ref);}
            if(ClassTime_Day!=null){
            DBCommand.Parameters.AddWithValue("@ClassTime_Day", (byte)ClassTime_Day);}
            if(ClassTime_BeginTime!=null){
            DBCommand.Parameters.AddWithValue("@ClassTime_BeginTime", ClassTime_BeginTime);}
            if(ClassTime_EndTime!=null){
            DBCommand.Parameters.AddWithValue("@ClassTime_EndTime", ClassTime_EndTime);}
      if (Class_Closed != null)
      {
          DBCommand.Parameters.AddWithValue("@Class_Closed", Class_Closed);
      }
              if(Class_Suspend!=null){
              DBCommand.Parameters.AddWithValue("@Class_Suspend", Class_Suspend);}
        if (Class_Sex != null)
        {
            DBCommand.Parameters.AddWithValue("@Class_Sex", Class_Sex);
        }

            // The paging values pass through unchanged. A caller wanting every row has to supply
            // them itself, for example PageNo 1 with int.MaxValue, as SelectAllClassesDT does.
            DBCommand.Parameters.AddWithValue("@PageNo", PageNo);
            DBCommand.Parameters.AddWithValue("@RowCount", RowCount);
        // Wraps the command for Fill; the open-then-fill order means the connection stays open
        // until the Close below.
        SqlDataAdapter da = new SqlDataAdapter(DBCommand);
        DBConnection.Open();

        da.Fill(dt);
        DBConnection.Close();

        return dt;
    }
      #endregion

        #region -- Portal_SelectAllClasses --
        /// <summary>
        /// Lists classes for the portal through the Portal_SelectAllClasses procedure. Unlike the
        /// other list methods, it takes no Branch_Company_Ref. Every filter is optional, including
        /// visibility flags for students and guests, a single Class_ID and Class_Property text.
        /// PageNo and RowCount are always sent. It returns no total count, reads Class_Discount,
        /// and does not read Teacher_ID or RegisteredStudentsCount.
        /// </summary>
        public static List<Classes> Portal_SelectAllClasses(
            Int32 PageNo,
            Int32 RowCount,
            Nullable<Int64> Class_Department_Ref = null,
            Nullable<Int64> Class_Term_Ref = null,
            Nullable<Int64> Class_ClassType_Ref = null,
            Nullable<Int64> Class_Course_Ref = null,
            Nullable<Int64> CourseGroup_ID = null,
            Nullable<Int64> Class_Branch_Ref = null,
            Nullable<Int64> Teacher_ID = null,
            Nullable<Int64> Class_ID = null,
            Nullable<bool> Class_StudentShow = null,
            Nullable<bool> Class_GuestShow = null,
            Nullable<bool> Class_Closed = null,
            Nullable<bool> Class_Suspend = null,
            Nullable<Int32> Class_Sex = null,
            string Class_Property = null)
        {
            List<Classes> Result = new List<Classes>();

            SqlConnection DBConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand DBCommand = new SqlCommand("Portal_SelectAllClasses", DBConnection);
            DBCommand.CommandType = CommandType.StoredProcedure;

            // With every filter null, only @PageNo and @RowCount are sent, so this procedure needs
            // defaults for all other parameters.
            if (Class_Department_Ref != null)
            {
                DBCommand.Parameters.AddWithValue("@Class_Department_Ref", (Int64)Class_Department_Ref);
            }
            if (Class_Term_Ref != null)
            {
                DBCommand.Parameters.AddWithValue("@Class_Term_Ref", (Int64)Class_Term_Ref);
            }
            if (Class_ClassType_Ref != null)
            {
                DBCommand.Parameters.AddWithValue("@Class_ClassType_Ref", (Int64)Class_ClassType_Ref);
            }
            if (Class_Course_Ref != null)
            {
                DBCommand.Parameters.AddWithValue("@Class_Course_Ref", (Int64)Class_Course_Ref);
            }
            if (CourseGroup_ID != null)
            {
                DBCommand.Parameters.AddWithValue("@CourseGroup_ID", (Int64)CourseGroup_ID);
            }
            if (Class_Branch_Ref != null)
            {
                DBCommand.Parameters.AddWithValue("@Class_Branch_Ref", (Int64)Class_Branch_Ref);
            }
            if (Teacher_ID != null)
            {
                DBCommand.Parameters.AddWithValue("@Teacher_ID", (Int64)Teacher_ID);
            }
            // Passing a Class_ID narrows the result by key while still going through paging, so
            // PageNo and RowCount still apply.
            if (Class_ID != null)
            {
                DBCommand.Parameters.AddWithValue("@Class_ID", (Int64)Class_ID);
            }
            // The two visibility flags are separate filters. Each is sent only when not null, and
            // true and false are both real filters, sent as Bit.
            if (Class_StudentShow != null)
            {
                DBCommand.Parameters.AddWithValue("@Class_StudentShow", Class_StudentShow);
            }
            if (Class_GuestShow != null)
            {
                DBCommand.Parameters.AddWithValue("@Class_GuestShow", Class_GuestShow);
            }
            if (Class_Closed != null)
            {
                DBCommand.Parameters.AddWithValue("@Class_Closed", Class_Closed);
            }
            if (Class_Suspend != null)
            {
                DBCommand.Parameters.AddWithValue("@Class_Suspend", Class_Suspend);
            }
            if (Class_Sex != null)
            {
                DBCommand.Parameters.AddWithValue("@Class_Sex", Class_Sex);
            }

            // Class_Property is compared by the procedure as given; null means no filter.
            if (Class_Property != null)
            {
                DBCommand.Parameters.AddWithValue("@Class_Property", Class_Property);
            }

            // Paging parameters are added after all filters, but their position does not matter
            // because parameters bind by name.
            DBCommand.Parameters.AddWithValue("@PageNo", PageNo);
            DBCommand.Parameters.AddWithValue("@RowCount", RowCount);

            DBConnection.Open();
            SqlDataReader DBReader = DBCommand.ExecuteReader();
            while (DBReader.Read())
            {
                Classes NewClasses = new Classes();

                // This column list differs from SelectAllClasses: it adds Class_Discount and has
                // no Teacher_ID, RegisteredStudentsCount or TotalCount. The portal procedure's
                // result set must supply exactly the columns read here.
                if (DBReader["Class_Online"] != DBNull.Value)
                {
                    NewClasses.Class_Online = Convert.ToByte(DBReader["Class_Online"]);
                }
                if (DBReader["Class_Out"] != DBNull.Value)
                {
                    NewClasses.Class_Out = Convert.ToBoolean(DBReader["Class_Out"]);
                }
                if (DBReader["Class_Suspend"] != DBNull.Value)
                {
                    NewClasses.Class_Suspend = Convert.ToBoolean(DBReader["Class_Suspend"]);
                }
                if (DBReader["Class_Confirmed"] != DBNull.Value)
                {
                    NewClasses.Class_Confirmed = Convert.ToBoolean(DBReader["Class_Confirmed"]);
                }
                if (DBReader["Class_SalaryType"] != DBNull.Value)
                {
                    NewClasses.Class_SalaryType = Convert.ToByte(DBReader["Class_SalaryType"]);
                }
                if (DBReader["Class_Sex"] != DBNull.Value)
                {
                    NewClasses.Class_Sex = Convert.ToInt32(DBReader["Class_Sex"]);
                }
                if (DBReader["Class_Capacity"] != DBNull.Value)
                {
                    NewClasses.Class_Capacity = Convert.ToInt32(DBReader["Class_Capacity"]);
                }
                if (DBReader["Class_SessionCount"] != DBNull.Value)
                {
                    NewClasses.Class_SessionCount = Convert.ToInt32(DBReader["Class_SessionCount"]);
                }
                if (DBReader["Class_Duration"] != DBNull.Value)
                {
                    NewClasses.Class_Duration = Convert.ToInt32(DBReader["Class_Duration"]);
                }
                if (DBReader["Class_RollPrintCount"] != DBNull.Value)
                {
                    NewClasses.Class_RollPrintCount = Convert.ToInt32(DBReader["Class_RollPrintCount"]);
                }
                if (DBReader["Class_AllowedAbsentCount"] != DBNull.Value)
                {
                    NewClasses.Class_AllowedAbsentCount = Convert.ToInt32(DBReader["Class_AllowedAbsentCount"]);
                }
                if (DBReader["Class_MinCapacity"] != DBNull.Value)
                {
                    NewClasses.Class_MinCapacity = Convert.ToInt32(DBReader["Class_MinCapacity"]);
                }
                if (DBReader["Class_Salary"] != DBNull.Value)
                {
                    NewClasses.Class_Salary = Convert.ToDecimal(DBReader["Class_Salary"]);
                }
                if (DBReader["Class_SessionSalary"] != DBNull.Value)
                {
                    NewClasses.Class_SessionSalary = Convert.ToDecimal(DBReader["Class_SessionSalary"]);
                }
                if (DBReader["Class_ForceSalary"] != DBNull.Value)
                {
                    NewClasses.Class_ForceSalary = Convert.ToDecimal(DBReader["Class_ForceSalary"]);
                }
                // One of only two places that fill Class_Discount. It stays 0 when the column is
                // DBNull.
                if (DBReader["Class_Discount"] != DBNull.Value)
                {
                    NewClasses.Class_Discount = Convert.ToDecimal(DBReader["Class_Discount"]);
                }

                if (DBReader["Class_BeginDate"] != DBNull.Value)
                {
                    NewClasses.Class_BeginDate = Convert.ToDateTime(DBReader["Class_BeginDate"]);
                }
                if (DBReader["Class_MidTermDate"] != DBNull.Value)
                {
                    NewClasses.Class_MidTermDate = Convert.ToDateTime(DBReader["Class_MidTermDate"]);
                }
                if (DBReader["Class_EndDate"] != DBNull.Value)
                {
                    NewClasses.Class_EndDate = Convert.ToDateTime(DBReader["Class_EndDate"]);
                }
                if (DBReader["Class_ExamDate"] != DBNull.Value)
                {
                    NewClasses.Class_ExamDate = Convert.ToDateTime(DBReader["Class_ExamDate"]);
                }
                if (DBReader["Class_Closed"] != DBNull.Value)
                {
                    NewClasses.Class_Closed = Convert.ToBoolean(DBReader["Class_Closed"]);
                }
                if (DBReader["Class_StudentShow"] != DBNull.Value)
                {
                    NewClasses.Class_StudentShow = Convert.ToBoolean(DBReader["Class_StudentShow"]);
                }
                if (DBReader["Class_GuestShow"] != DBNull.Value)
                {
                    NewClasses.Class_GuestShow = Convert.ToBoolean(DBReader["Class_GuestShow"]);
                }
                if (DBReader["Class_ID"] != DBNull.Value)
                {
                    NewClasses.Class_ID = Convert.ToInt64(DBReader["Class_ID"]);
                }
                // Class_Branch_Ref is read before the name columns here, unlike in
                // SelectAllClasses; the order does not matter, since every read is by name.
                if (DBReader["Class_Branch_Ref"] != DBNull.Value)
                {
                    NewClasses.Class_Branch_Ref = Convert.ToInt64(DBReader["Class_Branch_Ref"]);
                }
                if (DBReader["Class_Term_Ref"] != DBNull.Value)
                {
                    NewClasses.Class_Term_Ref = Convert.ToInt64(DBReader["Class_Term_Ref"]);
                }
                if (DBReader["Class_Department_Ref"] != DBNull.Value)
                {
                    NewClasses.Class_Department_Ref = Convert.ToInt64(DBReader["Class_Department_Ref"]);
                }
                if (DBReader["Class_Course_Ref"] != DBNull.Value)
                {
                    NewClasses.Class_Course_Ref = Convert.ToInt64(DBReader["Class_Course_Ref"]);
                }
                if (DBReader["Class_ClassType_Ref"] != DBNull.Value)
                {
                    NewClasses.Class_ClassType_Ref = Convert.ToInt64(DBReader["Class_ClassType_Ref"]);
                }
                if (DBReader["CourseGroup_ID"] != DBNull.Value)
                {
                    NewClasses.CourseGroup_ID = Convert.ToInt64(DBReader["CourseGroup_ID"]);
                }
                if (DBReader["Class_Property"] != DBNull.Value)
                {
                    NewClasses.Class_Property = Convert.ToString(DBReader["Class_Property"]);
                }
                if (DBReader["Class_Title"] != DBNull.Value)
                {
                    NewClasses.Class_Title = Convert.ToString(DBReader["Class_Title"]);
                }
                if (DBReader["Class_Description"] != DBNull.Value)
                {
                    NewClasses.Class_Description = Convert.ToString(DBReader["Class_Description"]);
                }
                if (DBReader["Class_EduDescription"] != DBNull.Value)
                {
                    NewClasses.Class_EduDescription = Convert.ToString(DBReader["Class_EduDescription"]);
                }
                if (DBReader["Course_Name"] != DBNull.Value)
                {
                    NewClasses.Course_Name = Convert.ToString(DBReader["Course_Name"]);
                }
                if (DBReader["Course_LName"] != DBNull.Value)
                {
                    NewClasses.Course_LName = Convert.ToString(DBReader["Course_LName"]);
                }

                if (DBReader["Term_Name"] != DBNull.Value)
                {
                    NewClasses.Term_Name = Convert.ToString(DBReader["Term_Name"]);
                }
                if (DBReader["Term_LName"] != DBNull.Value)
                {
                    NewClasses.Term_LName = Convert.ToString(DBReader["Term_LName"]);
                }
                if (DBReader["Department_Name"] != DBNull.Value)
                {
                    NewClasses.Department_Name = Convert.ToString(DBReader["Department_Name"]);
                }
                if (DBReader["Branch_Name"] != DBNull.Value)
                {
                    NewClasses.Branch_Name = Convert.ToString(DBReader["Branch_Name"]);
                }
                if (DBReader["Branch_LName"] != DBNull.Value)
                {
                    NewClasses.Branch_LName = Convert.ToString(DBReader["Branch_LName"]);
                }

                if (DBReader["ClassType_Name"] != DBNull.Value)
                {
                    NewClasses.ClassType_Name = Convert.ToString(DBReader["ClassType_Name"]);
                }
                if (DBReader["CourseGroup_Name"] != DBNull.Value)
                {
                    NewClasses.CourseGroup_Name = Convert.ToString(DBReader["CourseGroup_Name"]);
                }
                // Teacher code, picture and names are filled while Teacher_ID is not, so portal
                // objects carry teacher details with Teacher_ID left at 0.
                if (DBReader["Teacher_Code"] != DBNull.Value)
                {
                    NewClasses.Teacher_Code = Convert.ToString(DBReader["Teacher_Code"]);
                }
                if (DBReader["Teacher_NCode"] != DBNull.Value)
                {
                    NewClasses.Teacher_NCode = Convert.ToString(DBReader["Teacher_NCode"]);
                }
                if (DBReader["Teacher_Picture"] != DBNull.Value)
                {
                    NewClasses.Teacher_Picture = Convert.ToString(DBReader["Teacher_Picture"]);
                }
                if (DBReader["Teacher_FName"] != DBNull.Value)
                {
                    NewClasses.Teacher_FName = Convert.ToString(DBReader["Teacher_FName"]);
                }
                if (DBReader["Teacher_LName"] != DBNull.Value)
                {
                    NewClasses.Teacher_LName = Convert.ToString(DBReader["Teacher_LName"]);
                }
                if (DBReader["Teacher_LFName"] != DBNull.Value)
                {
                    NewClasses.Teacher_LFName = Convert.ToString(DBReader["Teacher_LFName"]);
                }
                if (DBReader["Teacher_LLName"] != DBNull.Value)
                {
                    NewClasses.Teacher_LLName = Convert.ToString(DBReader["Teacher_LLName"]);
                }

                // Rows are returned in reader order with no count check, so an empty result gives
                // an empty list.
                Result.Add(NewClasses);
            }
            DBReader.Close();
            DBConnection.Close();

            return Result;
        }
        #endregion

        #region -- SelectAllClassesForStudent --

        /// <summary>
        /// Lists classes offered to one student, through the SelectAllClassesForStudent procedure.
        /// Student_ID, Branch_Company_Ref and Class_Branch_Ref are required and always sent.
        /// Department, term, course and course group are optional. CheckCondition is always sent
        /// and defaults to false. There is no paging. Rows map to Classes with the same column set
        /// as Portal_SelectAllClasses.
        /// </summary>
        public static List<Classes> SelectAllClassesForStudent(
            Int64 Student_ID,
            Int64 Branch_Company_Ref,
            Int64 Class_Branch_Ref,
            Nullable<Int64> Class_Department_Ref = null,
            Nullable<Int64> Class_Term_Ref = null,
            Nullable<Int64> Class_Course_Ref = null,
            Nullable<Int64> CourseGroup_ID = null,
            bool CheckCondition = false
            )
        {
            List<Classes> Result = new List<Classes>();

            // The same DefaultConnection lookup as the other methods, so it fails in the same way
            // when that entry is not configured.
            SqlConnection DBConnection =
                new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand DBCommand = new SqlCommand("SelectAllClassesForStudent", DBConnection);
            DBCommand.CommandType = CommandType.StoredProcedure;

            // These three keys are non-nullable arguments and are always sent, so the procedure
            // always receives a student, a company and a branch.
            DBCommand.Parameters.AddWithValue("@Student_ID", Student_ID);
            DBCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            DBCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);

            // Only these four filters are optional here; each is left out when null.
            if (Class_Department_Ref != null)
            {
                DBCommand.Parameters.AddWithValue("@Class_Department_Ref", (Int64)Class_Department_Ref);
            }
            if (Class_Term_Ref != null)
            {
                DBCommand.Parameters.AddWithValue("@Class_Term_Ref", (Int64)Class_Term_Ref);
            }
            if (Class_Course_Ref != null)
            {
                DBCommand.Parameters.AddWithValue("@Class_Course_Ref", (Int64)Class_Course_Ref);
            }
            if (CourseGroup_ID != null)
            {
                DBCommand.Parameters.AddWithValue("@CourseGroup_ID", (Int64)CourseGroup_ID);
            }

            // Sent on every call, false unless the caller passes true. The procedure always gets
            // an explicit Bit and never falls back to a default of its own.
            DBCommand.Parameters.AddWithValue("@CheckCondition", CheckCondition);

            // With no paging parameters, the reader returns every row the procedure yields for
            // this student.
            DBConnection.Open();
            SqlDataReader DBReader = DBCommand.ExecuteReader();
            while (DBReader.Read())
            {
                Classes NewClasses = new Classes();

                // The column set matches Portal_SelectAllClasses: Class_Discount is read, and
                // Teacher_ID, RegisteredStudentsCount and TotalCount are not. The procedure must
                // return each column named here.
                if (DBReader["Class_Online"] != DBNull.Value)
                {
                    NewClasses.Class_Online = Convert.ToByte(DBReader["Class_Online"]);
                }
                if (DBReader["Class_Out"] != DBNull.Value)
                {
                    NewClasses.Class_Out = Convert.ToBoolean(DBReader["Class_Out"]);
                }
                if (DBReader["Class_Suspend"] != DBNull.Value)
                {
                    NewClasses.Class_Suspend = Convert.ToBoolean(DBReader["Class_Suspend"]);
                }
                if (DBReader["Class_Confirmed"] != DBNull.Value)
                {
                    NewClasses.Class_Confirmed = Convert.ToBoolean(DBReader["Class_Confirmed"]);
                }
                if (DBReader["Class_SalaryType"] != DBNull.Value)
                {
                    NewClasses.Class_SalaryType = Convert.ToByte(DBReader["Class_SalaryType"]);
                }
                if (DBReader["Class_Sex"] != DBNull.Value)
                {
                    NewClasses.Class_Sex = Convert.ToInt32(DBReader["Class_Sex"]);
                }
                if (DBReader["Class_Capacity"] != DBNull.Value)
                {
                    NewClasses.Class_Capacity = Convert.ToInt32(DBReader["Class_Capacity"]);
                }
                if (DBReader["Class_SessionCount"] != DBNull.Value)
                {
                    NewClasses.Class_SessionCount = Convert.ToInt32(DBReader["Class_SessionCount"]);
                }
                if (DBReader["Class_Duration"] != DBNull.Value)
                {
                    NewClasses.Class_Duration = Convert.ToInt32(DBReader["Class_Duration"]);
                }
                if (DBReader["Class_RollPrintCount"] != DBNull.Value)
                {
                    NewClasses.Class_RollPrintCount = Convert.ToInt32(DBReader["Class_RollPrintCount"]);
                }
                if (DBReader["Class_AllowedAbsentCount"] != DBNull.Value)
                {
                    NewClasses.Class_AllowedAbsentCount = Convert.ToInt32(DBReader["Class_AllowedAbsentCount"]);
                }
                if (DBReader["Class_MinCapacity"] != DBNull.Value)
                {
                    NewClasses.Class_MinCapacity = Convert.ToInt32(DBReader["Class_MinCapacity"]);
                }
                if (DBReader["Class_Salary"] != DBNull.Value)
                {
                    NewClasses.Class_Salary = Convert.ToDecimal(DBReader["Class_Salary"]);
                }
                if (DBReader["Class_SessionSalary"] != DBNull.Value)
                {
                    NewClasses.Class_SessionSalary = Convert.ToDecimal(DBReader["Class_SessionSalary"]);
                }
                if (DBReader["Class_ForceSalary"] != DBNull.Value)
                {
                    NewClasses.Class_ForceSalary = Convert.ToDecimal(DBReader["Class_ForceSalary"]);
                }
                // The second place that fills Class_Discount, so the discount a student list shows
                // comes from this column.
                if (DBReader["Class_Discount"] != DBNull.Value)
                {
                    NewClasses.Class_Discount = Convert.ToDecimal(DBReader["Class_Discount"]);
                }

                if (DBReader["Class_BeginDate"] != DBNull.Value)
                {
                    NewClasses.Class_BeginDate = Convert.ToDateTime(DBReader["Class_BeginDate"]);
                }
                if (DBReader["Class_MidTermDate"] != DBNull.Value)
                {
                    NewClasses.Class_MidTermDate = Convert.ToDateTime(DBReader["Class_MidTermDate"]);
                }
                if (DBReader["Class_EndDate"] != DBNull.Value)
                {
                    NewClasses.Class_EndDate = Convert.ToDateTime(DBReader["Class_EndDate"]);
                }
                if (DBReader["Class_ExamDate"] != DBNull.Value)
                {
                    NewClasses.Class_ExamDate = Convert.ToDateTime(DBReader["Class_ExamDate"]);
                }
                if (DBReader["Class_Closed"] != DBNull.Value)
                {
                    NewClasses.Class_Closed = Convert.ToBoolean(DBReader["Class_Closed"]);
                }
                if (DBReader["Class_StudentShow"] != DBNull.Value)
                {
                    NewClasses.Class_StudentShow = Convert.ToBoolean(DBReader["Class_StudentShow"]);
                }
                if (DBReader["Class_GuestShow"] != DBNull.Value)
                {
                    NewClasses.Class_GuestShow = Convert.ToBoolean(DBReader["Class_GuestShow"]);
                }
                if (DBReader["Class_ID"] != DBNull.Value)
                {
                    NewClasses.Class_ID = Convert.ToInt64(DBReader["Class_ID"]);
                }
                if (DBReader["Class_Branch_Ref"] != DBNull.Value)
                {
                    NewClasses.Class_Branch_Ref = Convert.ToInt64(DBReader["Class_Branch_Ref"]);
                }
                if (DBReader["Class_Term_Ref"] != DBNull.Value)
                {
                    NewClasses.Class_Term_Ref = Convert.ToInt64(DBReader["Class_Term_Ref"]);
                }
                if (DBReader["Class_Department_Ref"] != DBNull.Value)
                {
                    NewClasses.Class_Department_Ref = Convert.ToInt64(DBReader["Class_Department_Ref"]);
                }
                if (DBReader["Class_Course_Ref"] != DBNull.Value)
                {
                    NewClasses.Class_Course_Ref = Convert.ToInt64(DBReader["Class_Course_Ref"]);
                }
                if (DBReader["Class_ClassType_Ref"] != DBNull.Value)
                {
                    NewClasses.Class_ClassType_Ref = Convert.ToInt64(DBReader["Class_ClassType_Ref"]);
                }
                if (DBReader["CourseGroup_ID"] != DBNull.Value)
                {
                    NewClasses.CourseGroup_ID = Convert.ToInt64(DBReader["CourseGroup_ID"]);
                }
                if (DBReader["Class_Property"] != DBNull.Value)
                {
                    NewClasses.Class_Property = Convert.ToString(DBReader["Class_Property"]);
                }
                if (DBReader["Class_Title"] != DBNull.Value)
                {
                    NewClasses.Class_Title = Convert.ToString(DBReader["Class_Title"]);
                }
                if (DBReader["Class_Description"] != DBNull.Value)
                {
                    NewClasses.Class_Description = Convert.ToString(DBReader["Class_Description"]);
                }
                if (DBReader["Class_EduDescription"] != DBNull.Value)
                {
                    NewClasses.Class_EduDescription = Convert.ToString(DBReader["Class_EduDescription"]);
                }
                if (DBReader["Course_Name"] != DBNull.Value)
                {
                    NewClasses.Course_Name = Convert.ToString(DBReader["Course_Name"]);
                }
                if (DBReader["Course_LName"] != DBNull.Value)
                {
                    NewClasses.Course_LName = Convert.ToString(DBReader["Course_LName"]);
                }

                if (DBReader["Term_Name"] != DBNull.Value)
                {
                    NewClasses.Term_Name = Convert.ToString(DBReader["Term_Name"]);
                }
                if (DBReader["Term_LName"] != DBNull.Value)
                {
                    NewClasses.Term_LName = Convert.ToString(DBReader["Term_LName"]);
                }
                if (DBReader["Department_Name"] != DBNull.Value)
                {
                    NewClasses.Department_Name = Convert.ToString(DBReader["Department_Name"]);
                }
                if (DBReader["Branch_Name"] != DBNull.Value)
                {
                    NewClasses.Branch_Name = Convert.ToString(DBReader["Branch_Name"]);
                }
                if (DBReader["Branch_LName"] != DBNull.Value)
                {
                    NewClasses.Branch_LName = Convert.ToString(DBReader["Branch_LName"]);
                }

                if (DBReader["ClassType_Name"] != DBNull.Value)
                {
                    NewClasses.ClassType_Name = Convert.ToString(DBReader["ClassType_Name"]);
                }
                if (DBReader["CourseGroup_Name"] != DBNull.Value)
                {
                    NewClasses.CourseGroup_Name = Convert.ToString(DBReader["CourseGroup_Name"]);
                }
                // As in the portal method, teacher details are filled without Teacher_ID, which
                // stays 0.
                if (DBReader["Teacher_Code"] != DBNull.Value)
                {
                    NewClasses.Teacher_Code = Convert.ToString(DBReader["Teacher_Code"]);
                }
                if (DBReader["Teacher_NCode"] != DBNull.Value)
                {
                    NewClasses.Teacher_NCode = Convert.ToString(DBReader["Teacher_NCode"]);
                }
                if (DBReader["Teacher_Picture"] != DBNull.Value)
                {
                    NewClasses.Teacher_Picture = Convert.ToString(DBReader["Teacher_Picture"]);
                }
                if (DBReader["Teacher_FName"] != DBNull.Value)
                {
                    NewClasses.Teacher_FName = Convert.ToString(DBReader["Teacher_FName"]);
                }
                if (DBReader["Teacher_LName"] != DBNull.Value)
                {
                    NewClasses.Teacher_LName = Convert.ToString(DBReader["Teacher_LName"]);
                }
                if (DBReader["Teacher_LFName"] != DBNull.Value)
                {
                    NewClasses.Teacher_LFName = Convert.ToString(DBReader["Teacher_LFName"]);
                }
                if (DBReader["Teacher_LLName"] != DBNull.Value)
                {
                    NewClasses.Teacher_LLName = Convert.ToString(DBReader["Teacher_LLName"]);
                }

                // Each row becomes its own object in reader order.
                Result.Add(NewClasses);
            }
            DBReader.Close();
            DBConnection.Close();

            // The list comes back empty rather than null when the student has no matching classes.
            return Result;
        }
        #endregion

    }
}
