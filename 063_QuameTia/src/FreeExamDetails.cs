/*
 * Reads free-exam detail rows through stored procedures on the "DefaultConnection" connection
 * string and returns them as FreeExamDetails objects or as DataTables. Each row carries the
 * detail's own FreeExamDtl_ columns plus exam, term, course, customer, branch, session and
 * related-person columns returned alongside it. Each static method builds its own connection and
 * command, adds only the filters the caller supplied, opens the connection, reads, and closes it,
 * so no state is kept between calls. There are two filter families, a keyword list and a
 * company-scoped report, each with a count method and paged object and DataTable variants, plus a
 * lookup by ID in both forms.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// One instance holds one result row. The object readers copy a column into a property only
    /// when the value is not DBNull, so a null column leaves the property at its default. That
    /// default is 0, false, null, DateTime.MinValue or Guid.Empty depending on the type. Nothing in
    /// this class writes instances back to the database.
    /// </summary>
    public class FreeExamDetails
    {

        #region Fileds

        public long FreeExamDtl_ID { get; set; }
        /// <summary>
        /// Non-nullable, so a DBNull column leaves 0 here rather than null. A value of 0 cannot be
        /// told apart from a missing reference.
        /// </summary>
        public long FreeExamDtl_FreeExam_Ref { get; set; }
        public long FreeExamDtl_Customer_Ref { get; set; }
        /// <summary>
        /// The nullable references in this group stay null when their column is DBNull, so callers
        /// can tell an absent link from a real key.
        /// </summary>
        public long? FreeExamDtl_User_Ref { get; set; }
        public long? FreeExamDtl_Course_Ref { get; set; }
        public long? FreeExamDtl_Supervisor_Ref { get; set; }
        public long? FreeExamDtl_FreeExamSession_Ref { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so a DBNull column leaves DateTime.MinValue.
        /// FreeExamDtl_AssessmentDate below is nullable and stays null instead.
        /// </summary>
        public DateTime FreeExamDtl_Date { get; set; }
        public string FreeExamDtl_Description { get; set; }
        public bool FreeExamDtl_Attend { get; set; }
        public DateTime? FreeExamDtl_AssessmentDate { get; set; }
        /// <summary>
        /// Filled with Convert.ToByte, which throws OverflowException if the database value falls
        /// outside 0 to 255. The report methods also accept a byte? filter under the same name.
        /// </summary>
        public byte FreeExamDtl_Referral { get; set; }
        /// <summary>
        /// Read with Convert.ToDecimal and left at 0 when the column is DBNull.
        /// </summary>
        public decimal FreeExamDtl_Remain { get; set; }
        public bool FreeExamDtl_Canceled { get; set; }
        public bool FreeExamDtl_Ok { get; set; }
        public decimal FreeExamDtl_Salary { get; set; }
        /// <summary>
        /// Filled by both list methods but not by SelectFreeExamDetails, so a single lookup always
        /// leaves it false.
        /// </summary>
        public bool FreeExamDtl_Registered { get; set; }
        /// <summary>
        /// Filled only by SelectAllFreeExamDetailsReport and SelectFreeExamDetails; objects from
        /// SelectAllFreeExamDetails keep 0. Convert.ToSingle narrows a double value to single
        /// precision, so, for example, 17.123456789 is stored as about 17.12346.
        /// </summary>
        public float FreeExamDtl_Score { get; set; }


        /// <summary>
        /// The exam-level date, separate from FreeExamDtl_Date. It is non-nullable and left at
        /// DateTime.MinValue on DBNull.
        /// </summary>
        public DateTime FreeExam_Date { get; set; }
        /// <summary>
        /// Held as the raw text the procedure returns; no time parsing is done here.
        /// </summary>
        public string FreeExam_Time { get; set; }
        public string FreeExam_Name { get; set; }
        public decimal FreeExam_Price { get; set; }
        public long FreeExam_Department_Ref { get; set; }
        public string Exam_Name { get; set; }
        public long Term_ID { get; set; }
        public string Term_Name { get; set; }
        public long FreeExam_Branch_Ref { get; set; }

        public string Course_Name { get; set; }
        /// <summary>
        /// Nullable, so it stays null when the row has no value in this column.
        /// </summary>
        public long? CourseGroup_ID { get; set; }
        public long? Customer_Country_Ref { get; set; }
        public string Customer_NCode { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        /// <summary>
        /// Filled by both list methods but not by SelectFreeExamDetails.
        /// </summary>
        public bool Customer_IsStudent { get; set; }
        public string Customer_Picture { get; set; }
        /// <summary>
        /// Customer_Phone and Customer_Mobile are filled by both list methods but not by
        /// SelectFreeExamDetails.
        /// </summary>
        public string Customer_Phone { get; set; }
        public string Customer_Mobile { get; set; }
        /// <summary>
        /// This and Customer_MotherMobile are read only by SelectAllFreeExamDetails; the report and
        /// single lookups leave both null.
        /// </summary>
        public string Customer_FatherPhone { get; set; }
        public string Customer_MotherMobile { get; set; }
        /// <summary>
        /// Parsed from the column's text form and left as Guid.Empty on DBNull. Only the two list
        /// methods fill it.
        /// </summary>
        public Guid Customer_UserID { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }
        /// <summary>
        /// The three session properties are read only by SelectAllFreeExamDetails. Objects from the
        /// report or the single lookup leave the date null and the times null.
        /// </summary>
        public DateTime? FreeExamSession_Date { get; set; }
        public string FreeExamSession_BeginTime { get; set; }
        public string FreeExamSession_EndTime { get; set; }
        /// <summary>
        /// Filled by both list methods but not by SelectFreeExamDetails.
        /// </summary>
        public string MarketingType_Name { get; set; }
        public string Reagent_FName { get; set; }
        public string Reagent_LName { get; set; }
        public string Visitor_FName { get; set; }
        public string Visitor_LName { get; set; }
        public string Supervisor_FName { get; set; }
        public string Supervisor_LName { get; set; }
        #endregion


        #region Select functions

        /// <summary>
        /// Returns how many rows match the keyword filter set, taken from the first column of the
        /// first row the procedure returns. Pass the same filter values as to
        /// SelectAllFreeExamDetails so the total matches the rows being paged. For example, a total
        /// of 45 with RowCount 10 gives ceiling(45 / 10) = 5 pages.
        /// </summary>
        public static int SelectAllFreeExamDetailsCount(string Keyword, bool? FreeExamDtl_Ok = null,
long? FreeExamDtl_FreeExam_Ref = null, long? FreeExamDtl_Customer_Ref = null, long? FreeExam_Department_Ref = null,
long? FreeExam_Branch_Ref = null, bool? FreeExamDtl_Assessment = null, bool? Customer_IsStudent = null,
DateTime? FreeExamDtl_DateFrom = null, DateTime? FreeExamDtl_DateTo = null, long? FreeExamDtl_Supervisor_Ref = null)
        {

            // Starts at 0, so an empty result set yields a count of 0 rather than an error.
            int Result = 0;
            // The connection string is looked up by name on every call. If the configuration has
            // no such entry, the indexer returns null and reading ConnectionString throws
            // NullReferenceException.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand objCommand = new SqlCommand("SelectAllFreeExamDetailsCount", objConnection);
            objCommand.CommandType = CommandType.StoredProcedure;
            // Keyword is the only filter sent unconditionally; every other filter below is
            // optional.
            objCommand.Parameters.AddWithValue("@Keyword", Keyword);
            // Each nullable filter is added only when it has a value. An omitted parameter takes
            // the procedure's declared default, so leaving a filter out is different from sending
            // a value.
            if (FreeExamDtl_Ok != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Ok", FreeExamDtl_Ok);
            if (FreeExamDtl_FreeExam_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_FreeExam_Ref", FreeExamDtl_FreeExam_Ref);
            if (FreeExamDtl_Customer_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Customer_Ref", FreeExamDtl_Customer_Ref);
            if (FreeExam_Department_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExam_Department_Ref", FreeExam_Department_Ref);
            if (FreeExam_Branch_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExam_Branch_Ref", FreeExam_Branch_Ref);
            // Sent as a bit; which rows a true or false value selects is decided inside the
            // procedure.
            if (FreeExamDtl_Assessment != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Assessment", FreeExamDtl_Assessment);
            if (Customer_IsStudent != null)
                objCommand.Parameters.AddWithValue("@Customer_IsStudent", Customer_IsStudent);
            // The two date bounds are added independently, so a caller may give only a lower
            // bound, only an upper bound, or both.
            if (FreeExamDtl_DateFrom != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_DateFrom", FreeExamDtl_DateFrom);
            if (FreeExamDtl_DateTo != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_DateTo", FreeExamDtl_DateTo);
            if (FreeExamDtl_Supervisor_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Supervisor_Ref", FreeExamDtl_Supervisor_Ref);
            // The connection is opened only after every parameter is in place and stays open while
            // the reader is in use.
            objConnection.Open();
            SqlDataReader dr = objCommand.ExecuteReader();
            // Only the first row is read; any further rows or result sets are ignored.
            if (dr.Read())
            {
                // Convert.ToInt32 accepts an int or bigint value such as 45 and returns 45. A
                // value beyond Int32 range throws OverflowException.
                Result = Convert.ToInt32(dr[0]);
            }
            // The reader is closed before the connection it uses.
            dr.Close();
            objConnection.Close();

            return Result;
        }

        /// <summary>
        /// Returns one page of rows for the same keyword filters that SelectAllFreeExamDetailsCount
        /// accepts. PageNo and RowCount are passed unchanged, so how they become row offsets is
        /// decided by the procedure. This mapping fills the session and parent-phone properties but
        /// not FreeExamDtl_Score.
        /// </summary>
        public static List<FreeExamDetails> SelectAllFreeExamDetails(int PageNo, int RowCount, string Keyword, bool? FreeExamDtl_Ok = null,
        long? FreeExamDtl_FreeExam_Ref = null, long? FreeExamDtl_Customer_Ref = null, long? FreeExam_Department_Ref = null,
        long? FreeExam_Branch_Ref = null, bool? FreeExamDtl_Assessment = null, bool? Customer_IsStudent = null,
        DateTime? FreeExamDtl_DateFrom = null, DateTime? FreeExamDtl_DateTo = null, long? FreeExamDtl_Supervisor_Ref = null)
        {

            // An empty list, not null, is returned when the procedure yields no rows.
            List<FreeExamDetails> Result = new List<FreeExamDetails>();
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand objCommand = new SqlCommand("SelectAllFreeExamDetails", objConnection);
            objCommand.CommandType = CommandType.StoredProcedure;
            // Parameters are bound by name because CommandType is StoredProcedure, so the order in
            // which they are added does not matter.
            objCommand.Parameters.AddWithValue("@Keyword", Keyword);
            if (FreeExamDtl_Ok != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Ok", FreeExamDtl_Ok);
            if (FreeExamDtl_FreeExam_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_FreeExam_Ref", FreeExamDtl_FreeExam_Ref);
            if (FreeExamDtl_Customer_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Customer_Ref", FreeExamDtl_Customer_Ref);
            if (FreeExam_Department_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExam_Department_Ref", FreeExam_Department_Ref);
            if (FreeExam_Branch_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExam_Branch_Ref", FreeExam_Branch_Ref);
            if (FreeExamDtl_Assessment != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Assessment", FreeExamDtl_Assessment);
            if (Customer_IsStudent != null)
                objCommand.Parameters.AddWithValue("@Customer_IsStudent", Customer_IsStudent);
            if (FreeExamDtl_DateFrom != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_DateFrom", FreeExamDtl_DateFrom);
            if (FreeExamDtl_DateTo != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_DateTo", FreeExamDtl_DateTo);
            if (FreeExamDtl_Supervisor_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Supervisor_Ref", FreeExamDtl_Supervisor_Ref);
            // Paging values are always sent, even when the caller passes 0.
            objCommand.Parameters.AddWithValue("@PageNo", PageNo);
            objCommand.Parameters.AddWithValue("@RowCount", RowCount);
            objConnection.Open();
            SqlDataReader dr = objCommand.ExecuteReader();
            // Builds one object per row, in the order the procedure returns them.
            while (dr.Read())
            {
                // A fresh instance for each row keeps values from one row from carrying into the
                // next.
                FreeExamDetails FreeExamDetailsInfo = new FreeExamDetails();

                // Each column is looked up by name. If the procedure's result set lacks any column
                // named here, the indexer throws IndexOutOfRangeException and the whole call
                // fails.
                if (dr["FreeExamDtl_Canceled"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Canceled = Convert.ToBoolean(dr["FreeExamDtl_Canceled"]);
                if (dr["FreeExamDtl_Ok"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Ok = Convert.ToBoolean(dr["FreeExamDtl_Ok"]);
                if (dr["FreeExamDtl_Registered"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Registered = Convert.ToBoolean(dr["FreeExamDtl_Registered"]);
                if (dr["FreeExamDtl_Referral"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Referral = Convert.ToByte(dr["FreeExamDtl_Referral"]);
                if (dr["FreeExamDtl_Remain"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Remain = Convert.ToDecimal(dr["FreeExamDtl_Remain"]);
                if (dr["FreeExamDtl_Date"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Date = Convert.ToDateTime(dr["FreeExamDtl_Date"]);
                if (dr["FreeExamDtl_AssessmentDate"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_AssessmentDate = Convert.ToDateTime(dr["FreeExamDtl_AssessmentDate"]);
                if (dr["FreeExamDtl_Attend"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Attend = Convert.ToBoolean(dr["FreeExamDtl_Attend"]);
                if (dr["FreeExamDtl_ID"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_ID = Convert.ToInt64(dr["FreeExamDtl_ID"]);
                if (dr["FreeExamDtl_FreeExam_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_FreeExam_Ref = Convert.ToInt64(dr["FreeExamDtl_FreeExam_Ref"]);
                if (dr["FreeExamDtl_Customer_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Customer_Ref = Convert.ToInt64(dr["FreeExamDtl_Customer_Ref"]);
                if (dr["FreeExamDtl_User_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_User_Ref = Convert.ToInt64(dr["FreeExamDtl_User_Ref"]);
                if (dr["FreeExamDtl_Course_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Course_Ref = Convert.ToInt64(dr["FreeExamDtl_Course_Ref"]);
                if (dr["FreeExamDtl_Supervisor_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Supervisor_Ref = Convert.ToInt64(dr["FreeExamDtl_Supervisor_Ref"]);
                if (dr["FreeExamDtl_FreeExamSession_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_FreeExamSession_Ref = Convert.ToInt64(dr["FreeExamDtl_FreeExamSession_Ref"]);
                if (dr["FreeExamDtl_Salary"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Salary = Convert.ToDecimal(dr["FreeExamDtl_Salary"]);

                // The session columns are read only in this method; the report and single lookups
                // do not ask for them.
                if (dr["FreeExamSession_Date"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamSession_Date = Convert.ToDateTime(dr["FreeExamSession_Date"]);
                if (dr["FreeExamSession_BeginTime"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamSession_BeginTime = Convert.ToString(dr["FreeExamSession_BeginTime"]);
                if (dr["FreeExamSession_EndTime"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamSession_EndTime = Convert.ToString(dr["FreeExamSession_EndTime"]);
                if (dr["Term_ID"] != DBNull.Value)
                    FreeExamDetailsInfo.Term_ID = Convert.ToInt64(dr["Term_ID"]);
                if (dr["FreeExam_Department_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExam_Department_Ref = Convert.ToInt64(dr["FreeExam_Department_Ref"]);
                if (dr["FreeExam_Branch_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExam_Branch_Ref = Convert.ToInt64(dr["FreeExam_Branch_Ref"]);
                if (dr["CourseGroup_ID"] != DBNull.Value)
                    FreeExamDetailsInfo.CourseGroup_ID = Convert.ToInt64(dr["CourseGroup_ID"]);
                if (dr["Customer_Country_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_Country_Ref = Convert.ToInt64(dr["Customer_Country_Ref"]);
                if (dr["FreeExamDtl_Description"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Description = Convert.ToString(dr["FreeExamDtl_Description"]);
                if (dr["FreeExam_Name"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExam_Name = Convert.ToString(dr["FreeExam_Name"]);
                if (dr["FreeExam_Time"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExam_Time = Convert.ToString(dr["FreeExam_Time"]);
                if (dr["FreeExam_Date"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExam_Date = Convert.ToDateTime(dr["FreeExam_Date"]);
                if (dr["FreeExam_Price"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExam_Price = Convert.ToDecimal(dr["FreeExam_Price"]);
                if (dr["Course_Name"] != DBNull.Value)
                    FreeExamDetailsInfo.Course_Name = Convert.ToString(dr["Course_Name"]);
                if (dr["Exam_Name"] != DBNull.Value)
                    FreeExamDetailsInfo.Exam_Name = Convert.ToString(dr["Exam_Name"]);
                if (dr["Term_Name"] != DBNull.Value)
                    FreeExamDetailsInfo.Term_Name = Convert.ToString(dr["Term_Name"]);
                if (dr["Customer_NCode"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_NCode = Convert.ToString(dr["Customer_NCode"]);
                if (dr["Customer_FName"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                if (dr["Customer_LName"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_LName = Convert.ToString(dr["Customer_LName"]);
                if (dr["Customer_IsStudent"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_IsStudent = Convert.ToBoolean(dr["Customer_IsStudent"]);
                if (dr["Customer_Picture"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_Picture = Convert.ToString(dr["Customer_Picture"]);
                if (dr["Customer_Phone"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_Phone = Convert.ToString(dr["Customer_Phone"]);
                if (dr["Customer_Mobile"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_Mobile = Convert.ToString(dr["Customer_Mobile"]);
                if (dr["Customer_FatherPhone"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_FatherPhone = Convert.ToString(dr["Customer_FatherPhone"]);
                if (dr["Customer_MotherMobile"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_MotherMobile = Convert.ToString(dr["Customer_MotherMobile"]);
                // Converting to text before Guid.Parse works for both a uniqueidentifier column
                // and a string column. Text that is not a GUID throws FormatException.
                if (dr["Customer_UserID"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_UserID = Guid.Parse(dr["Customer_UserID"].ToString());
                if (dr["Branch_Name"] != DBNull.Value)
                    FreeExamDetailsInfo.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                if (dr["Branch_LName"] != DBNull.Value)
                    FreeExamDetailsInfo.Branch_LName = Convert.ToString(dr["Branch_LName"]);
                if (dr["MarketingType_Name"] != DBNull.Value)
                    FreeExamDetailsInfo.MarketingType_Name = Convert.ToString(dr["MarketingType_Name"]);
                if (dr["Reagent_FName"] != DBNull.Value)
                    FreeExamDetailsInfo.Reagent_FName = Convert.ToString(dr["Reagent_FName"]);
                if (dr["Reagent_LName"] != DBNull.Value)
                    FreeExamDetailsInfo.Reagent_LName = Convert.ToString(dr["Reagent_LName"]);
                if (dr["Visitor_FName"] != DBNull.Value)
                    FreeExamDetailsInfo.Visitor_FName = Convert.ToString(dr["Visitor_FName"]);
                if (dr["Visitor_LName"] != DBNull.Value)
                    FreeExamDetailsInfo.Visitor_LName = Convert.ToString(dr["Visitor_LName"]);
                if (dr["Supervisor_FName"] != DBNull.Value)
                    FreeExamDetailsInfo.Supervisor_FName = Convert.ToString(dr["Supervisor_FName"]);
                if (dr["Supervisor_LName"] != DBNull.Value)
                    FreeExamDetailsInfo.Supervisor_LName = Convert.ToString(dr["Supervisor_LName"]);


                // The row is added only after every column has been copied.
                Result.Add(FreeExamDetailsInfo);
            }
            dr.Close();
            objConnection.Close();

            return Result;


        }

        /// <summary>
        /// Runs the same procedure with the same parameters as SelectAllFreeExamDetails but returns
        /// the raw result set. The table keeps every column the procedure sends, whether or not the
        /// object mapping reads it, and null values appear as DBNull.
        /// </summary>
        public static DataTable SelectAllFreeExamDetailsDT(int PageNo, int RowCount, string Keyword, bool? FreeExamDtl_Ok = null,
long? FreeExamDtl_FreeExam_Ref = null, long? FreeExamDtl_Customer_Ref = null, long? FreeExam_Department_Ref = null,
long? FreeExam_Branch_Ref = null, bool? FreeExamDtl_Assessment = null, bool? Customer_IsStudent = null,
DateTime? FreeExamDtl_DateFrom = null, DateTime? FreeExamDtl_DateTo = null, long? FreeExamDtl_Supervisor_Ref = null)
        {

            // The table name is the procedure name, and callers can use it to identify the table.
            DataTable dt = new DataTable("SelectAllFreeExamDetails");
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand objCommand = new SqlCommand("SelectAllFreeExamDetails", objConnection);
            objCommand.CommandType = CommandType.StoredProcedure;
            // Parameter handling matches SelectAllFreeExamDetails, so the count, object and
            // DataTable variants see the same filters for the same arguments.
            objCommand.Parameters.AddWithValue("@Keyword", Keyword);
            if (FreeExamDtl_Ok != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Ok", FreeExamDtl_Ok);
            if (FreeExamDtl_FreeExam_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_FreeExam_Ref", FreeExamDtl_FreeExam_Ref);
            if (FreeExamDtl_Customer_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Customer_Ref", FreeExamDtl_Customer_Ref);
            if (FreeExam_Department_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExam_Department_Ref", FreeExam_Department_Ref);
            if (FreeExam_Branch_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExam_Branch_Ref", FreeExam_Branch_Ref);
            if (FreeExamDtl_Assessment != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Assessment", FreeExamDtl_Assessment);
            if (Customer_IsStudent != null)
                objCommand.Parameters.AddWithValue("@Customer_IsStudent", Customer_IsStudent);
            if (FreeExamDtl_DateFrom != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_DateFrom", FreeExamDtl_DateFrom);
            if (FreeExamDtl_DateTo != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_DateTo", FreeExamDtl_DateTo);
            if (FreeExamDtl_Supervisor_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Supervisor_Ref", FreeExamDtl_Supervisor_Ref);
            // Paging values are always sent here as well.
            objCommand.Parameters.AddWithValue("@PageNo", PageNo);
            objCommand.Parameters.AddWithValue("@RowCount", RowCount);
            // The adapter uses objCommand as its select command; despite its name, dr is not a
            // reader here.
            SqlDataAdapter dr = new SqlDataAdapter(objCommand);
            // Because the connection is opened before Fill, the adapter leaves it open afterwards,
            // and the explicit Close below is what closes it.
            objConnection.Open();
            dr.Fill(dt);
            objConnection.Close();

            return dt;


        }

        /// <summary>
        /// Counts rows for the company-scoped report filters. Branch_Company_Ref is required, and
        /// the 17 nullable filters are each sent only when given. Use the same values as
        /// SelectAllFreeExamDetailsReport so the total matches the paged rows.
        /// </summary>
        public static int SelectAllFreeExamDetailsReportCount(long Branch_Company_Ref, long? FreeExam_Branch_Ref = null, long? FreeExam_Department_Ref = null,
    long? FreeExam_Term_Ref = null, long? FreeExam_Exam_Ref = null, long? FreeExamDtl_Customer_Ref = null, long? CustomerBranchRel_Reagent_Ref = null,
    long? CustomerBranchRel_Visitor_Ref = null, long? FreeExamDtl_Supervisor_Ref = null, byte? FreeExamDtl_Referral = null,
    long? CustomerBranchRel_MarketingType_Ref = null, DateTime? FreeExam_DateFrom = null, DateTime? FreeExam_DateTo = null,
    bool? FreeExamDtl_Assessment = null, DateTime? FreeExamDtl_DateFrom = null, DateTime? FreeExamDtl_DateTo = null,
    float? FreeExamDtl_ScoreFrom = null, float? FreeExamDtl_ScoreTo = null)
        {

            // Remains 0 when the procedure returns no row.
            int Result = 0;
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand objCommand = new SqlCommand("SelectAllFreeExamDetailsReportCount", objConnection);
            objCommand.CommandType = CommandType.StoredProcedure;
            // Always sent, so every report query is bound to one company reference.
            objCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (FreeExam_Branch_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExam_Branch_Ref", FreeExam_Branch_Ref);
            if (FreeExam_Department_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExam_Department_Ref", FreeExam_Department_Ref);
            if (FreeExam_Term_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExam_Term_Ref", FreeExam_Term_Ref);
            if (FreeExam_Exam_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExam_Exam_Ref", FreeExam_Exam_Ref);
            if (FreeExamDtl_Customer_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Customer_Ref", FreeExamDtl_Customer_Ref);
            if (CustomerBranchRel_Reagent_Ref != null)
                objCommand.Parameters.AddWithValue("@CustomerBranchRel_Reagent_Ref", CustomerBranchRel_Reagent_Ref);
            if (CustomerBranchRel_Visitor_Ref != null)
                objCommand.Parameters.AddWithValue("@CustomerBranchRel_Visitor_Ref", CustomerBranchRel_Visitor_Ref);
            if (FreeExamDtl_Supervisor_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Supervisor_Ref", FreeExamDtl_Supervisor_Ref);
            // A byte value is sent as tinyint.
            if (FreeExamDtl_Referral != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Referral", FreeExamDtl_Referral);
            if (CustomerBranchRel_MarketingType_Ref != null)
                objCommand.Parameters.AddWithValue("@CustomerBranchRel_MarketingType_Ref", CustomerBranchRel_MarketingType_Ref);
            // There are two separate date ranges: @FreeExam_DateFrom and @FreeExam_DateTo on the
            // exam, and @FreeExamDtl_DateFrom and @FreeExamDtl_DateTo further down on the detail.
            // Each bound is optional on its own.
            if (FreeExam_DateFrom != null)
                objCommand.Parameters.AddWithValue("@FreeExam_DateFrom", FreeExam_DateFrom);
            if (FreeExam_DateTo != null)
                objCommand.Parameters.AddWithValue("@FreeExam_DateTo", FreeExam_DateTo);
            if (FreeExamDtl_Assessment != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Assessment", FreeExamDtl_Assessment);
            if (FreeExamDtl_DateFrom != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_DateFrom", FreeExamDtl_DateFrom);
            if (FreeExamDtl_DateTo != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_DateTo", FreeExamDtl_DateTo);
            // The score bounds are float values sent as real. Either may be given without the
            // other.
            if (FreeExamDtl_ScoreFrom != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_ScoreFrom", FreeExamDtl_ScoreFrom);
            if (FreeExamDtl_ScoreTo != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_ScoreTo", FreeExamDtl_ScoreTo);
            objConnection.Open();
            SqlDataReader dr = objCommand.ExecuteReader();
            // Only the first column of the first row is used as the count.
            if (dr.Read())
            {
                // A count beyond Int32 range throws OverflowException here.
                Result = Convert.ToInt32(dr[0]);
            }
            dr.Close();
            objConnection.Close();

            return Result;
        }
        /// <summary>
        /// Returns one page of report rows for the company-scoped filters, passing PageNo and
        /// RowCount unchanged. This mapping fills FreeExamDtl_Score and the customer phone
        /// properties but not the session or parent-phone ones. Objects from this method therefore
        /// differ in which properties are filled from those returned by SelectAllFreeExamDetails.
        /// </summary>
        public static List<FreeExamDetails> SelectAllFreeExamDetailsReport(int PageNo, int RowCount, long Branch_Company_Ref, long? FreeExam_Branch_Ref = null, long? FreeExam_Department_Ref = null,
     long? FreeExam_Term_Ref = null, long? FreeExam_Exam_Ref = null, long? FreeExamDtl_Customer_Ref = null, long? CustomerBranchRel_Reagent_Ref = null,
     long? CustomerBranchRel_Visitor_Ref = null, long? FreeExamDtl_Supervisor_Ref = null, byte? FreeExamDtl_Referral = null,
     long? CustomerBranchRel_MarketingType_Ref = null, DateTime? FreeExam_DateFrom = null, DateTime? FreeExam_DateTo = null,
     bool? FreeExamDtl_Assessment = null, DateTime? FreeExamDtl_DateFrom = null, DateTime? FreeExamDtl_DateTo = null,
     float? FreeExamDtl_ScoreFrom = null, float? FreeExamDtl_ScoreTo = null)
        {
            // An empty list, not null, is returned when no rows match.
            List<FreeExamDetails> Result = new List<FreeExamDetails>();
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand objCommand = new SqlCommand("SelectAllFreeExamDetailsReport", objConnection);
            objCommand.CommandType = CommandType.StoredProcedure;
            // The required company reference is always sent first; the optional filters follow
            // only when non-null.
            objCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (FreeExam_Branch_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExam_Branch_Ref", FreeExam_Branch_Ref);
            if (FreeExam_Department_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExam_Department_Ref", FreeExam_Department_Ref);
            if (FreeExam_Term_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExam_Term_Ref", FreeExam_Term_Ref);
            if (FreeExam_Exam_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExam_Exam_Ref", FreeExam_Exam_Ref);
            if (FreeExamDtl_Customer_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Customer_Ref", FreeExamDtl_Customer_Ref);
            if (CustomerBranchRel_Reagent_Ref != null)
                objCommand.Parameters.AddWithValue("@CustomerBranchRel_Reagent_Ref", CustomerBranchRel_Reagent_Ref);
            if (CustomerBranchRel_Visitor_Ref != null)
                objCommand.Parameters.AddWithValue("@CustomerBranchRel_Visitor_Ref", CustomerBranchRel_Visitor_Ref);
            if (FreeExamDtl_Supervisor_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Supervisor_Ref", FreeExamDtl_Supervisor_Ref);
            if (FreeExamDtl_Referral != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Referral", FreeExamDtl_Referral);
            if (CustomerBranchRel_MarketingType_Ref != null)
                objCommand.Parameters.AddWithValue("@CustomerBranchRel_MarketingType_Ref", CustomerBranchRel_MarketingType_Ref);
            if (FreeExam_DateFrom != null)
                objCommand.Parameters.AddWithValue("@FreeExam_DateFrom", FreeExam_DateFrom);
            if (FreeExam_DateTo != null)
                objCommand.Parameters.AddWithValue("@FreeExam_DateTo", FreeExam_DateTo);
            if (FreeExamDtl_Assessment != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Assessment", FreeExamDtl_Assessment);
            if (FreeExamDtl_DateFrom != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_DateFrom", FreeExamDtl_DateFrom);
            if (FreeExamDtl_DateTo != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_DateTo", FreeExamDtl_DateTo);
            if (FreeExamDtl_ScoreFrom != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_ScoreFrom", FreeExamDtl_ScoreFrom);
            if (FreeExamDtl_ScoreTo != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_ScoreTo", FreeExamDtl_ScoreTo);
            // Paging values are added after all filters; binding is by name, so their position has
            // no effect.
            objCommand.Parameters.AddWithValue("@PageNo", PageNo);
            objCommand.Parameters.AddWithValue("@RowCount", RowCount);
            objConnection.Open();
            SqlDataReader dr = objCommand.ExecuteReader();
            // Produces one object per returned row.
            while (dr.Read())
            {
                // A new instance for each row keeps earlier values from leaking into later rows.
                FreeExamDetails FreeExamDetailsInfo = new FreeExamDetails();                

                // As in the other readers, every column named here must exist in the procedure's
                // result set, or the name lookup throws IndexOutOfRangeException.
                if (dr["FreeExamDtl_Canceled"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Canceled = Convert.ToBoolean(dr["FreeExamDtl_Canceled"]);
                if (dr["FreeExamDtl_Ok"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Ok = Convert.ToBoolean(dr["FreeExamDtl_Ok"]);
                if (dr["FreeExamDtl_Registered"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Registered = Convert.ToBoolean(dr["FreeExamDtl_Registered"]);
                if (dr["FreeExamDtl_Referral"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Referral = Convert.ToByte(dr["FreeExamDtl_Referral"]);
                if (dr["FreeExamDtl_Remain"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Remain = Convert.ToDecimal(dr["FreeExamDtl_Remain"]);
                if (dr["FreeExamDtl_Date"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Date = Convert.ToDateTime(dr["FreeExamDtl_Date"]);
                if (dr["FreeExamDtl_AssessmentDate"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_AssessmentDate = Convert.ToDateTime(dr["FreeExamDtl_AssessmentDate"]);
                if (dr["FreeExamDtl_Attend"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Attend = Convert.ToBoolean(dr["FreeExamDtl_Attend"]);
                if (dr["FreeExamDtl_ID"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_ID = Convert.ToInt64(dr["FreeExamDtl_ID"]);
                if (dr["FreeExamDtl_FreeExam_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_FreeExam_Ref = Convert.ToInt64(dr["FreeExamDtl_FreeExam_Ref"]);
                if (dr["FreeExamDtl_Customer_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Customer_Ref = Convert.ToInt64(dr["FreeExamDtl_Customer_Ref"]);
                if (dr["FreeExamDtl_User_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_User_Ref = Convert.ToInt64(dr["FreeExamDtl_User_Ref"]);
                if (dr["FreeExamDtl_Course_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Course_Ref = Convert.ToInt64(dr["FreeExamDtl_Course_Ref"]);
                if (dr["FreeExamDtl_Supervisor_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Supervisor_Ref = Convert.ToInt64(dr["FreeExamDtl_Supervisor_Ref"]);
                if (dr["FreeExamDtl_FreeExamSession_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_FreeExamSession_Ref = Convert.ToInt64(dr["FreeExamDtl_FreeExamSession_Ref"]);
                if (dr["FreeExamDtl_Salary"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Salary = Convert.ToDecimal(dr["FreeExamDtl_Salary"]);
                // Score is read here, unlike in SelectAllFreeExamDetails, so report callers can
                // display it.
                if (dr["FreeExamDtl_Score"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Score = Convert.ToSingle(dr["FreeExamDtl_Score"]);
                if (dr["Term_ID"] != DBNull.Value)
                    FreeExamDetailsInfo.Term_ID = Convert.ToInt64(dr["Term_ID"]);
                if (dr["FreeExam_Department_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExam_Department_Ref = Convert.ToInt64(dr["FreeExam_Department_Ref"]);
                if (dr["FreeExam_Branch_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExam_Branch_Ref = Convert.ToInt64(dr["FreeExam_Branch_Ref"]);
                if (dr["CourseGroup_ID"] != DBNull.Value)
                    FreeExamDetailsInfo.CourseGroup_ID = Convert.ToInt64(dr["CourseGroup_ID"]);
                if (dr["Customer_Country_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_Country_Ref = Convert.ToInt64(dr["Customer_Country_Ref"]);
                if (dr["FreeExamDtl_Description"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Description = Convert.ToString(dr["FreeExamDtl_Description"]);
                if (dr["FreeExam_Name"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExam_Name = Convert.ToString(dr["FreeExam_Name"]);
                if (dr["FreeExam_Time"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExam_Time = Convert.ToString(dr["FreeExam_Time"]);
                if (dr["FreeExam_Date"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExam_Date = Convert.ToDateTime(dr["FreeExam_Date"]);
                if (dr["FreeExam_Price"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExam_Price = Convert.ToDecimal(dr["FreeExam_Price"]);
                if (dr["Course_Name"] != DBNull.Value)
                    FreeExamDetailsInfo.Course_Name = Convert.ToString(dr["Course_Name"]);
                if (dr["Exam_Name"] != DBNull.Value)
                    FreeExamDetailsInfo.Exam_Name = Convert.ToString(dr["Exam_Name"]);
                if (dr["Term_Name"] != DBNull.Value)
                    FreeExamDetailsInfo.Term_Name = Convert.ToString(dr["Term_Name"]);
                if (dr["Customer_NCode"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_NCode = Convert.ToString(dr["Customer_NCode"]);
                if (dr["Customer_FName"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                if (dr["Customer_LName"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_LName = Convert.ToString(dr["Customer_LName"]);
                if (dr["Customer_IsStudent"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_IsStudent = Convert.ToBoolean(dr["Customer_IsStudent"]);
                if (dr["Customer_Picture"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_Picture = Convert.ToString(dr["Customer_Picture"]);
                if (dr["Customer_Phone"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_Phone = Convert.ToString(dr["Customer_Phone"]);
                if (dr["Customer_Mobile"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_Mobile = Convert.ToString(dr["Customer_Mobile"]);
                // Parsed from the text form, as in the keyword list; DBNull leaves Guid.Empty.
                if (dr["Customer_UserID"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_UserID = Guid.Parse(dr["Customer_UserID"].ToString());
                if (dr["Branch_Name"] != DBNull.Value)
                    FreeExamDetailsInfo.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                if (dr["Branch_LName"] != DBNull.Value)
                    FreeExamDetailsInfo.Branch_LName = Convert.ToString(dr["Branch_LName"]);
                if (dr["MarketingType_Name"] != DBNull.Value)
                    FreeExamDetailsInfo.MarketingType_Name = Convert.ToString(dr["MarketingType_Name"]);
                if (dr["Reagent_FName"] != DBNull.Value)
                    FreeExamDetailsInfo.Reagent_FName = Convert.ToString(dr["Reagent_FName"]);
                if (dr["Reagent_LName"] != DBNull.Value)
                    FreeExamDetailsInfo.Reagent_LName = Convert.ToString(dr["Reagent_LName"]);
                if (dr["Visitor_FName"] != DBNull.Value)
                    FreeExamDetailsInfo.Visitor_FName = Convert.ToString(dr["Visitor_FName"]);
                if (dr["Visitor_LName"] != DBNull.Value)
                    FreeExamDetailsInfo.Visitor_LName = Convert.ToString(dr["Visitor_LName"]);
                if (dr["Supervisor_FName"] != DBNull.Value)
                    FreeExamDetailsInfo.Supervisor_FName = Convert.ToString(dr["Supervisor_FName"]);
                if (dr["Supervisor_LName"] != DBNull.Value)
                    FreeExamDetailsInfo.Supervisor_LName = Convert.ToString(dr["Supervisor_LName"]);


                // The fully mapped row is added to the page.
                Result.Add(FreeExamDetailsInfo);
            }
            dr.Close();
            objConnection.Close();

            return Result;


        }
        /// <summary>
        /// Runs the same report procedure with the same parameters as
        /// SelectAllFreeExamDetailsReport and returns the raw table. All returned columns are
        /// included, whether or not the object mapping reads them.
        /// </summary>
        public static DataTable SelectAllFreeExamDetailsReportDT(int PageNo, int RowCount, long Branch_Company_Ref, long? FreeExam_Branch_Ref = null, long? FreeExam_Department_Ref = null,
    long? FreeExam_Term_Ref = null, long? FreeExam_Exam_Ref = null, long? FreeExamDtl_Customer_Ref = null, long? CustomerBranchRel_Reagent_Ref = null,
    long? CustomerBranchRel_Visitor_Ref = null, long? FreeExamDtl_Supervisor_Ref = null, byte? FreeExamDtl_Referral = null,
    long? CustomerBranchRel_MarketingType_Ref = null, DateTime? FreeExam_DateFrom = null, DateTime? FreeExam_DateTo = null,
    bool? FreeExamDtl_Assessment = null, DateTime? FreeExamDtl_DateFrom = null, DateTime? FreeExamDtl_DateTo = null,
    float? FreeExamDtl_ScoreFrom = null, float? FreeExamDtl_ScoreTo = null)
        {
            // A new connection and command are built for each call, so concurrent callers do not
            // share them.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand objCommand = new SqlCommand("SelectAllFreeExamDetailsReport", objConnection);
            objCommand.CommandType = CommandType.StoredProcedure;
            objCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (FreeExam_Branch_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExam_Branch_Ref", FreeExam_Branch_Ref);
            if (FreeExam_Department_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExam_Department_Ref", FreeExam_Department_Ref);
            if (FreeExam_Term_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExam_Term_Ref", FreeExam_Term_Ref);
            if (FreeExam_Exam_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExam_Exam_Ref", FreeExam_Exam_Ref);
            if (FreeExamDtl_Customer_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Customer_Ref", FreeExamDtl_Customer_Ref);
            if (CustomerBranchRel_Reagent_Ref != null)
                objCommand.Parameters.AddWithValue("@CustomerBranchRel_Reagent_Ref", CustomerBranchRel_Reagent_Ref);
            if (CustomerBranchRel_Visitor_Ref != null)
                objCommand.Parameters.AddWithValue("@CustomerBranchRel_Visitor_Ref", CustomerBranchRel_Visitor_Ref);

            // The table is created between parameter blocks. Its position does not matter because
            // it is used only when Fill runs.
            DataTable dt = new DataTable("SelectAllFreeExamDetailsReport");
            if (FreeExamDtl_Supervisor_Ref != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Supervisor_Ref", FreeExamDtl_Supervisor_Ref);
            if (FreeExamDtl_Referral != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Referral", FreeExamDtl_Referral);
            if (CustomerBranchRel_MarketingType_Ref != null)
                objCommand.Parameters.AddWithValue("@CustomerBranchRel_MarketingType_Ref", CustomerBranchRel_MarketingType_Ref);
            if (FreeExam_DateFrom != null)
                objCommand.Parameters.AddWithValue("@FreeExam_DateFrom", FreeExam_DateFrom);
            if (FreeExam_DateTo != null)
                objCommand.Parameters.AddWithValue("@FreeExam_DateTo", FreeExam_DateTo);
            if (FreeExamDtl_Assessment != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_Assessment", FreeExamDtl_Assessment);
            if (FreeExamDtl_DateFrom != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_DateFrom", FreeExamDtl_DateFrom);
            if (FreeExamDtl_DateTo != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_DateTo", FreeExamDtl_DateTo);
            if (FreeExamDtl_ScoreFrom != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_ScoreFrom", FreeExamDtl_ScoreFrom);
            if (FreeExamDtl_ScoreTo != null)
                objCommand.Parameters.AddWithValue("@FreeExamDtl_ScoreTo", FreeExamDtl_ScoreTo);
            // Paging values are always sent.
            objCommand.Parameters.AddWithValue("@PageNo", PageNo);
            objCommand.Parameters.AddWithValue("@RowCount", RowCount);
            // The adapter takes the fully built command, so every parameter must be added before
            // Fill.
            SqlDataAdapter dr = new SqlDataAdapter(objCommand);
            // Opening the connection explicitly means Fill leaves it open, which is why it is
            // closed right after.
            objConnection.Open();
            dr.Fill(dt);
            objConnection.Close();

            return dt;


        }

        /// <summary>
        /// Looks up one detail by its ID and returns an instance even when nothing matches. In that
        /// case every property keeps its default, including FreeExamDtl_ID as 0. This mapping skips
        /// FreeExamDtl_Registered, Customer_IsStudent, the customer phones, Customer_UserID,
        /// MarketingType_Name and the session columns.
        /// </summary>
        public static FreeExamDetails SelectFreeExamDetails(long FreeExamDtl_ID)
        {
            // The instance is created before the query so the no-row case still returns an object
            // rather than null.
            FreeExamDetails FreeExamDetailsInfo = new FreeExamDetails();
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand objCommand = new SqlCommand("SelectFreeExamDetails", objConnection);
            objCommand.CommandType = CommandType.StoredProcedure;
            // The ID is the only parameter.
            objCommand.Parameters.AddWithValue("@FreeExamDtl_ID", FreeExamDtl_ID);
            objConnection.Open();
            SqlDataReader dr = objCommand.ExecuteReader();
            // Only the first row is read; if the procedure returns more, the extra rows are
            // ignored.
            if (dr.Read())
            {
                // Each column is copied only when not DBNull. A name missing from the result set
                // throws IndexOutOfRangeException.
                if (dr["FreeExamDtl_Canceled"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Canceled = Convert.ToBoolean(dr["FreeExamDtl_Canceled"]);
                if (dr["FreeExamDtl_Ok"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Ok = Convert.ToBoolean(dr["FreeExamDtl_Ok"]);
                if (dr["FreeExamDtl_Referral"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Referral = Convert.ToByte(dr["FreeExamDtl_Referral"]);
                if (dr["FreeExamDtl_Remain"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Remain = Convert.ToDecimal(dr["FreeExamDtl_Remain"]);
                if (dr["FreeExamDtl_Date"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Date = Convert.ToDateTime(dr["FreeExamDtl_Date"]);
                if (dr["FreeExamDtl_AssessmentDate"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_AssessmentDate = Convert.ToDateTime(dr["FreeExamDtl_AssessmentDate"]);
                if (dr["FreeExamDtl_Attend"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Attend = Convert.ToBoolean(dr["FreeExamDtl_Attend"]);
                if (dr["FreeExamDtl_ID"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_ID = Convert.ToInt64(dr["FreeExamDtl_ID"]);
                if (dr["FreeExamDtl_FreeExam_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_FreeExam_Ref = Convert.ToInt64(dr["FreeExamDtl_FreeExam_Ref"]);
                if (dr["FreeExamDtl_Customer_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Customer_Ref = Convert.ToInt64(dr["FreeExamDtl_Customer_Ref"]);
                if (dr["FreeExamDtl_User_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_User_Ref = Convert.ToInt64(dr["FreeExamDtl_User_Ref"]);
                if (dr["FreeExamDtl_Course_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Course_Ref = Convert.ToInt64(dr["FreeExamDtl_Course_Ref"]);
                if (dr["FreeExamDtl_Supervisor_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Supervisor_Ref = Convert.ToInt64(dr["FreeExamDtl_Supervisor_Ref"]);
                if (dr["FreeExamDtl_FreeExamSession_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_FreeExamSession_Ref = Convert.ToInt64(dr["FreeExamDtl_FreeExamSession_Ref"]);
                if (dr["FreeExamDtl_Salary"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Salary = Convert.ToDecimal(dr["FreeExamDtl_Salary"]);
                // Score is mapped here, so a single lookup can show it even though
                // SelectAllFreeExamDetails does not.
                if (dr["FreeExamDtl_Score"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Score = Convert.ToSingle(dr["FreeExamDtl_Score"]);
                if (dr["Term_ID"] != DBNull.Value)
                    FreeExamDetailsInfo.Term_ID = Convert.ToInt64(dr["Term_ID"]);
                if (dr["FreeExam_Department_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExam_Department_Ref = Convert.ToInt64(dr["FreeExam_Department_Ref"]);
                if (dr["FreeExam_Branch_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExam_Branch_Ref = Convert.ToInt64(dr["FreeExam_Branch_Ref"]);
                if (dr["CourseGroup_ID"] != DBNull.Value)
                    FreeExamDetailsInfo.CourseGroup_ID = Convert.ToInt64(dr["CourseGroup_ID"]);
                if (dr["Customer_Country_Ref"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_Country_Ref = Convert.ToInt64(dr["Customer_Country_Ref"]);
                if (dr["FreeExamDtl_Description"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExamDtl_Description = Convert.ToString(dr["FreeExamDtl_Description"]);
                if (dr["FreeExam_Name"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExam_Name = Convert.ToString(dr["FreeExam_Name"]);
                if (dr["FreeExam_Time"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExam_Time = Convert.ToString(dr["FreeExam_Time"]);
                if (dr["FreeExam_Date"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExam_Date = Convert.ToDateTime(dr["FreeExam_Date"]);
                if (dr["FreeExam_Price"] != DBNull.Value)
                    FreeExamDetailsInfo.FreeExam_Price = Convert.ToDecimal(dr["FreeExam_Price"]);
                if (dr["Course_Name"] != DBNull.Value)
                    FreeExamDetailsInfo.Course_Name = Convert.ToString(dr["Course_Name"]);
                if (dr["Exam_Name"] != DBNull.Value)
                    FreeExamDetailsInfo.Exam_Name = Convert.ToString(dr["Exam_Name"]);
                if (dr["Term_Name"] != DBNull.Value)
                    FreeExamDetailsInfo.Term_Name = Convert.ToString(dr["Term_Name"]);
                if (dr["Customer_NCode"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_NCode = Convert.ToString(dr["Customer_NCode"]);
                if (dr["Customer_FName"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                if (dr["Customer_LName"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_LName = Convert.ToString(dr["Customer_LName"]);
                if (dr["Customer_Picture"] != DBNull.Value)
                    FreeExamDetailsInfo.Customer_Picture = Convert.ToString(dr["Customer_Picture"]);
                if (dr["Branch_Name"] != DBNull.Value)
                    FreeExamDetailsInfo.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                if (dr["Branch_LName"] != DBNull.Value)
                    FreeExamDetailsInfo.Branch_LName = Convert.ToString(dr["Branch_LName"]);
                if (dr["Reagent_FName"] != DBNull.Value)
                    FreeExamDetailsInfo.Reagent_FName = Convert.ToString(dr["Reagent_FName"]);
                if (dr["Reagent_LName"] != DBNull.Value)
                    FreeExamDetailsInfo.Reagent_LName = Convert.ToString(dr["Reagent_LName"]);
                if (dr["Visitor_FName"] != DBNull.Value)
                    FreeExamDetailsInfo.Visitor_FName = Convert.ToString(dr["Visitor_FName"]);
                if (dr["Visitor_LName"] != DBNull.Value)
                    FreeExamDetailsInfo.Visitor_LName = Convert.ToString(dr["Visitor_LName"]);
                if (dr["Supervisor_FName"] != DBNull.Value)
                    FreeExamDetailsInfo.Supervisor_FName = Convert.ToString(dr["Supervisor_FName"]);
                if (dr["Supervisor_LName"] != DBNull.Value)
                    FreeExamDetailsInfo.Supervisor_LName = Convert.ToString(dr["Supervisor_LName"]);

            }

            // The reader is closed before the connection that owns it.
            dr.Close();
            objConnection.Close();

            // Callers get default values, not null, when the ID matched no row.
            return FreeExamDetailsInfo;
        }

        /// <summary>
        /// Runs the same lookup as SelectFreeExamDetails but returns the raw table. When no row
        /// matches, the table has zero rows instead of a default-filled object, so Rows.Count shows
        /// whether the ID was found.
        /// </summary>
        public static DataTable SelectFreeExamDetailsDT(long FreeExamDtl_ID)
        {
            // The table is named after the procedure.
            DataTable dt = new DataTable("SelectFreeExamDetails");
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand objCommand = new SqlCommand("SelectFreeExamDetails", objConnection);
            objCommand.CommandType = CommandType.StoredProcedure;
            objCommand.Parameters.AddWithValue("@FreeExamDtl_ID", FreeExamDtl_ID);
            // The adapter wraps the command; despite its name, dr is a data adapter here.
            SqlDataAdapter dr = new SqlDataAdapter(objCommand);
            // Because the connection is already open, Fill leaves it open and the Close below is
            // needed.
            objConnection.Open();
            dr.Fill(dt);
            objConnection.Close();

            return dt;
        }

        #endregion
    }
}
