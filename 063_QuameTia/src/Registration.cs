/*
 * Maps registration rows from a SQL Server database into flat Registration objects. Each object
 * carries one registration's own columns along with joined class, course, student, teacher,
 * branch, term and user columns. Every static method opens its own connection from the
 * DefaultConnection setting, runs one stored procedure, and closes the connection before it
 * returns, so calls share no state. An optional filter reaches the procedure only when the caller
 * supplies it. Count methods return the first cell, list methods copy named columns and skip
 * DBNull, and DT methods return whatever columns the procedure yields.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;
using System.Collections.Generic;
namespace QuameTia
{
    /// <summary>
    /// Holds data and does no work of its own. An instance is either built by one of the static
    /// readers below or filled in by the caller. Each reader sets only the properties whose columns
    /// it reads, and the rest keep their type defaults: 0, false, null, DateTime.MinValue or '\0'.
    /// Which properties are meaningful therefore depends on which method produced the object. There
    /// is no method here that writes an instance back to the database.
    /// </summary>
    public class Registration
    {
        /// <summary>
        /// The registration's own columns start here. Each field backs the public property of the
        /// same name without the leading underscore. The readers always assign through those
        /// properties, never through the fields, so any logic added to a setter would run for every
        /// mapped row.
        /// </summary>
        long _Registration_ID;
        /// <summary>
        /// Non-nullable key, so a DBNull column or an unmatched lookup leaves it at 0. The same
        /// name is used as an optional filter parameter in SelectAllRegistration, its count and the
        /// report methods.
        /// </summary>
        long _Registration_Class_Ref;
        long _Registration_Student_Ref;
        /// <summary>
        /// Not nullable, unlike the cancel date. A DBNull column, or a reader that finds no row,
        /// leaves it at DateTime.MinValue rather than null, so a caller has to test against that
        /// value to spot an unset date.
        /// </summary>
        DateTime _Registration_RegDate;
        /// <summary>
        /// Money amounts are decimal, so values copied with Convert.ToDecimal keep their exact
        /// digits. Score and Unit are the only float members of the type.
        /// </summary>
        decimal _Registration_Salary;
        decimal _Registration_SessionSalary;
        int _Registration_SessionCount;
        bool _Registration_Canceled;
        /// <summary>
        /// Nullable, so a registration whose cancel date column is DBNull keeps null here. Every
        /// reader assigns it only when the column holds a value.
        /// </summary>
        DateTime? _Registration_CancelDate;
        string _Registration_CancelDesc;
        decimal _Registration_CancelWage;
        string _Registration_Description;
        /// <summary>
        /// Read with Convert.ToInt32 in every reader that sets it. A DBNull column leaves it at 0,
        /// the same value as a stored zero.
        /// </summary>
        int _Registration_Tax;
        int _Registration_ForceTax;
        /// <summary>
        /// These three references are nullable, so a DBNull column leaves them null. The
        /// non-nullable Class_Ref and Student_Ref fall back to 0 instead.
        /// </summary>
        long? _Registration_User_Ref;
        long? _Registration_Exam_Ref;
        long? _Registration_ExamScore_Ref;
        /// <summary>
        /// Filled with Convert.ToSingle, so a decimal or double column is narrowed to single
        /// precision. For example, 17.25 survives exactly, but 17.1 becomes the nearest float,
        /// about 17.1000004.
        /// </summary>
        float _Registration_Score;
        /// <summary>
        /// Suspended, IsCompany, Ok and FromWeb default to false. A DBNull flag therefore reads the
        /// same as a stored false.
        /// </summary>
        bool _Registration_Suspended;
        bool _Registration_IsCompany;
        bool _Registration_Ok;
        bool _Registration_FromWeb;
        /// <summary>
        /// OrgSalary is read by every typed reader. The amounts after Unit are read by fewer of
        /// them.
        /// </summary>
        decimal _Registration_OrgSalary;
        float _Registration_Unit;
        /// <summary>
        /// Remain, Return, Paid, Stuff and FinalSalary are set only by SelectAllRegistration.
        /// Objects from every other reader keep 0 in all five.
        /// </summary>
        decimal _Registration_Remain;
        decimal _Registration_Return;
        decimal _Registration_Paid;
        decimal _Registration_Stuff;
        decimal _Registration_FinalSalary;
        /// <summary>
        /// Set only by SelectAllFinalScoreReport, through Convert.ToChar. That call accepts a
        /// single-character string and throws FormatException for an empty or longer one. Every
        /// other reader leaves it at '\0'.
        /// </summary>
        char _Registration_Condition;
        /// <summary>
        /// From here on the fields hold columns joined from the class and related tables. They
        /// describe the registration's class, course, student, teacher, branch and term rather than
        /// the registration row itself.
        /// </summary>
        string _Class_Title;
        string _Class_Property;
        /// <summary>
        /// The four class dates are nullable, so each stays null when its column is DBNull. This
        /// differs from Registration_RegDate, which falls back to DateTime.MinValue.
        /// </summary>
        DateTime? _Class_BeginDate;
        DateTime? _Class_MidTermDate;
        DateTime? _Class_EndDate;
        DateTime? _Class_ExamDate;
        /// <summary>
        /// Capacity, session count, duration and sex are read with Convert.ToInt32 and default to 0
        /// when the column is DBNull.
        /// </summary>
        int _Class_Capacity;
        int _Class_SessionCount;
        int _Class_Duration;
        decimal _Class_Salary;
        decimal _Class_SessionSalary;
        string _Class_Description;
        /// <summary>
        /// Holds whatever integer the column carries. The reports take a separate Class_Sex filter
        /// of type int?.
        /// </summary>
        int _Class_Sex;
        long _Class_Department_Ref;
        long _Class_Term_Ref;
        long _Class_Course_Ref;
        long _Class_ClassType_Ref;
        /// <summary>
        /// Only SelectRegistration reads Class_Times and Class_Rooms. Objects from the list, report
        /// and last-registration methods leave both null.
        /// </summary>
        string _Class_Times;
        string _Class_Rooms;
        /// <summary>
        /// Filled from a CourseGroup_ID column. SelectLastRegistration reads it together with
        /// CourseGroup_Name even though it skips most other class columns.
        /// </summary>
        long _CourseGroup_ID;
        string _CourseGroup_Name;
        string _ClassType_Name;
        string _Course_Name;
        string _Course_LName;
        /// <summary>
        /// Student columns begin here. The phone and mobile fields are read by
        /// SelectAllRegistration, SelectAllRegistrationReport and SelectAllFallReport, but not by
        /// SelectRegistration or SelectAllFinalScoreReport.
        /// </summary>
        string _Student_NCode;
        string _Student_FName;
        string _Student_LName;
        string _Student_LFName;
        string _Student_LLName;
        string _Student_Picture;
        /// <summary>
        /// Student_Father is read by the list and report readers but not by SelectRegistration or
        /// SelectLastRegistration.
        /// </summary>
        string _Student_Father;
        string _Student_Code;
        string _Student_Phone;
        string _Student_Mobile;
        string _Student_FatherPhone;
        string _Student_MotherMobile;
        /// <summary>
        /// Filled by Guid.Parse on the column's text. The column can therefore be a
        /// uniqueidentifier or a string in any format Guid.Parse accepts, and any other text throws
        /// FormatException. It stays null when the column is DBNull, and also when the reader does
        /// not look at it.
        /// </summary>
        Guid? _Student_UserID;
        string _Department_Name;
        /// <summary>
        /// Kept with the teacher and branch group here, but filled from the class's branch column.
        /// SelectLastRegistration takes a branch argument of the same name yet never reads this
        /// column back.
        /// </summary>
        long _Class_Branch_Ref;
        /// <summary>
        /// Teacher columns begin here. A DBNull Teacher_ID leaves 0, so a caller cannot tell a
        /// class without a teacher from teacher key 0.
        /// </summary>
        long _Teacher_ID;
        string _Teacher_Code;
        string _Teacher_NCode;
        string _Teacher_Picture;
        string _Teacher_FName;
        string _Teacher_LName;
        string _Teacher_LFName;
        string _Teacher_LLName;
        /// <summary>
        /// Only SelectAllRegistration reads Teacher_UserID, parsing it the same way as
        /// Student_UserID.
        /// </summary>
        Guid? _Teacher_UserID;
        string _Branch_Name;
        string _Branch_LName;
        string _Term_Name;
        string _Term_LName;
        /// <summary>
        /// User_FName and User_LName are filled by SelectAllRegistration, SelectRegistration and
        /// SelectAllRegistrationReport only. The final-score, fall and last-registration readers
        /// leave them null.
        /// </summary>
        string _User_FName;
        string _User_LName;
        /// <summary>
        /// Nullable, and set only by SelectAllRegistration. Every other reader leaves it null
        /// whatever the database holds.
        /// </summary>
        long? _Transfer_Class_Ref;

        /// <summary>
        /// Each property below is a plain get and set pair over its field, with no validation. Any
        /// value, including a negative key or a null string, is stored exactly as given.
        /// </summary>
        public long Registration_ID
        {
            get { return _Registration_ID; }
            set { _Registration_ID = value; }
        }
        public long Registration_Class_Ref
        {
            get { return _Registration_Class_Ref; }
            set { _Registration_Class_Ref = value; }
        }
        public long Registration_Student_Ref
        {
            get { return _Registration_Student_Ref; }
            set { _Registration_Student_Ref = value; }
        }
        /// <summary>
        /// Getting this from an object built by a reader that found no row returns
        /// DateTime.MinValue.
        /// </summary>
        public DateTime Registration_RegDate
        {
            get { return _Registration_RegDate; }
            set { _Registration_RegDate = value; }
        }
        public decimal Registration_Salary
        {
            get { return _Registration_Salary; }
            set { _Registration_Salary = value; }
        }
        public decimal Registration_SessionSalary
        {
            get { return _Registration_SessionSalary; }
            set { _Registration_SessionSalary = value; }
        }
        public int Registration_SessionCount
        {
            get { return _Registration_SessionCount; }
            set { _Registration_SessionCount = value; }
        }
        public bool Registration_Canceled
        {
            get { return _Registration_Canceled; }
            set { _Registration_Canceled = value; }
        }
        public DateTime? Registration_CancelDate
        {
            get { return _Registration_CancelDate; }
            set { _Registration_CancelDate = value; }
        }
        public string Registration_CancelDesc
        {
            get { return _Registration_CancelDesc; }
            set { _Registration_CancelDesc = value; }
        }
        public decimal Registration_CancelWage
        {
            get { return _Registration_CancelWage; }
            set { _Registration_CancelWage = value; }
        }
        public string Registration_Description
        {
            get { return _Registration_Description; }
            set { _Registration_Description = value; }
        }
        public int Registration_Tax
        {
            get { return _Registration_Tax; }
            set { _Registration_Tax = value; }
        }
        public int Registration_ForceTax
        {
            get { return _Registration_ForceTax; }
            set { _Registration_ForceTax = value; }
        }
        public long? Registration_User_Ref
        {
            get { return _Registration_User_Ref; }
            set { _Registration_User_Ref = value; }
        }
        public long? Registration_Exam_Ref
        {
            get { return _Registration_Exam_Ref; }
            set { _Registration_Exam_Ref = value; }
        }
        public long? Registration_ExamScore_Ref
        {
            get { return _Registration_ExamScore_Ref; }
            set { _Registration_ExamScore_Ref = value; }
        }
        public float Registration_Score
        {
            get { return _Registration_Score; }
            set { _Registration_Score = value; }
        }
        public bool Registration_Suspended
        {
            get { return _Registration_Suspended; }
            set { _Registration_Suspended = value; }
        }
        public bool Registration_IsCompany
        {
            get { return _Registration_IsCompany; }
            set { _Registration_IsCompany = value; }
        }
        public bool Registration_Ok
        {
            get { return _Registration_Ok; }
            set { _Registration_Ok = value; }
        }
        public bool Registration_FromWeb
        {
            get { return _Registration_FromWeb; }
            set { _Registration_FromWeb = value; }
        }
        public decimal Registration_OrgSalary
        {
            get { return _Registration_OrgSalary; }
            set { _Registration_OrgSalary = value; }
        }
        public float Registration_Unit
        {
            get { return _Registration_Unit; }
            set { _Registration_Unit = value; }
        }
        public decimal Registration_Remain
        {
            get { return _Registration_Remain; }
            set { _Registration_Remain = value; }
        }
        public decimal Registration_Return
        {
            get { return _Registration_Return; }
            set { _Registration_Return = value; }
        }
        public decimal Registration_Paid
        {
            get { return _Registration_Paid; }
            set { _Registration_Paid = value; }
        }
        public decimal Registration_Stuff
        {
            get { return _Registration_Stuff; }
            set { _Registration_Stuff = value; }
        }
        public decimal Registration_FinalSalary
        {
            get { return _Registration_FinalSalary; }
            set { _Registration_FinalSalary = value; }
        }
        /// <summary>
        /// Returns '\0' unless the object came from SelectAllFinalScoreReport and the row carried a
        /// non-null condition.
        /// </summary>
        public char Registration_Condition
        {
            get { return _Registration_Condition; }
            set { _Registration_Condition = value; }
        }
        public string Class_Title
        {
            get { return _Class_Title; }
            set { _Class_Title = value; }
        }
        public string Class_Property
        {
            get { return _Class_Property; }
            set { _Class_Property = value; }
        }
        public DateTime? Class_BeginDate
        {
            get { return _Class_BeginDate; }
            set { _Class_BeginDate = value; }
        }
        public DateTime? Class_MidTermDate
        {
            get { return _Class_MidTermDate; }
            set { _Class_MidTermDate = value; }
        }
        public DateTime? Class_EndDate
        {
            get { return _Class_EndDate; }
            set { _Class_EndDate = value; }
        }
        public DateTime? Class_ExamDate
        {
            get { return _Class_ExamDate; }
            set { _Class_ExamDate = value; }
        }
        public int Class_Capacity
        {
            get { return _Class_Capacity; }
            set { _Class_Capacity = value; }
        }
        public int Class_SessionCount
        {
            get { return _Class_SessionCount; }
            set { _Class_SessionCount = value; }
        }
        public int Class_Duration
        {
            get { return _Class_Duration; }
            set { _Class_Duration = value; }
        }
        public decimal Class_Salary
        {
            get { return _Class_Salary; }
            set { _Class_Salary = value; }
        }
        public decimal Class_SessionSalary
        {
            get { return _Class_SessionSalary; }
            set { _Class_SessionSalary = value; }
        }
        public string Class_Description
        {
            get { return _Class_Description; }
            set { _Class_Description = value; }
        }
        public int Class_Sex
        {
            get { return _Class_Sex; }
            set { _Class_Sex = value; }
        }
        public long Class_Department_Ref
        {
            get { return _Class_Department_Ref; }
            set { _Class_Department_Ref = value; }
        }
        public long Class_Term_Ref
        {
            get { return _Class_Term_Ref; }
            set { _Class_Term_Ref = value; }
        }
        public long Class_Course_Ref
        {
            get { return _Class_Course_Ref; }
            set { _Class_Course_Ref = value; }
        }
        public long Class_ClassType_Ref
        {
            get { return _Class_ClassType_Ref; }
            set { _Class_ClassType_Ref = value; }
        }
        public string Class_Times
        {
            get { return _Class_Times; }
            set { _Class_Times = value; }
        }
        public string Class_Rooms
        {
            get { return _Class_Rooms; }
            set { _Class_Rooms = value; }
        }

        /// <summary>
        /// Some readers fill this from a CourseGroup_ID column. The report filters use the
        /// different name Course_CourseGroup_Ref for the same kind of key.
        /// </summary>
        public long CourseGroup_ID
        {
            get { return _CourseGroup_ID; }
            set { _CourseGroup_ID = value; }
        }
        public string CourseGroup_Name
        {
            get { return _CourseGroup_Name; }
            set { _CourseGroup_Name = value; }
        }
        public string ClassType_Name
        {
            get { return _ClassType_Name; }
            set { _ClassType_Name = value; }
        }
        public string Course_Name
        {
            get { return _Course_Name; }
            set { _Course_Name = value; }
        }
        public string Course_LName
        {
            get { return _Course_LName; }
            set { _Course_LName = value; }
        }
        public string Student_NCode
        {
            get { return _Student_NCode; }
            set { _Student_NCode = value; }
        }
        public string Student_FName
        {
            get { return _Student_FName; }
            set { _Student_FName = value; }
        }
        public string Student_LName
        {
            get { return _Student_LName; }
            set { _Student_LName = value; }
        }
        public string Student_LFName
        {
            get { return _Student_LFName; }
            set { _Student_LFName = value; }
        }
        public string Student_LLName
        {
            get { return _Student_LLName; }
            set { _Student_LLName = value; }
        }
        public string Student_Picture
        {
            get { return _Student_Picture; }
            set { _Student_Picture = value; }
        }
        public string Student_Father
        {
            get { return _Student_Father; }
            set { _Student_Father = value; }
        }
        public string Student_Code
        {
            get { return _Student_Code; }
            set { _Student_Code = value; }
        }
        public string Student_Phone
        {
            get { return _Student_Phone; }
            set { _Student_Phone = value; }
        }
        public string Student_Mobile
        {
            get { return _Student_Mobile; }
            set { _Student_Mobile = value; }
        }
        public string Student_FatherPhone
        {
            get { return _Student_FatherPhone; }
            set { _Student_FatherPhone = value; }
        }
        public string Student_MotherMobile
        {
            get { return _Student_MotherMobile; }
            set { _Student_MotherMobile = value; }
        }
        /// <summary>
        /// Null here means either a DBNull column or a reader that does not read Student_UserID.
        /// SelectRegistration and SelectAllFinalScoreReport never set it.
        /// </summary>
        public Guid? Student_UserID
        {
            get { return _Student_UserID; }
            set { _Student_UserID = value; }
        }
        public string Department_Name
        {
            get { return _Department_Name; }
            set { _Department_Name = value; }
        }
        public long Class_Branch_Ref
        {
            get { return _Class_Branch_Ref; }
            set { _Class_Branch_Ref = value; }
        }
        public long Teacher_ID
        {
            get { return _Teacher_ID; }
            set { _Teacher_ID = value; }
        }
        public string Teacher_Code
        {
            get { return _Teacher_Code; }
            set { _Teacher_Code = value; }
        }
        public string Teacher_NCode
        {
            get { return _Teacher_NCode; }
            set { _Teacher_NCode = value; }
        }
        public string Teacher_Picture
        {
            get { return _Teacher_Picture; }
            set { _Teacher_Picture = value; }
        }
        public string Teacher_FName
        {
            get { return _Teacher_FName; }
            set { _Teacher_FName = value; }
        }
        public string Teacher_LName
        {
            get { return _Teacher_LName; }
            set { _Teacher_LName = value; }
        }
        public string Teacher_LFName
        {
            get { return _Teacher_LFName; }
            set { _Teacher_LFName = value; }
        }
        public string Teacher_LLName
        {
            get { return _Teacher_LLName; }
            set { _Teacher_LLName = value; }
        }
        public Guid? Teacher_UserID
        {
            get { return _Teacher_UserID; }
            set { _Teacher_UserID = value; }
        }
        public string Branch_Name
        {
            get { return _Branch_Name; }
            set { _Branch_Name = value; }
        }
        public string Branch_LName
        {
            get { return _Branch_LName; }
            set { _Branch_LName = value; }
        }
        public string Term_Name
        {
            get { return _Term_Name; }
            set { _Term_Name = value; }
        }
        public string Term_LName
        {
            get { return _Term_LName; }
            set { _Term_LName = value; }
        }
        public string User_FName
        {
            get { return _User_FName; }
            set { _User_FName = value; }
        }
        public string User_LName
        {
            get { return _User_LName; }
            set { _User_LName = value; }
        }


        /// <summary>
        /// A value appears here only on objects produced by SelectAllRegistration.
        /// </summary>
        public long? Transfer_Class_Ref
        {
            get { return _Transfer_Class_Ref; }
            set { _Transfer_Class_Ref = value; }
        }
        #region SelectAllRegistrationCount
        /// <summary>
        /// Returns how many rows the SelectAllRegistrationCount procedure reports for the given
        /// filters, read from the first column of its first row. It takes the same sixteen optional
        /// filters as SelectAllRegistration but no paging arguments. A caller can pass identical
        /// filter values to both methods to pair a total with a page.
        /// </summary>
        public static int SelectAllRegistrationCount(
            long? User_ID = null,
            long? Registration_Class_Ref = null,
            bool? Registration_Ok = null,
            bool? Registration_Canceled = null,
            bool? Registration_Suspended = null,
            long? Registration_Student_Ref = null,
            long? Class_Term_Ref = null,
            long? Teacher_ID = null,
            long? Class_Department_Ref = null,
            long? Class_ClassType_Ref = null,
            long? Class_Course_Ref = null,
            long? CourseGroup_ID = null,
            long? Class_Branch_Ref = null,
            long? Registration_Exam_Ref = null,
            DateTime? Registration_BeginRegDate = null,
            DateTime? Registration_EndRegDate = null)
        {
            // Stays 0 when the procedure returns no row. An empty result and a real count of zero
            // therefore look the same to the caller.
            int RecordCount = 0;
            // Looks up the DefaultConnection entry on every call. If the entry is absent, the
            // indexer returns null and reading ConnectionString throws NullReferenceException
            // before any database work starts.
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // The command text is only the procedure name. With CommandType.StoredProcedure,
            // SqlClient calls it as a procedure with named parameters instead of parsing the text
            // as SQL.
            SqlCommand myCommand = new SqlCommand("SelectAllRegistrationCount", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // Each filter is added only when it has a value, so an omitted filter is absent from
            // the call entirely and the procedure's own default for that parameter applies.
            // Passing null is therefore different from passing 0. If the procedure declares no
            // default for an omitted parameter, SQL Server rejects the call.
            if (User_ID.HasValue) myCommand.Parameters.AddWithValue("@User_ID", User_ID);
            if (Registration_Class_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            // A bool? filter has three states. Null leaves the parameter out, while true or false
            // is boxed as bool and sent as a bit parameter, the type AddWithValue infers from
            // bool.
            if (Registration_Ok.HasValue) myCommand.Parameters.AddWithValue("@Registration_Ok", Registration_Ok);
            if (Registration_Canceled.HasValue) myCommand.Parameters.AddWithValue("@Registration_Canceled", Registration_Canceled);
            if (Registration_Suspended.HasValue) myCommand.Parameters.AddWithValue("@Registration_Suspended", Registration_Suspended);
            // The boxed value of a long? with HasValue true is a plain long, so AddWithValue
            // infers a bigint parameter, just as for the other key filters.
            if (Registration_Student_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            if (Class_Term_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            if (Teacher_ID.HasValue) myCommand.Parameters.AddWithValue("@Teacher_ID", Teacher_ID);
            if (Class_Department_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            if (Class_ClassType_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            if (Class_Course_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            if (CourseGroup_ID.HasValue) myCommand.Parameters.AddWithValue("@CourseGroup_ID", CourseGroup_ID);
            if (Class_Branch_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            if (Registration_Exam_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Exam_Ref", Registration_Exam_Ref);
            // The two registration-date bounds are independent, and either one may be sent alone.
            // Each is sent as a DateTime parameter. Whether a bound is inclusive is decided by the
            // procedure.
            if (Registration_BeginRegDate.HasValue) myCommand.Parameters.AddWithValue("@Registration_BeginRegDate", Registration_BeginRegDate);
            if (Registration_EndRegDate.HasValue) myCommand.Parameters.AddWithValue("@Registration_EndRegDate", Registration_EndRegDate);
            // The connection is opened only after all parameters are in place. ExecuteReader
            // requires an open connection.
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // Convert.ToInt32 accepts int, bigint or decimal counts. It throws
                // OverflowException for a value above Int32.MaxValue and InvalidCastException if
                // the cell holds DBNull.
                RecordCount = Convert.ToInt32(myReader[0]);
            }
            // The reader is closed first and the connection after it, which hands the connection
            // back to the SqlClient pool for the next call.
            myReader.Close();
            myConnection.Close();
            return RecordCount;
        }
        #endregion
        #region SelectAllRegistration
        /// <summary>
        /// Returns one page of registrations that match the filters, each mapped into a new
        /// Registration. It sends the same optional filters as SelectAllRegistrationCount, plus
        /// PageNo and RowCount, which are always sent. This is the only reader that fills
        /// Transfer_Class_Ref, Teacher_UserID and the Stuff, FinalSalary, Remain, Paid and Return
        /// amounts. It does not read Class_Times, Class_Rooms or Registration_Condition.
        /// </summary>
        public static List<Registration> SelectAllRegistration(
            int PageNo, int RowCount,
            long? User_ID = null,
            long? Registration_Class_Ref = null,
            bool? Registration_Ok = null,
            bool? Registration_Canceled = null,
            bool? Registration_Suspended = null,
            long? Registration_Student_Ref = null,
            long? Class_Term_Ref = null,
            long? Teacher_ID = null,
            long? Class_Department_Ref = null,
            long? Class_ClassType_Ref = null,
            long? Class_Course_Ref = null,
            long? CourseGroup_ID = null,
            long? Class_Branch_Ref = null,
            long? Registration_Exam_Ref = null,
            DateTime? Registration_BeginRegDate = null,
            DateTime? Registration_EndRegDate = null
           )
        {
            // Returned as it is when the procedure yields no rows, so the caller gets an empty
            // list rather than null.
            List<Registration> myCollection = new List<Registration>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // The count method calls a differently named procedure, SelectAllRegistrationCount.
            // The two procedures must agree on the filters for a count to match the rows paged
            // here.
            SqlCommand myCommand = new SqlCommand("SelectAllRegistration", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            if (User_ID.HasValue) myCommand.Parameters.AddWithValue("@User_ID", User_ID);
            if (Registration_Class_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            if (Registration_Ok.HasValue) myCommand.Parameters.AddWithValue("@Registration_Ok", Registration_Ok);
            if (Registration_Canceled.HasValue) myCommand.Parameters.AddWithValue("@Registration_Canceled", Registration_Canceled);
            if (Registration_Suspended.HasValue) myCommand.Parameters.AddWithValue("@Registration_Suspended", Registration_Suspended);
            if (Registration_Student_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            if (Class_Term_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            if (Teacher_ID.HasValue) myCommand.Parameters.AddWithValue("@Teacher_ID", Teacher_ID);
            if (Class_Department_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            if (Class_ClassType_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            if (Class_Course_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            if (CourseGroup_ID.HasValue) myCommand.Parameters.AddWithValue("@CourseGroup_ID", CourseGroup_ID);
            if (Class_Branch_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            if (Registration_Exam_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Exam_Ref", Registration_Exam_Ref);
            if (Registration_BeginRegDate.HasValue) myCommand.Parameters.AddWithValue("@Registration_BeginRegDate", Registration_BeginRegDate);
            if (Registration_EndRegDate.HasValue) myCommand.Parameters.AddWithValue("@Registration_EndRegDate", Registration_EndRegDate);
            // PageNo and RowCount are always sent, unlike the filters, so the procedure must
            // declare both. Their values pass through unchanged, including zero or negative
            // numbers, and the procedure alone decides how they pick the rows.
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);


            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // Each row becomes a fresh object, added in the order the procedure returns rows. Any
            // sorting therefore comes from the procedure.
            while (myReader.Read())
            {
                Registration myRegistration = new Registration();
                // Every column is looked up by name. The indexer throws IndexOutOfRangeException
                // if the result set lacks that column, so the procedure must return each column
                // named below even when its value is null. A DBNull value is skipped and the
                // property keeps its default.
                if (myReader["Registration_ID"] != DBNull.Value)
                    myRegistration.Registration_ID = Convert.ToInt64(myReader["Registration_ID"]);
                if (myReader["Registration_RegDate"] != DBNull.Value)
                    myRegistration.Registration_RegDate = Convert.ToDateTime(myReader["Registration_RegDate"]);
                // Assigning a DateTime to the nullable property wraps it, so a non-null cancel
                // date comes back with HasValue true.
                if (myReader["Registration_CancelDate"] != DBNull.Value)
                    myRegistration.Registration_CancelDate = Convert.ToDateTime(myReader["Registration_CancelDate"]);
                if (myReader["Registration_SessionCount"] != DBNull.Value)
                    myRegistration.Registration_SessionCount = Convert.ToInt32(myReader["Registration_SessionCount"]);
                // Tax and ForceTax go through Convert.ToInt32. A bit column converts to 0 or 1,
                // and a tinyint or int column converts as it is.
                if (myReader["Registration_Tax"] != DBNull.Value)
                    myRegistration.Registration_Tax = Convert.ToInt32(myReader["Registration_Tax"]);
                if (myReader["Registration_ForceTax"] != DBNull.Value)
                    myRegistration.Registration_ForceTax = Convert.ToInt32(myReader["Registration_ForceTax"]);
                // The amount columns are converted with Convert.ToDecimal. Integer columns widen
                // exactly, for example 150000 becomes 150000m.
                if (myReader["Registration_Salary"] != DBNull.Value)
                    myRegistration.Registration_Salary = Convert.ToDecimal(myReader["Registration_Salary"]);
                if (myReader["Registration_SessionSalary"] != DBNull.Value)
                    myRegistration.Registration_SessionSalary = Convert.ToDecimal(myReader["Registration_SessionSalary"]);
                if (myReader["Registration_CancelWage"] != DBNull.Value)
                    myRegistration.Registration_CancelWage = Convert.ToDecimal(myReader["Registration_CancelWage"]);
                if (myReader["Registration_Stuff"] != DBNull.Value)
                    myRegistration.Registration_Stuff = Convert.ToDecimal(myReader["Registration_Stuff"]);
                if (myReader["Registration_FinalSalary"] != DBNull.Value)
                    myRegistration.Registration_FinalSalary = Convert.ToDecimal(myReader["Registration_FinalSalary"]);
                if (myReader["Registration_Remain"] != DBNull.Value)
                    myRegistration.Registration_Remain = Convert.ToDecimal(myReader["Registration_Remain"]);
                if (myReader["Registration_Paid"] != DBNull.Value)
                    myRegistration.Registration_Paid = Convert.ToDecimal(myReader["Registration_Paid"]);
                if (myReader["Registration_Return"] != DBNull.Value)
                    myRegistration.Registration_Return = Convert.ToDecimal(myReader["Registration_Return"]);
                if (myReader["Registration_OrgSalary"] != DBNull.Value)
                    myRegistration.Registration_OrgSalary = Convert.ToDecimal(myReader["Registration_OrgSalary"]);
                // Score and Unit are narrowed to float here, the same conversion every reader uses
                // for these two columns.
                if (myReader["Registration_Score"] != DBNull.Value)
                    myRegistration.Registration_Score = Convert.ToSingle(myReader["Registration_Score"]);
                if (myReader["Registration_Unit"] != DBNull.Value)
                    myRegistration.Registration_Unit = Convert.ToSingle(myReader["Registration_Unit"]);
                // Convert.ToBoolean reads a bit column directly. A nonzero integer column also
                // converts to true, for example 2 becomes true.
                if (myReader["Registration_Ok"] != DBNull.Value)
                    myRegistration.Registration_Ok = Convert.ToBoolean(myReader["Registration_Ok"]);
                if (myReader["Registration_FromWeb"] != DBNull.Value)
                    myRegistration.Registration_FromWeb = Convert.ToBoolean(myReader["Registration_FromWeb"]);
                if (myReader["Registration_Canceled"] != DBNull.Value)
                    myRegistration.Registration_Canceled = Convert.ToBoolean(myReader["Registration_Canceled"]);
                if (myReader["Registration_Suspended"] != DBNull.Value)
                    myRegistration.Registration_Suspended = Convert.ToBoolean(myReader["Registration_Suspended"]);
                if (myReader["Registration_IsCompany"] != DBNull.Value)
                    myRegistration.Registration_IsCompany = Convert.ToBoolean(myReader["Registration_IsCompany"]);
                if (myReader["Registration_Class_Ref"] != DBNull.Value)
                    myRegistration.Registration_Class_Ref = Convert.ToInt64(myReader["Registration_Class_Ref"]);
                if (myReader["Registration_Student_Ref"] != DBNull.Value)
                    myRegistration.Registration_Student_Ref = Convert.ToInt64(myReader["Registration_Student_Ref"]);
                // Nullable targets. A non-null User_Ref, Exam_Ref or ExamScore_Ref value is
                // stored, and DBNull leaves null.
                if (myReader["Registration_User_Ref"] != DBNull.Value)
                    myRegistration.Registration_User_Ref = Convert.ToInt64(myReader["Registration_User_Ref"]);
                if (myReader["Registration_Exam_Ref"] != DBNull.Value)
                    myRegistration.Registration_Exam_Ref = Convert.ToInt64(myReader["Registration_Exam_Ref"]);
                if (myReader["Registration_ExamScore_Ref"] != DBNull.Value)
                    myRegistration.Registration_ExamScore_Ref = Convert.ToInt64(myReader["Registration_ExamScore_Ref"]);
                if (myReader["Registration_CancelDesc"] != DBNull.Value)
                    myRegistration.Registration_CancelDesc = Convert.ToString(myReader["Registration_CancelDesc"]);
                if (myReader["Registration_Description"] != DBNull.Value)
                    myRegistration.Registration_Description = Convert.ToString(myReader["Registration_Description"]);
                // Class columns start here. They are read from the same row because the procedure
                // returns the registration joined to its class.
                if (myReader["Class_Capacity"] != DBNull.Value)
                    myRegistration.Class_Capacity = Convert.ToInt32(myReader["Class_Capacity"]);
                if (myReader["Class_SessionCount"] != DBNull.Value)
                    myRegistration.Class_SessionCount = Convert.ToInt32(myReader["Class_SessionCount"]);
                if (myReader["Class_Duration"] != DBNull.Value)
                    myRegistration.Class_Duration = Convert.ToInt32(myReader["Class_Duration"]);
                if (myReader["Class_Sex"] != DBNull.Value)
                    myRegistration.Class_Sex = Convert.ToInt32(myReader["Class_Sex"]);
                if (myReader["Class_Term_Ref"] != DBNull.Value)
                    myRegistration.Class_Term_Ref = Convert.ToInt64(myReader["Class_Term_Ref"]);
                if (myReader["Class_Department_Ref"] != DBNull.Value)
                    myRegistration.Class_Department_Ref = Convert.ToInt64(myReader["Class_Department_Ref"]);
                if (myReader["Class_Course_Ref"] != DBNull.Value)
                    myRegistration.Class_Course_Ref = Convert.ToInt64(myReader["Class_Course_Ref"]);
                if (myReader["Class_ClassType_Ref"] != DBNull.Value)
                    myRegistration.Class_ClassType_Ref = Convert.ToInt64(myReader["Class_ClassType_Ref"]);
                if (myReader["CourseGroup_ID"] != DBNull.Value)
                    myRegistration.CourseGroup_ID = Convert.ToInt64(myReader["CourseGroup_ID"]);
                // The only place in the type where Transfer_Class_Ref is set.
                if (myReader["Transfer_Class_Ref"] != DBNull.Value)
                    myRegistration.Transfer_Class_Ref = Convert.ToInt64(myReader["Transfer_Class_Ref"]);
                if (myReader["Class_Salary"] != DBNull.Value)
                    myRegistration.Class_Salary = Convert.ToDecimal(myReader["Class_Salary"]);
                if (myReader["Class_SessionSalary"] != DBNull.Value)
                    myRegistration.Class_SessionSalary = Convert.ToDecimal(myReader["Class_SessionSalary"]);
                if (myReader["Class_BeginDate"] != DBNull.Value)
                    myRegistration.Class_BeginDate = Convert.ToDateTime(myReader["Class_BeginDate"]);
                if (myReader["Class_MidTermDate"] != DBNull.Value)
                    myRegistration.Class_MidTermDate = Convert.ToDateTime(myReader["Class_MidTermDate"]);
                if (myReader["Class_EndDate"] != DBNull.Value)
                    myRegistration.Class_EndDate = Convert.ToDateTime(myReader["Class_EndDate"]);
                if (myReader["Class_ExamDate"] != DBNull.Value)
                    myRegistration.Class_ExamDate = Convert.ToDateTime(myReader["Class_ExamDate"]);
                if (myReader["Class_Title"] != DBNull.Value)
                    myRegistration.Class_Title = Convert.ToString(myReader["Class_Title"]);
                if (myReader["Class_Property"] != DBNull.Value)
                    myRegistration.Class_Property = Convert.ToString(myReader["Class_Property"]);
                if (myReader["Class_Description"] != DBNull.Value)
                    myRegistration.Class_Description = Convert.ToString(myReader["Class_Description"]);
                if (myReader["Course_Name"] != DBNull.Value)
                    myRegistration.Course_Name = Convert.ToString(myReader["Course_Name"]);
                if (myReader["Course_LName"] != DBNull.Value)
                    myRegistration.Course_LName = Convert.ToString(myReader["Course_LName"]);
                if (myReader["Student_NCode"] != DBNull.Value)
                    myRegistration.Student_NCode = Convert.ToString(myReader["Student_NCode"]);
                if (myReader["Student_FName"] != DBNull.Value)
                    myRegistration.Student_FName = Convert.ToString(myReader["Student_FName"]);
                if (myReader["Student_LName"] != DBNull.Value)
                    myRegistration.Student_LName = Convert.ToString(myReader["Student_LName"]);
                if (myReader["Student_LFName"] != DBNull.Value)
                    myRegistration.Student_LFName = Convert.ToString(myReader["Student_LFName"]);
                if (myReader["Student_LLName"] != DBNull.Value)
                    myRegistration.Student_LLName = Convert.ToString(myReader["Student_LLName"]);
                if (myReader["Student_Code"] != DBNull.Value)
                    myRegistration.Student_Code = Convert.ToString(myReader["Student_Code"]);
                if (myReader["Student_Father"] != DBNull.Value)
                    myRegistration.Student_Father = Convert.ToString(myReader["Student_Father"]);
                if (myReader["Student_Picture"] != DBNull.Value)
                    myRegistration.Student_Picture = Convert.ToString(myReader["Student_Picture"]);
                if (myReader["Student_Phone"] != DBNull.Value)
                    myRegistration.Student_Phone = Convert.ToString(myReader["Student_Phone"]);
                if (myReader["Student_Mobile"] != DBNull.Value)
                    myRegistration.Student_Mobile = Convert.ToString(myReader["Student_Mobile"]);
                if (myReader["Student_FatherPhone"] != DBNull.Value)
                    myRegistration.Student_FatherPhone = Convert.ToString(myReader["Student_FatherPhone"]);
                if (myReader["Student_MotherMobile"] != DBNull.Value)
                    myRegistration.Student_MotherMobile = Convert.ToString(myReader["Student_MotherMobile"]);
                // ToString on a uniqueidentifier gives its standard text form, which Guid.Parse
                // reads back. Going through text also accepts a character column that holds a
                // GUID.
                if (myReader["Student_UserID"] != DBNull.Value)
                    myRegistration.Student_UserID = Guid.Parse(myReader["Student_UserID"].ToString());
                if (myReader["Department_Name"] != DBNull.Value)
                    myRegistration.Department_Name = Convert.ToString(myReader["Department_Name"]);
                if (myReader["Class_Branch_Ref"] != DBNull.Value)
                    myRegistration.Class_Branch_Ref = Convert.ToInt64(myReader["Class_Branch_Ref"]);
                if (myReader["ClassType_Name"] != DBNull.Value)
                    myRegistration.ClassType_Name = Convert.ToString(myReader["ClassType_Name"]);
                if (myReader["CourseGroup_Name"] != DBNull.Value)
                    myRegistration.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]);
                if (myReader["Teacher_ID"] != DBNull.Value)
                    myRegistration.Teacher_ID = Convert.ToInt64(myReader["Teacher_ID"]);
                if (myReader["Teacher_Code"] != DBNull.Value)
                    myRegistration.Teacher_Code = Convert.ToString(myReader["Teacher_Code"]);
                if (myReader["Teacher_NCode"] != DBNull.Value)
                    myRegistration.Teacher_NCode = Convert.ToString(myReader["Teacher_NCode"]);
                if (myReader["Teacher_FName"] != DBNull.Value)
                    myRegistration.Teacher_FName = Convert.ToString(myReader["Teacher_FName"]);
                if (myReader["Teacher_LName"] != DBNull.Value)
                    myRegistration.Teacher_LName = Convert.ToString(myReader["Teacher_LName"]);
                if (myReader["Teacher_Picture"] != DBNull.Value)
                    myRegistration.Teacher_Picture = Convert.ToString(myReader["Teacher_Picture"]);
                if (myReader["Teacher_LFName"] != DBNull.Value)
                    myRegistration.Teacher_LFName = Convert.ToString(myReader["Teacher_LFName"]);
                if (myReader["Teacher_LLName"] != DBNull.Value)
                    myRegistration.Teacher_LLName = Convert.ToString(myReader["Teacher_LLName"]);
                // The only place Teacher_UserID is set. It uses the same ToString and Guid.Parse
                // route, with the same FormatException for non-GUID text.
                if (myReader["Teacher_UserID"] != DBNull.Value)
                    myRegistration.Teacher_UserID = Guid.Parse(myReader["Teacher_UserID"].ToString());
                if (myReader["Branch_Name"] != DBNull.Value)
                    myRegistration.Branch_Name = Convert.ToString(myReader["Branch_Name"]);
                if (myReader["Branch_LName"] != DBNull.Value)
                    myRegistration.Branch_LName = Convert.ToString(myReader["Branch_LName"]);
                if (myReader["Term_Name"] != DBNull.Value)
                    myRegistration.Term_Name = Convert.ToString(myReader["Term_Name"]);
                if (myReader["Term_LName"] != DBNull.Value)
                    myRegistration.Term_LName = Convert.ToString(myReader["Term_LName"]);
                if (myReader["User_FName"] != DBNull.Value)
                    myRegistration.User_FName = Convert.ToString(myReader["User_FName"]);
                if (myReader["User_LName"] != DBNull.Value)
                    myRegistration.User_LName = Convert.ToString(myReader["User_LName"]);
                // The object is added after all of its columns are copied. An exception on any
                // column aborts the whole call, with no partial list returned.
                myCollection.Add(myRegistration);
            }
            myReader.Close();
            myConnection.Close();
            return myCollection;
        }
        #endregion
        #region SelectAllRegistrationDT
        /// <summary>
        /// Runs the same SelectAllRegistration procedure with the same parameters as the typed
        /// list, but returns the raw rows in a DataTable. Column names and types come from the
        /// result set. Columns this class does not model are kept, and no particular column has to
        /// exist for the call to succeed.
        /// </summary>
        public static DataTable SelectAllRegistrationDT(
            int PageNo, int RowCount,
            long? User_ID = null,
            long? Registration_Class_Ref = null,
            bool? Registration_Ok = null,
            bool? Registration_Canceled = null,
            bool? Registration_Suspended = null,
            long? Registration_Student_Ref = null,
            long? Class_Term_Ref = null,
            long? Teacher_ID = null,
            long? Class_Department_Ref = null,
            long? Class_ClassType_Ref = null,
            long? Class_Course_Ref = null,
            long? CourseGroup_ID = null,
            long? Class_Branch_Ref = null,
            long? Registration_Exam_Ref = null,
            DateTime? Registration_BeginRegDate = null,
            DateTime? Registration_EndRegDate = null)
        {
            // The table is named after the procedure, which is how it would be identified if a
            // caller added it to a DataSet.
            DataTable myCollection = new DataTable("SelectAllRegistration");
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllRegistration", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            if (User_ID.HasValue) myCommand.Parameters.AddWithValue("@User_ID", User_ID);
            if (Registration_Class_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            if (Registration_Ok.HasValue) myCommand.Parameters.AddWithValue("@Registration_Ok", Registration_Ok);
            if (Registration_Canceled.HasValue) myCommand.Parameters.AddWithValue("@Registration_Canceled", Registration_Canceled);
            if (Registration_Suspended.HasValue) myCommand.Parameters.AddWithValue("@Registration_Suspended", Registration_Suspended);
            if (Registration_Student_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            if (Class_Term_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            if (Teacher_ID.HasValue) myCommand.Parameters.AddWithValue("@Teacher_ID", Teacher_ID);
            if (Class_Department_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            if (Class_ClassType_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            if (Class_Course_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            if (CourseGroup_ID.HasValue) myCommand.Parameters.AddWithValue("@CourseGroup_ID", CourseGroup_ID);
            if (Class_Branch_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            if (Registration_Exam_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Exam_Ref", Registration_Exam_Ref);
            if (Registration_BeginRegDate.HasValue) myCommand.Parameters.AddWithValue("@Registration_BeginRegDate", Registration_BeginRegDate);
            if (Registration_EndRegDate.HasValue) myCommand.Parameters.AddWithValue("@Registration_EndRegDate", Registration_EndRegDate);
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);
            // The adapter uses the command as its SelectCommand. Fill runs it and adds one DataRow
            // per result row, creating the columns from the result schema on first use.
            SqlDataAdapter myDataAdapter = new System.Data.SqlClient.SqlDataAdapter(myCommand);
            // Because the connection is already open, Fill leaves it open after reading. The
            // explicit Close below is what releases it.
            myConnection.Open();
            myDataAdapter.Fill(myCollection);
            myConnection.Close();
            return myCollection;
        }
        #endregion
        #region SelectRegistration
        /// <summary>
        /// Loads one registration by key through the SelectRegistration procedure. It always
        /// returns an object: when no row matches, Registration_ID is 0 and every other property
        /// keeps its default, so a caller checks the ID rather than testing for null. Only the
        /// first row is read. This reader fills Class_Rooms and Class_Times but not the student
        /// phones, Student_Father, either user ID or Transfer_Class_Ref.
        /// </summary>
        public static Registration SelectRegistration(long Registration_ID)
        {
            // Created before the query runs, so the same default-filled object is returned whether
            // or not a row is found.
            Registration myRegistration = new Registration();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectRegistration", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            // The key is the only parameter and is always sent. A value such as 0 that matches no
            // row still runs the query and yields the default object.
            myCommand.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            // A single if rather than a loop, so any rows after the first are ignored.
            if (myReader.Read())
            {
                if (myReader["Registration_RegDate"] != DBNull.Value)
                    myRegistration.Registration_RegDate = Convert.ToDateTime(myReader["Registration_RegDate"]);
                if (myReader["Registration_CancelDate"] != DBNull.Value)
                    myRegistration.Registration_CancelDate = Convert.ToDateTime(myReader["Registration_CancelDate"]);
                if (myReader["Registration_SessionCount"] != DBNull.Value)
                    myRegistration.Registration_SessionCount = Convert.ToInt32(myReader["Registration_SessionCount"]);
                if (myReader["Registration_Tax"] != DBNull.Value)
                    myRegistration.Registration_Tax = Convert.ToInt32(myReader["Registration_Tax"]);
                if (myReader["Registration_ForceTax"] != DBNull.Value)
                    myRegistration.Registration_ForceTax = Convert.ToInt32(myReader["Registration_ForceTax"]);
                // In this reader the class capacity and counts are read early, mixed in with
                // registration columns. Order does not matter, because each column is looked up by
                // name.
                if (myReader["Class_Capacity"] != DBNull.Value)
                    myRegistration.Class_Capacity = Convert.ToInt32(myReader["Class_Capacity"]);
                if (myReader["Class_SessionCount"] != DBNull.Value)
                    myRegistration.Class_SessionCount = Convert.ToInt32(myReader["Class_SessionCount"]);
                if (myReader["Class_Duration"] != DBNull.Value)
                    myRegistration.Class_Duration = Convert.ToInt32(myReader["Class_Duration"]);
                if (myReader["Class_Sex"] != DBNull.Value)
                    myRegistration.Class_Sex = Convert.ToInt32(myReader["Class_Sex"]);
                if (myReader["Registration_Salary"] != DBNull.Value)
                    myRegistration.Registration_Salary = Convert.ToDecimal(myReader["Registration_Salary"]);
                if (myReader["Registration_SessionSalary"] != DBNull.Value)
                    myRegistration.Registration_SessionSalary = Convert.ToDecimal(myReader["Registration_SessionSalary"]);
                if (myReader["Registration_CancelWage"] != DBNull.Value)
                    myRegistration.Registration_CancelWage = Convert.ToDecimal(myReader["Registration_CancelWage"]);
                if (myReader["Registration_OrgSalary"] != DBNull.Value)
                    myRegistration.Registration_OrgSalary = Convert.ToDecimal(myReader["Registration_OrgSalary"]);
                if (myReader["Class_Salary"] != DBNull.Value)
                    myRegistration.Class_Salary = Convert.ToDecimal(myReader["Class_Salary"]);
                if (myReader["Class_SessionSalary"] != DBNull.Value)
                    myRegistration.Class_SessionSalary = Convert.ToDecimal(myReader["Class_SessionSalary"]);
                if (myReader["Class_BeginDate"] != DBNull.Value)
                    myRegistration.Class_BeginDate = Convert.ToDateTime(myReader["Class_BeginDate"]);
                if (myReader["Class_MidTermDate"] != DBNull.Value)
                    myRegistration.Class_MidTermDate = Convert.ToDateTime(myReader["Class_MidTermDate"]);
                if (myReader["Class_EndDate"] != DBNull.Value)
                    myRegistration.Class_EndDate = Convert.ToDateTime(myReader["Class_EndDate"]);
                if (myReader["Class_ExamDate"] != DBNull.Value)
                    myRegistration.Class_ExamDate = Convert.ToDateTime(myReader["Class_ExamDate"]);
                if (myReader["Registration_Score"] != DBNull.Value)
                    myRegistration.Registration_Score = Convert.ToSingle(myReader["Registration_Score"]);
                if (myReader["Registration_Unit"] != DBNull.Value)
                    myRegistration.Registration_Unit = Convert.ToSingle(myReader["Registration_Unit"]);
                if (myReader["Registration_Ok"] != DBNull.Value)
                    myRegistration.Registration_Ok = Convert.ToBoolean(myReader["Registration_Ok"]);
                if (myReader["Registration_FromWeb"] != DBNull.Value)
                    myRegistration.Registration_FromWeb = Convert.ToBoolean(myReader["Registration_FromWeb"]);
                if (myReader["Registration_Canceled"] != DBNull.Value)
                    myRegistration.Registration_Canceled = Convert.ToBoolean(myReader["Registration_Canceled"]);
                if (myReader["Registration_Suspended"] != DBNull.Value)
                    myRegistration.Registration_Suspended = Convert.ToBoolean(myReader["Registration_Suspended"]);
                if (myReader["Registration_IsCompany"] != DBNull.Value)
                    myRegistration.Registration_IsCompany = Convert.ToBoolean(myReader["Registration_IsCompany"]);
                // The ID is read from the row rather than copied from the argument. A DBNull ID
                // column therefore leaves 0 even when a row was found.
                if (myReader["Registration_ID"] != DBNull.Value)
                    myRegistration.Registration_ID = Convert.ToInt64(myReader["Registration_ID"]);
                if (myReader["Registration_Class_Ref"] != DBNull.Value)
                    myRegistration.Registration_Class_Ref = Convert.ToInt64(myReader["Registration_Class_Ref"]);
                if (myReader["Registration_Student_Ref"] != DBNull.Value)
                    myRegistration.Registration_Student_Ref = Convert.ToInt64(myReader["Registration_Student_Ref"]);
                if (myReader["Registration_User_Ref"] != DBNull.Value)
                    myRegistration.Registration_User_Ref = Convert.ToInt64(myReader["Registration_User_Ref"]);
                if (myReader["Registration_Exam_Ref"] != DBNull.Value)
                    myRegistration.Registration_Exam_Ref = Convert.ToInt64(myReader["Registration_Exam_Ref"]);
                if (myReader["Registration_ExamScore_Ref"] != DBNull.Value)
                    myRegistration.Registration_ExamScore_Ref = Convert.ToInt64(myReader["Registration_ExamScore_Ref"]);
                if (myReader["Class_Term_Ref"] != DBNull.Value)
                    myRegistration.Class_Term_Ref = Convert.ToInt64(myReader["Class_Term_Ref"]);
                if (myReader["Class_Department_Ref"] != DBNull.Value)
                    myRegistration.Class_Department_Ref = Convert.ToInt64(myReader["Class_Department_Ref"]);
                if (myReader["Class_Course_Ref"] != DBNull.Value)
                    myRegistration.Class_Course_Ref = Convert.ToInt64(myReader["Class_Course_Ref"]);
                if (myReader["Department_Name"] != DBNull.Value)
                    myRegistration.Department_Name = Convert.ToString(myReader["Department_Name"]);
                if (myReader["Class_Branch_Ref"] != DBNull.Value)
                    myRegistration.Class_Branch_Ref = Convert.ToInt64(myReader["Class_Branch_Ref"]);
                if (myReader["Class_ClassType_Ref"] != DBNull.Value)
                    myRegistration.Class_ClassType_Ref = Convert.ToInt64(myReader["Class_ClassType_Ref"]);
                if (myReader["CourseGroup_ID"] != DBNull.Value)
                    myRegistration.CourseGroup_ID = Convert.ToInt64(myReader["CourseGroup_ID"]);
                if (myReader["Teacher_ID"] != DBNull.Value)
                    myRegistration.Teacher_ID = Convert.ToInt64(myReader["Teacher_ID"]);
                if (myReader["Registration_CancelDesc"] != DBNull.Value)
                    myRegistration.Registration_CancelDesc = Convert.ToString(myReader["Registration_CancelDesc"]);
                if (myReader["Registration_Description"] != DBNull.Value)
                    myRegistration.Registration_Description = Convert.ToString(myReader["Registration_Description"]);
                if (myReader["ClassType_Name"] != DBNull.Value)
                    myRegistration.ClassType_Name = Convert.ToString(myReader["ClassType_Name"]);
                if (myReader["CourseGroup_Name"] != DBNull.Value)
                    myRegistration.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]);
                if (myReader["Class_Title"] != DBNull.Value)
                    myRegistration.Class_Title = Convert.ToString(myReader["Class_Title"]);
                if (myReader["Class_Property"] != DBNull.Value)
                    myRegistration.Class_Property = Convert.ToString(myReader["Class_Property"]);
                if (myReader["Class_Description"] != DBNull.Value)
                    myRegistration.Class_Description = Convert.ToString(myReader["Class_Description"]);
                // Class_Rooms and Class_Times are read only here, so the procedure behind this
                // method must return both columns.
                if (myReader["Class_Rooms"] != DBNull.Value)
                    myRegistration.Class_Rooms = Convert.ToString(myReader["Class_Rooms"]);
                if (myReader["Class_Times"] != DBNull.Value)
                    myRegistration.Class_Times = Convert.ToString(myReader["Class_Times"]);
                // Course_Name and the teacher's name are read next. Teacher_ID comes from the same
                // row, so the object carries both the key and the names.
                if (myReader["Course_Name"] != DBNull.Value)
                    myRegistration.Course_Name = Convert.ToString(myReader["Course_Name"]);
                if (myReader["Teacher_FName"] != DBNull.Value)
                    myRegistration.Teacher_FName = Convert.ToString(myReader["Teacher_FName"]);
                if (myReader["Teacher_LName"] != DBNull.Value)
                    myRegistration.Teacher_LName = Convert.ToString(myReader["Teacher_LName"]);
                if (myReader["Course_LName"] != DBNull.Value)
                    myRegistration.Course_LName = Convert.ToString(myReader["Course_LName"]);
                // The student identity columns are read, but not Student_Father, the phone fields
                // or Student_UserID, which stay null on this object.
                if (myReader["Student_NCode"] != DBNull.Value)
                    myRegistration.Student_NCode = Convert.ToString(myReader["Student_NCode"]);
                if (myReader["Student_FName"] != DBNull.Value)
                    myRegistration.Student_FName = Convert.ToString(myReader["Student_FName"]);
                if (myReader["Student_LName"] != DBNull.Value)
                    myRegistration.Student_LName = Convert.ToString(myReader["Student_LName"]);
                if (myReader["Student_LFName"] != DBNull.Value)
                    myRegistration.Student_LFName = Convert.ToString(myReader["Student_LFName"]);
                if (myReader["Student_LLName"] != DBNull.Value)
                    myRegistration.Student_LLName = Convert.ToString(myReader["Student_LLName"]);
                if (myReader["Student_Code"] != DBNull.Value)
                    myRegistration.Student_Code = Convert.ToString(myReader["Student_Code"]);
                if (myReader["Student_Picture"] != DBNull.Value)
                    myRegistration.Student_Picture = Convert.ToString(myReader["Student_Picture"]);
                if (myReader["Teacher_Code"] != DBNull.Value)
                    myRegistration.Teacher_Code = Convert.ToString(myReader["Teacher_Code"]);
                if (myReader["Teacher_NCode"] != DBNull.Value)
                    myRegistration.Teacher_NCode = Convert.ToString(myReader["Teacher_NCode"]);
                if (myReader["Teacher_Picture"] != DBNull.Value)
                    myRegistration.Teacher_Picture = Convert.ToString(myReader["Teacher_Picture"]);
                if (myReader["Teacher_LFName"] != DBNull.Value)
                    myRegistration.Teacher_LFName = Convert.ToString(myReader["Teacher_LFName"]);
                if (myReader["Teacher_LLName"] != DBNull.Value)
                    myRegistration.Teacher_LLName = Convert.ToString(myReader["Teacher_LLName"]);
                if (myReader["Branch_Name"] != DBNull.Value)
                    myRegistration.Branch_Name = Convert.ToString(myReader["Branch_Name"]);
                if (myReader["Branch_LName"] != DBNull.Value)
                    myRegistration.Branch_LName = Convert.ToString(myReader["Branch_LName"]);
                if (myReader["Term_Name"] != DBNull.Value)
                    myRegistration.Term_Name = Convert.ToString(myReader["Term_Name"]);
                if (myReader["Term_LName"] != DBNull.Value)
                    myRegistration.Term_LName = Convert.ToString(myReader["Term_LName"]);
                if (myReader["User_FName"] != DBNull.Value)
                    myRegistration.User_FName = Convert.ToString(myReader["User_FName"]);
                if (myReader["User_LName"] != DBNull.Value)
                    myRegistration.User_LName = Convert.ToString(myReader["User_LName"]);

            }
            // Closing the reader before the connection follows the same order as the other
            // readers.
            myReader.Close();
            myConnection.Close();
            return myRegistration;
        }
        #endregion
        #region SelectRegistrationDT
        /// <summary>
        /// Uses the same procedure and key as SelectRegistration but returns the raw result table.
        /// An unmatched key gives a table with its columns and zero rows, not a default object, so
        /// a caller checks Rows.Count here rather than the ID.
        /// </summary>
        public static DataTable SelectRegistrationDT(long Registration_ID)
        {
            DataTable myRegistration = new DataTable("SelectRegistration");
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectRegistration", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            // Fill builds the table's columns from the result schema even when no row comes back.
            SqlDataAdapter myDataAdapter = new System.Data.SqlClient.SqlDataAdapter(myCommand);
            myConnection.Open();
            myDataAdapter.Fill(myRegistration);
            myConnection.Close();
            return myRegistration;
        }
        #endregion
        #region CanDeleteRegistration
        /// <summary>
        /// Asks the CanDeleteRegistration procedure about one registration and returns the first
        /// column of its first row as text. It returns an empty string both when no row comes back
        /// and when that cell is DBNull, since Convert.ToString turns DBNull into an empty string.
        /// What the text means is defined by the procedure.
        /// </summary>
        public static string CanDeleteRegistration(long Registration_ID)
        {
            // Starts empty, so the no-row case needs no separate branch.
            string rt = "";
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeleteRegistration", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // Convert.ToString also turns a non-string cell into text. For example, a numeric
                // 3 comes back as "3", formatted with the current culture.
                rt = Convert.ToString(myReader[0]);
            }
            myReader.Close();
            myConnection.Close();
            return rt;
        }
        #endregion
        #region SelectAllRegistrationReport
        #region SelectAllRegistrationReportCount
        /// <summary>
        /// Counts rows for the registration report through the SelectAllRegistrationReportCount
        /// procedure, using the same filters as SelectAllRegistrationReport minus paging.
        /// Branch_Company_Ref is required and always sent. Registration_Status is a plain byte, so
        /// it is sent on every call, with 0 when the caller gives nothing. Every other filter is
        /// optional.
        /// </summary>
        public static int SelectAllRegistrationReportCount(
            long Branch_Company_Ref,
            long? Class_Branch_Ref = null,
            long? Class_Department_Ref = null,
            string Class_Term_Ref = null,
            long? Course_CourseGroup_Ref = null,
            long? Class_Course_Ref = null,
            long? Registration_Class_Ref = null,
            long? Class_ClassType_Ref = null,
            long? Registration_Student_Ref = null,
            long? Class_Teacher_Ref = null,
            int? Class_Sex = null,
            DateTime? Registration_RegDateFrom = null,
            DateTime? Registration_RegDateTo = null,
            bool? Registration_Canceled = null,
            bool? Registration_Suspended = null,
            bool? Customer_Active = null,
            bool? Registration_TopScore = null,
            long? CustomerTagRel_Tag_Ref = null,
            long? CustomerBranchRel_MarketingType_Ref = null,
            bool? Registration_FromWeb = null,
            byte Registration_Status = 0,
            byte? Customer_Sex = null,
            long? Registration_User_Ref = null
           )
        {
            int RecordCount = 0;
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllRegistrationReportCount", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // The company key has no null check and no default, so every report call is scoped by
            // it, including a value of 0.
            myCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            if (Class_Department_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            // The term filter is a string, unlike the other keys, and is checked against null
            // rather than HasValue. An empty string is therefore still sent, as an nvarchar, and
            // its content is passed through unparsed.
            if (Class_Term_Ref != null) myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            if (Course_CourseGroup_Ref.HasValue) myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            if (Class_Course_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            if (Registration_Class_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            if (Class_ClassType_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            if (Registration_Student_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            if (Class_Teacher_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            // Class_Sex is an int? and is sent as an int parameter. Customer_Sex further down is a
            // byte? and becomes a tinyint.
            if (Class_Sex.HasValue) myCommand.Parameters.AddWithValue("@Class_Sex", Class_Sex);
            // The report date bounds are named RegDateFrom and RegDateTo, unlike BeginRegDate and
            // EndRegDate in SelectAllRegistration. The two method families are not interchangeable
            // by parameter name.
            if (Registration_RegDateFrom.HasValue) myCommand.Parameters.AddWithValue("@Registration_RegDateFrom", Registration_RegDateFrom);
            if (Registration_RegDateTo.HasValue) myCommand.Parameters.AddWithValue("@Registration_RegDateTo", Registration_RegDateTo);
            if (Registration_Canceled.HasValue) myCommand.Parameters.AddWithValue("@Registration_Canceled", Registration_Canceled);
            if (Registration_Suspended.HasValue) myCommand.Parameters.AddWithValue("@Registration_Suspended", Registration_Suspended);
            // Customer_Active and Registration_TopScore are bool? filters: each is left out when
            // null and sent as a bit otherwise.
            if (Customer_Active.HasValue) myCommand.Parameters.AddWithValue("@Customer_Active", Customer_Active);
            if (Registration_TopScore.HasValue) myCommand.Parameters.AddWithValue("@Registration_TopScore", Registration_TopScore);
            // Tag and marketing-type keys are optional bigint filters sent only when set.
            if (CustomerTagRel_Tag_Ref.HasValue) myCommand.Parameters.AddWithValue("@CustomerTagRel_Tag_Ref", CustomerTagRel_Tag_Ref);
            if (CustomerBranchRel_MarketingType_Ref.HasValue) myCommand.Parameters.AddWithValue("@CustomerBranchRel_MarketingType_Ref", CustomerBranchRel_MarketingType_Ref);
            if (Registration_FromWeb.HasValue) myCommand.Parameters.AddWithValue("@Registration_FromWeb", Registration_FromWeb);
            // Always sent, because a byte cannot be null. A caller that omits it sends 0, which
            // the procedure receives as a real value rather than a missing one.
            myCommand.Parameters.AddWithValue("@Registration_Status", Registration_Status);
            // AddWithValue infers tinyint from the boxed byte.
            if (Customer_Sex.HasValue) myCommand.Parameters.AddWithValue("@Customer_Sex", Customer_Sex);
            if (Registration_User_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_User_Ref", Registration_User_Ref);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // Read and converted the same way as in SelectAllRegistrationCount, so the same
                // DBNull and overflow cases apply.
                RecordCount = Convert.ToInt32(myReader[0]);
            }
            myReader.Close();
            myConnection.Close();
            return RecordCount;
        }
        #endregion
        #region SelectAllRegistrationReport
        /// <summary>
        /// Returns one page of the registration report, with the same filters as the report count
        /// plus PageNo and RowCount. It fills Student_UserID, the student phone fields and
        /// User_FName/LName. Registration_Ok, Registration_FromWeb, Teacher_UserID,
        /// Transfer_Class_Ref and the paid and remaining amounts stay at their defaults.
        /// </summary>
        public static List<Registration> SelectAllRegistrationReport(
            int PageNo, int RowCount,
            long Branch_Company_Ref,
            long? Class_Branch_Ref = null,
            long? Class_Department_Ref = null,
            string Class_Term_Ref = null,
            long? Course_CourseGroup_Ref = null,
            long? Class_Course_Ref = null,
            long? Registration_Class_Ref = null,
            long? Class_ClassType_Ref = null,
            long? Registration_Student_Ref = null,
            long? Class_Teacher_Ref = null,
            int? Class_Sex = null,
            DateTime? Registration_RegDateFrom = null,
            DateTime? Registration_RegDateTo = null,
            bool? Registration_Canceled = null,
            bool? Registration_Suspended = null,
            bool? Customer_Active = null,
            bool? Registration_TopScore = null,
            long? CustomerTagRel_Tag_Ref = null,
            long? CustomerBranchRel_MarketingType_Ref = null,
            bool? Registration_FromWeb = null,
            byte Registration_Status = 0,
            byte? Customer_Sex = null,
            long? Registration_User_Ref = null
           )
        {
            List<Registration> myCollection = new List<Registration>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllRegistrationReport", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // Parameters are added in the same order and under the same names as in the report
            // count. The two methods must keep identical filter handling for their results to
            // correspond.
            myCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            if (Class_Department_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            if (Class_Term_Ref != null) myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            if (Course_CourseGroup_Ref.HasValue) myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            if (Class_Course_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            if (Registration_Class_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            if (Class_ClassType_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            if (Registration_Student_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            if (Class_Teacher_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            if (Class_Sex.HasValue) myCommand.Parameters.AddWithValue("@Class_Sex", Class_Sex);
            if (Registration_RegDateFrom.HasValue) myCommand.Parameters.AddWithValue("@Registration_RegDateFrom", Registration_RegDateFrom);
            if (Registration_RegDateTo.HasValue) myCommand.Parameters.AddWithValue("@Registration_RegDateTo", Registration_RegDateTo);
            if (Registration_Canceled.HasValue) myCommand.Parameters.AddWithValue("@Registration_Canceled", Registration_Canceled);
            if (Registration_Suspended.HasValue) myCommand.Parameters.AddWithValue("@Registration_Suspended", Registration_Suspended);
            if (Customer_Active.HasValue) myCommand.Parameters.AddWithValue("@Customer_Active", Customer_Active);
            if (Registration_TopScore.HasValue) myCommand.Parameters.AddWithValue("@Registration_TopScore", Registration_TopScore);
            if (CustomerTagRel_Tag_Ref.HasValue) myCommand.Parameters.AddWithValue("@CustomerTagRel_Tag_Ref", CustomerTagRel_Tag_Ref);
            if (CustomerBranchRel_MarketingType_Ref.HasValue) myCommand.Parameters.AddWithValue("@CustomerBranchRel_MarketingType_Ref", CustomerBranchRel_MarketingType_Ref);
            if (Registration_FromWeb.HasValue) myCommand.Parameters.AddWithValue("@Registration_FromWeb", Registration_FromWeb);
            myCommand.Parameters.AddWithValue("@Registration_Status", Registration_Status);
            if (Customer_Sex.HasValue) myCommand.Parameters.AddWithValue("@Customer_Sex", Customer_Sex);
            if (Registration_User_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_User_Ref", Registration_User_Ref);
            // Paging parameters are added after the filters. SqlClient binds stored-procedure
            // parameters by name, so their position in the list does not matter.
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);


            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // One object per row, added in the procedure's order, as in SelectAllRegistration.
            while (myReader.Read())
            {
                Registration myRegistration = new Registration();
                // Student_UserID is read first here, through Guid.Parse, with the same
                // FormatException case for non-GUID text.
                if (myReader["Student_UserID"] != DBNull.Value)
                    myRegistration.Student_UserID = Guid.Parse(myReader["Student_UserID"].ToString());
                if (myReader["Registration_ID"] != DBNull.Value)
                    myRegistration.Registration_ID = Convert.ToInt64(myReader["Registration_ID"]);
                if (myReader["Registration_RegDate"] != DBNull.Value)
                    myRegistration.Registration_RegDate = Convert.ToDateTime(myReader["Registration_RegDate"]);
                if (myReader["Registration_CancelDate"] != DBNull.Value)
                    myRegistration.Registration_CancelDate = Convert.ToDateTime(myReader["Registration_CancelDate"]);
                if (myReader["Registration_SessionCount"] != DBNull.Value)
                    myRegistration.Registration_SessionCount = Convert.ToInt32(myReader["Registration_SessionCount"]);
                if (myReader["Registration_Tax"] != DBNull.Value)
                    myRegistration.Registration_Tax = Convert.ToInt32(myReader["Registration_Tax"]);
                if (myReader["Registration_ForceTax"] != DBNull.Value)
                    myRegistration.Registration_ForceTax = Convert.ToInt32(myReader["Registration_ForceTax"]);
                if (myReader["Registration_Salary"] != DBNull.Value)
                    myRegistration.Registration_Salary = Convert.ToDecimal(myReader["Registration_Salary"]);
                if (myReader["Registration_SessionSalary"] != DBNull.Value)
                    myRegistration.Registration_SessionSalary = Convert.ToDecimal(myReader["Registration_SessionSalary"]);
                if (myReader["Registration_CancelWage"] != DBNull.Value)
                    myRegistration.Registration_CancelWage = Convert.ToDecimal(myReader["Registration_CancelWage"]);
                if (myReader["Registration_OrgSalary"] != DBNull.Value)
                    myRegistration.Registration_OrgSalary = Convert.ToDecimal(myReader["Registration_OrgSalary"]);
                if (myReader["Registration_Score"] != DBNull.Value)
                    myRegistration.Registration_Score = Convert.ToSingle(myReader["Registration_Score"]);
                if (myReader["Registration_Unit"] != DBNull.Value)
                    myRegistration.Registration_Unit = Convert.ToSingle(myReader["Registration_Unit"]);
                // This reader copies Canceled, Suspended and IsCompany but not Ok or FromWeb.
                // Report objects always carry false in those two.
                if (myReader["Registration_Canceled"] != DBNull.Value)
                    myRegistration.Registration_Canceled = Convert.ToBoolean(myReader["Registration_Canceled"]);
                if (myReader["Registration_Suspended"] != DBNull.Value)
                    myRegistration.Registration_Suspended = Convert.ToBoolean(myReader["Registration_Suspended"]);
                if (myReader["Registration_IsCompany"] != DBNull.Value)
                    myRegistration.Registration_IsCompany = Convert.ToBoolean(myReader["Registration_IsCompany"]);
                if (myReader["Registration_Class_Ref"] != DBNull.Value)
                    myRegistration.Registration_Class_Ref = Convert.ToInt64(myReader["Registration_Class_Ref"]);
                if (myReader["Registration_Student_Ref"] != DBNull.Value)
                    myRegistration.Registration_Student_Ref = Convert.ToInt64(myReader["Registration_Student_Ref"]);
                if (myReader["Registration_User_Ref"] != DBNull.Value)
                    myRegistration.Registration_User_Ref = Convert.ToInt64(myReader["Registration_User_Ref"]);
                if (myReader["Registration_Exam_Ref"] != DBNull.Value)
                    myRegistration.Registration_Exam_Ref = Convert.ToInt64(myReader["Registration_Exam_Ref"]);
                if (myReader["Registration_ExamScore_Ref"] != DBNull.Value)
                    myRegistration.Registration_ExamScore_Ref = Convert.ToInt64(myReader["Registration_ExamScore_Ref"]);
                if (myReader["Registration_CancelDesc"] != DBNull.Value)
                    myRegistration.Registration_CancelDesc = Convert.ToString(myReader["Registration_CancelDesc"]);
                if (myReader["Registration_Description"] != DBNull.Value)
                    myRegistration.Registration_Description = Convert.ToString(myReader["Registration_Description"]);
                // The class columns follow. The procedure must return every one of them, because
                // each lookup by name throws if the column is absent.
                if (myReader["Class_Capacity"] != DBNull.Value)
                    myRegistration.Class_Capacity = Convert.ToInt32(myReader["Class_Capacity"]);
                if (myReader["Class_SessionCount"] != DBNull.Value)
                    myRegistration.Class_SessionCount = Convert.ToInt32(myReader["Class_SessionCount"]);
                if (myReader["Class_Duration"] != DBNull.Value)
                    myRegistration.Class_Duration = Convert.ToInt32(myReader["Class_Duration"]);
                if (myReader["Class_Sex"] != DBNull.Value)
                    myRegistration.Class_Sex = Convert.ToInt32(myReader["Class_Sex"]);
                if (myReader["Class_Term_Ref"] != DBNull.Value)
                    myRegistration.Class_Term_Ref = Convert.ToInt64(myReader["Class_Term_Ref"]);
                if (myReader["Class_Department_Ref"] != DBNull.Value)
                    myRegistration.Class_Department_Ref = Convert.ToInt64(myReader["Class_Department_Ref"]);
                if (myReader["Class_Course_Ref"] != DBNull.Value)
                    myRegistration.Class_Course_Ref = Convert.ToInt64(myReader["Class_Course_Ref"]);
                if (myReader["Class_ClassType_Ref"] != DBNull.Value)
                    myRegistration.Class_ClassType_Ref = Convert.ToInt64(myReader["Class_ClassType_Ref"]);
                if (myReader["CourseGroup_ID"] != DBNull.Value)
                    myRegistration.CourseGroup_ID = Convert.ToInt64(myReader["CourseGroup_ID"]);
                if (myReader["Class_Salary"] != DBNull.Value)
                    myRegistration.Class_Salary = Convert.ToDecimal(myReader["Class_Salary"]);
                if (myReader["Class_SessionSalary"] != DBNull.Value)
                    myRegistration.Class_SessionSalary = Convert.ToDecimal(myReader["Class_SessionSalary"]);
                if (myReader["Class_BeginDate"] != DBNull.Value)
                    myRegistration.Class_BeginDate = Convert.ToDateTime(myReader["Class_BeginDate"]);
                if (myReader["Class_MidTermDate"] != DBNull.Value)
                    myRegistration.Class_MidTermDate = Convert.ToDateTime(myReader["Class_MidTermDate"]);
                if (myReader["Class_EndDate"] != DBNull.Value)
                    myRegistration.Class_EndDate = Convert.ToDateTime(myReader["Class_EndDate"]);
                if (myReader["Class_ExamDate"] != DBNull.Value)
                    myRegistration.Class_ExamDate = Convert.ToDateTime(myReader["Class_ExamDate"]);
                if (myReader["Class_Title"] != DBNull.Value)
                    myRegistration.Class_Title = Convert.ToString(myReader["Class_Title"]);
                if (myReader["Class_Property"] != DBNull.Value)
                    myRegistration.Class_Property = Convert.ToString(myReader["Class_Property"]);
                if (myReader["Class_Description"] != DBNull.Value)
                    myRegistration.Class_Description = Convert.ToString(myReader["Class_Description"]);
                if (myReader["Course_Name"] != DBNull.Value)
                    myRegistration.Course_Name = Convert.ToString(myReader["Course_Name"]);
                if (myReader["Course_LName"] != DBNull.Value)
                    myRegistration.Course_LName = Convert.ToString(myReader["Course_LName"]);
                if (myReader["Student_NCode"] != DBNull.Value)
                    myRegistration.Student_NCode = Convert.ToString(myReader["Student_NCode"]);
                if (myReader["Student_FName"] != DBNull.Value)
                    myRegistration.Student_FName = Convert.ToString(myReader["Student_FName"]);
                if (myReader["Student_LName"] != DBNull.Value)
                    myRegistration.Student_LName = Convert.ToString(myReader["Student_LName"]);
                if (myReader["Student_LFName"] != DBNull.Value)
                    myRegistration.Student_LFName = Convert.ToString(myReader["Student_LFName"]);
                if (myReader["Student_LLName"] != DBNull.Value)
                    myRegistration.Student_LLName = Convert.ToString(myReader["Student_LLName"]);
                if (myReader["Student_Code"] != DBNull.Value)
                    myRegistration.Student_Code = Convert.ToString(myReader["Student_Code"]);
                if (myReader["Student_Picture"] != DBNull.Value)
                    myRegistration.Student_Picture = Convert.ToString(myReader["Student_Picture"]);
                if (myReader["Student_Father"] != DBNull.Value)
                    myRegistration.Student_Father = Convert.ToString(myReader["Student_Father"]);
                // The phone fields are copied here, as in SelectAllRegistration and
                // SelectAllFallReport.
                if (myReader["Student_Phone"] != DBNull.Value)
                    myRegistration.Student_Phone = Convert.ToString(myReader["Student_Phone"]);
                if (myReader["Student_Mobile"] != DBNull.Value)
                    myRegistration.Student_Mobile = Convert.ToString(myReader["Student_Mobile"]);
                if (myReader["Student_FatherPhone"] != DBNull.Value)
                    myRegistration.Student_FatherPhone = Convert.ToString(myReader["Student_FatherPhone"]);
                if (myReader["Student_MotherMobile"] != DBNull.Value)
                    myRegistration.Student_MotherMobile = Convert.ToString(myReader["Student_MotherMobile"]);
                if (myReader["Department_Name"] != DBNull.Value)
                    myRegistration.Department_Name = Convert.ToString(myReader["Department_Name"]);
                if (myReader["Class_Branch_Ref"] != DBNull.Value)
                    myRegistration.Class_Branch_Ref = Convert.ToInt64(myReader["Class_Branch_Ref"]);
                if (myReader["Teacher_ID"] != DBNull.Value)
                    myRegistration.Teacher_ID = Convert.ToInt64(myReader["Teacher_ID"]);
                if (myReader["Teacher_Code"] != DBNull.Value)
                    myRegistration.Teacher_Code = Convert.ToString(myReader["Teacher_Code"]);
                if (myReader["Teacher_NCode"] != DBNull.Value)
                    myRegistration.Teacher_NCode = Convert.ToString(myReader["Teacher_NCode"]);
                if (myReader["Teacher_FName"] != DBNull.Value)
                    myRegistration.Teacher_FName = Convert.ToString(myReader["Teacher_FName"]);
                if (myReader["Teacher_LName"] != DBNull.Value)
                    myRegistration.Teacher_LName = Convert.ToString(myReader["Teacher_LName"]);
                if (myReader["Teacher_Picture"] != DBNull.Value)
                    myRegistration.Teacher_Picture = Convert.ToString(myReader["Teacher_Picture"]);
                if (myReader["Teacher_LFName"] != DBNull.Value)
                    myRegistration.Teacher_LFName = Convert.ToString(myReader["Teacher_LFName"]);
                if (myReader["Teacher_LLName"] != DBNull.Value)
                    myRegistration.Teacher_LLName = Convert.ToString(myReader["Teacher_LLName"]);
                if (myReader["Branch_Name"] != DBNull.Value)
                    myRegistration.Branch_Name = Convert.ToString(myReader["Branch_Name"]);
                if (myReader["Branch_LName"] != DBNull.Value)
                    myRegistration.Branch_LName = Convert.ToString(myReader["Branch_LName"]);
                if (myReader["Term_Name"] != DBNull.Value)
                    myRegistration.Term_Name = Convert.ToString(myReader["Term_Name"]);
                if (myReader["Term_LName"] != DBNull.Value)
                    myRegistration.Term_LName = Convert.ToString(myReader["Term_LName"]);
                // User names are read here and in the two single-row and full-list readers, but
                // not in the final-score or fall reports.
                if (myReader["User_FName"] != DBNull.Value)
                    myRegistration.User_FName = Convert.ToString(myReader["User_FName"]);
                if (myReader["User_LName"] != DBNull.Value)
                    myRegistration.User_LName = Convert.ToString(myReader["User_LName"]);
                if (myReader["ClassType_Name"] != DBNull.Value)
                    myRegistration.ClassType_Name = Convert.ToString(myReader["ClassType_Name"]);
                if (myReader["CourseGroup_Name"] != DBNull.Value)
                    myRegistration.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]);
                // Added after every column is copied. An exception partway through a row ends the
                // call without returning the rows read so far.
                myCollection.Add(myRegistration);
            }
            myReader.Close();
            myConnection.Close();
            return myCollection;
        }
        #endregion
        #region SelectAllRegistrationReportDT
        /// <summary>
        /// Returns the same report page as a raw DataTable. The parameter handling is identical to
        /// the typed report, including the always-sent company key and status byte.
        /// </summary>
        public static DataTable SelectAllRegistrationReportDT(
            int PageNo, int RowCount,
            long Branch_Company_Ref,
            long? Class_Branch_Ref = null,
            long? Class_Department_Ref = null,
            string Class_Term_Ref = null,
            long? Course_CourseGroup_Ref = null,
            long? Class_Course_Ref = null,
            long? Registration_Class_Ref = null,
            long? Class_ClassType_Ref = null,
            long? Registration_Student_Ref = null,
            long? Class_Teacher_Ref = null,
            int? Class_Sex = null,
            DateTime? Registration_RegDateFrom = null,
            DateTime? Registration_RegDateTo = null,
            bool? Registration_Canceled = null,
            bool? Registration_Suspended = null,
            bool? Customer_Active = null,
            bool? Registration_TopScore = null,
            long? CustomerTagRel_Tag_Ref = null,
            long? CustomerBranchRel_MarketingType_Ref = null,
            bool? Registration_FromWeb = null,
            byte Registration_Status = 0,
            byte? Customer_Sex = null,
            long? Registration_User_Ref = null)
        {
            // Named after the SelectAllRegistrationReport procedure. Unlike the typed version, the
            // table keeps every column the procedure returns.
            DataTable myCollection = new DataTable("SelectAllRegistrationReport");
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllRegistrationReport", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            if (Class_Department_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            if (Class_Term_Ref != null) myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            if (Course_CourseGroup_Ref.HasValue) myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            if (Class_Course_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            if (Registration_Class_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            if (Class_ClassType_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            if (Registration_Student_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            if (Class_Teacher_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            if (Class_Sex.HasValue) myCommand.Parameters.AddWithValue("@Class_Sex", Class_Sex);
            if (Registration_RegDateFrom.HasValue) myCommand.Parameters.AddWithValue("@Registration_RegDateFrom", Registration_RegDateFrom);
            if (Registration_RegDateTo.HasValue) myCommand.Parameters.AddWithValue("@Registration_RegDateTo", Registration_RegDateTo);
            if (Registration_Canceled.HasValue) myCommand.Parameters.AddWithValue("@Registration_Canceled", Registration_Canceled);
            if (Registration_Suspended.HasValue) myCommand.Parameters.AddWithValue("@Registration_Suspended", Registration_Suspended);
            if (Customer_Active.HasValue) myCommand.Parameters.AddWithValue("@Customer_Active", Customer_Active);
            if (Registration_TopScore.HasValue) myCommand.Parameters.AddWithValue("@Registration_TopScore", Registration_TopScore);
            if (CustomerTagRel_Tag_Ref.HasValue) myCommand.Parameters.AddWithValue("@CustomerTagRel_Tag_Ref", CustomerTagRel_Tag_Ref);
            if (CustomerBranchRel_MarketingType_Ref.HasValue) myCommand.Parameters.AddWithValue("@CustomerBranchRel_MarketingType_Ref", CustomerBranchRel_MarketingType_Ref);
            if (Registration_FromWeb.HasValue) myCommand.Parameters.AddWithValue("@Registration_FromWeb", Registration_FromWeb);
            myCommand.Parameters.AddWithValue("@Registration_Status", Registration_Status);
            if (Customer_Sex.HasValue) myCommand.Parameters.AddWithValue("@Customer_Sex", Customer_Sex);
            if (Registration_User_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_User_Ref", Registration_User_Ref);
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);
            SqlDataAdapter myDataAdapter = new System.Data.SqlClient.SqlDataAdapter(myCommand);
            myConnection.Open();
            // Fill leaves the already-open connection open, so the following Close releases it.
            myDataAdapter.Fill(myCollection);
            myConnection.Close();
            return myCollection;
        }
        #endregion
        #endregion
        #region SelectAllFinalScoreReport
        #region SelectAllFinalScoreReportCount
        /// <summary>
        /// Counts rows for the final-score report. Its filter set differs from the registration
        /// report: Class_Term_Ref is a long? here rather than a string, and there are exam and
        /// condition filters in place of the customer, tag, status and date ones. There is no
        /// always-sent status byte, only the company key.
        /// </summary>
        public static int SelectAllFinalScoreReportCount(
            long Branch_Company_Ref,
            long? Class_Branch_Ref = null,
            long? Class_Department_Ref = null,
            long? Class_Term_Ref = null,
            long? Course_CourseGroup_Ref = null,
            long? Class_Course_Ref = null,
            long? Registration_Class_Ref = null,
            long? Class_ClassType_Ref = null,
            long? Registration_Student_Ref = null,
            long? Class_Teacher_Ref = null,
            long? Registration_Exam_Ref = null,
            char? Registration_Condition = null)
        {
            int RecordCount = 0;
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllFinalScoreReportCount", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // The company key is the only required argument and is sent on every call.
            myCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            if (Class_Department_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            // Because the term filter is a long? here, the parameter goes out as bigint, not as
            // the nvarchar the registration report sends.
            if (Class_Term_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            if (Course_CourseGroup_Ref.HasValue) myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            if (Class_Course_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            if (Registration_Class_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            if (Class_ClassType_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            if (Registration_Student_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            if (Class_Teacher_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            // Optional exam key, sent as bigint only when set.
            if (Registration_Exam_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Exam_Ref", Registration_Exam_Ref);
            // The char is sent as a one-character string parameter and only when set.
            if (Registration_Condition.HasValue) myCommand.Parameters.AddWithValue("@Registration_Condition", Registration_Condition.Value.ToString());
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // Same first-cell read as the other counts. With no row, 0 is returned.
                RecordCount = Convert.ToInt32(myReader[0]);
            }
            myReader.Close();
            myConnection.Close();
            return RecordCount;
        }
        #endregion
        #region SelectAllFinalScoreReport
        /// <summary>
        /// Returns one page of final-score rows and reports a total through TotalCount. TotalCount
        /// is read from a TotalCount column on every row, so it ends with the last row's value.
        /// When no row arrives, it keeps whatever the caller passed in, so the argument also acts
        /// as input. A caller passing 0 gets 0 back for an empty page.
        /// </summary>
        public static List<Registration> SelectAllFinalScoreReport(
            int PageNo, int RowCount, ref int TotalCount,
            long Branch_Company_Ref,
            long? Class_Branch_Ref = null,
            long? Class_Department_Ref = null,
            long? Class_Term_Ref = null,
            long? Course_CourseGroup_Ref = null,
            long? Class_Course_Ref = null,
            long? Registration_Class_Ref = null,
            long? Class_ClassType_Ref = null,
            long? Registration_Student_Ref = null,
            long? Class_Teacher_Ref = null,
            long? Registration_Exam_Ref = null,
            char? Registration_Condition = null)
        {
            // Filled row by row below, then cleared if the final total is 0.
            List<Registration> myCollection = new List<Registration>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllFinalScoreReport", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            if (Class_Department_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            if (Class_Term_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            if (Course_CourseGroup_Ref.HasValue) myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            if (Class_Course_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            if (Registration_Class_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            if (Class_ClassType_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            if (Registration_Student_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            if (Class_Teacher_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            if (Registration_Exam_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Exam_Ref", Registration_Exam_Ref);
            // AddWithValue infers an nvarchar parameter of length one from the one-character
            // string.
            if (Registration_Condition.HasValue) myCommand.Parameters.AddWithValue("@Registration_Condition", Registration_Condition.Value.ToString());
            // PageNo and RowCount are always sent. The procedure both pages the rows and supplies
            // the TotalCount column read below.
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);


            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                Registration myRegistration = new Registration();
                // Registration_Condition is read first, and only by this reader. Convert.ToChar
                // needs a single-character value, so a longer or empty string column throws
                // FormatException.
                if (myReader["Registration_Condition"] != DBNull.Value)
                    myRegistration.Registration_Condition = Convert.ToChar(myReader["Registration_Condition"]);
                if (myReader["Registration_ID"] != DBNull.Value)
                    myRegistration.Registration_ID = Convert.ToInt64(myReader["Registration_ID"]);
                if (myReader["Registration_RegDate"] != DBNull.Value)
                    myRegistration.Registration_RegDate = Convert.ToDateTime(myReader["Registration_RegDate"]);
                if (myReader["Registration_CancelDate"] != DBNull.Value)
                    myRegistration.Registration_CancelDate = Convert.ToDateTime(myReader["Registration_CancelDate"]);
                if (myReader["Registration_SessionCount"] != DBNull.Value)
                    myRegistration.Registration_SessionCount = Convert.ToInt32(myReader["Registration_SessionCount"]);
                if (myReader["Registration_Tax"] != DBNull.Value)
                    myRegistration.Registration_Tax = Convert.ToInt32(myReader["Registration_Tax"]);
                if (myReader["Registration_ForceTax"] != DBNull.Value)
                    myRegistration.Registration_ForceTax = Convert.ToInt32(myReader["Registration_ForceTax"]);
                if (myReader["Registration_Salary"] != DBNull.Value)
                    myRegistration.Registration_Salary = Convert.ToDecimal(myReader["Registration_Salary"]);
                if (myReader["Registration_SessionSalary"] != DBNull.Value)
                    myRegistration.Registration_SessionSalary = Convert.ToDecimal(myReader["Registration_SessionSalary"]);
                if (myReader["Registration_CancelWage"] != DBNull.Value)
                    myRegistration.Registration_CancelWage = Convert.ToDecimal(myReader["Registration_CancelWage"]);
                if (myReader["Registration_OrgSalary"] != DBNull.Value)
                    myRegistration.Registration_OrgSalary = Convert.ToDecimal(myReader["Registration_OrgSalary"]);
                // Score is the value this report centres on, narrowed to float as in the other
                // readers.
                if (myReader["Registration_Score"] != DBNull.Value)
                    myRegistration.Registration_Score = Convert.ToSingle(myReader["Registration_Score"]);
                if (myReader["Registration_Unit"] != DBNull.Value)
                    myRegistration.Registration_Unit = Convert.ToSingle(myReader["Registration_Unit"]);
                if (myReader["Registration_Canceled"] != DBNull.Value)
                    myRegistration.Registration_Canceled = Convert.ToBoolean(myReader["Registration_Canceled"]);
                if (myReader["Registration_Suspended"] != DBNull.Value)
                    myRegistration.Registration_Suspended = Convert.ToBoolean(myReader["Registration_Suspended"]);
                if (myReader["Registration_IsCompany"] != DBNull.Value)
                    myRegistration.Registration_IsCompany = Convert.ToBoolean(myReader["Registration_IsCompany"]);
                if (myReader["Registration_Class_Ref"] != DBNull.Value)
                    myRegistration.Registration_Class_Ref = Convert.ToInt64(myReader["Registration_Class_Ref"]);
                if (myReader["Registration_Student_Ref"] != DBNull.Value)
                    myRegistration.Registration_Student_Ref = Convert.ToInt64(myReader["Registration_Student_Ref"]);
                if (myReader["Registration_User_Ref"] != DBNull.Value)
                    myRegistration.Registration_User_Ref = Convert.ToInt64(myReader["Registration_User_Ref"]);
                if (myReader["Registration_Exam_Ref"] != DBNull.Value)
                    myRegistration.Registration_Exam_Ref = Convert.ToInt64(myReader["Registration_Exam_Ref"]);
                if (myReader["Registration_ExamScore_Ref"] != DBNull.Value)
                    myRegistration.Registration_ExamScore_Ref = Convert.ToInt64(myReader["Registration_ExamScore_Ref"]);
                if (myReader["Registration_CancelDesc"] != DBNull.Value)
                    myRegistration.Registration_CancelDesc = Convert.ToString(myReader["Registration_CancelDesc"]);
                if (myReader["Registration_Description"] != DBNull.Value)
                    myRegistration.Registration_Description = Convert.ToString(myReader["Registration_Description"]);
                if (myReader["Class_Capacity"] != DBNull.Value)
                    myRegistration.Class_Capacity = Convert.ToInt32(myReader["Class_Capacity"]);
                if (myReader["Class_SessionCount"] != DBNull.Value)
                    myRegistration.Class_SessionCount = Convert.ToInt32(myReader["Class_SessionCount"]);
                if (myReader["Class_Duration"] != DBNull.Value)
                    myRegistration.Class_Duration = Convert.ToInt32(myReader["Class_Duration"]);
                if (myReader["Class_Sex"] != DBNull.Value)
                    myRegistration.Class_Sex = Convert.ToInt32(myReader["Class_Sex"]);
                if (myReader["Class_Term_Ref"] != DBNull.Value)
                    myRegistration.Class_Term_Ref = Convert.ToInt64(myReader["Class_Term_Ref"]);
                if (myReader["Class_Department_Ref"] != DBNull.Value)
                    myRegistration.Class_Department_Ref = Convert.ToInt64(myReader["Class_Department_Ref"]);
                if (myReader["Class_Course_Ref"] != DBNull.Value)
                    myRegistration.Class_Course_Ref = Convert.ToInt64(myReader["Class_Course_Ref"]);
                if (myReader["Class_ClassType_Ref"] != DBNull.Value)
                    myRegistration.Class_ClassType_Ref = Convert.ToInt64(myReader["Class_ClassType_Ref"]);
                if (myReader["CourseGroup_ID"] != DBNull.Value)
                    myRegistration.CourseGroup_ID = Convert.ToInt64(myReader["CourseGroup_ID"]);
                if (myReader["Class_Salary"] != DBNull.Value)
                    myRegistration.Class_Salary = Convert.ToDecimal(myReader["Class_Salary"]);
                if (myReader["Class_SessionSalary"] != DBNull.Value)
                    myRegistration.Class_SessionSalary = Convert.ToDecimal(myReader["Class_SessionSalary"]);
                if (myReader["Class_BeginDate"] != DBNull.Value)
                    myRegistration.Class_BeginDate = Convert.ToDateTime(myReader["Class_BeginDate"]);
                if (myReader["Class_MidTermDate"] != DBNull.Value)
                    myRegistration.Class_MidTermDate = Convert.ToDateTime(myReader["Class_MidTermDate"]);
                if (myReader["Class_EndDate"] != DBNull.Value)
                    myRegistration.Class_EndDate = Convert.ToDateTime(myReader["Class_EndDate"]);
                if (myReader["Class_ExamDate"] != DBNull.Value)
                    myRegistration.Class_ExamDate = Convert.ToDateTime(myReader["Class_ExamDate"]);
                if (myReader["Class_Title"] != DBNull.Value)
                    myRegistration.Class_Title = Convert.ToString(myReader["Class_Title"]);
                if (myReader["Class_Property"] != DBNull.Value)
                    myRegistration.Class_Property = Convert.ToString(myReader["Class_Property"]);
                if (myReader["Class_Description"] != DBNull.Value)
                    myRegistration.Class_Description = Convert.ToString(myReader["Class_Description"]);
                if (myReader["Course_Name"] != DBNull.Value)
                    myRegistration.Course_Name = Convert.ToString(myReader["Course_Name"]);
                if (myReader["Course_LName"] != DBNull.Value)
                    myRegistration.Course_LName = Convert.ToString(myReader["Course_LName"]);
                if (myReader["Student_NCode"] != DBNull.Value)
                    myRegistration.Student_NCode = Convert.ToString(myReader["Student_NCode"]);
                if (myReader["Student_FName"] != DBNull.Value)
                    myRegistration.Student_FName = Convert.ToString(myReader["Student_FName"]);
                if (myReader["Student_LName"] != DBNull.Value)
                    myRegistration.Student_LName = Convert.ToString(myReader["Student_LName"]);
                if (myReader["Student_LFName"] != DBNull.Value)
                    myRegistration.Student_LFName = Convert.ToString(myReader["Student_LFName"]);
                if (myReader["Student_LLName"] != DBNull.Value)
                    myRegistration.Student_LLName = Convert.ToString(myReader["Student_LLName"]);
                if (myReader["Student_Code"] != DBNull.Value)
                    myRegistration.Student_Code = Convert.ToString(myReader["Student_Code"]);
                if (myReader["Student_Picture"] != DBNull.Value)
                    myRegistration.Student_Picture = Convert.ToString(myReader["Student_Picture"]);
                // Student_Father is read, but the phone fields and Student_UserID are not, so they
                // stay null on final-score objects.
                if (myReader["Student_Father"] != DBNull.Value)
                    myRegistration.Student_Father = Convert.ToString(myReader["Student_Father"]);
                if (myReader["Department_Name"] != DBNull.Value)
                    myRegistration.Department_Name = Convert.ToString(myReader["Department_Name"]);
                if (myReader["Class_Branch_Ref"] != DBNull.Value)
                    myRegistration.Class_Branch_Ref = Convert.ToInt64(myReader["Class_Branch_Ref"]);
                if (myReader["CourseGroup_Name"] != DBNull.Value)
                    myRegistration.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]);
                if (myReader["ClassType_Name"] != DBNull.Value)
                    myRegistration.ClassType_Name = Convert.ToString(myReader["ClassType_Name"]);
                if (myReader["Teacher_ID"] != DBNull.Value)
                    myRegistration.Teacher_ID = Convert.ToInt64(myReader["Teacher_ID"]);
                if (myReader["Teacher_Code"] != DBNull.Value)
                    myRegistration.Teacher_Code = Convert.ToString(myReader["Teacher_Code"]);
                if (myReader["Teacher_NCode"] != DBNull.Value)
                    myRegistration.Teacher_NCode = Convert.ToString(myReader["Teacher_NCode"]);
                if (myReader["Teacher_FName"] != DBNull.Value)
                    myRegistration.Teacher_FName = Convert.ToString(myReader["Teacher_FName"]);
                if (myReader["Teacher_LName"] != DBNull.Value)
                    myRegistration.Teacher_LName = Convert.ToString(myReader["Teacher_LName"]);
                if (myReader["Teacher_Picture"] != DBNull.Value)
                    myRegistration.Teacher_Picture = Convert.ToString(myReader["Teacher_Picture"]);
                if (myReader["Teacher_LFName"] != DBNull.Value)
                    myRegistration.Teacher_LFName = Convert.ToString(myReader["Teacher_LFName"]);
                if (myReader["Teacher_LLName"] != DBNull.Value)
                    myRegistration.Teacher_LLName = Convert.ToString(myReader["Teacher_LLName"]);
                if (myReader["Branch_Name"] != DBNull.Value)
                    myRegistration.Branch_Name = Convert.ToString(myReader["Branch_Name"]);
                if (myReader["Branch_LName"] != DBNull.Value)
                    myRegistration.Branch_LName = Convert.ToString(myReader["Branch_LName"]);
                if (myReader["Term_Name"] != DBNull.Value)
                    myRegistration.Term_Name = Convert.ToString(myReader["Term_Name"]);
                if (myReader["Term_LName"] != DBNull.Value)
                    myRegistration.Term_LName = Convert.ToString(myReader["Term_LName"]);
                // Overwritten on each row. For example, three rows each carrying 57 leave
                // TotalCount at 57, and rows carrying different values leave the last one. A
                // DBNull TotalCount keeps the previous value, which on the first row is the
                // caller's input.
                if (myReader["TotalCount"] != DBNull.Value)
                    TotalCount = Convert.ToInt32(myReader["TotalCount"]);
                myCollection.Add(myRegistration);
            }
            myReader.Close();
            myConnection.Close();
            // After reading, a total of 0 discards every mapped row. If the caller passes 0 and
            // every row's TotalCount is DBNull, TotalCount stays 0 and the page comes back empty
            // even though rows were read. A nonzero total keeps the list as it is.
            if (TotalCount == 0)
                myCollection.Clear();
            return myCollection;
        }
        #endregion
        #region SelectAllFinalScoreReportDT
        /// <summary>
        /// Runs SelectAllFinalScoreReport with the same filters and paging and returns the raw
        /// table. It takes no TotalCount argument and drops no rows, so the TotalCount column that
        /// the typed method reads stays in each row of the table.
        /// </summary>
        public static DataTable SelectAllFinalScoreReportDT(
            int PageNo, int RowCount,
            long Branch_Company_Ref,
            long? Class_Branch_Ref = null,
            long? Class_Department_Ref = null,
            long? Class_Term_Ref = null,
            long? Course_CourseGroup_Ref = null,
            long? Class_Course_Ref = null,
            long? Registration_Class_Ref = null,
            long? Class_ClassType_Ref = null,
            long? Registration_Student_Ref = null,
            long? Class_Teacher_Ref = null,
            long? Registration_Exam_Ref = null,
            char? Registration_Condition = null)
        {
            DataTable myCollection = new DataTable("SelectAllFinalScoreReport");
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllFinalScoreReport", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            if (Class_Department_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            if (Class_Term_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            if (Course_CourseGroup_Ref.HasValue) myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            if (Class_Course_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            if (Registration_Class_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            if (Class_ClassType_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            if (Registration_Student_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            if (Class_Teacher_Ref.HasValue) myCommand.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            if (Registration_Exam_Ref.HasValue) myCommand.Parameters.AddWithValue("@Registration_Exam_Ref", Registration_Exam_Ref);
            // The condition goes out as a one-character string, matching the typed report and its
            // count.
            if (Registration_Condition.HasValue) myCommand.Parameters.AddWithValue("@Registration_Condition", Registration_Condition.Value.ToString());
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);
            // The adapter runs the command once. The table's columns, including TotalCount and
            // Registration_Condition, come straight from the result set.
            SqlDataAdapter myDataAdapter = new System.Data.SqlClient.SqlDataAdapter(myCommand);
            myConnection.Open();
            myDataAdapter.Fill(myCollection);
            myConnection.Close();
            return myCollection;
        }
        #endregion
        #endregion
        #region SelectAllFallReport
        #region SelectAllFallReport
        /// <summary>
        /// Returns one page from the SelectAllFallReport procedure, which takes two parallel filter
        /// sets whose names end in 1 and 2. Each of the sixteen filters is sent under its suffixed
        /// name only when set, so the procedure can tell the sets apart. The company key and paging
        /// are always sent, and TotalCount is handled as in SelectAllFinalScoreReport.
        /// </summary>
        public static List<Registration> SelectAllFallReport(
            int PageNo, int RowCount, ref int TotalCount,
            long Branch_Company_Ref,
            long? Class_Branch_Ref1 = null,
            long? Class_Department_Ref1 = null,
            long? Class_Term_Ref1 = null,
            long? Course_CourseGroup_Ref1 = null,
            long? Class_Course_Ref1 = null,
            long? Registration_Class_Ref1 = null,
            long? Class_ClassType_Ref1 = null,
            long? Class_Teacher_Ref1 = null,
            long? Class_Branch_Ref2 = null,
            long? Class_Department_Ref2 = null,
            long? Class_Term_Ref2 = null,
            long? Course_CourseGroup_Ref2 = null,
            long? Class_Course_Ref2 = null,
            long? Registration_Class_Ref2 = null,
            long? Class_ClassType_Ref2 = null,
            long? Class_Teacher_Ref2 = null)
        {
            List<Registration> myCollection = new List<Registration>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllFallReport", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // The single company key applies to the whole call and has no suffix, unlike the two
            // filter sets.
            myCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            // First filter set: branch, department, term, course group, course, class, class type
            // and teacher, each as an optional bigint.
            if (Class_Branch_Ref1.HasValue) myCommand.Parameters.AddWithValue("@Class_Branch_Ref1", Class_Branch_Ref1);
            if (Class_Department_Ref1.HasValue) myCommand.Parameters.AddWithValue("@Class_Department_Ref1", Class_Department_Ref1);
            if (Class_Term_Ref1.HasValue) myCommand.Parameters.AddWithValue("@Class_Term_Ref1", Class_Term_Ref1);
            if (Course_CourseGroup_Ref1.HasValue) myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref1", Course_CourseGroup_Ref1);
            if (Class_Course_Ref1.HasValue) myCommand.Parameters.AddWithValue("@Class_Course_Ref1", Class_Course_Ref1);
            if (Registration_Class_Ref1.HasValue) myCommand.Parameters.AddWithValue("@Registration_Class_Ref1", Registration_Class_Ref1);
            if (Class_ClassType_Ref1.HasValue) myCommand.Parameters.AddWithValue("@Class_ClassType_Ref1", Class_ClassType_Ref1);
            if (Class_Teacher_Ref1.HasValue) myCommand.Parameters.AddWithValue("@Class_Teacher_Ref1", Class_Teacher_Ref1);
            // The second set mirrors the first, field for field. Setting a filter in one set does
            // not set it in the other: Class_Term_Ref1 = 5 on its own sends only @Class_Term_Ref1.
            if (Class_Branch_Ref2.HasValue) myCommand.Parameters.AddWithValue("@Class_Branch_Ref2", Class_Branch_Ref2);
            if (Class_Department_Ref2.HasValue) myCommand.Parameters.AddWithValue("@Class_Department_Ref2", Class_Department_Ref2);
            if (Class_Term_Ref2.HasValue) myCommand.Parameters.AddWithValue("@Class_Term_Ref2", Class_Term_Ref2);
            if (Course_CourseGroup_Ref2.HasValue) myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref2", Course_CourseGroup_Ref2);
            if (Class_Course_Ref2.HasValue) myCommand.Parameters.AddWithValue("@Class_Course_Ref2", Class_Course_Ref2);
            if (Registration_Class_Ref2.HasValue) myCommand.Parameters.AddWithValue("@Registration_Class_Ref2", Registration_Class_Ref2);
            if (Class_ClassType_Ref2.HasValue) myCommand.Parameters.AddWithValue("@Class_ClassType_Ref2", Class_ClassType_Ref2);
            if (Class_Teacher_Ref2.HasValue) myCommand.Parameters.AddWithValue("@Class_Teacher_Ref2", Class_Teacher_Ref2);
            // Paging goes in after both filter sets and is always present.
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);


            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // Rows are mapped the same way as in the other paged readers. The procedure must
            // return every column named below.
            while (myReader.Read())
            {
                Registration myRegistration = new Registration();
                if (myReader["Registration_ID"] != DBNull.Value)
                    myRegistration.Registration_ID = Convert.ToInt64(myReader["Registration_ID"]);
                if (myReader["Registration_RegDate"] != DBNull.Value)
                    myRegistration.Registration_RegDate = Convert.ToDateTime(myReader["Registration_RegDate"]);
                if (myReader["Registration_CancelDate"] != DBNull.Value)
                    myRegistration.Registration_CancelDate = Convert.ToDateTime(myReader["Registration_CancelDate"]);
                if (myReader["Registration_SessionCount"] != DBNull.Value)
                    myRegistration.Registration_SessionCount = Convert.ToInt32(myReader["Registration_SessionCount"]);
                if (myReader["Registration_Tax"] != DBNull.Value)
                    myRegistration.Registration_Tax = Convert.ToInt32(myReader["Registration_Tax"]);
                if (myReader["Registration_ForceTax"] != DBNull.Value)
                    myRegistration.Registration_ForceTax = Convert.ToInt32(myReader["Registration_ForceTax"]);
                if (myReader["Registration_Salary"] != DBNull.Value)
                    myRegistration.Registration_Salary = Convert.ToDecimal(myReader["Registration_Salary"]);
                if (myReader["Registration_SessionSalary"] != DBNull.Value)
                    myRegistration.Registration_SessionSalary = Convert.ToDecimal(myReader["Registration_SessionSalary"]);
                if (myReader["Registration_CancelWage"] != DBNull.Value)
                    myRegistration.Registration_CancelWage = Convert.ToDecimal(myReader["Registration_CancelWage"]);
                if (myReader["Registration_OrgSalary"] != DBNull.Value)
                    myRegistration.Registration_OrgSalary = Convert.ToDecimal(myReader["Registration_OrgSalary"]);
                if (myReader["Registration_Score"] != DBNull.Value)
                    myRegistration.Registration_Score = Convert.ToSingle(myReader["Registration_Score"]);
                if (myReader["Registration_Unit"] != DBNull.Value)
                    myRegistration.Registration_Unit = Convert.ToSingle(myReader["Registration_Unit"]);
                if (myReader["Registration_Canceled"] != DBNull.Value)
                    myRegistration.Registration_Canceled = Convert.ToBoolean(myReader["Registration_Canceled"]);
                if (myReader["Registration_Suspended"] != DBNull.Value)
                    myRegistration.Registration_Suspended = Convert.ToBoolean(myReader["Registration_Suspended"]);
                if (myReader["Registration_IsCompany"] != DBNull.Value)
                    myRegistration.Registration_IsCompany = Convert.ToBoolean(myReader["Registration_IsCompany"]);
                if (myReader["Registration_Class_Ref"] != DBNull.Value)
                    myRegistration.Registration_Class_Ref = Convert.ToInt64(myReader["Registration_Class_Ref"]);
                if (myReader["Registration_Student_Ref"] != DBNull.Value)
                    myRegistration.Registration_Student_Ref = Convert.ToInt64(myReader["Registration_Student_Ref"]);
                if (myReader["Registration_User_Ref"] != DBNull.Value)
                    myRegistration.Registration_User_Ref = Convert.ToInt64(myReader["Registration_User_Ref"]);
                if (myReader["Registration_Exam_Ref"] != DBNull.Value)
                    myRegistration.Registration_Exam_Ref = Convert.ToInt64(myReader["Registration_Exam_Ref"]);
                if (myReader["Registration_ExamScore_Ref"] != DBNull.Value)
                    myRegistration.Registration_ExamScore_Ref = Convert.ToInt64(myReader["Registration_ExamScore_Ref"]);
                if (myReader["Registration_CancelDesc"] != DBNull.Value)
                    myRegistration.Registration_CancelDesc = Convert.ToString(myReader["Registration_CancelDesc"]);
                if (myReader["Registration_Description"] != DBNull.Value)
                    myRegistration.Registration_Description = Convert.ToString(myReader["Registration_Description"]);
                if (myReader["Class_Capacity"] != DBNull.Value)
                    myRegistration.Class_Capacity = Convert.ToInt32(myReader["Class_Capacity"]);
                if (myReader["Class_SessionCount"] != DBNull.Value)
                    myRegistration.Class_SessionCount = Convert.ToInt32(myReader["Class_SessionCount"]);
                if (myReader["Class_Duration"] != DBNull.Value)
                    myRegistration.Class_Duration = Convert.ToInt32(myReader["Class_Duration"]);
                if (myReader["Class_Sex"] != DBNull.Value)
                    myRegistration.Class_Sex = Convert.ToInt32(myReader["Class_Sex"]);
                if (myReader["Class_Term_Ref"] != DBNull.Value)
                    myRegistration.Class_Term_Ref = Convert.ToInt64(myReader["Class_Term_Ref"]);
                if (myReader["Class_Department_Ref"] != DBNull.Value)
                    myRegistration.Class_Department_Ref = Convert.ToInt64(myReader["Class_Department_Ref"]);
                if (myReader["Class_Course_Ref"] != DBNull.Value)
                    myRegistration.Class_Course_Ref = Convert.ToInt64(myReader["Class_Course_Ref"]);
                if (myReader["Class_ClassType_Ref"] != DBNull.Value)
                    myRegistration.Class_ClassType_Ref = Convert.ToInt64(myReader["Class_ClassType_Ref"]);
                if (myReader["CourseGroup_ID"] != DBNull.Value)
                    myRegistration.CourseGroup_ID = Convert.ToInt64(myReader["CourseGroup_ID"]);
                if (myReader["Class_Salary"] != DBNull.Value)
                    myRegistration.Class_Salary = Convert.ToDecimal(myReader["Class_Salary"]);
                if (myReader["Class_SessionSalary"] != DBNull.Value)
                    myRegistration.Class_SessionSalary = Convert.ToDecimal(myReader["Class_SessionSalary"]);
                if (myReader["Class_BeginDate"] != DBNull.Value)
                    myRegistration.Class_BeginDate = Convert.ToDateTime(myReader["Class_BeginDate"]);
                if (myReader["Class_MidTermDate"] != DBNull.Value)
                    myRegistration.Class_MidTermDate = Convert.ToDateTime(myReader["Class_MidTermDate"]);
                if (myReader["Class_EndDate"] != DBNull.Value)
                    myRegistration.Class_EndDate = Convert.ToDateTime(myReader["Class_EndDate"]);
                if (myReader["Class_ExamDate"] != DBNull.Value)
                    myRegistration.Class_ExamDate = Convert.ToDateTime(myReader["Class_ExamDate"]);
                if (myReader["Class_Title"] != DBNull.Value)
                    myRegistration.Class_Title = Convert.ToString(myReader["Class_Title"]);
                if (myReader["Class_Property"] != DBNull.Value)
                    myRegistration.Class_Property = Convert.ToString(myReader["Class_Property"]);
                if (myReader["Class_Description"] != DBNull.Value)
                    myRegistration.Class_Description = Convert.ToString(myReader["Class_Description"]);
                if (myReader["Course_Name"] != DBNull.Value)
                    myRegistration.Course_Name = Convert.ToString(myReader["Course_Name"]);
                if (myReader["Course_LName"] != DBNull.Value)
                    myRegistration.Course_LName = Convert.ToString(myReader["Course_LName"]);
                if (myReader["Student_NCode"] != DBNull.Value)
                    myRegistration.Student_NCode = Convert.ToString(myReader["Student_NCode"]);
                if (myReader["Student_FName"] != DBNull.Value)
                    myRegistration.Student_FName = Convert.ToString(myReader["Student_FName"]);
                if (myReader["Student_LName"] != DBNull.Value)
                    myRegistration.Student_LName = Convert.ToString(myReader["Student_LName"]);
                if (myReader["Student_LFName"] != DBNull.Value)
                    myRegistration.Student_LFName = Convert.ToString(myReader["Student_LFName"]);
                if (myReader["Student_LLName"] != DBNull.Value)
                    myRegistration.Student_LLName = Convert.ToString(myReader["Student_LLName"]);
                if (myReader["Student_Code"] != DBNull.Value)
                    myRegistration.Student_Code = Convert.ToString(myReader["Student_Code"]);
                if (myReader["Student_Picture"] != DBNull.Value)
                    myRegistration.Student_Picture = Convert.ToString(myReader["Student_Picture"]);
                if (myReader["Student_Father"] != DBNull.Value)
                    myRegistration.Student_Father = Convert.ToString(myReader["Student_Father"]);
                // This reader does read Student_UserID, through Guid.Parse, along with the phone
                // fields, unlike the final-score report.
                if (myReader["Student_UserID"] != DBNull.Value)
                    myRegistration.Student_UserID = Guid.Parse(myReader["Student_UserID"].ToString());
                if (myReader["Student_Phone"] != DBNull.Value)
                    myRegistration.Student_Phone = Convert.ToString(myReader["Student_Phone"]);
                if (myReader["Student_Mobile"] != DBNull.Value)
                    myRegistration.Student_Mobile = Convert.ToString(myReader["Student_Mobile"]);
                if (myReader["Student_FatherPhone"] != DBNull.Value)
                    myRegistration.Student_FatherPhone = Convert.ToString(myReader["Student_FatherPhone"]);
                if (myReader["Student_MotherMobile"] != DBNull.Value)
                    myRegistration.Student_MotherMobile = Convert.ToString(myReader["Student_MotherMobile"]);
                if (myReader["Department_Name"] != DBNull.Value)
                    myRegistration.Department_Name = Convert.ToString(myReader["Department_Name"]);
                if (myReader["Class_Branch_Ref"] != DBNull.Value)
                    myRegistration.Class_Branch_Ref = Convert.ToInt64(myReader["Class_Branch_Ref"]);
                if (myReader["CourseGroup_Name"] != DBNull.Value)
                    myRegistration.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]);
                if (myReader["ClassType_Name"] != DBNull.Value)
                    myRegistration.ClassType_Name = Convert.ToString(myReader["ClassType_Name"]);
                // Teacher columns are read, but not Teacher_UserID or the user names, which stay
                // null.
                if (myReader["Teacher_ID"] != DBNull.Value)
                    myRegistration.Teacher_ID = Convert.ToInt64(myReader["Teacher_ID"]);
                if (myReader["Teacher_Code"] != DBNull.Value)
                    myRegistration.Teacher_Code = Convert.ToString(myReader["Teacher_Code"]);
                if (myReader["Teacher_NCode"] != DBNull.Value)
                    myRegistration.Teacher_NCode = Convert.ToString(myReader["Teacher_NCode"]);
                if (myReader["Teacher_FName"] != DBNull.Value)
                    myRegistration.Teacher_FName = Convert.ToString(myReader["Teacher_FName"]);
                if (myReader["Teacher_LName"] != DBNull.Value)
                    myRegistration.Teacher_LName = Convert.ToString(myReader["Teacher_LName"]);
                if (myReader["Teacher_Picture"] != DBNull.Value)
                    myRegistration.Teacher_Picture = Convert.ToString(myReader["Teacher_Picture"]);
                if (myReader["Teacher_LFName"] != DBNull.Value)
                    myRegistration.Teacher_LFName = Convert.ToString(myReader["Teacher_LFName"]);
                if (myReader["Teacher_LLName"] != DBNull.Value)
                    myRegistration.Teacher_LLName = Convert.ToString(myReader["Teacher_LLName"]);
                if (myReader["Branch_Name"] != DBNull.Value)
                    myRegistration.Branch_Name = Convert.ToString(myReader["Branch_Name"]);
                if (myReader["Branch_LName"] != DBNull.Value)
                    myRegistration.Branch_LName = Convert.ToString(myReader["Branch_LName"]);
                if (myReader["Term_Name"] != DBNull.Value)
                    myRegistration.Term_Name = Convert.ToString(myReader["Term_Name"]);
                if (myReader["Term_LName"] != DBNull.Value)
                    myRegistration.Term_LName = Convert.ToString(myReader["Term_LName"]);
                // Overwritten on each row in the same way as in SelectAllFinalScoreReport: the
                // last non-null value wins, and no rows leave the caller's input.
                if (myReader["TotalCount"] != DBNull.Value)
                    TotalCount = Convert.ToInt32(myReader["TotalCount"]);

                myCollection.Add(myRegistration);
            }
            myReader.Close();
            myConnection.Close();
            // Clears the page when the total ended at 0, with the same consequence as in the
            // final-score report when the TotalCount column is DBNull on every row.
            if (TotalCount == 0)
                myCollection.Clear();
            return myCollection;
        }
        #endregion
        #region SelectAllFallReportDT
        /// <summary>
        /// Raw-table form of SelectAllFallReport with the same two suffixed filter sets. The
        /// TotalCount column stays in the rows instead of being returned through a ref argument.
        /// </summary>
        public static DataTable SelectAllFallReportDT(
            int PageNo, int RowCount,
            long Branch_Company_Ref,
            long? Class_Branch_Ref1 = null,
            long? Class_Department_Ref1 = null,
            long? Class_Term_Ref1 = null,
            long? Course_CourseGroup_Ref1 = null,
            long? Class_Course_Ref1 = null,
            long? Registration_Class_Ref1 = null,
            long? Class_ClassType_Ref1 = null,
            long? Class_Teacher_Ref1 = null,
            long? Class_Branch_Ref2 = null,
            long? Class_Department_Ref2 = null,
            long? Class_Term_Ref2 = null,
            long? Course_CourseGroup_Ref2 = null,
            long? Class_Course_Ref2 = null,
            long? Registration_Class_Ref2 = null,
            long? Class_ClassType_Ref2 = null,
            long? Class_Teacher_Ref2 = null)
        {
            DataTable myCollection = new DataTable("SelectAllFallReport");
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllFallReport", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref1.HasValue) myCommand.Parameters.AddWithValue("@Class_Branch_Ref1", Class_Branch_Ref1);
            if (Class_Department_Ref1.HasValue) myCommand.Parameters.AddWithValue("@Class_Department_Ref1", Class_Department_Ref1);
            if (Class_Term_Ref1.HasValue) myCommand.Parameters.AddWithValue("@Class_Term_Ref1", Class_Term_Ref1);
            if (Course_CourseGroup_Ref1.HasValue) myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref1", Course_CourseGroup_Ref1);
            if (Class_Course_Ref1.HasValue) myCommand.Parameters.AddWithValue("@Class_Course_Ref1", Class_Course_Ref1);
            if (Registration_Class_Ref1.HasValue) myCommand.Parameters.AddWithValue("@Registration_Class_Ref1", Registration_Class_Ref1);
            if (Class_ClassType_Ref1.HasValue) myCommand.Parameters.AddWithValue("@Class_ClassType_Ref1", Class_ClassType_Ref1);
            if (Class_Teacher_Ref1.HasValue) myCommand.Parameters.AddWithValue("@Class_Teacher_Ref1", Class_Teacher_Ref1);
            if (Class_Branch_Ref2.HasValue) myCommand.Parameters.AddWithValue("@Class_Branch_Ref2", Class_Branch_Ref2);
            if (Class_Department_Ref2.HasValue) myCommand.Parameters.AddWithValue("@Class_Department_Ref2", Class_Department_Ref2);
            if (Class_Term_Ref2.HasValue) myCommand.Parameters.AddWithValue("@Class_Term_Ref2", Class_Term_Ref2);
            if (Course_CourseGroup_Ref2.HasValue) myCommand.Parameters.AddWithValue("@Course_CourseGroup_Ref2", Course_CourseGroup_Ref2);
            if (Class_Course_Ref2.HasValue) myCommand.Parameters.AddWithValue("@Class_Course_Ref2", Class_Course_Ref2);
            if (Registration_Class_Ref2.HasValue) myCommand.Parameters.AddWithValue("@Registration_Class_Ref2", Registration_Class_Ref2);
            if (Class_ClassType_Ref2.HasValue) myCommand.Parameters.AddWithValue("@Class_ClassType_Ref2", Class_ClassType_Ref2);
            if (Class_Teacher_Ref2.HasValue) myCommand.Parameters.AddWithValue("@Class_Teacher_Ref2", Class_Teacher_Ref2);
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);
            // Fill adds the procedure's columns and rows to the named table, and the connection
            // stays open until the explicit Close.
            SqlDataAdapter myDataAdapter = new System.Data.SqlClient.SqlDataAdapter(myCommand);
            myConnection.Open();
            myDataAdapter.Fill(myCollection);
            myConnection.Close();
            return myCollection;
        }
        #endregion
        #endregion
        #region SelectLastRegistration
        /// <summary>
        /// Fetches one registration for a student within a branch through the
        /// SelectLastRegistration procedure. Both keys are required and always sent. Only the first
        /// row is read, so which registration comes back depends on the procedure's ordering. When
        /// nothing matches, it returns a default object with Registration_ID 0.
        /// </summary>
        public static Registration SelectLastRegistration(long Registration_Student_Ref, long Class_Branch_Ref)
        {
            // Built before the query, so a student with no matching row in that branch still gets
            // a non-null object.
            Registration myRegistration = new Registration();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectLastRegistration", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            // The branch key narrows the search but is not copied back. Class_Branch_Ref on the
            // result stays 0.
            myCommand.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                #region Registration
                // Copies the registration columns, including Ok and FromWeb, but none of the
                // amounts that only SelectAllRegistration reads.
                if (myReader["Registration_RegDate"] != DBNull.Value)
                    myRegistration.Registration_RegDate = Convert.ToDateTime(myReader["Registration_RegDate"]);
                if (myReader["Registration_CancelDate"] != DBNull.Value)
                    myRegistration.Registration_CancelDate = Convert.ToDateTime(myReader["Registration_CancelDate"]);
                if (myReader["Registration_SessionCount"] != DBNull.Value)
                    myRegistration.Registration_SessionCount = Convert.ToInt32(myReader["Registration_SessionCount"]);
                if (myReader["Registration_Tax"] != DBNull.Value)
                    myRegistration.Registration_Tax = Convert.ToInt32(myReader["Registration_Tax"]);
                if (myReader["Registration_ForceTax"] != DBNull.Value)
                    myRegistration.Registration_ForceTax = Convert.ToInt32(myReader["Registration_ForceTax"]);
                if (myReader["Registration_Salary"] != DBNull.Value)
                    myRegistration.Registration_Salary = Convert.ToDecimal(myReader["Registration_Salary"]);
                if (myReader["Registration_SessionSalary"] != DBNull.Value)
                    myRegistration.Registration_SessionSalary = Convert.ToDecimal(myReader["Registration_SessionSalary"]);
                if (myReader["Registration_CancelWage"] != DBNull.Value)
                    myRegistration.Registration_CancelWage = Convert.ToDecimal(myReader["Registration_CancelWage"]);
                if (myReader["Registration_OrgSalary"] != DBNull.Value)
                    myRegistration.Registration_OrgSalary = Convert.ToDecimal(myReader["Registration_OrgSalary"]);
                if (myReader["Registration_Score"] != DBNull.Value)
                    myRegistration.Registration_Score = Convert.ToSingle(myReader["Registration_Score"]);
                if (myReader["Registration_Unit"] != DBNull.Value)
                    myRegistration.Registration_Unit = Convert.ToSingle(myReader["Registration_Unit"]);
                if (myReader["Registration_Canceled"] != DBNull.Value)
                    myRegistration.Registration_Canceled = Convert.ToBoolean(myReader["Registration_Canceled"]);
                if (myReader["Registration_Suspended"] != DBNull.Value)
                    myRegistration.Registration_Suspended = Convert.ToBoolean(myReader["Registration_Suspended"]);
                if (myReader["Registration_IsCompany"] != DBNull.Value)
                    myRegistration.Registration_IsCompany = Convert.ToBoolean(myReader["Registration_IsCompany"]);
                if (myReader["Registration_Ok"] != DBNull.Value)
                    myRegistration.Registration_Ok = Convert.ToBoolean(myReader["Registration_Ok"]);
                if (myReader["Registration_FromWeb"] != DBNull.Value)
                    myRegistration.Registration_FromWeb = Convert.ToBoolean(myReader["Registration_FromWeb"]);
                // A DBNull or absent match leaves the ID at 0, the value a caller can test to see
                // whether a registration was found.
                if (myReader["Registration_ID"] != DBNull.Value)
                    myRegistration.Registration_ID = Convert.ToInt64(myReader["Registration_ID"]);
                if (myReader["Registration_Class_Ref"] != DBNull.Value)
                    myRegistration.Registration_Class_Ref = Convert.ToInt64(myReader["Registration_Class_Ref"]);
                if (myReader["Registration_Student_Ref"] != DBNull.Value)
                    myRegistration.Registration_Student_Ref = Convert.ToInt64(myReader["Registration_Student_Ref"]);
                if (myReader["Registration_User_Ref"] != DBNull.Value)
                    myRegistration.Registration_User_Ref = Convert.ToInt64(myReader["Registration_User_Ref"]);
                if (myReader["Registration_Exam_Ref"] != DBNull.Value)
                    myRegistration.Registration_Exam_Ref = Convert.ToInt64(myReader["Registration_Exam_Ref"]);
                if (myReader["Registration_ExamScore_Ref"] != DBNull.Value)
                    myRegistration.Registration_ExamScore_Ref = Convert.ToInt64(myReader["Registration_ExamScore_Ref"]);
                if (myReader["Registration_CancelDesc"] != DBNull.Value)
                    myRegistration.Registration_CancelDesc = Convert.ToString(myReader["Registration_CancelDesc"]);
                if (myReader["Registration_Description"] != DBNull.Value)
                    myRegistration.Registration_Description = Convert.ToString(myReader["Registration_Description"]);
                #endregion
                #region Class

                // Of the class columns, only department, course and course group are read. The
                // class title, dates, term, branch, student and teacher properties keep their
                // defaults. SelectRegistration with the returned Registration_ID loads a fuller
                // set.
                if (myReader["Class_Department_Ref"] != DBNull.Value)
                    myRegistration.Class_Department_Ref = Convert.ToInt64(myReader["Class_Department_Ref"]);
                if (myReader["Class_Course_Ref"] != DBNull.Value)
                    myRegistration.Class_Course_Ref = Convert.ToInt64(myReader["Class_Course_Ref"]);
                // CourseGroup_ID and CourseGroup_Name come from the row, so the procedure must
                // return both columns.
                if (myReader["CourseGroup_ID"] != DBNull.Value)
                    myRegistration.CourseGroup_ID = Convert.ToInt64(myReader["CourseGroup_ID"]);
                if (myReader["CourseGroup_Name"] != DBNull.Value)
                    myRegistration.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]);
                #endregion

            }
            // The same close order and single return as the other single-row readers.
            myReader.Close();
            myConnection.Close();
            return myRegistration;
        }
        #endregion
    }
}
