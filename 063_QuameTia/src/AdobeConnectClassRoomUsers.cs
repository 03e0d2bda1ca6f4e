/*
 * Loads the users of one online class from a stored procedure and maps each returned row into a
 * flat object that combines the class settings, the user's link to the class and the user account.
 * The connection string comes from configuration, the single class ID is passed as the only
 * parameter, and rows are read one by one with a forward-only reader. Every column is checked for
 * database NULL before conversion, so a NULL leaves that property at its default. The reader and
 * the connection are opened and closed within one call, so the method keeps no state between
 * calls.
 */
namespace QuameTia
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Data;

    /// <summary>
    /// One object per returned row. Column names and property names match one to one, so a renamed
    /// column in the procedure's result must be renamed here too, or reading that row will fail.
    /// </summary>
    public class AdobeConnectClassRoomUsers
    {
        /// <summary>
        /// These non-nullable ints stay 0 when their column is NULL, so a caller cannot tell a NULL
        /// from a stored 0 for these fields.
        /// </summary>
        public int OnlineClass_Status { get; set; }
        public int OnlineClass_MaxUsers { get; set; }
        /// <summary>
        /// Nullable, so a NULL column leaves null here rather than 0, unlike the plain int fields
        /// above.
        /// </summary>
        public int? OnlineClass_SessionDuration { get; set; }
        public int? OnlineClass_TimeLimit { get; set; }
        public int OnlineClassUser_Access { get; set; }
        /// <summary>
        /// A NULL date column leaves DateTime.MinValue, the default for DateTime, not null.
        /// </summary>
        public DateTime AdobeConnectUser_CreateTime { get; set; }
        public DateTime AdobeConnectUser_LastUpdateTime { get; set; }
        public DateTime OnlineClass_CreateTime { get; set; }
        public bool OnlineClass_GuestLogin { get; set; }
        public bool OnlineClass_OpLoginFirst { get; set; }
        public long AdobeConnectUser_ID { get; set; }
        public long AdobeConnectUser_Customer_Ref { get; set; }
        public long OnlineClassUser_ID { get; set; }
        public long? OnlineClassUser_AdobeConnectUser_Ref { get; set; }
        public long OnlineClassUser_OnlineClass_Ref { get; set; }
        public long OnlineClass_ID { get; set; }
        public long OnlineClass_Class_Ref { get; set; }
        public string OnlineClass_AdobeConnect_ID { get; set; }
        public string AdobeConnectUser_UserID { get; set; }
        public string AdobeConnectUser_Username { get; set; }
        public string AdobeConnectUser_Password { get; set; }
        public string AdobeConnectUser_FName { get; set; }
        public string AdobeConnectUser_LName { get; set; }
        public string OnlineClass_Title { get; set; }
        public string OnlineClass_Name { get; set; }
        public string OnlineClass_Url { get; set; }
        public string OnlineClass_Description { get; set; }
        public string Student_Code { get; set; }

        /// <summary>
        /// Returns one entry per row the procedure yields for the given class ID, in the order the
        /// procedure returns them. If there are no rows, the list is empty, not null.
        /// </summary>
        public static List<AdobeConnectClassRoomUsers> SelectAllAdobeConnectClassRoomUsers(long OnlineClass_ID)
        {
            List<AdobeConnectClassRoomUsers> AdobeConnectClassRoomUsers = new List<AdobeConnectClassRoomUsers>();

            // The entry is looked up by name on every call. If "DefaultConnection" is missing from
            // configuration, the indexer returns null and reading ConnectionString throws before
            // any database work.
            SqlConnection cn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllAdobeConnectClassRoomUsers", cn);
            cmd.CommandType = CommandType.StoredProcedure;

            // The parameter name must match the stored procedure's parameter exactly, or the call
            // fails at execution.
            cmd.Parameters.AddWithValue("@OnlineClass_ID", OnlineClass_ID);

            // Open is outside the try, so a failed Open never reaches the finally block, which is
            // fine because nothing is open yet at that point.
            cn.Open();
            // The reader holds the open connection, so both are closed in the finally block, also
            // when an exception is thrown while mapping.
            SqlDataReader reader = null;
            try
            {
                reader = cmd.ExecuteReader();
            // Read returns false once the rows run out. With zero rows the loop body never runs.
            while (reader.Read())
            {
                AdobeConnectClassRoomUsers AdobeConnectClassRoomUser = new AdobeConnectClassRoomUsers();
                // Every field follows the same pattern: compare with DBNull first, then convert.
                // Reading a column name that the result set lacks throws IndexOutOfRangeException,
                // and a value too large for Int32 makes Convert throw OverflowException.
                if (reader["OnlineClass_Status"] != System.DBNull.Value) AdobeConnectClassRoomUser.OnlineClass_Status = Convert.ToInt32(reader["OnlineClass_Status"]);
                if (reader["OnlineClass_MaxUsers"] != System.DBNull.Value) AdobeConnectClassRoomUser.OnlineClass_MaxUsers = Convert.ToInt32(reader["OnlineClass_MaxUsers"]);
                // Example: a row with OnlineClass_SessionDuration NULL skips this assignment, so
                // the property stays null; a row with 90 sets it to 90.
                if (reader["OnlineClass_SessionDuration"] != System.DBNull.Value) AdobeConnectClassRoomUser.OnlineClass_SessionDuration = Convert.ToInt32(reader["OnlineClass_SessionDuration"]);
                if (reader["OnlineClass_TimeLimit"] != System.DBNull.Value) AdobeConnectClassRoomUser.OnlineClass_TimeLimit = Convert.ToInt32(reader["OnlineClass_TimeLimit"]);
                if (reader["OnlineClassUser_Access"] != System.DBNull.Value) AdobeConnectClassRoomUser.OnlineClassUser_Access = Convert.ToInt32(reader["OnlineClassUser_Access"]);
                if (reader["AdobeConnectUser_CreateTime"] != System.DBNull.Value) AdobeConnectClassRoomUser.AdobeConnectUser_CreateTime = Convert.ToDateTime(reader["AdobeConnectUser_CreateTime"]);
                if (reader["AdobeConnectUser_LastUpdateTime"] != System.DBNull.Value) AdobeConnectClassRoomUser.AdobeConnectUser_LastUpdateTime = Convert.ToDateTime(reader["AdobeConnectUser_LastUpdateTime"]);
                if (reader["OnlineClass_CreateTime"] != System.DBNull.Value) AdobeConnectClassRoomUser.OnlineClass_CreateTime = Convert.ToDateTime(reader["OnlineClass_CreateTime"]);
                if (reader["OnlineClass_GuestLogin"] != System.DBNull.Value) AdobeConnectClassRoomUser.OnlineClass_GuestLogin = Convert.ToBoolean(reader["OnlineClass_GuestLogin"]);
                if (reader["OnlineClass_OpLoginFirst"] != System.DBNull.Value) AdobeConnectClassRoomUser.OnlineClass_OpLoginFirst = Convert.ToBoolean(reader["OnlineClass_OpLoginFirst"]);
                if (reader["AdobeConnectUser_ID"] != System.DBNull.Value) AdobeConnectClassRoomUser.AdobeConnectUser_ID = Convert.ToInt64(reader["AdobeConnectUser_ID"]);
                if (reader["AdobeConnectUser_Customer_Ref"] != System.DBNull.Value) AdobeConnectClassRoomUser.AdobeConnectUser_Customer_Ref = Convert.ToInt64(reader["AdobeConnectUser_Customer_Ref"]);
                if (reader["OnlineClassUser_ID"] != System.DBNull.Value) AdobeConnectClassRoomUser.OnlineClassUser_ID = Convert.ToInt64(reader["OnlineClassUser_ID"]);
                // This is the only nullable long, so a class-user row with no linked user keeps
                // null here while the other IDs default to 0.
                if (reader["OnlineClassUser_AdobeConnectUser_Ref"] != System.DBNull.Value) AdobeConnectClassRoomUser.OnlineClassUser_AdobeConnectUser_Ref = Convert.ToInt64(reader["OnlineClassUser_AdobeConnectUser_Ref"]);
                if (reader["OnlineClassUser_OnlineClass_Ref"] != System.DBNull.Value) AdobeConnectClassRoomUser.OnlineClassUser_OnlineClass_Ref = Convert.ToInt64(reader["OnlineClassUser_OnlineClass_Ref"]);
                if (reader["OnlineClass_ID"] != System.DBNull.Value) AdobeConnectClassRoomUser.OnlineClass_ID = Convert.ToInt64(reader["OnlineClass_ID"]);
                if (reader["OnlineClass_Class_Ref"] != System.DBNull.Value) AdobeConnectClassRoomUser.OnlineClass_Class_Ref = Convert.ToInt64(reader["OnlineClass_Class_Ref"]);
                if (reader["OnlineClass_AdobeConnect_ID"] != System.DBNull.Value) AdobeConnectClassRoomUser.OnlineClass_AdobeConnect_ID = Convert.ToString(reader["OnlineClass_AdobeConnect_ID"]);
                if (reader["AdobeConnectUser_UserID"] != System.DBNull.Value) AdobeConnectClassRoomUser.AdobeConnectUser_UserID = Convert.ToString(reader["AdobeConnectUser_UserID"]);
                if (reader["AdobeConnectUser_Username"] != System.DBNull.Value) AdobeConnectClassRoomUser.AdobeConnectUser_Username = Convert.ToString(reader["AdobeConnectUser_Username"]);
                if (reader["AdobeConnectUser_Password"] != System.DBNull.Value) AdobeConnectClassRoomUser.AdobeConnectUser_Password = Convert.ToString(reader["AdobeConnectUser_Password"]);
                if (reader["AdobeConnectUser_FName"] != System.DBNull.Value) AdobeConnectClassRoomUser.AdobeConnectUser_FName = Convert.ToString(reader["AdobeConnectUser_FName"]);
                if (reader["AdobeConnectUser_LName"] != System.DBNull.Value) AdobeConnectClassRoomUser.AdobeConnectUser_LName = Convert.ToString(reader["AdobeConnectUser_LName"]);
                if (reader["OnlineClass_Title"] != System.DBNull.Value) AdobeConnectClassRoomUser.OnlineClass_Title = Convert.ToString(reader["OnlineClass_Title"]);
                if (reader["OnlineClass_Name"] != System.DBNull.Value) AdobeConnectClassRoomUser.OnlineClass_Name = Convert.ToString(reader["OnlineClass_Name"]);
                if (reader["OnlineClass_Url"] != System.DBNull.Value) AdobeConnectClassRoomUser.OnlineClass_Url = Convert.ToString(reader["OnlineClass_Url"]);
                if (reader["OnlineClass_Description"] != System.DBNull.Value) AdobeConnectClassRoomUser.OnlineClass_Description = Convert.ToString(reader["OnlineClass_Description"]);
                if (reader["Student_Code"] != System.DBNull.Value) AdobeConnectClassRoomUser.Student_Code = Convert.ToString(reader["Student_Code"]);
                AdobeConnectClassRoomUsers.Add(AdobeConnectClassRoomUser);
            }
            }
            finally
            {
                if (reader != null) reader.Close();
                cn.Close();
            }

            // Reached only if reading and mapping finished without an exception.
            return AdobeConnectClassRoomUsers;
        }
    }
}
