/*
 * Reads a discount report from SQL Server through stored procedures and turns each result row into
 * a flat object whose properties mirror the returned column names. Every static method builds its
 * own connection from the DefaultConnection connection string and always sends the company
 * reference. Each optional filter is sent only when the caller passes a non-null value.
 * SelectAllDiscountReportCount runs a count procedure with the same filters and no paging.
 * SelectAllDiscountReport and SelectAllDiscountReportDT run the same paged procedure and differ
 * only in returning typed objects or an untyped DataTable. No state is shared between calls, and
 * each call opens and closes its own connection.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
/// <summary>
/// One instance holds one row of the paged report, with columns from several joined tables. The
/// prefix before the underscore names the table, and the part after it names the column. Instances
/// are plain property bags, filled only by SelectAllDiscountReport. A property whose column came
/// back NULL keeps its C# default rather than being marked as missing.
/// </summary>
public class DiscountReport
{
    /// <summary>
    /// This is non-nullable, unlike the other dates. If the column is NULL the mapping skips it, so
    /// the property stays DateTime.MinValue, and callers cannot tell it apart from a real value
    /// except by comparing against MinValue.
    /// </summary>
    public DateTime Registration_RegDate { get; set; }
    /// <summary>
    /// Nullable, so a NULL column leaves this null instead of DateTime.MinValue. The same holds for
    /// the four Class_ date properties below.
    /// </summary>
    public DateTime? Registration_CancelDate { get; set; }
    public int DiscountType_Type { get; set; }
    public int Registration_SessionCount { get; set; }
    public int Registration_Tax { get; set; }
    public int Registration_ForceTax { get; set; }

    public int Class_Capacity { get; set; }
    public int Class_SessionCount { get; set; }
    public int Class_Duration { get; set; }
    public int Class_Sex { get; set; }

    /// <summary>
    /// The monetary and value columns below are decimal. Convert.ToDecimal keeps the exact scale
    /// that SQL Server returns for them.
    /// </summary>
    public decimal RegistrationDiscount_Value { get; set; }

    public decimal Registration_Salary { get; set; }
    public decimal Registration_SessionSalary { get; set; }
    public decimal Registration_CancelWage { get; set; }
    public decimal Registration_OrgSalary { get; set; }

    public decimal Class_Salary { get; set; }
    public decimal Class_SessionSalary { get; set; }
    public DateTime? Class_BeginDate { get; set; }
    public DateTime? Class_MidTermDate { get; set; }
    public DateTime? Class_EndDate { get; set; }
    public DateTime? Class_ExamDate { get; set; }

    /// <summary>
    /// These three properties are double, but the mapping converts through Convert.ToSingle, so the
    /// stored value passes through single precision before it is widened. Expect about seven
    /// significant digits here, not the full precision of a double.
    /// </summary>
    public double DiscountType_Amount { get; set; }

    public double Registration_Score { get; set; }
    public double Registration_Unit { get; set; }
    /// <summary>
    /// For these flags, a NULL column leaves false. A NULL therefore reads the same as an explicit
    /// 0 bit.
    /// </summary>
    public bool Registration_Canceled { get; set; }
    public bool Registration_Suspended { get; set; }
    public bool Registration_IsCompany { get; set; }

    /// <summary>
    /// For the non-nullable identifier and reference properties below, a NULL column leaves 0. The
    /// nullable ones (User, Exam, ExamScore) stay null instead.
    /// </summary>
    public long RegistrationDiscount_ID { get; set; }
    public long RegistrationDiscount_Registration_Ref { get; set; }
    public long RegistrationDiscount_DiscountType_Ref { get; set; }

    public long DiscountType_ID { get; set; }
    public long DiscountType_Branch_Ref { get; set; }

    public long Registration_ID { get; set; }

    public long Class_Course_Ref { get; set; }
    public long Class_ClassType_Ref { get; set; }
    public long CourseGroup_ID { get; set; }
    public long Class_Branch_Ref { get; set; }
    public long Class_Department_Ref { get; set; }
    public long Registration_Class_Ref { get; set; }
    public long Registration_Student_Ref { get; set; }
    /// <summary>
    /// Nullable references. A registration with no linked user, exam or exam score keeps null here,
    /// not 0.
    /// </summary>
    public long? Registration_User_Ref { get; set; }
    public long? Registration_Exam_Ref { get; set; }
    public long? Registration_ExamScore_Ref { get; set; }
    public long Class_Term_Ref { get; set; }

    /// <summary>
    /// For the string properties below, a NULL column leaves null, not an empty string.
    /// Convert.ToString only runs on non-NULL values.
    /// </summary>
    public string DiscountType_Name { get; set; }
    public string DiscountType_Description { get; set; }
    public string DiscountType_Code { get; set; }
    public string Registration_CancelDesc { get; set; }
    public string Registration_Description { get; set; }

    public string ClassType_Name { get; set; }
    public string CourseGroup_Name { get; set; }
    public string Class_Title { get; set; }
    public string Student_LFName { get; set; }
    public string Student_LLName { get; set; }
    public string Student_Picture { get; set; }
    public string Student_Father { get; set; }
    public string Student_Code { get; set; }
    public string Department_Name { get; set; }
    public string Branch_Name { get; set; }
    public string Branch_LName { get; set; }
    public string Student_NCode { get; set; }
    public string Student_FName { get; set; }
    public string Student_LName { get; set; }
    public string Student_Phone { get; set; }
    public string Student_Mobile { get; set; }
    public string Class_Property { get; set; }
    public string Class_Description { get; set; }
    public string Course_Name { get; set; }
    public string Course_LName { get; set; }
    public string Term_Name { get; set; }
    public string Term_LName { get; set; }

    /// <summary>
    /// Returns the total number of matching report rows. It passes the same filter set as the paged
    /// methods but no PageNo or RowCount, so it gives the full total that pages are cut from when
    /// the same arguments are used. For example, a total of 45 with RowCount 20 spans three pages.
    /// Returns 0 if the procedure yields no rows.
    /// </summary>
    public static int SelectAllDiscountReportCount(long Branch_Company_Ref, long? Class_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Course_CourseGroup_Ref = null, long? Class_Course_Ref = null, long? Registration_Class_Ref = null, long? Class_ClassType_Ref = null, long? Registration_Student_Ref = null, long? RegistrationDiscount_DiscountType_Ref = null, int? DiscountType_Type = null)
    {
        // Stays 0 when the reader returns no first row.
        int _retValue = 0;
        // The connection string is looked up by name on every call. If the DefaultConnection entry
        // is absent from configuration, the indexer returns null and the property access throws
        // before any database work.
        SqlConnection _myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand _comm = new SqlCommand("SelectAllDiscountReportCount", _myConnection);
        _comm.CommandType = CommandType.StoredProcedure;
        // The company reference is the only filter that is always sent, so every query is scoped
        // to one company.
        _comm.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
        // Each optional filter is added only when it has a value. Omitting the parameter leaves
        // the stored procedure's own default in effect, so a null argument means "no filter on
        // this column" rather than a comparison against SQL NULL. Parameter names must match the
        // procedure's declared names exactly.
        if (Class_Branch_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
        }
        if (Class_Department_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
        }
        if (Class_Term_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
        }
        if (Course_CourseGroup_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
        }
        if (Class_Course_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
        }
        if (Registration_Class_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
        }
        if (Class_ClassType_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
        }
        if (Registration_Student_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
        }
        if (RegistrationDiscount_DiscountType_Ref != null)
        {
            _comm.Parameters.AddWithValue("@RegistrationDiscount_DiscountType_Ref", RegistrationDiscount_DiscountType_Ref);
        }
        if (DiscountType_Type != null)
        {
            _comm.Parameters.AddWithValue("@DiscountType_Type", DiscountType_Type);
        }
        // The connection is opened only after all parameters are attached. The reader below needs
        // an open connection.
        _myConnection.Open();
        SqlDataReader dr = _comm.ExecuteReader();
        // Only the first row is read, and its first column is taken as the count. Any further rows
        // or columns are ignored.
        if (dr.Read())
        {
            // If the procedure returns NULL in this cell, Convert.ToInt32 on DBNull throws
            // InvalidCastException instead of yielding 0.
            _retValue = Convert.ToInt32(dr[0]);
        }
        // The reader is closed before the connection, and both are closed before returning. The
        // value is already copied into _retValue, so nothing depends on them afterwards.
        dr.Close();
        _myConnection.Close();
        return _retValue;
    }

    /// <summary>
    /// Returns one page of report rows as typed objects. PageNo and RowCount are passed straight to
    /// the procedure, which does the paging. Their numbering and meaning are decided there, not
    /// here. The filter arguments behave exactly as in SelectAllDiscountReportCount.
    /// </summary>
    public static List<DiscountReport> SelectAllDiscountReport(int PageNo, int RowCount,
        long Branch_Company_Ref, long? Class_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Course_CourseGroup_Ref = null, long? Class_Course_Ref = null, long? Registration_Class_Ref = null, long? Class_ClassType_Ref = null, long? Registration_Student_Ref = null, long? RegistrationDiscount_DiscountType_Ref = null, int? DiscountType_Type = null)
    {
        // An empty list is returned when no rows match; the method never returns null.
        List<DiscountReport> _list = new List<DiscountReport>();

        SqlConnection _myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand _comm = new SqlCommand("SelectAllDiscountReport", _myConnection);
        _comm.CommandType = CommandType.StoredProcedure;
        _comm.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
        if (Class_Branch_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
        }
        if (Class_Department_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
        }
        if (Class_Term_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
        }
        if (Course_CourseGroup_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
        }
        if (Class_Course_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
        }
        if (Registration_Class_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
        }
        if (Class_ClassType_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
        }
        if (Registration_Student_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
        }
        if (RegistrationDiscount_DiscountType_Ref != null)
        {
            _comm.Parameters.AddWithValue("@RegistrationDiscount_DiscountType_Ref", RegistrationDiscount_DiscountType_Ref);
        }
        if (DiscountType_Type != null)
        {
            _comm.Parameters.AddWithValue("@DiscountType_Type", DiscountType_Type);
        }
        // Paging parameters are always sent, after the optional filters. Named parameters make
        // their position irrelevant to the procedure.
        _comm.Parameters.AddWithValue("@PageNo", PageNo);
        _comm.Parameters.AddWithValue("@RowCount", RowCount);
        _myConnection.Open();
        // The reader streams the page row by row, and each row becomes a new object.
        SqlDataReader dr = _comm.ExecuteReader();
        while (dr.Read())
        {
            // A new object is created for each row, so defaults apply afresh and no value carries
            // over from the previous row.
            DiscountReport _obj = new DiscountReport();
            // Every column is read by name. If the procedure's result set lacks any of these
            // names, the indexer throws IndexOutOfRangeException, so the procedure must return all
            // of them even when they are NULL. Each value is tested against DBNull first because
            // the Convert calls would throw on DBNull for numeric, date and bool targets.
            if (dr["Registration_RegDate"] != DBNull.Value)
            {
                // Convert.ToDateTime accepts the boxed DateTime the reader returns for date and
                // datetime columns.
                _obj.Registration_RegDate = Convert.ToDateTime(dr["Registration_RegDate"]);
            }
            if (dr["Registration_CancelDate"] != DBNull.Value)
            {
                // Assigning the converted DateTime to the nullable property wraps it, so a present
                // date becomes a non-null value.
                _obj.Registration_CancelDate = Convert.ToDateTime(dr["Registration_CancelDate"]);
            }
            if (dr["DiscountType_Type"] != DBNull.Value)
            {
                _obj.DiscountType_Type = Convert.ToInt32(dr["DiscountType_Type"]);
            }
            if (dr["Registration_SessionCount"] != DBNull.Value)
            {
                _obj.Registration_SessionCount = Convert.ToInt32(dr["Registration_SessionCount"]);
            }
            if (dr["Registration_Tax"] != DBNull.Value)
            {
                _obj.Registration_Tax = Convert.ToInt32(dr["Registration_Tax"]);
            }
            if (dr["Registration_ForceTax"] != DBNull.Value)
            {
                _obj.Registration_ForceTax = Convert.ToInt32(dr["Registration_ForceTax"]);
            }
            if (dr["Class_Capacity"] != DBNull.Value)
            {
                _obj.Class_Capacity = Convert.ToInt32(dr["Class_Capacity"]);
            }
            if (dr["Class_SessionCount"] != DBNull.Value)
            {
                _obj.Class_SessionCount = Convert.ToInt32(dr["Class_SessionCount"]);
            }
            if (dr["Class_Duration"] != DBNull.Value)
            {
                _obj.Class_Duration = Convert.ToInt32(dr["Class_Duration"]);
            }
            if (dr["Class_Sex"] != DBNull.Value)
            {
                _obj.Class_Sex = Convert.ToInt32(dr["Class_Sex"]);
            }
            if (dr["RegistrationDiscount_Value"] != DBNull.Value)
            {
                _obj.RegistrationDiscount_Value = Convert.ToDecimal(dr["RegistrationDiscount_Value"]);
            }
            if (dr["Registration_Salary"] != DBNull.Value)
            {
                _obj.Registration_Salary = Convert.ToDecimal(dr["Registration_Salary"]);
            }
            if (dr["Registration_SessionSalary"] != DBNull.Value)
            {
                _obj.Registration_SessionSalary = Convert.ToDecimal(dr["Registration_SessionSalary"]);
            }
            if (dr["Registration_CancelWage"] != DBNull.Value)
            {
                _obj.Registration_CancelWage = Convert.ToDecimal(dr["Registration_CancelWage"]);
            }
            if (dr["Registration_OrgSalary"] != DBNull.Value)
            {
                _obj.Registration_OrgSalary = Convert.ToDecimal(dr["Registration_OrgSalary"]);
            }
            if (dr["Class_Salary"] != DBNull.Value)
            {
                _obj.Class_Salary = Convert.ToDecimal(dr["Class_Salary"]);
            }
            if (dr["Class_SessionSalary"] != DBNull.Value)
            {
                _obj.Class_SessionSalary = Convert.ToDecimal(dr["Class_SessionSalary"]);
            }
            if (dr["Class_BeginDate"] != DBNull.Value)
            {
                _obj.Class_BeginDate = Convert.ToDateTime(dr["Class_BeginDate"]);
            }
            if (dr["Class_MidTermDate"] != DBNull.Value)
            {
                _obj.Class_MidTermDate = Convert.ToDateTime(dr["Class_MidTermDate"]);
            }
            if (dr["Class_EndDate"] != DBNull.Value)
            {
                _obj.Class_EndDate = Convert.ToDateTime(dr["Class_EndDate"]);
            }
            if (dr["Class_ExamDate"] != DBNull.Value)
            {
                _obj.Class_ExamDate = Convert.ToDateTime(dr["Class_ExamDate"]);
            }
            if (dr["DiscountType_Amount"] != DBNull.Value)
            {
                // Convert.ToSingle narrows the column to float, and assignment widens it back to
                // double. A value such as 0.1 therefore comes back as the nearest float, not the
                // nearest double.
                _obj.DiscountType_Amount = Convert.ToSingle(dr["DiscountType_Amount"]);
            }
            if (dr["Registration_Score"] != DBNull.Value)
            {
                _obj.Registration_Score = Convert.ToSingle(dr["Registration_Score"]);
            }
            if (dr["Registration_Unit"] != DBNull.Value)
            {
                _obj.Registration_Unit = Convert.ToSingle(dr["Registration_Unit"]);
            }
            if (dr["Registration_Canceled"] != DBNull.Value)
            {
                // Convert.ToBoolean takes the boxed bool the reader returns for a bit column. A
                // numeric column would also convert, with 0 giving false and any other value
                // giving true.
                _obj.Registration_Canceled = Convert.ToBoolean(dr["Registration_Canceled"]);
            }
            if (dr["Registration_Suspended"] != DBNull.Value)
            {
                _obj.Registration_Suspended = Convert.ToBoolean(dr["Registration_Suspended"]);
            }
            if (dr["Registration_IsCompany"] != DBNull.Value)
            {
                _obj.Registration_IsCompany = Convert.ToBoolean(dr["Registration_IsCompany"]);
            }
            if (dr["RegistrationDiscount_ID"] != DBNull.Value)
            {
                _obj.RegistrationDiscount_ID = Convert.ToInt64(dr["RegistrationDiscount_ID"]);
            }
            if (dr["RegistrationDiscount_Registration_Ref"] != DBNull.Value)
            {
                _obj.RegistrationDiscount_Registration_Ref = Convert.ToInt64(dr["RegistrationDiscount_Registration_Ref"]);
            }
            if (dr["RegistrationDiscount_DiscountType_Ref"] != DBNull.Value)
            {
                _obj.RegistrationDiscount_DiscountType_Ref = Convert.ToInt64(dr["RegistrationDiscount_DiscountType_Ref"]);
            }
            if (dr["DiscountType_ID"] != DBNull.Value)
            {
                _obj.DiscountType_ID = Convert.ToInt64(dr["DiscountType_ID"]);
            }
            if (dr["DiscountType_Branch_Ref"] != DBNull.Value)
            {
                _obj.DiscountType_Branch_Ref = Convert.ToInt64(dr["DiscountType_Branch_Ref"]);
            }
            if (dr["Registration_ID"] != DBNull.Value)
            {
                _obj.Registration_ID = Convert.ToInt64(dr["Registration_ID"]);
            }
            if (dr["Class_Course_Ref"] != DBNull.Value)
            {
                _obj.Class_Course_Ref = Convert.ToInt64(dr["Class_Course_Ref"]);
            }
            if (dr["Class_ClassType_Ref"] != DBNull.Value)
            {
                _obj.Class_ClassType_Ref = Convert.ToInt64(dr["Class_ClassType_Ref"]);
            }
            if (dr["CourseGroup_ID"] != DBNull.Value)
            {
                _obj.CourseGroup_ID = Convert.ToInt64(dr["CourseGroup_ID"]);
            }
            if (dr["Class_Department_Ref"] != DBNull.Value)
            {
                _obj.Class_Department_Ref = Convert.ToInt64(dr["Class_Department_Ref"]);
            }
            if (dr["Class_Branch_Ref"] != DBNull.Value)
            {
                _obj.Class_Branch_Ref = Convert.ToInt64(dr["Class_Branch_Ref"]);
            }
            if (dr["Registration_Class_Ref"] != DBNull.Value)
            {
                _obj.Registration_Class_Ref = Convert.ToInt64(dr["Registration_Class_Ref"]);
            }
            if (dr["Registration_Student_Ref"] != DBNull.Value)
            {
                _obj.Registration_Student_Ref = Convert.ToInt64(dr["Registration_Student_Ref"]);
            }
            if (dr["Registration_User_Ref"] != DBNull.Value)
            {
                // A present value is stored as a long inside the nullable property. A NULL column
                // leaves it null, so null and 0 stay distinguishable here.
                _obj.Registration_User_Ref = Convert.ToInt64(dr["Registration_User_Ref"]);
            }
            if (dr["Registration_Exam_Ref"] != DBNull.Value)
            {
                _obj.Registration_Exam_Ref = Convert.ToInt64(dr["Registration_Exam_Ref"]);
            }
            if (dr["Registration_ExamScore_Ref"] != DBNull.Value)
            {
                _obj.Registration_ExamScore_Ref = Convert.ToInt64(dr["Registration_ExamScore_Ref"]);
            }
            if (dr["Class_Term_Ref"] != DBNull.Value)
            {
                _obj.Class_Term_Ref = Convert.ToInt64(dr["Class_Term_Ref"]);
            }
            if (dr["DiscountType_Name"] != DBNull.Value)
            {
                // Convert.ToString on a non-DBNull value returns its text unchanged for string
                // columns.
                _obj.DiscountType_Name = Convert.ToString(dr["DiscountType_Name"]);
            }
            if (dr["DiscountType_Description"] != DBNull.Value)
            {
                _obj.DiscountType_Description = Convert.ToString(dr["DiscountType_Description"]);
            }
            if (dr["DiscountType_Code"] != DBNull.Value)
            {
                _obj.DiscountType_Code = Convert.ToString(dr["DiscountType_Code"]);
            }
            if (dr["Registration_CancelDesc"] != DBNull.Value)
            {
                _obj.Registration_CancelDesc = Convert.ToString(dr["Registration_CancelDesc"]);
            }
            if (dr["Registration_Description"] != DBNull.Value)
            {
                _obj.Registration_Description = Convert.ToString(dr["Registration_Description"]);
            }
            if (dr["ClassType_Name"] != DBNull.Value)
            {
                _obj.ClassType_Name = Convert.ToString(dr["ClassType_Name"]);
            }
            if (dr["CourseGroup_Name"] != DBNull.Value)
            {
                _obj.CourseGroup_Name = Convert.ToString(dr["CourseGroup_Name"]);
            }
            if (dr["Class_Title"] != DBNull.Value)
            {
                _obj.Class_Title = Convert.ToString(dr["Class_Title"]);
            }
            if (dr["Student_LFName"] != DBNull.Value)
            {
                _obj.Student_LFName = Convert.ToString(dr["Student_LFName"]);
            }
            if (dr["Student_LLName"] != DBNull.Value)
            {
                _obj.Student_LLName = Convert.ToString(dr["Student_LLName"]);
            }
            if (dr["Student_Picture"] != DBNull.Value)
            {
                _obj.Student_Picture = Convert.ToString(dr["Student_Picture"]);
            }
            if (dr["Student_Father"] != DBNull.Value)
            {
                _obj.Student_Father = Convert.ToString(dr["Student_Father"]);
            }
            if (dr["Student_Code"] != DBNull.Value)
            {
                _obj.Student_Code = Convert.ToString(dr["Student_Code"]);
            }
            if (dr["Department_Name"] != DBNull.Value)
            {
                _obj.Department_Name = Convert.ToString(dr["Department_Name"]);
            }
            if (dr["Branch_Name"] != DBNull.Value)
            {
                _obj.Branch_Name = Convert.ToString(dr["Branch_Name"]);
            }
            if (dr["Branch_LName"] != DBNull.Value)
            {
                _obj.Branch_LName = Convert.ToString(dr["Branch_LName"]);
            }
            if (dr["Student_NCode"] != DBNull.Value)
            {
                _obj.Student_NCode = Convert.ToString(dr["Student_NCode"]);
            }
            if (dr["Student_FName"] != DBNull.Value)
            {
                _obj.Student_FName = Convert.ToString(dr["Student_FName"]);
            }
            if (dr["Student_LName"] != DBNull.Value)
            {
                _obj.Student_LName = Convert.ToString(dr["Student_LName"]);
            }
            if (dr["Student_Phone"] != DBNull.Value)
            {
                _obj.Student_Phone = Convert.ToString(dr["Student_Phone"]);
            }
            if (dr["Student_Mobile"] != DBNull.Value)
            {
                _obj.Student_Mobile = Convert.ToString(dr["Student_Mobile"]);
            }
            if (dr["Class_Property"] != DBNull.Value)
            {
                _obj.Class_Property = Convert.ToString(dr["Class_Property"]);
            }
            if (dr["Class_Description"] != DBNull.Value)
            {
                _obj.Class_Description = Convert.ToString(dr["Class_Description"]);
            }
            if (dr["Course_Name"] != DBNull.Value)
            {
                _obj.Course_Name = Convert.ToString(dr["Course_Name"]);
            }
            if (dr["Course_LName"] != DBNull.Value)
            {
                _obj.Course_LName = Convert.ToString(dr["Course_LName"]);
            }
            if (dr["Term_Name"] != DBNull.Value)
            {
                _obj.Term_Name = Convert.ToString(dr["Term_Name"]);
            }
            if (dr["Term_LName"] != DBNull.Value)
            {
                _obj.Term_LName = Convert.ToString(dr["Term_LName"]);
            }
            // The object is added only after every column has been mapped. An exception part-way
            // through a row prevents that row from being added and ends the method.
            _list.Add(_obj);
        }
        // The reader is closed before the connection, and the list is built fully before either is
        // closed, so the returned objects hold no link to the database.
        dr.Close();
        _myConnection.Close();
        return _list;
    }

    /// <summary>
    /// Returns the same page as SelectAllDiscountReport, from the same procedure with the same
    /// parameters, but as a DataTable. Columns, names and types come from the result set itself
    /// rather than from the property list, so NULL cells stay DBNull.Value instead of being
    /// replaced by defaults. A column the procedure adds or drops shows up here without any code
    /// change.
    /// </summary>
    public static DataTable SelectAllDiscountReportDT(int PageNo, int RowCount,
        long Branch_Company_Ref, long? Class_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Course_CourseGroup_Ref = null, long? Class_Course_Ref = null, long? Registration_Class_Ref = null, long? Class_ClassType_Ref = null, long? Registration_Student_Ref = null, long? RegistrationDiscount_DiscountType_Ref = null, int? DiscountType_Type = null)
    {
        // The table name is the procedure name, which is how the table is identified if it is
        // later placed in a DataSet or serialised.
        DataTable _dt = new DataTable("SelectAllDiscountReport");

        SqlConnection _myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand _comm = new SqlCommand("SelectAllDiscountReport", _myConnection);
        _comm.CommandType = CommandType.StoredProcedure;
        _comm.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
        if (Class_Branch_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
        }
        if (Class_Department_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
        }
        if (Class_Term_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
        }
        if (Course_CourseGroup_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
        }
        if (Class_Course_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
        }
        if (Registration_Class_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
        }
        if (Class_ClassType_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
        }
        if (Registration_Student_Ref != null)
        {
            _comm.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
        }
        if (RegistrationDiscount_DiscountType_Ref != null)
        {
            _comm.Parameters.AddWithValue("@RegistrationDiscount_DiscountType_Ref", RegistrationDiscount_DiscountType_Ref);
        }
        if (DiscountType_Type != null)
        {
            _comm.Parameters.AddWithValue("@DiscountType_Type", DiscountType_Type);
        }
        _comm.Parameters.AddWithValue("@PageNo", PageNo);
        _comm.Parameters.AddWithValue("@RowCount", RowCount);
        // The adapter uses _comm as its select command, so all the parameters added above go with
        // it.
        SqlDataAdapter da = new SqlDataAdapter(_comm);

        // Fill opens and closes a closed connection on its own. Because the connection is opened
        // here first, Fill leaves it open, and the explicit Close below is what releases it.
        _myConnection.Open();
        // Fill creates the table's columns from the result schema on first use and appends one
        // DataRow per returned row. When nothing matches, the table comes back with no rows.
        da.Fill(_dt);
        _myConnection.Close();
        return _dt;
    }

}
}
