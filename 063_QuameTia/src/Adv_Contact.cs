/*
 * Moves contact records between a SQL Server database and the flat Adv_Contact object, calling one
 * stored procedure per operation through the "DefaultConnection" connection string. Each static
 * method builds its own connection and command, binds parameters by name, runs the procedure and
 * closes the connection, so no state is shared between calls. Insert and update send the editable
 * columns, with nulls turned into DBNull. The list, count and DataTable methods share one optional
 * filter set and must get the same filters for a count to describe the pages. Readers copy each
 * non-DBNull column into the matching property and leave the rest at their defaults.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// One flat row type is both the input to InsertAdv_Contact and UpdateAdv_Contact and the
    /// output of the select methods. It holds the contact's own columns next to status, customer,
    /// name and lookup columns that the select procedures return with it, but only Contact_
    /// properties are ever sent back to the database.
    /// </summary>
    public class Adv_Contact
    {
        #region Properties

        /// <summary>
        /// Key of the record. InsertAdv_Contact does not send it but overwrites it with the
        /// procedure's return value, and UpdateAdv_Contact sends it so the procedure can find the
        /// row to change.
        /// </summary>
        public long Contact_ID { get; set; }
        /// <summary>
        /// Non-nullable, so it is always sent on insert as a number. UpdateAdv_Contact does not
        /// pass it, and the list and count methods take it as their one required filter.
        /// </summary>
        public long Contact_Branch_Ref { get; set; }
        /// <summary>
        /// Nullable references like this one reach the procedures as SQL NULL when unset, because
        /// insert and update swap every null parameter value for DBNull. Readers leave them null
        /// when the column is DBNull.
        /// </summary>
        public long? Contact_RequestedCourseDepartment_Ref { get; set; }
        public long? Contact_RequestedCourse_Ref { get; set; }
        public long? Contact_RequestedCourseGroup_Ref { get; set; }
        public long? Contact_Customer_Ref { get; set; }

        /// <summary>
        /// Sent by InsertAdv_Contact but not by UpdateAdv_Contact, so an update call carries no new
        /// value for it.
        /// </summary>
        public long? Contact_User_Ref { get; set; }
        public long? Contact_Follower_Ref { get; set; }
        public long? Contact_Reagent_Ref { get; set; }
        public long? Contact_Visitor_Ref { get; set; }

        public long? Contact_Supervisor_Ref { get; set; }
        public long? Contact_MarketingType_Ref { get; set; }
        public long? Contact_Department_Ref { get; set; }
        public long? Contact_Course_Ref { get; set; }

        public long? Contact_ClassType_Ref { get; set; }
        /// <summary>
        /// Written by both insert and update, and read back by both SelectAllAdv_Contact and
        /// SelectAdv_Contact.
        /// </summary>
        public long? Contact_PollAnswer_Ref { get; set; }

        /// <summary>
        /// Strings go to the procedures as given. On insert and update a null string becomes
        /// DBNull, and on read the property stays null when the column is DBNull.
        /// </summary>
        public string Contact_NCode { get; set; }
        public string Contact_FName { get; set; }
        public string Contact_LName { get; set; }
        public string Contact_Phone { get; set; }
        public string Contact_Mobile { get; set; }
        public string Contact_Email { get; set; }
        public string Contact_Description { get; set; }
        /// <summary>
        /// The readers use Convert.ToByte for this and the other byte fields, which throws
        /// OverflowException when the column holds a number outside 0 to 255.
        /// </summary>
        public byte Contact_Type { get; set; }
        /// <summary>
        /// Non-nullable, so a DBNull column on read leaves it at DateTime.MinValue instead of null.
        /// </summary>
        public DateTime Contact_Date { get; set; }
        /// <summary>
        /// Time values are kept as strings and passed through unchanged. No parsing or validation
        /// happens in this class.
        /// </summary>
        public string Contact_Time { get; set; }
        public byte Contact_Priority { get; set; }
        public byte Contact_Rate { get; set; }
        /// <summary>
        /// Nullable, unlike Contact_Date, so a missing advice date stays null on read and becomes
        /// DBNull on write.
        /// </summary>
        public DateTime? Contact_AdviceDate { get; set; }
        public string Contact_AdviceTime { get; set; }
        public string Contact_AdviceDescription { get; set; }
        /// <summary>
        /// Sent on insert and update. A DBNull column on read leaves it false.
        /// </summary>
        public bool Contact_Virtual { get; set; }
        /// <summary>
        /// These three flags are only read, and only by SelectAllAdv_Contact. Neither insert nor
        /// update sends them, and SelectAdv_Contact does not fill them.
        /// </summary>
        public bool Contact_Registered { get; set; }
        public bool Contact_WaitingList { get; set; }
        public bool Contact_IsStudent { get; set; }
        /// <summary>
        /// Filled only by SelectAllAdv_Contact from the procedure's "Row" column, and null
        /// everywhere else.
        /// </summary>
        public long? Row { get; set; }

        /// <summary>
        /// Follow_ and ContactStatus_ values come only from select results and are never sent.
        /// Follow_ID stays 0 when its column is DBNull, and ContactStatus_Name is filled only by
        /// the list method.
        /// </summary>
        public long Follow_ID { get; set; }
        public long? Follow_ContactStatus_Ref { get; set; }
        public string ContactStatus_Name { get; set; }
        public short ContactStatus_Type { get; set; }

        /// <summary>
        /// Customer_Country_Ref is read only by SelectAllAdv_Contact. Customer_UserID is read only
        /// by SelectAdv_Contact, parsed from the column's text with Guid.Parse.
        /// </summary>
        public long? Customer_Country_Ref { get; set; }
        public Guid Customer_UserID { get; set; }

        /// <summary>
        /// Name fields from here down are display values read from select results and never written
        /// back.
        /// </summary>
        public string Reagent_FName { get; set; }
        public string Reagent_LName { get; set; }

        public string Visitor_FName { get; set; }
        public string Visitor_LName { get; set; }

        public string Supervisor_FName { get; set; }
        public string Supervisor_LName { get; set; }

        public string Course_Name { get; set; }
        public string Course_LName { get; set; }

        /// <summary>
        /// The requested-course, requested-group, department, class type and marketing type names
        /// are filled only by SelectAllAdv_Contact, so SelectAdv_Contact leaves them null.
        /// </summary>
        public string RequestedCourseGroup_Name { get; set; }
        public string RequestedCourseGroup_LName { get; set; }

        public string RequestedCourse_Name { get; set; }
        public string RequestedCourse_LName { get; set; }

        public string RequestedDepartment_Name { get; set; }
        public string ClassType_Name { get; set; }
        public string MarketingType_Name { get; set; }
        #endregion

        #region Functions

        /// <summary>
        /// Runs the delete procedure for one key and returns ExecuteNonQuery's count of rows the
        /// procedure reports affecting. SqlClient returns -1 when the procedure sets NOCOUNT on or
        /// runs no counted statement, so -1 alone does not show whether a row was removed.
        /// </summary>
        public static int DeleteAdv_Contact(long Contact_ID)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteAdv_Contact", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Contact_ID", Contact_ID);
            // The connection is opened just before execution and closed right after, so each call
            // holds it for the one procedure only.
            cnn.Open();
            int Results = cmd.ExecuteNonQuery();
            cnn.Close();
            return Results;
        }

        /// <summary>
        /// Adds a contact and writes its new key into contact.Contact_ID, changing the caller's
        /// object in place. The key comes from the procedure's RETURN value, not from a result set
        /// or output parameter, so the procedure must RETURN the new id.
        /// </summary>
        public static void InsertAdv_Contact(ref Adv_Contact contact)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertAdv_Contact", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            // Parameter names must match the procedure's declared parameters. Contact_ID,
            // Contact_Registered, Contact_WaitingList and Contact_IsStudent are not sent.
            cmd.Parameters.AddWithValue("@Contact_Branch_Ref", contact.Contact_Branch_Ref);
            // AddWithValue with a null long? leaves the parameter's Value null, and the loop below
            // replaces it with DBNull.
            cmd.Parameters.AddWithValue("@Contact_RequestedCourseDepartment_Ref", contact.Contact_RequestedCourseDepartment_Ref);
            cmd.Parameters.AddWithValue("@Contact_RequestedCourseGroup_Ref", contact.Contact_RequestedCourseGroup_Ref);
            cmd.Parameters.AddWithValue("@Contact_RequestedCourse_Ref", contact.Contact_RequestedCourse_Ref);
            cmd.Parameters.AddWithValue("@Contact_Customer_Ref", contact.Contact_Customer_Ref);
            cmd.Parameters.AddWithValue("@Contact_User_Ref", contact.Contact_User_Ref);
            cmd.Parameters.AddWithValue("@Contact_Follower_Ref", contact.Contact_Follower_Ref);
            cmd.Parameters.AddWithValue("@Contact_MarketingType_Ref", contact.Contact_MarketingType_Ref);
            cmd.Parameters.AddWithValue("@Contact_Visitor_Ref", contact.Contact_Visitor_Ref);
            cmd.Parameters.AddWithValue("@Contact_Reagent_Ref", contact.Contact_Reagent_Ref);
            cmd.Parameters.AddWithValue("@Contact_Supervisor_Ref", contact.Contact_Supervisor_Ref);
            cmd.Parameters.AddWithValue("@Contact_Department_Ref", contact.Contact_Department_Ref);
            cmd.Parameters.AddWithValue("@Contact_Course_Ref", contact.Contact_Course_Ref);
            cmd.Parameters.AddWithValue("@Contact_ClassType_Ref", contact.Contact_ClassType_Ref);
            cmd.Parameters.AddWithValue("@Contact_PollAnswer_Ref", contact.Contact_PollAnswer_Ref);
            cmd.Parameters.AddWithValue("@Contact_NCode", contact.Contact_NCode);
            cmd.Parameters.AddWithValue("@Contact_FName", contact.Contact_FName);
            cmd.Parameters.AddWithValue("@Contact_LName", contact.Contact_LName);
            cmd.Parameters.AddWithValue("@Contact_Phone", contact.Contact_Phone);
            cmd.Parameters.AddWithValue("@Contact_Mobile", contact.Contact_Mobile);
            cmd.Parameters.AddWithValue("@Contact_Email", contact.Contact_Email);
            cmd.Parameters.AddWithValue("@Contact_Description", contact.Contact_Description);
            cmd.Parameters.AddWithValue("@Contact_Type", contact.Contact_Type);
            cmd.Parameters.AddWithValue("@Contact_Date", contact.Contact_Date);
            cmd.Parameters.AddWithValue("@Contact_Time", contact.Contact_Time);
            cmd.Parameters.AddWithValue("@Contact_Priority", contact.Contact_Priority);
            cmd.Parameters.AddWithValue("@Contact_Rate", contact.Contact_Rate);
            cmd.Parameters.AddWithValue("@Contact_AdviceDate", contact.Contact_AdviceDate);
            cmd.Parameters.AddWithValue("@Contact_AdviceTime", contact.Contact_AdviceTime);
            cmd.Parameters.AddWithValue("@Contact_AdviceDescription", contact.Contact_AdviceDescription);
            cmd.Parameters.AddWithValue("@Contact_Virtual", contact.Contact_Virtual);

            // SqlClient treats a parameter whose Value is null as not supplied, so without this
            // pass the procedure would fall back to its default or fail for a missing parameter.
            // DBNull sends an explicit SQL NULL, so a contact with no email arrives as
            // @Contact_Email = NULL.
            foreach (SqlParameter p in cmd.Parameters)
                if (p.Value == null)
                    p.Value = DBNull.Value;

            // Added after the null pass so that loop only visits the inputs. A SQL Server RETURN
            // status is an int, so the key reported this way is limited to int range even though
            // the parameter is declared BigInt.
            SqlParameter returnParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnParameter.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(returnParameter);

            cnn.Open();
            // The row count is discarded. A ReturnValue parameter is only filled once execution
            // has finished, so it is read after this call.
            cmd.ExecuteNonQuery();

            // Convert.ToInt64 widens the int status. A procedure that ends without an explicit
            // RETURN reports 0, which would become the contact's key.
            contact.Contact_ID = Convert.ToInt64(returnParameter.Value);

            cnn.Close();
        }

        /// <summary>
        /// Writes the editable contact columns for the row named by contact.Contact_ID.
        /// Contact_Branch_Ref and Contact_User_Ref are not in the parameter list, and nothing is
        /// returned, so whether a row matched cannot be seen here.
        /// </summary>
        public static void UpdateAdv_Contact(Adv_Contact contact)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateAdv_Contact", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Contact_ID", contact.Contact_ID);
            cmd.Parameters.AddWithValue("@Contact_RequestedCourseDepartment_Ref", contact.Contact_RequestedCourseDepartment_Ref);
            cmd.Parameters.AddWithValue("@Contact_RequestedCourseGroup_Ref", contact.Contact_RequestedCourseGroup_Ref);
            cmd.Parameters.AddWithValue("@Contact_RequestedCourse_Ref", contact.Contact_RequestedCourse_Ref);
            cmd.Parameters.AddWithValue("@Contact_Customer_Ref", contact.Contact_Customer_Ref);
            cmd.Parameters.AddWithValue("@Contact_Follower_Ref", contact.Contact_Follower_Ref);
            cmd.Parameters.AddWithValue("@Contact_MarketingType_Ref", contact.Contact_MarketingType_Ref);
            cmd.Parameters.AddWithValue("@Contact_Visitor_Ref", contact.Contact_Visitor_Ref);
            cmd.Parameters.AddWithValue("@Contact_Reagent_Ref", contact.Contact_Reagent_Ref);
            cmd.Parameters.AddWithValue("@Contact_Supervisor_Ref", contact.Contact_Supervisor_Ref);
            cmd.Parameters.AddWithValue("@Contact_Department_Ref", contact.Contact_Department_Ref);
            cmd.Parameters.AddWithValue("@Contact_Course_Ref", contact.Contact_Course_Ref);
            cmd.Parameters.AddWithValue("@Contact_ClassType_Ref", contact.Contact_ClassType_Ref);
            cmd.Parameters.AddWithValue("@Contact_PollAnswer_Ref", contact.Contact_PollAnswer_Ref);
            cmd.Parameters.AddWithValue("@Contact_NCode", contact.Contact_NCode);
            cmd.Parameters.AddWithValue("@Contact_FName", contact.Contact_FName);
            cmd.Parameters.AddWithValue("@Contact_LName", contact.Contact_LName);
            cmd.Parameters.AddWithValue("@Contact_Phone", contact.Contact_Phone);
            cmd.Parameters.AddWithValue("@Contact_Mobile", contact.Contact_Mobile);
            cmd.Parameters.AddWithValue("@Contact_Email", contact.Contact_Email);
            cmd.Parameters.AddWithValue("@Contact_Description", contact.Contact_Description);
            cmd.Parameters.AddWithValue("@Contact_Type", contact.Contact_Type);
            cmd.Parameters.AddWithValue("@Contact_Date", contact.Contact_Date);
            cmd.Parameters.AddWithValue("@Contact_Time", contact.Contact_Time);
            cmd.Parameters.AddWithValue("@Contact_Priority", contact.Contact_Priority);
            cmd.Parameters.AddWithValue("@Contact_Rate", contact.Contact_Rate);
            cmd.Parameters.AddWithValue("@Contact_AdviceDate", contact.Contact_AdviceDate);
            cmd.Parameters.AddWithValue("@Contact_AdviceTime", contact.Contact_AdviceTime);
            cmd.Parameters.AddWithValue("@Contact_AdviceDescription", contact.Contact_AdviceDescription);
            cmd.Parameters.AddWithValue("@Contact_Virtual", contact.Contact_Virtual);
            // Same null-to-DBNull pass as in InsertAdv_Contact. Without it, null properties would
            // be left out of the call instead of sent as NULL.
            foreach (SqlParameter p in cmd.Parameters)
                if (p.Value == null)
                    p.Value = DBNull.Value;

            cnn.Open();
            cmd.ExecuteNonQuery();
            cnn.Close();
        }

        /// <summary>
        /// Returns the number of contacts matching the filters, read from the first column of the
        /// first row, or 0 when no row comes back. Its filter parameters match SelectAllAdv_Contact
        /// and SelectAllAdv_ContactDT one for one, so the same arguments give a total that fits the
        /// listed pages.
        /// </summary>
        public static int SelectAllAdv_ContactCount(long Contact_Branch_Ref, string Keyword = "", byte? Contact_Type = null, long? Contact_Supervisor_Ref = null, long? Contact_Visitor_Ref = null, long? Contact_MarketingType_Ref = null, long? Contact_RequestedCourseDepartment_Ref = null, long? Contact_User_Ref = null, DateTime? Contact_DateFrom = null, DateTime? Contact_DateTo = null, long? Follow_ContactStatus_Ref = null, bool? Contact_Advice = null, DateTime? Contact_AdviceDateFrom = null, DateTime? Contact_AdviceDateTo = null, bool? IsAssessed = null, bool? IsStudent = null, bool? IsRegistered = null)
        {
            int Results = 0;

            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllAdv_ContactCount", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            // Branch and Keyword are always sent, with Keyword defaulting to "". A caller passing
            // null for Keyword leaves that parameter with no value, and SqlClient then omits it.
            cmd.Parameters.AddWithValue("@Contact_Branch_Ref", Contact_Branch_Ref);
            cmd.Parameters.AddWithValue("@Keyword", Keyword);
            // Each optional filter is added only when it has a value, so an unset filter is absent
            // and the procedure's own default for it applies. For example, setting only
            // Contact_Type = 2 sends just @Contact_Branch_Ref, @Keyword and @Contact_Type.
            if (Contact_Type != null)
                cmd.Parameters.AddWithValue("@Contact_Type", Contact_Type);
            if (Contact_Supervisor_Ref != null)
                cmd.Parameters.AddWithValue("@Contact_Supervisor_Ref", Contact_Supervisor_Ref);
            if (Contact_Visitor_Ref != null)
                cmd.Parameters.AddWithValue("@Contact_Visitor_Ref", Contact_Visitor_Ref);
            if (Contact_MarketingType_Ref != null)
                cmd.Parameters.AddWithValue("@Contact_MarketingType_Ref", Contact_MarketingType_Ref);
            if (Contact_RequestedCourseDepartment_Ref != null)
                cmd.Parameters.AddWithValue("@Contact_RequestedCourseDepartment_Ref", Contact_RequestedCourseDepartment_Ref);
            if (Contact_User_Ref != null)
                cmd.Parameters.AddWithValue("@Contact_User_Ref", Contact_User_Ref);
            // The two bounds of each date range are independent, so either can be given alone.
            // Whether a bound is inclusive is decided by the procedure.
            if (Contact_DateFrom != null)
                cmd.Parameters.AddWithValue("@Contact_DateFrom", Contact_DateFrom);
            if (Contact_DateTo != null)
                cmd.Parameters.AddWithValue("@Contact_DateTo", Contact_DateTo);
            if (Follow_ContactStatus_Ref != null)
                cmd.Parameters.AddWithValue("@Follow_ContactStatus_Ref", Follow_ContactStatus_Ref);
            // This flag and IsAssessed, IsStudent and IsRegistered are three-state: null omits the
            // filter, while true and false are both sent as real values.
            if (Contact_Advice != null)
                cmd.Parameters.AddWithValue("@Contact_Advice", Contact_Advice);
            if (Contact_AdviceDateFrom != null)
                cmd.Parameters.AddWithValue("@Contact_AdviceDateFrom", Contact_AdviceDateFrom);
            if (Contact_AdviceDateTo != null)
                cmd.Parameters.AddWithValue("@Contact_AdviceDateTo", Contact_AdviceDateTo);
            if (IsAssessed != null)
                cmd.Parameters.AddWithValue("@IsAssessed", IsAssessed);
            if (IsStudent != null)
                cmd.Parameters.AddWithValue("@IsStudent", IsStudent);
            if (IsRegistered != null)
                cmd.Parameters.AddWithValue("@IsRegistered", IsRegistered);

            cnn.Open();
            SqlDataReader sdr = cmd.ExecuteReader();
            if (sdr.Read())
            {
                // Convert.ToInt32 throws InvalidCastException if the first column is DBNull, and
                // OverflowException if the value is outside int range.
                Results = Convert.ToInt32(sdr[0]);
            }
            sdr.Close();
            cnn.Close();

            return Results;
        }

        /// <summary>
        /// Returns one page of contacts for the same filter set as SelectAllAdv_ContactCount.
        /// PageNo and RowCount go to the procedure unchanged, so page numbering and size limits are
        /// the procedure's rules.
        /// </summary>
        public static List<Adv_Contact> SelectAllAdv_Contact(Int32 PageNo, Int32 RowCount, long Contact_Branch_Ref, string Keyword = "", byte? Contact_Type = null, long? Contact_Supervisor_Ref = null, long? Contact_Visitor_Ref = null, long? Contact_MarketingType_Ref = null, long? Contact_RequestedCourseDepartment_Ref = null, long? Contact_User_Ref = null, DateTime? Contact_DateFrom = null, DateTime? Contact_DateTo = null, long? Follow_ContactStatus_Ref = null, bool? Contact_Advice = null, DateTime? Contact_AdviceDateFrom = null, DateTime? Contact_AdviceDateTo = null, bool? IsAssessed = null, bool? IsStudent = null, bool? IsRegistered = null)
        {
            var contacts = new List<Adv_Contact>();

            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllAdv_Contact", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Contact_Branch_Ref", Contact_Branch_Ref);
            cmd.Parameters.AddWithValue("@Keyword", Keyword);
            if (Contact_Type != null)
                cmd.Parameters.AddWithValue("@Contact_Type", Contact_Type);
            if (Contact_Supervisor_Ref != null)
                cmd.Parameters.AddWithValue("@Contact_Supervisor_Ref", Contact_Supervisor_Ref);
            if (Contact_Visitor_Ref != null)
                cmd.Parameters.AddWithValue("@Contact_Visitor_Ref", Contact_Visitor_Ref);
            if (Contact_MarketingType_Ref != null)
                cmd.Parameters.AddWithValue("@Contact_MarketingType_Ref", Contact_MarketingType_Ref);
            if (Contact_RequestedCourseDepartment_Ref != null)
                cmd.Parameters.AddWithValue("@Contact_RequestedCourseDepartment_Ref", Contact_RequestedCourseDepartment_Ref);
            if (Contact_User_Ref != null)
                cmd.Parameters.AddWithValue("@Contact_User_Ref", Contact_User_Ref);
            if (Contact_DateFrom != null)
                cmd.Parameters.AddWithValue("@Contact_DateFrom", Contact_DateFrom);
            if (Contact_DateTo != null)
                cmd.Parameters.AddWithValue("@Contact_DateTo", Contact_DateTo);
            if (Follow_ContactStatus_Ref != null)
                cmd.Parameters.AddWithValue("@Follow_ContactStatus_Ref", Follow_ContactStatus_Ref);
            if (Contact_Advice != null)
                cmd.Parameters.AddWithValue("@Contact_Advice", Contact_Advice);
            if (Contact_AdviceDateFrom != null)
                cmd.Parameters.AddWithValue("@Contact_AdviceDateFrom", Contact_AdviceDateFrom);
            if (Contact_AdviceDateTo != null)
                cmd.Parameters.AddWithValue("@Contact_AdviceDateTo", Contact_AdviceDateTo);
            if (IsAssessed != null)
                cmd.Parameters.AddWithValue("@IsAssessed", IsAssessed);
            if (IsStudent != null)
                cmd.Parameters.AddWithValue("@IsStudent", IsStudent);
            if (IsRegistered != null)
                cmd.Parameters.AddWithValue("@IsRegistered", IsRegistered);

            // The paging values are sent last, but the order does not matter because stored
            // procedure parameters are bound by name.
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);

            cnn.Open();
            SqlDataReader sdr = cmd.ExecuteReader();
            // Each row becomes a new Adv_Contact. Columns are looked up by name, and
            // SqlDataReader's indexer throws IndexOutOfRangeException for an unknown name, so the
            // procedure's result must include every column named below, even when it holds DBNull.
            while (sdr.Read())
            {
                Adv_Contact contact = new Adv_Contact();
                // A DBNull column leaves a non-nullable property at its default. For example, a
                // row with Contact_Rate DBNull gives Contact_Rate 0, which looks the same as a
                // stored 0.
                if (sdr["Contact_Virtual"] != DBNull.Value)
                    contact.Contact_Virtual = Convert.ToBoolean(sdr["Contact_Virtual"]);
                if (sdr["Contact_Registered"] != DBNull.Value)
                    contact.Contact_Registered = Convert.ToBoolean(sdr["Contact_Registered"]);
                if (sdr["Contact_WaitingList"] != DBNull.Value)
                    contact.Contact_WaitingList = Convert.ToBoolean(sdr["Contact_WaitingList"]);
                if (sdr["Contact_IsStudent"] != DBNull.Value)
                    contact.Contact_IsStudent = Convert.ToBoolean(sdr["Contact_IsStudent"]);
                if (sdr["Contact_AdviceDate"] != DBNull.Value)
                    contact.Contact_AdviceDate = Convert.ToDateTime(sdr["Contact_AdviceDate"]);
                if (sdr["Contact_Type"] != DBNull.Value)
                    contact.Contact_Type = Convert.ToByte(sdr["Contact_Type"]);
                if (sdr["Contact_Priority"] != DBNull.Value)
                    contact.Contact_Priority = Convert.ToByte(sdr["Contact_Priority"]);
                if (sdr["Contact_Rate"] != DBNull.Value)
                    contact.Contact_Rate = Convert.ToByte(sdr["Contact_Rate"]);
                if (sdr["Contact_Date"] != DBNull.Value)
                    contact.Contact_Date = Convert.ToDateTime(sdr["Contact_Date"]);
                // Convert.ToInt16 throws OverflowException for values outside -32768 to 32767.
                if (sdr["ContactStatus_Type"] != DBNull.Value)
                    contact.ContactStatus_Type = Convert.ToInt16(sdr["ContactStatus_Type"]);


                // The key gets the same DBNull check as any other column, so a DBNull key leaves
                // Contact_ID at 0.
                if (sdr["Contact_ID"] != DBNull.Value)
                    contact.Contact_ID = Convert.ToInt64(sdr["Contact_ID"]);
                if (sdr["Contact_Branch_Ref"] != DBNull.Value)
                    contact.Contact_Branch_Ref = Convert.ToInt64(sdr["Contact_Branch_Ref"]);
                if (sdr["Contact_RequestedCourseDepartment_Ref"] != DBNull.Value)
                    contact.Contact_RequestedCourseDepartment_Ref = Convert.ToInt64(sdr["Contact_RequestedCourseDepartment_Ref"]);
                if (sdr["Contact_RequestedCourse_Ref"] != DBNull.Value)
                    contact.Contact_RequestedCourse_Ref = Convert.ToInt64(sdr["Contact_RequestedCourse_Ref"]);
                if (sdr["Contact_RequestedCourseGroup_Ref"] != DBNull.Value)
                    contact.Contact_RequestedCourseGroup_Ref = Convert.ToInt64(sdr["Contact_RequestedCourseGroup_Ref"]);
                if (sdr["Contact_Customer_Ref"] != DBNull.Value)
                    contact.Contact_Customer_Ref = Convert.ToInt64(sdr["Contact_Customer_Ref"]);
                if (sdr["Contact_Department_Ref"] != DBNull.Value)
                    contact.Contact_Department_Ref = Convert.ToInt64(sdr["Contact_Department_Ref"]);
                if (sdr["Contact_Course_Ref"] != DBNull.Value)
                    contact.Contact_Course_Ref = Convert.ToInt64(sdr["Contact_Course_Ref"]);
                if (sdr["Contact_ClassType_Ref"] != DBNull.Value)
                    contact.Contact_ClassType_Ref = Convert.ToInt64(sdr["Contact_ClassType_Ref"]);


                // When the procedure returns DBNull for the follow columns, Follow_ID stays 0 and
                // Follow_ContactStatus_Ref stays null.
                if (sdr["Follow_ID"] != DBNull.Value)
                    contact.Follow_ID = Convert.ToInt64(sdr["Follow_ID"]);
                if (sdr["Follow_ContactStatus_Ref"] != DBNull.Value)
                    contact.Follow_ContactStatus_Ref = Convert.ToInt64(sdr["Follow_ContactStatus_Ref"]);


                if (sdr["Customer_Country_Ref"] != DBNull.Value)
                    contact.Customer_Country_Ref = Convert.ToInt64(sdr["Customer_Country_Ref"]);


                if (sdr["Contact_User_Ref"] != DBNull.Value)
                    contact.Contact_User_Ref = Convert.ToInt64(sdr["Contact_User_Ref"]);
                if (sdr["Contact_Follower_Ref"] != DBNull.Value)
                    contact.Contact_Follower_Ref = Convert.ToInt64(sdr["Contact_Follower_Ref"]);
                if (sdr["Contact_Reagent_Ref"] != DBNull.Value)
                    contact.Contact_Reagent_Ref = Convert.ToInt64(sdr["Contact_Reagent_Ref"]);
                if (sdr["Contact_Visitor_Ref"] != DBNull.Value)
                    contact.Contact_Visitor_Ref = Convert.ToInt64(sdr["Contact_Visitor_Ref"]);

                if (sdr["Contact_Supervisor_Ref"] != DBNull.Value)
                    contact.Contact_Supervisor_Ref = Convert.ToInt64(sdr["Contact_Supervisor_Ref"]);
                if (sdr["Contact_MarketingType_Ref"] != DBNull.Value)
                    contact.Contact_MarketingType_Ref = Convert.ToInt64(sdr["Contact_MarketingType_Ref"]);
                if (sdr["Contact_PollAnswer_Ref"] != DBNull.Value)
                    contact.Contact_PollAnswer_Ref = Convert.ToInt64(sdr["Contact_PollAnswer_Ref"]);

                // Convert.ToString yields the value's text form, so a non-text column would still
                // be accepted as its string representation.
                if (sdr["Contact_NCode"] != DBNull.Value)
                    contact.Contact_NCode = Convert.ToString(sdr["Contact_NCode"]);
                if (sdr["Contact_FName"] != DBNull.Value)
                    contact.Contact_FName = Convert.ToString(sdr["Contact_FName"]);
                if (sdr["Contact_LName"] != DBNull.Value)
                    contact.Contact_LName = Convert.ToString(sdr["Contact_LName"]);
                if (sdr["Contact_Phone"] != DBNull.Value)
                    contact.Contact_Phone = Convert.ToString(sdr["Contact_Phone"]);
                if (sdr["Contact_Mobile"] != DBNull.Value)
                    contact.Contact_Mobile = Convert.ToString(sdr["Contact_Mobile"]);
                if (sdr["Contact_Email"] != DBNull.Value)
                    contact.Contact_Email = Convert.ToString(sdr["Contact_Email"]);

                if (sdr["RequestedCourseGroup_Name"] != DBNull.Value)
                    contact.RequestedCourseGroup_Name = Convert.ToString(sdr["RequestedCourseGroup_Name"]);
                if (sdr["RequestedCourseGroup_LName"] != DBNull.Value)
                    contact.RequestedCourseGroup_LName = Convert.ToString(sdr["RequestedCourseGroup_LName"]);
                if (sdr["RequestedCourse_Name"] != DBNull.Value)
                    contact.RequestedCourse_Name = Convert.ToString(sdr["RequestedCourse_Name"]);
                if (sdr["RequestedCourse_LName"] != DBNull.Value)
                    contact.RequestedCourse_LName = Convert.ToString(sdr["RequestedCourse_LName"]);

                if (sdr["RequestedDepartment_Name"] != DBNull.Value)
                    contact.RequestedDepartment_Name = Convert.ToString(sdr["RequestedDepartment_Name"]);

                if (sdr["Visitor_FName"] != DBNull.Value)
                    contact.Visitor_FName = Convert.ToString(sdr["Visitor_FName"]);
                if (sdr["Visitor_LName"] != DBNull.Value)
                    contact.Visitor_LName = Convert.ToString(sdr["Visitor_LName"]);

                if (sdr["Reagent_FName"] != DBNull.Value)
                    contact.Reagent_FName = Convert.ToString(sdr["Reagent_FName"]);
                if (sdr["Reagent_LName"] != DBNull.Value)
                    contact.Reagent_LName = Convert.ToString(sdr["Reagent_LName"]);

                if (sdr["Supervisor_FName"] != DBNull.Value)
                    contact.Supervisor_FName = Convert.ToString(sdr["Supervisor_FName"]);
                if (sdr["Supervisor_LName"] != DBNull.Value)
                    contact.Supervisor_LName = Convert.ToString(sdr["Supervisor_LName"]);

                if (sdr["Course_Name"] != DBNull.Value)
                    contact.Course_Name = Convert.ToString(sdr["Course_Name"]);
                if (sdr["Course_LName"] != DBNull.Value)
                    contact.Course_LName = Convert.ToString(sdr["Course_LName"]);


                if (sdr["Contact_Description"] != DBNull.Value)
                    contact.Contact_Description = Convert.ToString(sdr["Contact_Description"]);
                if (sdr["Contact_Time"] != DBNull.Value)
                    contact.Contact_Time = Convert.ToString(sdr["Contact_Time"]);
                if (sdr["Contact_AdviceTime"] != DBNull.Value)
                    contact.Contact_AdviceTime = Convert.ToString(sdr["Contact_AdviceTime"]);
                if (sdr["Contact_AdviceDescription"] != DBNull.Value)
                    contact.Contact_AdviceDescription = Convert.ToString(sdr["Contact_AdviceDescription"]);

                if (sdr["ContactStatus_Name"] != DBNull.Value)
                    contact.ContactStatus_Name = Convert.ToString(sdr["ContactStatus_Name"]);

                if (sdr["MarketingType_Name"] != DBNull.Value)
                    contact.MarketingType_Name = Convert.ToString(sdr["MarketingType_Name"]);
                if (sdr["ClassType_Name"] != DBNull.Value)
                    contact.ClassType_Name = Convert.ToString(sdr["ClassType_Name"]);


                // Row stays null when its column is DBNull, and its value is kept exactly as the
                // procedure supplies it.
                if (sdr["Row"] != DBNull.Value)
                    contact.Row = Convert.ToInt64(sdr["Row"]);
                // Rows are appended in the order the reader returns them, so any sorting comes
                // from the procedure.
                contacts.Add(contact);
            }
            sdr.Close();
            cnn.Close();

            return contacts;
        }

        /// <summary>
        /// Runs the same procedure with the same parameters as SelectAllAdv_Contact but returns raw
        /// rows in a DataTable named after it. Every column the procedure returns is kept,
        /// including those the object mapping ignores, and DBNull cells stay DBNull. No column is
        /// looked up by name, so a missing column does not throw here.
        /// </summary>
        public static DataTable SelectAllAdv_ContactDT(Int32 PageNo, Int32 RowCount, long Contact_Branch_Ref, string Keyword = "", byte? Contact_Type = null, long? Contact_Supervisor_Ref = null, long? Contact_Visitor_Ref = null, long? Contact_MarketingType_Ref = null, long? Contact_RequestedCourseDepartment_Ref = null, long? Contact_User_Ref = null, DateTime? Contact_DateFrom = null, DateTime? Contact_DateTo = null, long? Follow_ContactStatus_Ref = null, bool? Contact_Advice = null, DateTime? Contact_AdviceDateFrom = null, DateTime? Contact_AdviceDateTo = null, bool? IsAssessed = null, bool? IsStudent = null, bool? IsRegistered = null)
        {
            DataTable dataTable = new DataTable("SelectAllAdv_Contact");
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllAdv_Contact", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Contact_Branch_Ref", Contact_Branch_Ref);
            cmd.Parameters.AddWithValue("@Keyword", Keyword);
            if (Contact_Type != null)
                cmd.Parameters.AddWithValue("@Contact_Type", Contact_Type);
            if (Contact_Supervisor_Ref != null)
                cmd.Parameters.AddWithValue("@Contact_Supervisor_Ref", Contact_Supervisor_Ref);
            if (Contact_Visitor_Ref != null)
                cmd.Parameters.AddWithValue("@Contact_Visitor_Ref", Contact_Visitor_Ref);
            if (Contact_MarketingType_Ref != null)
                cmd.Parameters.AddWithValue("@Contact_MarketingType_Ref", Contact_MarketingType_Ref);
            if (Contact_RequestedCourseDepartment_Ref != null)
                cmd.Parameters.AddWithValue("@Contact_RequestedCourseDepartment_Ref", Contact_RequestedCourseDepartment_Ref);
            if (Contact_User_Ref != null)
                cmd.Parameters.AddWithValue("@Contact_User_Ref", Contact_User_Ref);
            if (Contact_DateFrom != null)
                cmd.Parameters.AddWithValue("@Contact_DateFrom", Contact_DateFrom);
            if (Contact_DateTo != null)
                cmd.Parameters.AddWithValue("@Contact_DateTo", Contact_DateTo);
            if (Follow_ContactStatus_Ref != null)
                cmd.Parameters.AddWithValue("@Follow_ContactStatus_Ref", Follow_ContactStatus_Ref);
            if (Contact_Advice != null)
                cmd.Parameters.AddWithValue("@Contact_Advice", Contact_Advice);
            if (Contact_AdviceDateFrom != null)
                cmd.Parameters.AddWithValue("@Contact_AdviceDateFrom", Contact_AdviceDateFrom);
            if (Contact_AdviceDateTo != null)
                cmd.Parameters.AddWithValue("@Contact_AdviceDateTo", Contact_AdviceDateTo);
            if (IsAssessed != null)
                cmd.Parameters.AddWithValue("@IsAssessed", IsAssessed);
            if (IsStudent != null)
                cmd.Parameters.AddWithValue("@IsStudent", IsStudent);
            if (IsRegistered != null)
                cmd.Parameters.AddWithValue("@IsRegistered", IsRegistered);
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            // The adapter uses this command as its select command.
            SqlDataAdapter adapter = new SqlDataAdapter(cmd);
            // Fill opens and closes a connection it finds closed. Because the connection is opened
            // here first, Fill leaves it open, and the Close below is what releases it.
            cnn.Open();
            adapter.Fill(dataTable);
            cnn.Close();
            return dataTable;
        }

        /// <summary>
        /// Loads one contact by key. When no row comes back it still returns a new, empty
        /// Adv_Contact rather than null, with Contact_ID 0, so callers detect absence by checking
        /// the key.
        /// </summary>
        public static Adv_Contact SelectAdv_Contact(long Contact_ID)
        {
            // The local variable shares the class name, so each Adv_Contact.X below sets a
            // property on this new instance.
            Adv_Contact Adv_Contact = new Adv_Contact();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAdv_Contact", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Contact_ID", Contact_ID);
            cnn.Open();
            SqlDataReader sdr = cmd.ExecuteReader();
            // Only the first row is read, and any further rows are ignored.
            if (sdr.Read())
            {
                // The value is converted to text and parsed with Guid.Parse, which throws
                // FormatException if the text is not a GUID.
                if (sdr["Customer_UserID"] != DBNull.Value)
                    Adv_Contact.Customer_UserID = Guid.Parse(sdr["Customer_UserID"].ToString());
                if (sdr["Contact_Virtual"] != DBNull.Value)
                    Adv_Contact.Contact_Virtual = Convert.ToBoolean(sdr["Contact_Virtual"]);
                if (sdr["Contact_AdviceDate"] != DBNull.Value)
                    Adv_Contact.Contact_AdviceDate = Convert.ToDateTime(sdr["Contact_AdviceDate"]);
                if (sdr["Contact_Type"] != DBNull.Value)
                    Adv_Contact.Contact_Type = Convert.ToByte(sdr["Contact_Type"]);
                if (sdr["Contact_Priority"] != DBNull.Value)
                    Adv_Contact.Contact_Priority = Convert.ToByte(sdr["Contact_Priority"]);
                if (sdr["Contact_Rate"] != DBNull.Value)
                    Adv_Contact.Contact_Rate = Convert.ToByte(sdr["Contact_Rate"]);
                if (sdr["Contact_Date"] != DBNull.Value)
                    Adv_Contact.Contact_Date = Convert.ToDateTime(sdr["Contact_Date"]);
                if (sdr["ContactStatus_Type"] != DBNull.Value)
                    Adv_Contact.ContactStatus_Type = Convert.ToInt16(sdr["ContactStatus_Type"]);


                if (sdr["Contact_ID"] != DBNull.Value)
                    Adv_Contact.Contact_ID = Convert.ToInt64(sdr["Contact_ID"]);
                if (sdr["Contact_Branch_Ref"] != DBNull.Value)
                    Adv_Contact.Contact_Branch_Ref = Convert.ToInt64(sdr["Contact_Branch_Ref"]);
                if (sdr["Contact_RequestedCourseDepartment_Ref"] != DBNull.Value)
                    Adv_Contact.Contact_RequestedCourseDepartment_Ref = Convert.ToInt64(sdr["Contact_RequestedCourseDepartment_Ref"]);
                if (sdr["Contact_RequestedCourse_Ref"] != DBNull.Value)
                    Adv_Contact.Contact_RequestedCourse_Ref = Convert.ToInt64(sdr["Contact_RequestedCourse_Ref"]);
                if (sdr["Contact_RequestedCourseGroup_Ref"] != DBNull.Value)
                    Adv_Contact.Contact_RequestedCourseGroup_Ref = Convert.ToInt64(sdr["Contact_RequestedCourseGroup_Ref"]);
                if (sdr["Contact_Customer_Ref"] != DBNull.Value)
                    Adv_Contact.Contact_Customer_Ref = Convert.ToInt64(sdr["Contact_Customer_Ref"]);

                // As with the list method, each column named here must be in the result set or the
                // indexer throws. This set includes Customer_UserID but not Row, the three status
                // flags, Customer_Country_Ref or the list-only names.
                if (sdr["Follow_ID"] != DBNull.Value)
                    Adv_Contact.Follow_ID = Convert.ToInt64(sdr["Follow_ID"]);
                if (sdr["Follow_ContactStatus_Ref"] != DBNull.Value)
                    Adv_Contact.Follow_ContactStatus_Ref = Convert.ToInt64(sdr["Follow_ContactStatus_Ref"]);

                if (sdr["Contact_User_Ref"] != DBNull.Value)
                    Adv_Contact.Contact_User_Ref = Convert.ToInt64(sdr["Contact_User_Ref"]);
                if (sdr["Contact_Follower_Ref"] != DBNull.Value)
                    Adv_Contact.Contact_Follower_Ref = Convert.ToInt64(sdr["Contact_Follower_Ref"]);
                if (sdr["Contact_Reagent_Ref"] != DBNull.Value)
                    Adv_Contact.Contact_Reagent_Ref = Convert.ToInt64(sdr["Contact_Reagent_Ref"]);
                if (sdr["Contact_Visitor_Ref"] != DBNull.Value)
                    Adv_Contact.Contact_Visitor_Ref = Convert.ToInt64(sdr["Contact_Visitor_Ref"]);

                if (sdr["Contact_Supervisor_Ref"] != DBNull.Value)
                    Adv_Contact.Contact_Supervisor_Ref = Convert.ToInt64(sdr["Contact_Supervisor_Ref"]);
                if (sdr["Contact_MarketingType_Ref"] != DBNull.Value)
                    Adv_Contact.Contact_MarketingType_Ref = Convert.ToInt64(sdr["Contact_MarketingType_Ref"]);
                if (sdr["Contact_Department_Ref"] != DBNull.Value)
                    Adv_Contact.Contact_Department_Ref = Convert.ToInt64(sdr["Contact_Department_Ref"]);
                if (sdr["Contact_Course_Ref"] != DBNull.Value)
                    Adv_Contact.Contact_Course_Ref = Convert.ToInt64(sdr["Contact_Course_Ref"]);
                if (sdr["Contact_ClassType_Ref"] != DBNull.Value)
                    Adv_Contact.Contact_ClassType_Ref = Convert.ToInt64(sdr["Contact_ClassType_Ref"]);
                if (sdr["Contact_PollAnswer_Ref"] != DBNull.Value)
                    Adv_Contact.Contact_PollAnswer_Ref = Convert.ToInt64(sdr["Contact_PollAnswer_Ref"]);

                if (sdr["Contact_NCode"] != DBNull.Value)
                    Adv_Contact.Contact_NCode = Convert.ToString(sdr["Contact_NCode"]);
                if (sdr["Contact_FName"] != DBNull.Value)
                    Adv_Contact.Contact_FName = Convert.ToString(sdr["Contact_FName"]);
                if (sdr["Contact_LName"] != DBNull.Value)
                    Adv_Contact.Contact_LName = Convert.ToString(sdr["Contact_LName"]);
                if (sdr["Contact_Phone"] != DBNull.Value)
                    Adv_Contact.Contact_Phone = Convert.ToString(sdr["Contact_Phone"]);
                if (sdr["Contact_Mobile"] != DBNull.Value)
                    Adv_Contact.Contact_Mobile = Convert.ToString(sdr["Contact_Mobile"]);
                if (sdr["Contact_Email"] != DBNull.Value)
                    Adv_Contact.Contact_Email = Convert.ToString(sdr["Contact_Email"]);
                if (sdr["Contact_Description"] != DBNull.Value)
                    Adv_Contact.Contact_Description = Convert.ToString(sdr["Contact_Description"]);
                if (sdr["Contact_Time"] != DBNull.Value)
                    Adv_Contact.Contact_Time = Convert.ToString(sdr["Contact_Time"]);
                if (sdr["Contact_AdviceTime"] != DBNull.Value)
                    Adv_Contact.Contact_AdviceTime = Convert.ToString(sdr["Contact_AdviceTime"]);
                if (sdr["Contact_AdviceDescription"] != DBNull.Value)
                    Adv_Contact.Contact_AdviceDescription = Convert.ToString(sdr["Contact_AdviceDescription"]);

                if (sdr["Visitor_FName"] != DBNull.Value)
                    Adv_Contact.Visitor_FName = Convert.ToString(sdr["Visitor_FName"]);
                if (sdr["Visitor_LName"] != DBNull.Value)
                    Adv_Contact.Visitor_LName = Convert.ToString(sdr["Visitor_LName"]);

                if (sdr["Reagent_FName"] != DBNull.Value)
                    Adv_Contact.Reagent_FName = Convert.ToString(sdr["Reagent_FName"]);
                if (sdr["Reagent_LName"] != DBNull.Value)
                    Adv_Contact.Reagent_LName = Convert.ToString(sdr["Reagent_LName"]);

                if (sdr["Supervisor_FName"] != DBNull.Value)
                    Adv_Contact.Supervisor_FName = Convert.ToString(sdr["Supervisor_FName"]);
                if (sdr["Supervisor_LName"] != DBNull.Value)
                    Adv_Contact.Supervisor_LName = Convert.ToString(sdr["Supervisor_LName"]);

                if (sdr["Course_Name"] != DBNull.Value)
                    Adv_Contact.Course_Name = Convert.ToString(sdr["Course_Name"]);
                if (sdr["Course_LName"] != DBNull.Value)
                    Adv_Contact.Course_LName = Convert.ToString(sdr["Course_LName"]);

            }
            sdr.Close();
            cnn.Close();

            return Adv_Contact;
        }

        /// <summary>
        /// Returns the first column of the first row as a bool, or false when no row comes back.
        /// All six values are sent unconditionally, and there is no null-to-DBNull pass here, so a
        /// null mobile or name leaves that parameter without a value. The match rule, including how
        /// Contact_ID is used, lives in the procedure.
        /// </summary>
        public static bool ExistsContactMobile(long Contact_Branch_Ref, long Contact_RequestedCourseDepartment_Ref, string Contact_Mobile, string Contact_FName, string Contact_LName, long Contact_ID)
        {
            bool Results = false;

            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("ExistsContactMobile", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Contact_Branch_Ref", Contact_Branch_Ref);
            cmd.Parameters.AddWithValue("@Contact_RequestedCourseDepartment_Ref", Contact_RequestedCourseDepartment_Ref);
            cmd.Parameters.AddWithValue("@Contact_Mobile", Contact_Mobile);
            cmd.Parameters.AddWithValue("@Contact_FName", Contact_FName);
            cmd.Parameters.AddWithValue("@Contact_LName", Contact_LName);
            cmd.Parameters.AddWithValue("@Contact_ID", Contact_ID);
            cnn.Open();
            SqlDataReader sdr = cmd.ExecuteReader();
            if (sdr.Read())
            {
                // Convert.ToBoolean turns a bit or any non-zero number into true and parses "True"
                // or "False" strings. A DBNull value makes it throw InvalidCastException.
                Results = Convert.ToBoolean(sdr[0]);
            }
            sdr.Close();
            cnn.Close();
            return Results;
        }
        #endregion

    }
}
