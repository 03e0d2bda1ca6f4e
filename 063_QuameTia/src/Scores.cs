/*
 * Loads exam scores, each joined with registration, class, course, term, branch, student and
 * teacher data, from SQL Server stored procedures into Scores objects or DataTables. Each method
 * builds a new connection from the DefaultConnection string and calls one stored procedure. It
 * adds a parameter only for filter arguments that have a value, then opens the connection, reads
 * the results and closes it, so calls share no connection or state. SelectAllScores and
 * SelectAllScoresDT run one procedure with the same filters, returning typed objects or a loose
 * table; SelectAllScoresReport and SelectAllScoresReportDT do the same for a paged procedure that
 * always takes a company reference, page number and row count. SelectAllScoresReportCount runs a
 * separate procedure with the report filters minus the paging pair, giving the total a pager
 * needs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// Flat row type: one instance holds a score plus every joined column the procedures return,
    /// and the static loaders that fill it sit in the same class. Instances have no behaviour of
    /// their own; the loaders set properties one at a time and leave any property at its type
    /// default when its column is null.
    /// </summary>
    public class Scores
    {
        /// <summary>
        /// The Score_ members are filled from the score columns of each row. All four are
        /// non-nullable longs, so a null column leaves 0, and the _Ref names match procedure
        /// filters of the same name.
        /// </summary>
        public long Score_ID { get; set; }

		public long Score_Registration_Ref { get; set; }

		public long Score_Exam_Ref { get; set; }

		public long Score_ExamScore_Ref { get; set; }

		public double Score_Score { get; set; }

		/// <summary>
		/// ExamScore_ members hold the joined score entry: its names, final-score flag, top of
		/// score and order. ExamScore_TopOfScore is a float and is read through Convert.ToSingle.
		/// </summary>
		public string ExamScore_Name { get; set; }

		public string ExamScore_LName { get; set; }

		public bool ExamScore_FinalScore { get; set; }

		public float ExamScore_TopOfScore { get; set; }

		public Int32 ExamScore_Order { get; set; }

		/// <summary>
		/// Value-type Registration_ members stay at their defaults when their column is null: 0,
		/// false, or DateTime.MinValue for Registration_RegDate. This is because the readers assign
		/// only non-null values.
		/// </summary>
		public long Registration_ID { get; set; }

		public long Registration_Class_Ref { get; set; }

		public long Registration_Student_Ref { get; set; }

		public DateTime Registration_RegDate { get; set; }

		public Decimal Registration_Salary { get; set; }

		public Decimal Registration_SessionSalary { get; set; }

		public Int32 Registration_SessionCount { get; set; }

		public bool Registration_Canceled { get; set; }

		/// <summary>
		/// Nullable, unlike Registration_RegDate, so a null column leaves null here instead of
		/// DateTime.MinValue.
		/// </summary>
		public DateTime? Registration_CancelDate { get; set; }

		public string Registration_CancelDesc { get; set; }

		public Decimal Registration_CancelWage { get; set; }

		public string Registration_Description { get; set; }

		public Int32 Registration_Tax { get; set; }

		public Int32 Registration_ForceTax { get; set; }

		/// <summary>
		/// These three registration references are long?, so a null column stays null and callers
		/// can tell a missing link from a key of 0.
		/// </summary>
		public long? Registration_User_Ref { get; set; }

		public long? Registration_Exam_Ref { get; set; }

		public long? Registration_ExamScore_Ref { get; set; }

		public float Registration_Score { get; set; }

		public bool Registration_Suspended { get; set; }

		public bool Registration_IsCompany { get; set; }

		public Decimal Registration_OrgSalary { get; set; }

		public float Registration_Unit { get; set; }

		/// <summary>
		/// The four Class_ dates below are nullable and stay null for a null column. Counts,
		/// salaries and the Class_Sex integer fall back to 0 instead.
		/// </summary>
		public string Class_Title { get; set; }

		public string Class_Property { get; set; }

		public DateTime? Class_BeginDate { get; set; }

		public DateTime? Class_MidTermDate { get; set; }

		public DateTime? Class_EndDate { get; set; }

		public DateTime? Class_ExamDate { get; set; }

		public Int32 Class_Capacity { get; set; }

		public Int32 Class_SessionCount { get; set; }

		public Int32 Class_Duration { get; set; }

		public Decimal Class_Salary { get; set; }

		public Decimal Class_SessionSalary { get; set; }

		public string Class_Description { get; set; }

		public int Class_Sex { get; set; }

		public long Class_Term_Ref { get; set; }

		public long Class_Department_Ref { get; set; }

		public long Class_Course_Ref { get; set; }

		/// <summary>
		/// Joined name strings for course, department and term; each stays null when its column is
		/// null.
		/// </summary>
		public string Course_Name { get; set; }

		public string Course_LName { get; set; }

		public string Department_Name { get; set; }

		public string Term_Name { get; set; }

		public string Term_LName { get; set; }

		/// <summary>
		/// Class_ClassType_Ref and CourseGroup_ID are plain longs, unlike Class_Branch_Ref further
		/// down, so a null column gives 0.
		/// </summary>
		public long Class_ClassType_Ref { get; set; }

		public long CourseGroup_ID { get; set; }

		public string Branch_Name { get; set; }

		public string Branch_LName { get; set; }

		/// <summary>
		/// The Student_ strings are copied as they stand with Convert.ToString. Student_Picture
		/// holds whatever string the column carries, not image bytes.
		/// </summary>
		public string Student_NCode { get; set; }

		public string Student_FName { get; set; }

		public string Student_LName { get; set; }

		public string Student_LFName { get; set; }

		public string Student_LLName { get; set; }

		public string Student_Picture { get; set; }

		public string Student_Code { get; set; }

		/// <summary>
		/// The only Class_ key declared nullable, so a class whose branch column is null reads back
		/// as null rather than 0.
		/// </summary>
		public long? Class_Branch_Ref { get; set; }

        public string CourseGroup_Name { get; set; }

        public string ClassType_Name { get; set; }

        /// <summary>
        /// Teacher_ID is a plain long, so a row whose teacher column is null yields 0, while the
        /// Teacher_ strings below stay null in that case.
        /// </summary>
        public long Teacher_ID { get; set; }

        public string Teacher_NCode { get; set; }

        public string Teacher_Picture { get; set; }

        public string Teacher_FName { get; set; }

        public string Teacher_LName { get; set; }

        public string Teacher_LFName { get; set; }

        public string Teacher_LLName { get; set; }

        public static List<Scores> SelectAllScores(long? Score_Exam_Ref = null, long? Score_ExamScore_Ref = null, long? Score_Registration_Ref = null, long? Registration_Class_Ref = null, long? Registration_Student_Ref = null, long? Class_Term_Ref = null, bool? ExamScore_FinalScore = null, long? Teacher_ID = null, long? Department_ID = null, long? Class_ClassType_Ref = null, long? Class_Course_Ref = null, long? CourseGroup_ID = null, long? Class_Branch_Ref = null, DateTime? Registration_BeginRegDate = null, DateTime? Registration_EndRegDate = null, bool? ExamScore_ShowTranscript = null)
        {
            // Starts empty, so a procedure returning no rows yields an empty list, never null.
            List<Scores> m = new List<Scores>();
            // A new connection is built on every call from the DefaultConnection entry. If that
            // entry is absent, the collection indexer returns null and reading ConnectionString
            // throws before any query runs.
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("SelectAllScores", cn);
            // With CommandType.StoredProcedure the command text is taken as a procedure name. The
            // parameters added below are bound by name, so the order of the AddWithValue calls
            // carries no meaning.
            cm.CommandType = CommandType.StoredProcedure;
            // HasValue gates each filter. A null argument is left off the command altogether
            // rather than being sent as a parameter.
            if (Score_Exam_Ref.HasValue)
            {
                // The long? holds a value here, so it boxes to a plain long and AddWithValue
                // infers a bigint parameter from it.
                cm.Parameters.AddWithValue("@Score_Exam_Ref", Score_Exam_Ref);
            }
            if (Score_ExamScore_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Score_ExamScore_Ref", Score_ExamScore_Ref);
            }
            if (Score_Registration_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Score_Registration_Ref", Score_Registration_Ref);
            }
            if (Registration_Class_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            }
            if (Registration_Student_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            }
            if (Class_Term_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }
            // A bool? filter: false is a real value and is sent, so passing false narrows
            // differently from passing null, which sends nothing.
            if (ExamScore_FinalScore.HasValue)
            {
                cm.Parameters.AddWithValue("@ExamScore_FinalScore", ExamScore_FinalScore);
            }
            // This procedure takes the teacher filter as @Teacher_ID, while the report procedures
            // below take @Class_Teacher_Ref.
            if (Teacher_ID.HasValue)
            {
                cm.Parameters.AddWithValue("@Teacher_ID", Teacher_ID);
            }
            // The department filter is named @Department_ID here but @Class_Department_Ref in the
            // report methods. A caller moving between the two method families must use the
            // matching argument name.
            if (Department_ID.HasValue)
            {
                cm.Parameters.AddWithValue("@Department_ID", Department_ID);
            }
            if (Class_ClassType_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            }
            if (Class_Course_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (CourseGroup_ID.HasValue)
            {
                // Course group is filtered as @CourseGroup_ID here, whereas the report methods
                // send @Course_CourseGroup_Ref.
                cm.Parameters.AddWithValue("@CourseGroup_ID", CourseGroup_ID);
            }
            if (Class_Branch_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }
            // The two registration date bounds are independent: either, both or neither may be
            // supplied. How they are applied is left to the procedure.
            if (Registration_BeginRegDate.HasValue)
            {
                cm.Parameters.AddWithValue("@Registration_BeginRegDate", Registration_BeginRegDate);
            }
            if (Registration_EndRegDate.HasValue)
            {
                cm.Parameters.AddWithValue("@Registration_EndRegDate", Registration_EndRegDate);
            }
            // No Scores property corresponds to ExamScore_ShowTranscript, so this argument only
            // narrows the rows and is never read back.
            if (ExamScore_ShowTranscript.HasValue)
            {
                cm.Parameters.AddWithValue("@ExamScore_ShowTranscript", ExamScore_ShowTranscript);
            }
            // The connection is opened only after every parameter is in place, so it stays open
            // just for the read and the closes below.
            cn.Open();
            // The reader holds the connection until closed, so the whole result is copied into
            // objects before the method returns.
            SqlDataReader dr = cm.ExecuteReader();
            // Each row becomes one Scores object, appended in the order the procedure returns
            // rows. Nothing here sorts or removes duplicates, so repeated rows from the procedure
            // stay repeated.
            while (dr.Read())
            {
                // Every column is compared with DBNull.Value before conversion, because
                // Convert.ToInt64, ToInt32, ToDecimal, ToDateTime, ToSingle and ToBoolean throw
                // InvalidCastException on DBNull. A null column simply leaves the property at its
                // default.
                Scores n = new Scores();
                if (dr["ExamScore_Name"] != DBNull.Value)
                {
                    n.ExamScore_Name = Convert.ToString(dr["ExamScore_Name"]);
                }
                if (dr["ExamScore_LName"] != DBNull.Value)
                {
                    n.ExamScore_LName = Convert.ToString(dr["ExamScore_LName"]);
                }
                // Convert.ToInt32 accepts any numeric column type but throws OverflowException
                // when the stored value lies outside the Int32 range.
                if (dr["ExamScore_Order"] != DBNull.Value)
                {
                    n.ExamScore_Order = Convert.ToInt32(dr["ExamScore_Order"]);
                }
                if (dr["ExamScore_FinalScore"] != DBNull.Value)
                {
                    n.ExamScore_FinalScore = Convert.ToBoolean(dr["ExamScore_FinalScore"]);
                }
                if (dr["Score_Score"] != DBNull.Value)
                {
                    n.Score_Score = Convert.ToSingle(dr["Score_Score"]);
                }

                // Key columns go through Convert.ToInt64 into long properties, so both int and
                // bigint columns fit without overflow.
                if (dr["Score_ID"] != DBNull.Value)
                {
                    n.Score_ID = Convert.ToInt64(dr["Score_ID"]);
                }

                if (dr["Score_Registration_Ref"] != DBNull.Value)
                {
                    n.Score_Registration_Ref = Convert.ToInt64(dr["Score_Registration_Ref"]);
                }

                if (dr["Score_Exam_Ref"] != DBNull.Value)
                {
                    n.Score_Exam_Ref = Convert.ToInt64(dr["Score_Exam_Ref"]);
                }

                if (dr["Score_ExamScore_Ref"] != DBNull.Value)
                {
                    n.Score_ExamScore_Ref = Convert.ToInt64(dr["Score_ExamScore_Ref"]);
                }

                // Registration_RegDate is not nullable. A null column leaves DateTime.MinValue,
                // which callers then see in place of a missing date.
                if (dr["Registration_RegDate"] != DBNull.Value)
                {
                    n.Registration_RegDate = Convert.ToDateTime(dr["Registration_RegDate"]);
                }

                // The DateTime result is wrapped into the DateTime? property. The null test before
                // it is what leaves CancelDate null for rows without a value.
                if (dr["Registration_CancelDate"] != DBNull.Value)
                {
                    n.Registration_CancelDate = Convert.ToDateTime(dr["Registration_CancelDate"]);
                }

                // Session counts, tax values, capacity, duration and Class_Sex are all read with
                // Convert.ToInt32 and default to 0 when null. After loading, a stored 0 and a
                // missing value look the same.
                if (dr["Registration_SessionCount"] != DBNull.Value)
                {
                    n.Registration_SessionCount = Convert.ToInt32(dr["Registration_SessionCount"]);
                }

                if (dr["Registration_Tax"] != DBNull.Value)
                {
                    n.Registration_Tax = Convert.ToInt32(dr["Registration_Tax"]);
                }

                if (dr["Registration_ForceTax"] != DBNull.Value)
                {
                    n.Registration_ForceTax = Convert.ToInt32(dr["Registration_ForceTax"]);
                }

                if (dr["Class_Capacity"] != DBNull.Value)
                {
                    n.Class_Capacity = Convert.ToInt32(dr["Class_Capacity"]);
                }

                if (dr["Class_SessionCount"] != DBNull.Value)
                {
                    n.Class_SessionCount = Convert.ToInt32(dr["Class_SessionCount"]);
                }

                if (dr["Class_Duration"] != DBNull.Value)
                {
                    n.Class_Duration = Convert.ToInt32(dr["Class_Duration"]);
                }

                if (dr["Class_Sex"] != DBNull.Value)
                {
                    n.Class_Sex = Convert.ToInt32(dr["Class_Sex"]);
                }

                // Salary and wage columns go through Convert.ToDecimal into decimal properties, so
                // no binary floating-point rounding is added; a null leaves 0m.
                if (dr["Registration_Salary"] != DBNull.Value)
                {
                    n.Registration_Salary = Convert.ToDecimal(dr["Registration_Salary"]);
                }

                if (dr["Registration_SessionSalary"] != DBNull.Value)
                {
                    n.Registration_SessionSalary = Convert.ToDecimal(dr["Registration_SessionSalary"]);
                }

                if (dr["Registration_CancelWage"] != DBNull.Value)
                {
                    n.Registration_CancelWage = Convert.ToDecimal(dr["Registration_CancelWage"]);
                }

                if (dr["Registration_OrgSalary"] != DBNull.Value)
                {
                    n.Registration_OrgSalary = Convert.ToDecimal(dr["Registration_OrgSalary"]);
                }

                if (dr["Class_Salary"] != DBNull.Value)
                {
                    n.Class_Salary = Convert.ToDecimal(dr["Class_Salary"]);
                }

                if (dr["Class_SessionSalary"] != DBNull.Value)
                {
                    n.Class_SessionSalary = Convert.ToDecimal(dr["Class_SessionSalary"]);
                }

                // The four class dates are nullable properties, so this null check preserves a
                // missing date as null instead of defaulting.
                if (dr["Class_BeginDate"] != DBNull.Value)
                {
                    n.Class_BeginDate = Convert.ToDateTime(dr["Class_BeginDate"]);
                }

                if (dr["Class_MidTermDate"] != DBNull.Value)
                {
                    n.Class_MidTermDate = Convert.ToDateTime(dr["Class_MidTermDate"]);
                }

                if (dr["Class_EndDate"] != DBNull.Value)
                {
                    n.Class_EndDate = Convert.ToDateTime(dr["Class_EndDate"]);
                }

                if (dr["Class_ExamDate"] != DBNull.Value)
                {
                    n.Class_ExamDate = Convert.ToDateTime(dr["Class_ExamDate"]);
                }

                // Convert.ToSingle narrows a double or decimal column to float, which holds about
                // seven significant digits. Registration_Score and Registration_Unit therefore
                // keep only that precision.
                if (dr["Registration_Score"] != DBNull.Value)
                {
                    n.Registration_Score = Convert.ToSingle(dr["Registration_Score"]);
                }

                if (dr["Registration_Unit"] != DBNull.Value)
                {
                    n.Registration_Unit = Convert.ToSingle(dr["Registration_Unit"]);
                }

                // A bit column arrives as bool and Convert.ToBoolean passes it through. A null
                // leaves false, so a missing flag reads the same as an explicit false.
                if (dr["Registration_Canceled"] != DBNull.Value)
                {
                    n.Registration_Canceled = Convert.ToBoolean(dr["Registration_Canceled"]);
                }

                if (dr["Registration_Suspended"] != DBNull.Value)
                {
                    n.Registration_Suspended = Convert.ToBoolean(dr["Registration_Suspended"]);
                }

                if (dr["Registration_IsCompany"] != DBNull.Value)
                {
                    n.Registration_IsCompany = Convert.ToBoolean(dr["Registration_IsCompany"]);
                }

                // Registration_ID, Registration_Class_Ref and Registration_Student_Ref are plain
                // longs and become 0 for a null column.
                if (dr["Registration_ID"] != DBNull.Value)
                {
                    n.Registration_ID = Convert.ToInt64(dr["Registration_ID"]);
                }

                if (dr["Registration_Class_Ref"] != DBNull.Value)
                {
                    n.Registration_Class_Ref = Convert.ToInt64(dr["Registration_Class_Ref"]);
                }

                if (dr["Registration_Student_Ref"] != DBNull.Value)
                {
                    n.Registration_Student_Ref = Convert.ToInt64(dr["Registration_Student_Ref"]);
                }

                // Registration_User_Ref and the two registration exam references that follow are
                // long?, so unlike Registration_ID they stay null when the column is null.
                if (dr["Registration_User_Ref"] != DBNull.Value)
                {
                    n.Registration_User_Ref = Convert.ToInt64(dr["Registration_User_Ref"]);
                }

                if (dr["Registration_Exam_Ref"] != DBNull.Value)
                {
                    n.Registration_Exam_Ref = Convert.ToInt64(dr["Registration_Exam_Ref"]);
                }

                if (dr["Registration_ExamScore_Ref"] != DBNull.Value)
                {
                    n.Registration_ExamScore_Ref = Convert.ToInt64(dr["Registration_ExamScore_Ref"]);
                }

                if (dr["Class_Term_Ref"] != DBNull.Value)
                {
                    n.Class_Term_Ref = Convert.ToInt64(dr["Class_Term_Ref"]);
                }

                if (dr["Class_Department_Ref"] != DBNull.Value)
                {
                    n.Class_Department_Ref = Convert.ToInt64(dr["Class_Department_Ref"]);
                }

                if (dr["Class_Course_Ref"] != DBNull.Value)
                {
                    n.Class_Course_Ref = Convert.ToInt64(dr["Class_Course_Ref"]);
                }

                // Class_Branch_Ref is long?, so a null column leaves it null, while the
                // neighbouring Class_ keys fall back to 0.
                if (dr["Class_Branch_Ref"] != DBNull.Value)
                {
                    n.Class_Branch_Ref = Convert.ToInt64(dr["Class_Branch_Ref"]);
                }

                if (dr["Class_ClassType_Ref"] != DBNull.Value)
                {
                    n.Class_ClassType_Ref = Convert.ToInt64(dr["Class_ClassType_Ref"]);
                }

                if (dr["CourseGroup_ID"] != DBNull.Value)
                {
                    n.CourseGroup_ID = Convert.ToInt64(dr["CourseGroup_ID"]);
                }

                // Read on every row whatever filters were passed; 0 when the column is null.
                if (dr["Teacher_ID"] != DBNull.Value)
                {
                    n.Teacher_ID = Convert.ToInt64(dr["Teacher_ID"]);
                }

                if (dr["ExamScore_TopOfScore"] != DBNull.Value)
                {
                    n.ExamScore_TopOfScore = Convert.ToSingle(dr["ExamScore_TopOfScore"]);
                }

                // From here the strings are copied in an order that differs from the declaration
                // order. This has no effect, since each assignment is independent of the others.
                if (dr["Registration_CancelDesc"] != DBNull.Value)
                {
                    n.Registration_CancelDesc = Convert.ToString(dr["Registration_CancelDesc"]);
                }

                if (dr["Registration_Description"] != DBNull.Value)
                {
                    n.Registration_Description = Convert.ToString(dr["Registration_Description"]);
                }

                if (dr["ClassType_Name"] != DBNull.Value)
                {
                    n.ClassType_Name = Convert.ToString(dr["ClassType_Name"]);
                }

                if (dr["CourseGroup_Name"] != DBNull.Value)
                {
                    n.CourseGroup_Name = Convert.ToString(dr["CourseGroup_Name"]);
                }

                if (dr["Class_Title"] != DBNull.Value)
                {
                    n.Class_Title = Convert.ToString(dr["Class_Title"]);
                }

                if (dr["Class_Property"] != DBNull.Value)
                {
                    n.Class_Property = Convert.ToString(dr["Class_Property"]);
                }

                if (dr["Class_Description"] != DBNull.Value)
                {
                    n.Class_Description = Convert.ToString(dr["Class_Description"]);
                }

                if (dr["Course_Name"] != DBNull.Value)
                {
                    n.Course_Name = Convert.ToString(dr["Course_Name"]);
                }

                if (dr["Teacher_FName"] != DBNull.Value)
                {
                    n.Teacher_FName = Convert.ToString(dr["Teacher_FName"]);
                }

                if (dr["Teacher_LName"] != DBNull.Value)
                {
                    n.Teacher_LName = Convert.ToString(dr["Teacher_LName"]);
                }

                if (dr["Course_LName"] != DBNull.Value)
                {
                    n.Course_LName = Convert.ToString(dr["Course_LName"]);
                }

                // Student and teacher identity strings are read one column at a time. A result set
                // lacking any of these names makes the indexer throw IndexOutOfRangeException,
                // which aborts the whole load.
                if (dr["Student_NCode"] != DBNull.Value)
                {
                    n.Student_NCode = Convert.ToString(dr["Student_NCode"]);
                }

                if (dr["Student_FName"] != DBNull.Value)
                {
                    n.Student_FName = Convert.ToString(dr["Student_FName"]);
                }

                if (dr["Student_LName"] != DBNull.Value)
                {
                    n.Student_LName = Convert.ToString(dr["Student_LName"]);
                }

                if (dr["Student_LFName"] != DBNull.Value)
                {
                    n.Student_LFName = Convert.ToString(dr["Student_LFName"]);
                }

                if (dr["Student_LLName"] != DBNull.Value)
                {
                    n.Student_LLName = Convert.ToString(dr["Student_LLName"]);
                }

                if (dr["Student_Code"] != DBNull.Value)
                {
                    n.Student_Code = Convert.ToString(dr["Student_Code"]);
                }

                if (dr["Student_Picture"] != DBNull.Value)
                {
                    n.Student_Picture = Convert.ToString(dr["Student_Picture"]);
                }

                if (dr["Teacher_NCode"] != DBNull.Value)
                {
                    n.Teacher_NCode = Convert.ToString(dr["Teacher_NCode"]);
                }

                if (dr["Teacher_Picture"] != DBNull.Value)
                {
                    n.Teacher_Picture = Convert.ToString(dr["Teacher_Picture"]);
                }

                if (dr["Teacher_LFName"] != DBNull.Value)
                {
                    n.Teacher_LFName = Convert.ToString(dr["Teacher_LFName"]);
                }

                if (dr["Teacher_LLName"] != DBNull.Value)
                {
                    n.Teacher_LLName = Convert.ToString(dr["Teacher_LLName"]);
                }

                if (dr["Branch_Name"] != DBNull.Value)
                {
                    n.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                }

                if (dr["Branch_LName"] != DBNull.Value)
                {
                    n.Branch_LName = Convert.ToString(dr["Branch_LName"]);
                }

                if (dr["Department_Name"] != DBNull.Value)
                {
                    n.Department_Name = Convert.ToString(dr["Department_Name"]);
                }

                if (dr["Term_Name"] != DBNull.Value)
                {
                    n.Term_Name = Convert.ToString(dr["Term_Name"]);
                }

                if (dr["Term_LName"] != DBNull.Value)
                {
                    n.Term_LName = Convert.ToString(dr["Term_LName"]);
                }

                // The object is added only after all its columns are read, so a conversion error
                // never leaves a half-filled entry in the list.
                m.Add(n);
            }
            // Closing the reader first releases the result set; closing the connection afterwards
            // returns it to the pool when pooling is on.
            dr.Close();
            cn.Close();
            // The caller owns the returned list; nothing in this class keeps a reference to it.
            return m;
        }

        /// <summary>
        /// Runs the same SelectAllScores procedure with the same sixteen optional filters as
        /// SelectAllScores, but returns the raw rows in a DataTable. The table's columns come from
        /// whatever the procedure returns, so this variant does not depend on the fixed column
        /// names the typed reader expects. Null values appear as DBNull.Value cells rather than
        /// type defaults.
        /// </summary>
        public static DataTable SelectAllScoresDT(long? Score_Exam_Ref = null, long? Score_ExamScore_Ref = null, long? Score_Registration_Ref = null, long? Registration_Class_Ref = null, long? Registration_Student_Ref = null, long? Class_Term_Ref = null, bool? ExamScore_FinalScore = null, long? Teacher_ID = null, long? Department_ID = null, long? Class_ClassType_Ref = null, long? Class_Course_Ref = null, long? CourseGroup_ID = null, long? Class_Branch_Ref = null, DateTime? Registration_BeginRegDate = null, DateTime? Registration_EndRegDate = null, bool? ExamScore_ShowTranscript = null)
        {
            // The table is named after the procedure and starts with no columns; Fill adds them
            // from the result set.
            DataTable dt = new DataTable("SelectAllScores");
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("SelectAllScores", cn);
            cm.CommandType = CommandType.StoredProcedure;
            // This filter block mirrors the one in SelectAllScores. A change to one list must be
            // repeated in the other for the two methods to send identical parameters.
            if (Score_Exam_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Score_Exam_Ref", Score_Exam_Ref);
            }

            if (Score_ExamScore_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Score_ExamScore_Ref", Score_ExamScore_Ref);
            }

            if (Score_Registration_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Score_Registration_Ref", Score_Registration_Ref);
            }

            if (Registration_Class_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            }

            if (Registration_Student_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            }

            if (Class_Term_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }

            if (ExamScore_FinalScore.HasValue)
            {
                cm.Parameters.AddWithValue("@ExamScore_FinalScore", ExamScore_FinalScore);
            }

            if (Teacher_ID.HasValue)
            {
                cm.Parameters.AddWithValue("@Teacher_ID", Teacher_ID);
            }

            if (Department_ID.HasValue)
            {
                cm.Parameters.AddWithValue("@Department_ID", Department_ID);
            }

            if (Class_ClassType_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            }

            if (Class_Course_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }

            if (CourseGroup_ID.HasValue)
            {
                cm.Parameters.AddWithValue("@CourseGroup_ID", CourseGroup_ID);
            }

            if (Class_Branch_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }

            if (Registration_BeginRegDate.HasValue)
            {
                cm.Parameters.AddWithValue("@Registration_BeginRegDate", Registration_BeginRegDate);
            }

            if (Registration_EndRegDate.HasValue)
            {
                cm.Parameters.AddWithValue("@Registration_EndRegDate", Registration_EndRegDate);
            }

            if (ExamScore_ShowTranscript.HasValue)
            {
                cm.Parameters.AddWithValue("@ExamScore_ShowTranscript", ExamScore_ShowTranscript);
            }

            // The adapter takes cm as its select command, so it inherits every parameter added
            // above.
            SqlDataAdapter da = new SqlDataAdapter(cm);
            // Opening before Fill matters for the close below. Fill leaves an already open
            // connection open, whereas it opens and closes a closed one by itself.
            cn.Open();
            da.Fill(dt);
            // This explicit Close is what releases the connection, because Fill found it open and
            // left it so.
            cn.Close();
            // With no matching rows the table is still returned, holding no rows, never null.
            return dt;
        }

        /// <summary>
        /// Returns the total row count for the paged report, read from the first column of the
        /// first row of SelectAllScoresReportCount. It takes the same filters as
        /// SelectAllScoresReport minus PageNo and RowCount, so a pager can pair the two by passing
        /// identical filters. For example, a caller dividing a total of 45 by RowCount 20 and
        /// rounding up needs three pages.
        /// </summary>
        public static int SelectAllScoresReportCount(Int64 Branch_Company_Ref, long? Class_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Course_CourseGroup_Ref = null, long? Class_Course_Ref = null, long? Registration_Class_Ref = null, long? Class_ClassType_Ref = null, long? Registration_Student_Ref = null, long? Class_Teacher_Ref = null, long? Score_Exam_Ref = null, long? Score_ExamScore_Ref = null)
        {
            // Stays 0 when the procedure returns no row, so an empty result reads as a count of
            // zero.
            int i = 0;
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("SelectAllScoresReportCount", cn);
            cm.CommandType = CommandType.StoredProcedure;
            // Branch_Company_Ref is the one required filter and is always sent, even when it is 0,
            // unlike the optional filters below.
            cm.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            // The optional filters use the same HasValue gating as the other loaders, so a null
            // argument sends no parameter.
            if (Class_Branch_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }

            if (Class_Department_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }

            if (Class_Term_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }

            // Course group goes as @Course_CourseGroup_Ref here, where SelectAllScores sends
            // @CourseGroup_ID.
            if (Course_CourseGroup_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }

            if (Class_Course_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }

            if (Registration_Class_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            }

            if (Class_ClassType_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            }

            if (Registration_Student_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            }

            // Teacher filtering in the report procedures uses @Class_Teacher_Ref, while
            // SelectAllScores sends @Teacher_ID.
            if (Class_Teacher_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            }

            if (Score_Exam_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Score_Exam_Ref", Score_Exam_Ref);
            }

            if (Score_ExamScore_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Score_ExamScore_Ref", Score_ExamScore_Ref);
            }

            // ExecuteReader is used and only dr[0] of the first row is taken, so any further rows
            // or columns the procedure returns are ignored.
            cn.Open();
            SqlDataReader dr = cm.ExecuteReader();
            if (dr.Read())
            {
                // Convert.ToInt32 accepts an int or bigint count. It throws if the cell is DBNull
                // or the value exceeds Int32.MaxValue.
                i = Convert.ToInt32(dr[0]);
            }

            dr.Close();
            cn.Close();
            return i;
        }

        /// <summary>
        /// Loads one page of the SelectAllScoresReport procedure as Scores objects.
        /// Branch_Company_Ref is always sent, the eleven optional filters are sent only when they
        /// have values, and PageNo and RowCount are always added after them. The reading loop is
        /// the same column-by-column mapping as in SelectAllScores, so the report procedure must
        /// return every column that mapping names.
        /// </summary>
        public static List<Scores> SelectAllScoresReport(int PageNo, int RowCount, Int64 Branch_Company_Ref, long? Class_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Course_CourseGroup_Ref = null, long? Class_Course_Ref = null, long? Registration_Class_Ref = null, long? Class_ClassType_Ref = null, long? Registration_Student_Ref = null, long? Class_Teacher_Ref = null, long? Score_Exam_Ref = null, long? Score_ExamScore_Ref = null)
        {
            List<Scores> m = new List<Scores>();
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("SelectAllScoresReport", cn);
            cm.CommandType = CommandType.StoredProcedure;
            // Always sent, as in SelectAllScoresReportCount, so both methods see the same company.
            cm.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }

            if (Class_Department_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }

            if (Class_Term_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }

            // Same filter name as in SelectAllScoresReportCount. Callers computing page totals
            // should keep these arguments identical across the two calls.
            if (Course_CourseGroup_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }

            if (Class_Course_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }

            if (Registration_Class_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            }

            if (Class_ClassType_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            }

            if (Registration_Student_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            }

            if (Class_Teacher_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            }

            if (Score_Exam_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Score_Exam_Ref", Score_Exam_Ref);
            }

            if (Score_ExamScore_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Score_ExamScore_Ref", Score_ExamScore_Ref);
            }

            // PageNo and RowCount are passed without any check here, so zero or negative values
            // reach the procedure unchanged. How a page number maps to rows is decided there.
            cm.Parameters.AddWithValue("@PageNo", PageNo);
            cm.Parameters.AddWithValue("@RowCount", RowCount);
            cn.Open();
            // From here the method mirrors SelectAllScores: one Scores object per row, with null
            // columns leaving defaults.
            SqlDataReader dr = cm.ExecuteReader();
            while (dr.Read())
            {
                Scores n = new Scores();
                // The column names read below must match those in SelectAllScores. A column added
                // to one mapping and not the other would make the two loaders return differently
                // filled objects.
                if (dr["ExamScore_Name"] != DBNull.Value)
                {
                    n.ExamScore_Name = Convert.ToString(dr["ExamScore_Name"]);
                }
                if (dr["ExamScore_LName"] != DBNull.Value)
                {
                    n.ExamScore_LName = Convert.ToString(dr["ExamScore_LName"]);
                }
                if (dr["ExamScore_Order"] != DBNull.Value)
                {
                    n.ExamScore_Order = Convert.ToInt32(dr["ExamScore_Order"]);
                }
                if (dr["ExamScore_FinalScore"] != DBNull.Value)
                {
                    n.ExamScore_FinalScore = Convert.ToBoolean(dr["ExamScore_FinalScore"]);
                }
                if (dr["Score_Score"] != DBNull.Value)
                {
                    n.Score_Score = Convert.ToSingle(dr["Score_Score"]);
                }

                if (dr["Score_ID"] != DBNull.Value)
                {
                    n.Score_ID = Convert.ToInt64(dr["Score_ID"]);
                }

                if (dr["Score_Registration_Ref"] != DBNull.Value)
                {
                    n.Score_Registration_Ref = Convert.ToInt64(dr["Score_Registration_Ref"]);
                }

                if (dr["Score_Exam_Ref"] != DBNull.Value)
                {
                    n.Score_Exam_Ref = Convert.ToInt64(dr["Score_Exam_Ref"]);
                }

                if (dr["Score_ExamScore_Ref"] != DBNull.Value)
                {
                    n.Score_ExamScore_Ref = Convert.ToInt64(dr["Score_ExamScore_Ref"]);
                }

                if (dr["Registration_RegDate"] != DBNull.Value)
                {
                    n.Registration_RegDate = Convert.ToDateTime(dr["Registration_RegDate"]);
                }

                if (dr["Registration_CancelDate"] != DBNull.Value)
                {
                    n.Registration_CancelDate = Convert.ToDateTime(dr["Registration_CancelDate"]);
                }

                if (dr["Registration_SessionCount"] != DBNull.Value)
                {
                    n.Registration_SessionCount = Convert.ToInt32(dr["Registration_SessionCount"]);
                }

                if (dr["Registration_Tax"] != DBNull.Value)
                {
                    n.Registration_Tax = Convert.ToInt32(dr["Registration_Tax"]);
                }

                if (dr["Registration_ForceTax"] != DBNull.Value)
                {
                    n.Registration_ForceTax = Convert.ToInt32(dr["Registration_ForceTax"]);
                }

                if (dr["Class_Capacity"] != DBNull.Value)
                {
                    n.Class_Capacity = Convert.ToInt32(dr["Class_Capacity"]);
                }

                if (dr["Class_SessionCount"] != DBNull.Value)
                {
                    n.Class_SessionCount = Convert.ToInt32(dr["Class_SessionCount"]);
                }

                if (dr["Class_Duration"] != DBNull.Value)
                {
                    n.Class_Duration = Convert.ToInt32(dr["Class_Duration"]);
                }

                if (dr["Class_Sex"] != DBNull.Value)
                {
                    n.Class_Sex = Convert.ToInt32(dr["Class_Sex"]);
                }

                if (dr["Registration_Salary"] != DBNull.Value)
                {
                    n.Registration_Salary = Convert.ToDecimal(dr["Registration_Salary"]);
                }

                if (dr["Registration_SessionSalary"] != DBNull.Value)
                {
                    n.Registration_SessionSalary = Convert.ToDecimal(dr["Registration_SessionSalary"]);
                }

                if (dr["Registration_CancelWage"] != DBNull.Value)
                {
                    n.Registration_CancelWage = Convert.ToDecimal(dr["Registration_CancelWage"]);
                }

                if (dr["Registration_OrgSalary"] != DBNull.Value)
                {
                    n.Registration_OrgSalary = Convert.ToDecimal(dr["Registration_OrgSalary"]);
                }

                if (dr["Class_Salary"] != DBNull.Value)
                {
                    n.Class_Salary = Convert.ToDecimal(dr["Class_Salary"]);
                }

                if (dr["Class_SessionSalary"] != DBNull.Value)
                {
                    n.Class_SessionSalary = Convert.ToDecimal(dr["Class_SessionSalary"]);
                }

                if (dr["Class_BeginDate"] != DBNull.Value)
                {
                    n.Class_BeginDate = Convert.ToDateTime(dr["Class_BeginDate"]);
                }

                if (dr["Class_MidTermDate"] != DBNull.Value)
                {
                    n.Class_MidTermDate = Convert.ToDateTime(dr["Class_MidTermDate"]);
                }

                if (dr["Class_EndDate"] != DBNull.Value)
                {
                    n.Class_EndDate = Convert.ToDateTime(dr["Class_EndDate"]);
                }

                if (dr["Class_ExamDate"] != DBNull.Value)
                {
                    n.Class_ExamDate = Convert.ToDateTime(dr["Class_ExamDate"]);
                }

                if (dr["Registration_Score"] != DBNull.Value)
                {
                    n.Registration_Score = Convert.ToSingle(dr["Registration_Score"]);
                }

                if (dr["Registration_Unit"] != DBNull.Value)
                {
                    n.Registration_Unit = Convert.ToSingle(dr["Registration_Unit"]);
                }

                if (dr["Registration_Canceled"] != DBNull.Value)
                {
                    n.Registration_Canceled = Convert.ToBoolean(dr["Registration_Canceled"]);
                }

                if (dr["Registration_Suspended"] != DBNull.Value)
                {
                    n.Registration_Suspended = Convert.ToBoolean(dr["Registration_Suspended"]);
                }

                if (dr["Registration_IsCompany"] != DBNull.Value)
                {
                    n.Registration_IsCompany = Convert.ToBoolean(dr["Registration_IsCompany"]);
                }

                if (dr["Registration_ID"] != DBNull.Value)
                {
                    n.Registration_ID = Convert.ToInt64(dr["Registration_ID"]);
                }

                if (dr["Registration_Class_Ref"] != DBNull.Value)
                {
                    n.Registration_Class_Ref = Convert.ToInt64(dr["Registration_Class_Ref"]);
                }

                if (dr["Registration_Student_Ref"] != DBNull.Value)
                {
                    n.Registration_Student_Ref = Convert.ToInt64(dr["Registration_Student_Ref"]);
                }

                if (dr["Registration_User_Ref"] != DBNull.Value)
                {
                    n.Registration_User_Ref = Convert.ToInt64(dr["Registration_User_Ref"]);
                }

                if (dr["Registration_Exam_Ref"] != DBNull.Value)
                {
                    n.Registration_Exam_Ref = Convert.ToInt64(dr["Registration_Exam_Ref"]);
                }

                if (dr["Registration_ExamScore_Ref"] != DBNull.Value)
                {
                    n.Registration_ExamScore_Ref = Convert.ToInt64(dr["Registration_ExamScore_Ref"]);
                }

                if (dr["Class_Term_Ref"] != DBNull.Value)
                {
                    n.Class_Term_Ref = Convert.ToInt64(dr["Class_Term_Ref"]);
                }

                if (dr["Class_Department_Ref"] != DBNull.Value)
                {
                    n.Class_Department_Ref = Convert.ToInt64(dr["Class_Department_Ref"]);
                }

                if (dr["Class_Course_Ref"] != DBNull.Value)
                {
                    n.Class_Course_Ref = Convert.ToInt64(dr["Class_Course_Ref"]);
                }

                // As in SelectAllScores, Class_Branch_Ref stays null for a null column while the
                // other Class_ keys become 0.
                if (dr["Class_Branch_Ref"] != DBNull.Value)
                {
                    n.Class_Branch_Ref = Convert.ToInt64(dr["Class_Branch_Ref"]);
                }

                if (dr["Class_ClassType_Ref"] != DBNull.Value)
                {
                    n.Class_ClassType_Ref = Convert.ToInt64(dr["Class_ClassType_Ref"]);
                }

                if (dr["CourseGroup_ID"] != DBNull.Value)
                {
                    n.CourseGroup_ID = Convert.ToInt64(dr["CourseGroup_ID"]);
                }

                if (dr["Teacher_ID"] != DBNull.Value)
                {
                    n.Teacher_ID = Convert.ToInt64(dr["Teacher_ID"]);
                }

                if (dr["ExamScore_TopOfScore"] != DBNull.Value)
                {
                    n.ExamScore_TopOfScore = Convert.ToSingle(dr["ExamScore_TopOfScore"]);
                }

                if (dr["Registration_CancelDesc"] != DBNull.Value)
                {
                    n.Registration_CancelDesc = Convert.ToString(dr["Registration_CancelDesc"]);
                }

                if (dr["Registration_Description"] != DBNull.Value)
                {
                    n.Registration_Description = Convert.ToString(dr["Registration_Description"]);
                }

                if (dr["ClassType_Name"] != DBNull.Value)
                {
                    n.ClassType_Name = Convert.ToString(dr["ClassType_Name"]);
                }

                if (dr["CourseGroup_Name"] != DBNull.Value)
                {
                    n.CourseGroup_Name = Convert.ToString(dr["CourseGroup_Name"]);
                }

                if (dr["Class_Title"] != DBNull.Value)
                {
                    n.Class_Title = Convert.ToString(dr["Class_Title"]);
                }

                if (dr["Class_Property"] != DBNull.Value)
                {
                    n.Class_Property = Convert.ToString(dr["Class_Property"]);
                }

                if (dr["Class_Description"] != DBNull.Value)
                {
                    n.Class_Description = Convert.ToString(dr["Class_Description"]);
                }

                if (dr["Course_Name"] != DBNull.Value)
                {
                    n.Course_Name = Convert.ToString(dr["Course_Name"]);
                }

                if (dr["Teacher_FName"] != DBNull.Value)
                {
                    n.Teacher_FName = Convert.ToString(dr["Teacher_FName"]);
                }

                if (dr["Teacher_LName"] != DBNull.Value)
                {
                    n.Teacher_LName = Convert.ToString(dr["Teacher_LName"]);
                }

                if (dr["Course_LName"] != DBNull.Value)
                {
                    n.Course_LName = Convert.ToString(dr["Course_LName"]);
                }

                if (dr["Student_NCode"] != DBNull.Value)
                {
                    n.Student_NCode = Convert.ToString(dr["Student_NCode"]);
                }

                if (dr["Student_FName"] != DBNull.Value)
                {
                    n.Student_FName = Convert.ToString(dr["Student_FName"]);
                }

                if (dr["Student_LName"] != DBNull.Value)
                {
                    n.Student_LName = Convert.ToString(dr["Student_LName"]);
                }

                if (dr["Student_LFName"] != DBNull.Value)
                {
                    n.Student_LFName = Convert.ToString(dr["Student_LFName"]);
                }

                if (dr["Student_LLName"] != DBNull.Value)
                {
                    n.Student_LLName = Convert.ToString(dr["Student_LLName"]);
                }

                if (dr["Student_Code"] != DBNull.Value)
                {
                    n.Student_Code = Convert.ToString(dr["Student_Code"]);
                }

                if (dr["Student_Picture"] != DBNull.Value)
                {
                    n.Student_Picture = Convert.ToString(dr["Student_Picture"]);
                }

                if (dr["Teacher_NCode"] != DBNull.Value)
                {
                    n.Teacher_NCode = Convert.ToString(dr["Teacher_NCode"]);
                }

                if (dr["Teacher_Picture"] != DBNull.Value)
                {
                    n.Teacher_Picture = Convert.ToString(dr["Teacher_Picture"]);
                }

                if (dr["Teacher_LFName"] != DBNull.Value)
                {
                    n.Teacher_LFName = Convert.ToString(dr["Teacher_LFName"]);
                }

                if (dr["Teacher_LLName"] != DBNull.Value)
                {
                    n.Teacher_LLName = Convert.ToString(dr["Teacher_LLName"]);
                }

                if (dr["Branch_Name"] != DBNull.Value)
                {
                    n.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                }

                if (dr["Branch_LName"] != DBNull.Value)
                {
                    n.Branch_LName = Convert.ToString(dr["Branch_LName"]);
                }

                if (dr["Department_Name"] != DBNull.Value)
                {
                    n.Department_Name = Convert.ToString(dr["Department_Name"]);
                }

                if (dr["Term_Name"] != DBNull.Value)
                {
                    n.Term_Name = Convert.ToString(dr["Term_Name"]);
                }

                if (dr["Term_LName"] != DBNull.Value)
                {
                    n.Term_LName = Convert.ToString(dr["Term_LName"]);
                }

                // The list holds only the rows the procedure returns for the requested page, so a
                // total across pages has to come from SelectAllScoresReportCount.
                m.Add(n);
            }
            dr.Close();
            cn.Close();
            return m;
        }

        /// <summary>
        /// Runs the same paged procedure with the same arguments as SelectAllScoresReport, but
        /// fills a DataTable. The columns and DBNull cells are whatever the procedure yields, with
        /// no typed mapping.
        /// </summary>
        public static DataTable SelectAllScoresReportDT(int PageNo, int RowCount, Int64 Branch_Company_Ref, long? Class_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Course_CourseGroup_Ref = null, long? Class_Course_Ref = null, long? Registration_Class_Ref = null, long? Class_ClassType_Ref = null, long? Registration_Student_Ref = null, long? Class_Teacher_Ref = null, long? Score_Exam_Ref = null, long? Score_ExamScore_Ref = null)
        {
            // Named after the report procedure, which sets this table apart from the one
            // SelectAllScoresDT builds.
            DataTable dt = new DataTable("SelectAllScoresReport");
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("SelectAllScoresReport", cn);
            cm.CommandType = CommandType.StoredProcedure;
            // Company reference always sent, matching the other two report methods.
            cm.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }

            if (Class_Department_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }

            if (Class_Term_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }

            if (Course_CourseGroup_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }

            if (Class_Course_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }

            if (Registration_Class_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            }

            if (Class_ClassType_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            }

            if (Registration_Student_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            }

            if (Class_Teacher_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            }

            if (Score_Exam_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Score_Exam_Ref", Score_Exam_Ref);
            }

            if (Score_ExamScore_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@Score_ExamScore_Ref", Score_ExamScore_Ref);
            }

            // Paging values follow the filters as in SelectAllScoresReport; since parameters bind
            // by name, their position does not matter.
            cm.Parameters.AddWithValue("@PageNo", PageNo);
            cm.Parameters.AddWithValue("@RowCount", RowCount);
            // The adapter reuses cm and so carries every filter and both paging parameters.
            SqlDataAdapter da = new SqlDataAdapter(cm);
            cn.Open();
            // As in SelectAllScoresDT, the connection was opened before Fill, so Fill leaves it
            // open and the Close that follows is what releases it.
            da.Fill(dt);
            cn.Close();
            return dt;
        }
    }
}
