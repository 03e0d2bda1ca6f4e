/*
 * Reads and writes course rows in SQL Server through stored procedures, one per operation. Every
 * static method builds its own connection from the "DefaultConnection" connection string and a
 * command set to call a procedure by name. It binds parameters either from its arguments or from a
 * course object's properties, runs the call and closes the connection. Insert writes the
 * procedure's return value back into the caller's object as its ID. The list and single-row
 * readers build a fresh object per row and skip DBNull columns, so those properties keep their
 * defaults. Instances carry only property values; no connection or other state is shared between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace QuameTia
{
/// <summary>
/// Holds one course row plus two display names from its course group, and hosts all course database
/// calls as static methods that take or return these objects.
/// </summary>
public class Edu_Course
{
    public long Course_ID { set; get; }
    public long Course_CourseGroup_Ref { set; get; }
    /// <summary>
    /// Nullable, so a course without a branch reads back as null; every reader leaves it null when
    /// the column is DBNull.
    /// </summary>
    public long? Course_Branch_Ref { set; get; }
    /// <summary>
    /// Same null handling as the branch reference: DBNull in the row leaves this null.
    /// </summary>
    public long? Course_Department_Ref { set; get; }
    public string Course_Name { set; get; }
    public string Course_LName { set; get; }
    public decimal Course_Salary { set; get; }
    public decimal Course_SalaryPerSession { set; get; }
    public string Course_StandardCode { set; get; }
    public int Course_SessionCount { set; get; }
    public bool Course_Archive { set; get; }
    public int Course_WaitCount { set; get; }
    /// <summary>
    /// Only the readers set this. InsertEdu_Course and UpdateEdu_Course never send it, and the two
    /// order methods pass just the course ID and leave any change to their procedures.
    /// </summary>
    public long Course_Order { set; get; }
    public string Course_Picture { set; get; }
    public string Course_Description { set; get; }
    public bool Course_ShowRegCount { set; get; }
    public bool Course_StudentShowReg { set; get; }
    public bool Course_StudentShowWait { set; get; }
    /// <summary>
    /// A float, matching a SQL real column; every reader converts it with Convert.ToSingle.
    /// </summary>
    public float Course_Unit { set; get; }
    public int Course_Duration { set; get; }
    public decimal Course_ForceSalary { set; get; }
    public bool Course_ShowPortal { set; get; }
    public string Course_LicenseNo { set; get; }
    /// <summary>
    /// Nullable, so a missing license date stays null instead of becoming DateTime.MinValue.
    /// </summary>
    public DateTime? Course_LicenseDate { set; get; }
    /// <summary>
    /// These two group names are filled only by the four list methods. SelectEdu_Course and
    /// SelectEdu_Course_Next do not read them, so they stay null there, and Insert and Update never
    /// send them.
    /// </summary>
    public string CourseGroup_Name { set; get; }
    public string CourseGroup_LName { set; get; }
    //-----------------------Functions--------------------
    public static int DeleteEdu_Course(long Course_ID)
    {
        // The connection string is looked up on every call. If no "DefaultConnection" entry
        // exists, the indexer yields null and reading ConnectionString throws a
        // NullReferenceException.
        SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand myCommand = new SqlCommand("DeleteEdu_Course", myCon);
        // With CommandType.StoredProcedure the command text is taken as a procedure name, and
        // parameters are matched to it by their @ names.
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.Parameters.AddWithValue("@Course_ID", Course_ID);
        myCon.Open();
        // The count comes from the procedure's own row reporting, so 0 and -1 mean different
        // things to a caller.
        int myReturn = myCommand.ExecuteNonQuery();
        // Close hands the connection back to the ADO.NET pool; it is only reached when Open and
        // the execute both succeed.
        myCon.Close();
        return myReturn;
    }

    /// <summary>
    /// Sends only the course ID; how the order value moves is decided inside the procedure. The
    /// return value has the same rows-affected meaning as in DeleteEdu_Course.
    /// </summary>
    public static int IncreaseEdu_CourseOrder(long Course_ID)
    {
        SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand myCommand = new SqlCommand("IncreaseEdu_CourseOrder", myCon);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.Parameters.AddWithValue("@Course_ID", Course_ID);
        myCon.Open();
        int myReturn = myCommand.ExecuteNonQuery();
        myCon.Close();
        return myReturn;
    }

    public static int DecreaseEdu_CourseOrder(long Course_ID)
    {
        SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand myCommand = new SqlCommand("DecreaseEdu_CourseOrder", myCon);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.Parameters.AddWithValue("@Course_ID", Course_ID);
        myCon.Open();
        int myReturn = myCommand.ExecuteNonQuery();
        myCon.Close();
        return myReturn;
    }

    /// <summary>
    /// Sends every editable column except the ID and the order, then takes the new ID from the
    /// procedure's RETURN value. Example: if the procedure ends with RETURN 57, course.Course_ID
    /// becomes 57 when the call completes.
    /// </summary>
    public static void InsertEdu_Course(ref Edu_Course course)
    {
        SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand myCommand = new SqlCommand("InsertEdu_Course", myCon);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", course.Course_CourseGroup_Ref);
        // These two references are nullable, so a course with no branch or department passes a
        // null value for them.
        myCommand.Parameters.AddWithValue("@Course_Branch_Ref", course.Course_Branch_Ref);
        myCommand.Parameters.AddWithValue("@Course_Department_Ref", course.Course_Department_Ref);
        myCommand.Parameters.AddWithValue("@Course_Name", course.Course_Name);
        myCommand.Parameters.AddWithValue("@Course_LName", course.Course_LName);
        myCommand.Parameters.AddWithValue("@Course_Salary", course.Course_Salary);
        myCommand.Parameters.AddWithValue("@Course_SalaryPerSession", course.Course_SalaryPerSession);
        myCommand.Parameters.AddWithValue("@Course_StandardCode", course.Course_StandardCode);
        myCommand.Parameters.AddWithValue("@Course_SessionCount", course.Course_SessionCount);
        myCommand.Parameters.AddWithValue("@Course_Archive", course.Course_Archive);
        myCommand.Parameters.AddWithValue("@Course_WaitCount", course.Course_WaitCount);
        myCommand.Parameters.AddWithValue("@Course_Picture", course.Course_Picture);
        myCommand.Parameters.AddWithValue("@Course_Description", course.Course_Description);
        myCommand.Parameters.AddWithValue("@Course_ShowRegCount", course.Course_ShowRegCount);
        myCommand.Parameters.AddWithValue("@Course_StudentShowReg", course.Course_StudentShowReg);
        myCommand.Parameters.AddWithValue("@Course_StudentShowWait", course.Course_StudentShowWait);
        myCommand.Parameters.AddWithValue("@Course_Unit", course.Course_Unit);
        myCommand.Parameters.AddWithValue("@Course_Duration", course.Course_Duration);
        myCommand.Parameters.AddWithValue("@Course_ForceSalary", course.Course_ForceSalary);
        myCommand.Parameters.AddWithValue("@Course_ShowPortal", course.Course_ShowPortal);
        myCommand.Parameters.AddWithValue("@Course_LicenseNo", course.Course_LicenseNo);
        // Nullable like the references above; a course without a license date passes null.
        myCommand.Parameters.AddWithValue("@Course_LicenseDate", course.Course_LicenseDate);
        // A ReturnValue parameter is not sent to the procedure; SqlClient fills it with the
        // procedure's RETURN status once execution completes.
        SqlParameter returnPar = new SqlParameter("@RETURN_VALUE",SqlDbType.BigInt);
        returnPar.Direction = ParameterDirection.ReturnValue;
        myCommand.Parameters.Add(returnPar);
        myCon.Open();
        // The return value is only populated after the command has run, so it must be read after
        // this call and not before it.
        myCommand.ExecuteNonQuery();
        // Convert.ToInt64 turns a null into 0, and a procedure that ends without an explicit
        // RETURN reports 0. In either case Course_ID stays 0.
        course.Course_ID = Convert.ToInt64(returnPar.Value);
        myCon.Close();
    }

    /// <summary>
    /// Rewrites the row picked by course.Course_ID from the object's properties. The branch and
    /// department references and the order are not sent, so changes to them on the object do not
    /// reach the procedure. Nothing is returned, so the caller cannot tell whether a row matched.
    /// </summary>
    public static void UpdateEdu_Course(Edu_Course course)
    {
        SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand myCommand = new SqlCommand("UpdateEdu_Course", myCon);
        myCommand.CommandType = CommandType.StoredProcedure;
        // The key that picks the row. An object never passed through InsertEdu_Course or a reader
        // still has 0 here, and that 0 is what the procedure receives.
        myCommand.Parameters.AddWithValue("@Course_ID", course.Course_ID);
        myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", course.Course_CourseGroup_Ref);
        myCommand.Parameters.AddWithValue("@Course_Name", course.Course_Name);
        myCommand.Parameters.AddWithValue("@Course_LName", course.Course_LName);
        myCommand.Parameters.AddWithValue("@Course_Salary", course.Course_Salary);
        myCommand.Parameters.AddWithValue("@Course_SalaryPerSession", course.Course_SalaryPerSession);
        myCommand.Parameters.AddWithValue("@Course_StandardCode", course.Course_StandardCode);
        myCommand.Parameters.AddWithValue("@Course_SessionCount", course.Course_SessionCount);
        myCommand.Parameters.AddWithValue("@Course_Archive", course.Course_Archive);
        myCommand.Parameters.AddWithValue("@Course_WaitCount", course.Course_WaitCount);
        myCommand.Parameters.AddWithValue("@Course_Picture", course.Course_Picture);
        myCommand.Parameters.AddWithValue("@Course_Description", course.Course_Description);
        myCommand.Parameters.AddWithValue("@Course_ShowRegCount", course.Course_ShowRegCount);
        myCommand.Parameters.AddWithValue("@Course_StudentShowReg", course.Course_StudentShowReg);
        myCommand.Parameters.AddWithValue("@Course_StudentShowWait", course.Course_StudentShowWait);
        myCommand.Parameters.AddWithValue("@Course_Unit", course.Course_Unit);
        myCommand.Parameters.AddWithValue("@Course_Duration", course.Course_Duration);
        myCommand.Parameters.AddWithValue("@Course_ForceSalary", course.Course_ForceSalary);
        myCommand.Parameters.AddWithValue("@Course_ShowPortal", course.Course_ShowPortal);
        myCommand.Parameters.AddWithValue("@Course_LicenseNo", course.Course_LicenseNo);
        myCommand.Parameters.AddWithValue("@Course_LicenseDate", course.Course_LicenseDate);
        myCon.Open();
        myCommand.ExecuteNonQuery();
        myCon.Close();
    }

    public static List<Edu_Course> SelectAllEdu_Course(long CourseGroup_Company_Ref, long? Course_Branch_Ref = null, long? Course_Department_Ref = null, long? Course_CourseGroup_Ref = null, bool? Course_Archive = null, bool? CheckBranchAccess = null, bool? Course_StudentShowReg = null, bool? Course_StudentShowWait = null, bool? Course_ShowPortal = null)
    {
        List<Edu_Course> CourseList = new List<Edu_Course>();
        SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand myCommand = new SqlCommand("SelectAllEdu_Course", myCon);
        myCommand.CommandType = CommandType.StoredProcedure;
        // The company reference is the one filter that is always sent.
        myCommand.Parameters.AddWithValue("@CourseGroup_Company_Ref", CourseGroup_Company_Ref);
        // A null argument means "no filter": the parameter is left out entirely, so the
        // procedure's own default for it applies.
        if (Course_Branch_Ref.HasValue)
        {
            myCommand.Parameters.AddWithValue("@Course_Branch_Ref", Course_Branch_Ref);
        }
        if (Course_Department_Ref.HasValue)
        {
            myCommand.Parameters.AddWithValue("@Course_Department_Ref", Course_Department_Ref);
        }
        if (Course_CourseGroup_Ref.HasValue)
        {
            myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
        }
        if (Course_Archive.HasValue)
        {
            myCommand.Parameters.AddWithValue("@Course_Archive", Course_Archive);
        }
        // This one is not a course column; it is a switch handed to the procedure and never read
        // back into the objects.
        if (CheckBranchAccess.HasValue)
        {
            myCommand.Parameters.AddWithValue("@CheckBranchAccess", CheckBranchAccess);
        }
        if (Course_StudentShowReg.HasValue)
        {
            myCommand.Parameters.AddWithValue("@Course_StudentShowReg", Course_StudentShowReg);
        }
        if (Course_StudentShowWait.HasValue)
        {
            myCommand.Parameters.AddWithValue("@Course_StudentShowWait", Course_StudentShowWait);
        }
        if (Course_ShowPortal.HasValue)
        {
            myCommand.Parameters.AddWithValue("@Course_ShowPortal", Course_ShowPortal);
        }
        // If the procedure yields no rows, the loop never runs and the caller gets an empty list,
        // not null.
        myCon.Open();
        // The reader keeps the connection busy until it is closed, which is why it is closed
        // before the connection at the end.
        SqlDataReader myReader = myCommand.ExecuteReader();
        while (myReader.Read())
        {
            // A new object per row, so list entries never share property values.
            Edu_Course myCourse = new Edu_Course();
            // Convert.ToDateTime throws an InvalidCastException on DBNull.Value, so the check is
            // what lets an empty license date stay null.
            if (myReader["Course_LicenseDate"] != DBNull.Value) { myCourse.Course_LicenseDate = Convert.ToDateTime(myReader["Course_LicenseDate"]); }
            // For non-nullable numbers, a DBNull column leaves the default, so a missing session
            // count reads as 0, not as absent.
            if (myReader["Course_SessionCount"] != DBNull.Value) { myCourse.Course_SessionCount = Convert.ToInt32(myReader["Course_SessionCount"]); }
            if (myReader["Course_WaitCount"] != DBNull.Value) { myCourse.Course_WaitCount = Convert.ToInt32(myReader["Course_WaitCount"]); }
            if (myReader["Course_Duration"] != DBNull.Value) { myCourse.Course_Duration = Convert.ToInt32(myReader["Course_Duration"]); }
            if (myReader["Course_Salary"] != DBNull.Value) { myCourse.Course_Salary = Convert.ToDecimal(myReader["Course_Salary"]); }
            if (myReader["Course_SalaryPerSession"] != DBNull.Value) { myCourse.Course_SalaryPerSession = Convert.ToDecimal(myReader["Course_SalaryPerSession"]); }
            if (myReader["Course_ForceSalary"] != DBNull.Value) { myCourse.Course_ForceSalary = Convert.ToDecimal(myReader["Course_ForceSalary"]); }
            if (myReader["Course_Unit"] != DBNull.Value) { myCourse.Course_Unit = Convert.ToSingle(myReader["Course_Unit"]); }
            // The flags behave the same way: DBNull leaves false, which cannot be told apart from
            // a stored false.
            if (myReader["Course_Archive"] != DBNull.Value) { myCourse.Course_Archive = Convert.ToBoolean(myReader["Course_Archive"]); }
            if (myReader["Course_ShowRegCount"] != DBNull.Value) { myCourse.Course_ShowRegCount = Convert.ToBoolean(myReader["Course_ShowRegCount"]); }
            if (myReader["Course_StudentShowReg"] != DBNull.Value) { myCourse.Course_StudentShowReg = Convert.ToBoolean(myReader["Course_StudentShowReg"]); }
            if (myReader["Course_StudentShowWait"] != DBNull.Value) { myCourse.Course_StudentShowWait = Convert.ToBoolean(myReader["Course_StudentShowWait"]); }
            if (myReader["Course_ShowPortal"] != DBNull.Value) { myCourse.Course_ShowPortal = Convert.ToBoolean(myReader["Course_ShowPortal"]); }
            // Columns are looked up by name. A result set without any one of these names throws an
            // IndexOutOfRangeException, so the procedure must return all of them.
            if (myReader["Course_ID"] != DBNull.Value) { myCourse.Course_ID = Convert.ToInt64(myReader["Course_ID"]); }
            if (myReader["Course_Branch_Ref"] != DBNull.Value) { myCourse.Course_Branch_Ref = Convert.ToInt64(myReader["Course_Branch_Ref"]); }
            if (myReader["Course_Department_Ref"] != DBNull.Value) { myCourse.Course_Department_Ref = Convert.ToInt64(myReader["Course_Department_Ref"]); }
            if (myReader["Course_CourseGroup_Ref"] != DBNull.Value) { myCourse.Course_CourseGroup_Ref = Convert.ToInt64(myReader["Course_CourseGroup_Ref"]); }
            if (myReader["Course_Order"] != DBNull.Value) { myCourse.Course_Order = Convert.ToInt64(myReader["Course_Order"]); }
            // For strings the check keeps null. Convert.ToString(DBNull.Value) would instead give
            // an empty string.
            if (myReader["Course_Name"] != DBNull.Value) { myCourse.Course_Name = Convert.ToString(myReader["Course_Name"]); }
            if (myReader["Course_LName"] != DBNull.Value) { myCourse.Course_LName = Convert.ToString(myReader["Course_LName"]); }
            if (myReader["Course_StandardCode"] != DBNull.Value) { myCourse.Course_StandardCode = Convert.ToString(myReader["Course_StandardCode"]); }
            if (myReader["Course_Picture"] != DBNull.Value) { myCourse.Course_Picture = Convert.ToString(myReader["Course_Picture"]); }
            if (myReader["Course_Description"] != DBNull.Value) { myCourse.Course_Description = Convert.ToString(myReader["Course_Description"]); }
            if (myReader["Course_LicenseNo"] != DBNull.Value) { myCourse.Course_LicenseNo = Convert.ToString(myReader["Course_LicenseNo"]); }
            // The group display names must also be present in this result set; they are the values
            // that the single-row reads leave null.
            if (myReader["CourseGroup_Name"] != DBNull.Value) { myCourse.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]); }
            if (myReader["CourseGroup_LName"] != DBNull.Value) { myCourse.CourseGroup_LName = Convert.ToString(myReader["CourseGroup_LName"]); }
            CourseList.Add(myCourse);
        }
        // The reader is closed first, then the connection, as the reader holds it while open.
        myReader.Close();
        myCon.Close();
        return CourseList;
    }

    /// <summary>
    /// Lists courses for one student within a company and branch. Department and group are optional
    /// filters, and CheckCondition is always sent. Each row is mapped exactly as in
    /// SelectAllEdu_Course.
    /// </summary>
    public static List<Edu_Course> SelectAllEdu_CourseForStudent(long Student_ID, long CourseGroup_Company_Ref, long Course_Branch_Ref, long? Course_Department_Ref = null, long? Course_CourseGroup_Ref = null, bool CheckCondition = false)
    {
        List<Edu_Course> CourseList = new List<Edu_Course>();
        SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand myCommand = new SqlCommand("SelectAllEdu_CourseForStudent", myCon);
        myCommand.CommandType = CommandType.StoredProcedure;
        // The student ID, company and branch are required, so all three are always bound.
        myCommand.Parameters.AddWithValue("@Student_ID", Student_ID);
        myCommand.Parameters.AddWithValue("@CourseGroup_Company_Ref", CourseGroup_Company_Ref);
        myCommand.Parameters.AddWithValue("@Course_Branch_Ref", Course_Branch_Ref);
        if (Course_Department_Ref.HasValue)
        {
            myCommand.Parameters.AddWithValue("@Course_Department_Ref", Course_Department_Ref);
        }
        if (Course_CourseGroup_Ref.HasValue)
        {
            myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
        }
        // Always sent, false by default, so the procedure always gets an explicit value here,
        // unlike the optional filters above.
        myCommand.Parameters.AddWithValue("@CheckCondition", CheckCondition);
        myCon.Open();
        SqlDataReader myReader = myCommand.ExecuteReader();
        // The row mapping matches the other list methods line for line. A column added to or
        // dropped from the procedures needs the same edit in all four list methods and both
        // single-row reads.
        while (myReader.Read())
        {
            Edu_Course myCourse = new Edu_Course();
            if (myReader["Course_LicenseDate"] != DBNull.Value) { myCourse.Course_LicenseDate = Convert.ToDateTime(myReader["Course_LicenseDate"]); }
            if (myReader["Course_SessionCount"] != DBNull.Value) { myCourse.Course_SessionCount = Convert.ToInt32(myReader["Course_SessionCount"]); }
            if (myReader["Course_WaitCount"] != DBNull.Value) { myCourse.Course_WaitCount = Convert.ToInt32(myReader["Course_WaitCount"]); }
            if (myReader["Course_Duration"] != DBNull.Value) { myCourse.Course_Duration = Convert.ToInt32(myReader["Course_Duration"]); }
            if (myReader["Course_Salary"] != DBNull.Value) { myCourse.Course_Salary = Convert.ToDecimal(myReader["Course_Salary"]); }
            if (myReader["Course_SalaryPerSession"] != DBNull.Value) { myCourse.Course_SalaryPerSession = Convert.ToDecimal(myReader["Course_SalaryPerSession"]); }
            if (myReader["Course_ForceSalary"] != DBNull.Value) { myCourse.Course_ForceSalary = Convert.ToDecimal(myReader["Course_ForceSalary"]); }
            if (myReader["Course_Unit"] != DBNull.Value) { myCourse.Course_Unit = Convert.ToSingle(myReader["Course_Unit"]); }
            if (myReader["Course_Archive"] != DBNull.Value) { myCourse.Course_Archive = Convert.ToBoolean(myReader["Course_Archive"]); }
            if (myReader["Course_ShowRegCount"] != DBNull.Value) { myCourse.Course_ShowRegCount = Convert.ToBoolean(myReader["Course_ShowRegCount"]); }
            if (myReader["Course_StudentShowReg"] != DBNull.Value) { myCourse.Course_StudentShowReg = Convert.ToBoolean(myReader["Course_StudentShowReg"]); }
            if (myReader["Course_StudentShowWait"] != DBNull.Value) { myCourse.Course_StudentShowWait = Convert.ToBoolean(myReader["Course_StudentShowWait"]); }
            if (myReader["Course_ShowPortal"] != DBNull.Value) { myCourse.Course_ShowPortal = Convert.ToBoolean(myReader["Course_ShowPortal"]); }
            if (myReader["Course_ID"] != DBNull.Value) { myCourse.Course_ID = Convert.ToInt64(myReader["Course_ID"]); }
            if (myReader["Course_Branch_Ref"] != DBNull.Value) { myCourse.Course_Branch_Ref = Convert.ToInt64(myReader["Course_Branch_Ref"]); }
            if (myReader["Course_Department_Ref"] != DBNull.Value) { myCourse.Course_Department_Ref = Convert.ToInt64(myReader["Course_Department_Ref"]); }
            if (myReader["Course_CourseGroup_Ref"] != DBNull.Value) { myCourse.Course_CourseGroup_Ref = Convert.ToInt64(myReader["Course_CourseGroup_Ref"]); }
            if (myReader["Course_Order"] != DBNull.Value) { myCourse.Course_Order = Convert.ToInt64(myReader["Course_Order"]); }
            if (myReader["Course_Name"] != DBNull.Value) { myCourse.Course_Name = Convert.ToString(myReader["Course_Name"]); }
            if (myReader["Course_LName"] != DBNull.Value) { myCourse.Course_LName = Convert.ToString(myReader["Course_LName"]); }
            if (myReader["Course_StandardCode"] != DBNull.Value) { myCourse.Course_StandardCode = Convert.ToString(myReader["Course_StandardCode"]); }
            if (myReader["Course_Picture"] != DBNull.Value) { myCourse.Course_Picture = Convert.ToString(myReader["Course_Picture"]); }
            if (myReader["Course_Description"] != DBNull.Value) { myCourse.Course_Description = Convert.ToString(myReader["Course_Description"]); }
            if (myReader["Course_LicenseNo"] != DBNull.Value) { myCourse.Course_LicenseNo = Convert.ToString(myReader["Course_LicenseNo"]); }
            if (myReader["CourseGroup_Name"] != DBNull.Value) { myCourse.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]); }
            if (myReader["CourseGroup_LName"] != DBNull.Value) { myCourse.CourseGroup_LName = Convert.ToString(myReader["CourseGroup_LName"]); }
            CourseList.Add(myCourse);
        }
        myReader.Close();
        myCon.Close();
        return CourseList;
    }

    /// <summary>
    /// Lists courses for a company and a specific branch, with department and group as optional
    /// filters. The row mapping is the same as the other list methods.
    /// </summary>
    public static List<Edu_Course> SelectAllEdu_CourseForBranch(long CourseGroup_Company_Ref, long Course_Branch_Ref, long? Course_Department_Ref = null, long? Course_CourseGroup_Ref = null)
    {
        List<Edu_Course> CourseList = new List<Edu_Course>();
        SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand myCommand = new SqlCommand("SelectAllEdu_CourseForBranch", myCon);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.Parameters.AddWithValue("@CourseGroup_Company_Ref", CourseGroup_Company_Ref);
        // The branch is required here and always bound, while SelectAllEdu_Course sends it only
        // when the caller supplies one.
        myCommand.Parameters.AddWithValue("@Course_Branch_Ref", Course_Branch_Ref);
        if (Course_Department_Ref.HasValue)
        {
            myCommand.Parameters.AddWithValue("@Course_Department_Ref", Course_Department_Ref);
        }
        if (Course_CourseGroup_Ref.HasValue)
        {
            myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
        }
        myCon.Open();
        SqlDataReader myReader = myCommand.ExecuteReader();
        // Empty results again give an empty list; each row becomes its own object.
        while (myReader.Read())
        {
            Edu_Course myCourse = new Edu_Course();
            if (myReader["Course_LicenseDate"] != DBNull.Value) { myCourse.Course_LicenseDate = Convert.ToDateTime(myReader["Course_LicenseDate"]); }
            if (myReader["Course_SessionCount"] != DBNull.Value) { myCourse.Course_SessionCount = Convert.ToInt32(myReader["Course_SessionCount"]); }
            if (myReader["Course_WaitCount"] != DBNull.Value) { myCourse.Course_WaitCount = Convert.ToInt32(myReader["Course_WaitCount"]); }
            if (myReader["Course_Duration"] != DBNull.Value) { myCourse.Course_Duration = Convert.ToInt32(myReader["Course_Duration"]); }
            if (myReader["Course_Salary"] != DBNull.Value) { myCourse.Course_Salary = Convert.ToDecimal(myReader["Course_Salary"]); }
            if (myReader["Course_SalaryPerSession"] != DBNull.Value) { myCourse.Course_SalaryPerSession = Convert.ToDecimal(myReader["Course_SalaryPerSession"]); }
            if (myReader["Course_ForceSalary"] != DBNull.Value) { myCourse.Course_ForceSalary = Convert.ToDecimal(myReader["Course_ForceSalary"]); }
            if (myReader["Course_Unit"] != DBNull.Value) { myCourse.Course_Unit = Convert.ToSingle(myReader["Course_Unit"]); }
            if (myReader["Course_Archive"] != DBNull.Value) { myCourse.Course_Archive = Convert.ToBoolean(myReader["Course_Archive"]); }
            if (myReader["Course_ShowRegCount"] != DBNull.Value) { myCourse.Course_ShowRegCount = Convert.ToBoolean(myReader["Course_ShowRegCount"]); }
            if (myReader["Course_StudentShowReg"] != DBNull.Value) { myCourse.Course_StudentShowReg = Convert.ToBoolean(myReader["Course_StudentShowReg"]); }
            if (myReader["Course_StudentShowWait"] != DBNull.Value) { myCourse.Course_StudentShowWait = Convert.ToBoolean(myReader["Course_StudentShowWait"]); }
            if (myReader["Course_ShowPortal"] != DBNull.Value) { myCourse.Course_ShowPortal = Convert.ToBoolean(myReader["Course_ShowPortal"]); }
            if (myReader["Course_ID"] != DBNull.Value) { myCourse.Course_ID = Convert.ToInt64(myReader["Course_ID"]); }
            if (myReader["Course_Branch_Ref"] != DBNull.Value) { myCourse.Course_Branch_Ref = Convert.ToInt64(myReader["Course_Branch_Ref"]); }
            if (myReader["Course_Department_Ref"] != DBNull.Value) { myCourse.Course_Department_Ref = Convert.ToInt64(myReader["Course_Department_Ref"]); }
            if (myReader["Course_CourseGroup_Ref"] != DBNull.Value) { myCourse.Course_CourseGroup_Ref = Convert.ToInt64(myReader["Course_CourseGroup_Ref"]); }
            if (myReader["Course_Order"] != DBNull.Value) { myCourse.Course_Order = Convert.ToInt64(myReader["Course_Order"]); }
            if (myReader["Course_Name"] != DBNull.Value) { myCourse.Course_Name = Convert.ToString(myReader["Course_Name"]); }
            if (myReader["Course_LName"] != DBNull.Value) { myCourse.Course_LName = Convert.ToString(myReader["Course_LName"]); }
            if (myReader["Course_StandardCode"] != DBNull.Value) { myCourse.Course_StandardCode = Convert.ToString(myReader["Course_StandardCode"]); }
            if (myReader["Course_Picture"] != DBNull.Value) { myCourse.Course_Picture = Convert.ToString(myReader["Course_Picture"]); }
            if (myReader["Course_Description"] != DBNull.Value) { myCourse.Course_Description = Convert.ToString(myReader["Course_Description"]); }
            if (myReader["Course_LicenseNo"] != DBNull.Value) { myCourse.Course_LicenseNo = Convert.ToString(myReader["Course_LicenseNo"]); }
            if (myReader["CourseGroup_Name"] != DBNull.Value) { myCourse.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]); }
            if (myReader["CourseGroup_LName"] != DBNull.Value) { myCourse.CourseGroup_LName = Convert.ToString(myReader["CourseGroup_LName"]); }
            CourseList.Add(myCourse);
        }
        myReader.Close();
        myCon.Close();
        return CourseList;
    }

    /// <summary>
    /// Lists courses across a whole company: no branch parameter exists, and only department and
    /// group can narrow the result.
    /// </summary>
    public static List<Edu_Course> SelectAllEdu_CourseForCompany(long CourseGroup_Company_Ref, long? Course_Department_Ref = null, long? Course_CourseGroup_Ref = null)
    {
        List<Edu_Course> CourseList = new List<Edu_Course>();
        SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand myCommand = new SqlCommand("SelectAllEdu_CourseForCompany", myCon);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.Parameters.AddWithValue("@CourseGroup_Company_Ref", CourseGroup_Company_Ref);
        // A null department or group is left out, so the procedure's default for that parameter
        // applies.
        if (Course_Department_Ref.HasValue)
        {
            myCommand.Parameters.AddWithValue("@Course_Department_Ref", Course_Department_Ref);
        }
        if (Course_CourseGroup_Ref.HasValue)
        {
            myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
        }
        myCon.Open();
        SqlDataReader myReader = myCommand.ExecuteReader();
        // Same per-row mapping and DBNull handling as the other list methods.
        while (myReader.Read())
        {
            Edu_Course myCourse = new Edu_Course();
            if (myReader["Course_LicenseDate"] != DBNull.Value) { myCourse.Course_LicenseDate = Convert.ToDateTime(myReader["Course_LicenseDate"]); }
            if (myReader["Course_SessionCount"] != DBNull.Value) { myCourse.Course_SessionCount = Convert.ToInt32(myReader["Course_SessionCount"]); }
            if (myReader["Course_WaitCount"] != DBNull.Value) { myCourse.Course_WaitCount = Convert.ToInt32(myReader["Course_WaitCount"]); }
            if (myReader["Course_Duration"] != DBNull.Value) { myCourse.Course_Duration = Convert.ToInt32(myReader["Course_Duration"]); }
            if (myReader["Course_Salary"] != DBNull.Value) { myCourse.Course_Salary = Convert.ToDecimal(myReader["Course_Salary"]); }
            if (myReader["Course_SalaryPerSession"] != DBNull.Value) { myCourse.Course_SalaryPerSession = Convert.ToDecimal(myReader["Course_SalaryPerSession"]); }
            if (myReader["Course_ForceSalary"] != DBNull.Value) { myCourse.Course_ForceSalary = Convert.ToDecimal(myReader["Course_ForceSalary"]); }
            if (myReader["Course_Unit"] != DBNull.Value) { myCourse.Course_Unit = Convert.ToSingle(myReader["Course_Unit"]); }
            if (myReader["Course_Archive"] != DBNull.Value) { myCourse.Course_Archive = Convert.ToBoolean(myReader["Course_Archive"]); }
            if (myReader["Course_ShowRegCount"] != DBNull.Value) { myCourse.Course_ShowRegCount = Convert.ToBoolean(myReader["Course_ShowRegCount"]); }
            if (myReader["Course_StudentShowReg"] != DBNull.Value) { myCourse.Course_StudentShowReg = Convert.ToBoolean(myReader["Course_StudentShowReg"]); }
            if (myReader["Course_StudentShowWait"] != DBNull.Value) { myCourse.Course_StudentShowWait = Convert.ToBoolean(myReader["Course_StudentShowWait"]); }
            if (myReader["Course_ShowPortal"] != DBNull.Value) { myCourse.Course_ShowPortal = Convert.ToBoolean(myReader["Course_ShowPortal"]); }
            if (myReader["Course_ID"] != DBNull.Value) { myCourse.Course_ID = Convert.ToInt64(myReader["Course_ID"]); }
            if (myReader["Course_Branch_Ref"] != DBNull.Value) { myCourse.Course_Branch_Ref = Convert.ToInt64(myReader["Course_Branch_Ref"]); }
            if (myReader["Course_Department_Ref"] != DBNull.Value) { myCourse.Course_Department_Ref = Convert.ToInt64(myReader["Course_Department_Ref"]); }
            if (myReader["Course_CourseGroup_Ref"] != DBNull.Value) { myCourse.Course_CourseGroup_Ref = Convert.ToInt64(myReader["Course_CourseGroup_Ref"]); }
            if (myReader["Course_Order"] != DBNull.Value) { myCourse.Course_Order = Convert.ToInt64(myReader["Course_Order"]); }
            if (myReader["Course_Name"] != DBNull.Value) { myCourse.Course_Name = Convert.ToString(myReader["Course_Name"]); }
            if (myReader["Course_LName"] != DBNull.Value) { myCourse.Course_LName = Convert.ToString(myReader["Course_LName"]); }
            if (myReader["Course_StandardCode"] != DBNull.Value) { myCourse.Course_StandardCode = Convert.ToString(myReader["Course_StandardCode"]); }
            if (myReader["Course_Picture"] != DBNull.Value) { myCourse.Course_Picture = Convert.ToString(myReader["Course_Picture"]); }
            if (myReader["Course_Description"] != DBNull.Value) { myCourse.Course_Description = Convert.ToString(myReader["Course_Description"]); }
            if (myReader["Course_LicenseNo"] != DBNull.Value) { myCourse.Course_LicenseNo = Convert.ToString(myReader["Course_LicenseNo"]); }
            if (myReader["CourseGroup_Name"] != DBNull.Value) { myCourse.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]); }
            if (myReader["CourseGroup_LName"] != DBNull.Value) { myCourse.CourseGroup_LName = Convert.ToString(myReader["CourseGroup_LName"]); }
            CourseList.Add(myCourse);
        }
        myReader.Close();
        myCon.Close();
        return CourseList;
    }

    /// <summary>
    /// Loads one course by ID and reads at most its first row. When no row comes back, the caller
    /// gets a default object rather than null, with Course_ID 0 and the strings null, so a miss
    /// shows up as Course_ID == 0.
    /// </summary>
    public static Edu_Course SelectEdu_Course(long Course_ID)
    {
        Edu_Course myCourse = new Edu_Course();
        SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand myCommand = new SqlCommand("SelectEdu_Course", myCon);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.Parameters.AddWithValue("@Course_ID", Course_ID);
        myCon.Open();
        SqlDataReader myReader = myCommand.ExecuteReader();
        // A single if rather than a loop, so any extra rows the procedure returns are ignored.
        if (myReader.Read())
        {
            if (myReader["Course_LicenseDate"] != DBNull.Value) { myCourse.Course_LicenseDate = Convert.ToDateTime(myReader["Course_LicenseDate"]); }
            if (myReader["Course_ShowPortal"] != DBNull.Value) { myCourse.Course_ShowPortal = Convert.ToBoolean(myReader["Course_ShowPortal"]); }
            if (myReader["Course_SessionCount"] != DBNull.Value) { myCourse.Course_SessionCount = Convert.ToInt32(myReader["Course_SessionCount"]); }
            if (myReader["Course_WaitCount"] != DBNull.Value) { myCourse.Course_WaitCount = Convert.ToInt32(myReader["Course_WaitCount"]); }
            if (myReader["Course_Order"] != DBNull.Value) { myCourse.Course_Order = Convert.ToInt32(myReader["Course_Order"]); }
            if (myReader["Course_Unit"] != DBNull.Value) { myCourse.Course_Unit = Convert.ToSingle(myReader["Course_Unit"]); }
            if (myReader["Course_Duration"] != DBNull.Value) { myCourse.Course_Duration = Convert.ToInt32(myReader["Course_Duration"]); }
            if (myReader["Course_Salary"] != DBNull.Value) { myCourse.Course_Salary = Convert.ToDecimal(myReader["Course_Salary"]); }
            if (myReader["Course_SalaryPerSession"] != DBNull.Value) { myCourse.Course_SalaryPerSession = Convert.ToDecimal(myReader["Course_SalaryPerSession"]); }
            if (myReader["Course_ForceSalary"] != DBNull.Value) { myCourse.Course_ForceSalary = Convert.ToDecimal(myReader["Course_ForceSalary"]); }
            if (myReader["Course_Archive"] != DBNull.Value) { myCourse.Course_Archive = Convert.ToBoolean(myReader["Course_Archive"]); }
            if (myReader["Course_ShowRegCount"] != DBNull.Value) { myCourse.Course_ShowRegCount = Convert.ToBoolean(myReader["Course_ShowRegCount"]); }
            if (myReader["Course_StudentShowReg"] != DBNull.Value) { myCourse.Course_StudentShowReg = Convert.ToBoolean(myReader["Course_StudentShowReg"]); }
            if (myReader["Course_StudentShowWait"] != DBNull.Value) { myCourse.Course_StudentShowWait = Convert.ToBoolean(myReader["Course_StudentShowWait"]); }
            // When the row exists this replaces the default 0 with the stored key.
            if (myReader["Course_ID"] != DBNull.Value) { myCourse.Course_ID = Convert.ToInt64(myReader["Course_ID"]); }
            if (myReader["Course_CourseGroup_Ref"] != DBNull.Value) { myCourse.Course_CourseGroup_Ref = Convert.ToInt64(myReader["Course_CourseGroup_Ref"]); }
            if (myReader["Course_Branch_Ref"] != DBNull.Value) { myCourse.Course_Branch_Ref = Convert.ToInt64(myReader["Course_Branch_Ref"]); }
            if (myReader["Course_Department_Ref"] != DBNull.Value) { myCourse.Course_Department_Ref = Convert.ToInt64(myReader["Course_Department_Ref"]); }
            if (myReader["Course_Name"] != DBNull.Value) { myCourse.Course_Name = Convert.ToString(myReader["Course_Name"]); }
            if (myReader["Course_LName"] != DBNull.Value) { myCourse.Course_LName = Convert.ToString(myReader["Course_LName"]); }
            if (myReader["Course_StandardCode"] != DBNull.Value) { myCourse.Course_StandardCode = Convert.ToString(myReader["Course_StandardCode"]); }
            if (myReader["Course_Picture"] != DBNull.Value) { myCourse.Course_Picture = Convert.ToString(myReader["Course_Picture"]); }
            if (myReader["Course_Description"] != DBNull.Value) { myCourse.Course_Description = Convert.ToString(myReader["Course_Description"]); }
            if (myReader["Course_LicenseNo"] != DBNull.Value) { myCourse.Course_LicenseNo = Convert.ToString(myReader["Course_LicenseNo"]); }
        }
        myReader.Close();
        myCon.Close();
        // Returned whether or not a row was read; the group names are never filled on this path.
        return myCourse;
    }

    /// <summary>
    /// Same shape and mapping as SelectEdu_Course, but a different procedure. Which course counts
    /// as the next one is decided inside it, and a miss likewise yields a default object with
    /// Course_ID 0.
    /// </summary>
    public static Edu_Course SelectEdu_Course_Next(long Course_ID)
    {
        Edu_Course myCourse = new Edu_Course();
        SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand myCommand = new SqlCommand("SelectEdu_Course_Next", myCon);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.Parameters.AddWithValue("@Course_ID", Course_ID);
        myCon.Open();
        SqlDataReader myReader = myCommand.ExecuteReader();
        // Only the first row is used; with no row every property keeps its default.
        if (myReader.Read())
        {
            if (myReader["Course_LicenseDate"] != DBNull.Value) { myCourse.Course_LicenseDate = Convert.ToDateTime(myReader["Course_LicenseDate"]); }
            if (myReader["Course_ShowPortal"] != DBNull.Value) { myCourse.Course_ShowPortal = Convert.ToBoolean(myReader["Course_ShowPortal"]); }
            if (myReader["Course_SessionCount"] != DBNull.Value) { myCourse.Course_SessionCount = Convert.ToInt32(myReader["Course_SessionCount"]); }
            if (myReader["Course_WaitCount"] != DBNull.Value) { myCourse.Course_WaitCount = Convert.ToInt32(myReader["Course_WaitCount"]); }
            if (myReader["Course_Duration"] != DBNull.Value) { myCourse.Course_Duration = Convert.ToInt32(myReader["Course_Duration"]); }
            if (myReader["Course_Salary"] != DBNull.Value) { myCourse.Course_Salary = Convert.ToDecimal(myReader["Course_Salary"]); }
            if (myReader["Course_SalaryPerSession"] != DBNull.Value) { myCourse.Course_SalaryPerSession = Convert.ToDecimal(myReader["Course_SalaryPerSession"]); }
            if (myReader["Course_ForceSalary"] != DBNull.Value) { myCourse.Course_ForceSalary = Convert.ToDecimal(myReader["Course_ForceSalary"]); }
            if (myReader["Course_Unit"] != DBNull.Value) { myCourse.Course_Unit = Convert.ToSingle(myReader["Course_Unit"]); }
            if (myReader["Course_Archive"] != DBNull.Value) { myCourse.Course_Archive = Convert.ToBoolean(myReader["Course_Archive"]); }
            if (myReader["Course_ShowRegCount"] != DBNull.Value) { myCourse.Course_ShowRegCount = Convert.ToBoolean(myReader["Course_ShowRegCount"]); }
            if (myReader["Course_StudentShowReg"] != DBNull.Value) { myCourse.Course_StudentShowReg = Convert.ToBoolean(myReader["Course_StudentShowReg"]); }
            if (myReader["Course_StudentShowWait"] != DBNull.Value) { myCourse.Course_StudentShowWait = Convert.ToBoolean(myReader["Course_StudentShowWait"]); }
            if (myReader["Course_ID"] != DBNull.Value) { myCourse.Course_ID = Convert.ToInt64(myReader["Course_ID"]); }
            if (myReader["Course_CourseGroup_Ref"] != DBNull.Value) { myCourse.Course_CourseGroup_Ref = Convert.ToInt64(myReader["Course_CourseGroup_Ref"]); }
            if (myReader["Course_Branch_Ref"] != DBNull.Value) { myCourse.Course_Branch_Ref = Convert.ToInt64(myReader["Course_Branch_Ref"]); }
            if (myReader["Course_Department_Ref"] != DBNull.Value) { myCourse.Course_Department_Ref = Convert.ToInt64(myReader["Course_Department_Ref"]); }
            if (myReader["Course_Order"] != DBNull.Value) { myCourse.Course_Order = Convert.ToInt64(myReader["Course_Order"]); }
            if (myReader["Course_Name"] != DBNull.Value) { myCourse.Course_Name = Convert.ToString(myReader["Course_Name"]); }
            if (myReader["Course_LName"] != DBNull.Value) { myCourse.Course_LName = Convert.ToString(myReader["Course_LName"]); }
            if (myReader["Course_StandardCode"] != DBNull.Value) { myCourse.Course_StandardCode = Convert.ToString(myReader["Course_StandardCode"]); }
            if (myReader["Course_Picture"] != DBNull.Value) { myCourse.Course_Picture = Convert.ToString(myReader["Course_Picture"]); }
            if (myReader["Course_Description"] != DBNull.Value) { myCourse.Course_Description = Convert.ToString(myReader["Course_Description"]); }
            if (myReader["Course_LicenseNo"] != DBNull.Value) { myCourse.Course_LicenseNo = Convert.ToString(myReader["Course_LicenseNo"]); }
        }
        myReader.Close();
        myCon.Close();
        // As with SelectEdu_Course, the group display names stay null on this path.
        return myCourse;
    }

    /// <summary>
    /// Returns the first column of the first row as text. The result is an empty string when there
    /// is no row, and also when that value is DBNull, since Convert.ToString(DBNull.Value) gives an
    /// empty string. What the text means is defined by the procedure.
    /// </summary>
    public static String CanDeleteCourse(long Course_ID)
    {
        // The starting empty string is what the caller receives if the procedure yields no rows.
        string myReturn = "";
        SqlConnection myCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand myCommand = new SqlCommand("CanDeleteCourse", myCon);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.Parameters.AddWithValue("@Course_ID", Course_ID);
        myCon.Open();
        SqlDataReader myReader = myCommand.ExecuteReader();
        if (myReader.Read())
        {
            // Reads by position, so the column's name in the procedure does not matter, only that
            // it comes first.
            myReturn = Convert.ToString(myReader[0]);
        }
        myReader.Close();
        myCon.Close();
        // Neither this method nor DeleteEdu_Course calls the other; a caller wanting the check
        // must run it first and act on the text itself.
        return myReturn;
    }
}
}
