/*
 * Stores and loads Edu_OnlineClass records through stored procedures named after each static
 * method, and each call opens its own connection from the DefaultConnection string and closes it
 * before returning. InsertEdu_OnlineClass takes the new OnlineClass_ID from the procedure's return
 * value, and both select methods read it back along with IsHolding, a column that no write method
 * here sends. UpdateEdu_OnlineClass writes only some of the columns, so fields such as
 * OnlineClass_Class_Ref or OnlineClass_Type are set only at insert through this class.
 * CanDeleteOnlineClass returns text from its own procedure, and DeleteEdu_OnlineClass does not
 * call it.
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
    /// A property bag with static data-access methods; instances hold no connection or other state
    /// between calls.
    /// </summary>
    public class Edu_OnlineClass
    {

        #region parameter declaration


        /// <summary>
        /// Zero on a new object until InsertEdu_OnlineClass fills it in; update, delete and the
        /// single select identify the row by it.
        /// </summary>
        public Int64 OnlineClass_ID { get; set; }
        public Int64 OnlineClass_Class_Ref { get; set; }
        /// <summary>
        /// Not nullable, so a new object sends 0 on insert unless it is set; update never sends it.
        /// </summary>
        public Int64 OnlineClass_SkyRoom_ID { get; set; }
        public string OnlineClass_AdobeConnect_ID { get; set; }
        /// <summary>
        /// A nullable Guid: null is written as DBNull, and on read the column is parsed back with
        /// Guid.Parse.
        /// </summary>
        public Guid? OnlineClass_BigBlueButton_ID { get; set; }
        public string OnlineClass_Title { get; set; }
        public string OnlineClass_Name { get; set; }
        /// <summary>
        /// SelectAllEdu_OnlineClass can also use this as an optional filter.
        /// </summary>
        public int OnlineClass_Status { get; set; }
        public bool OnlineClass_GuestLogin { get; set; }
        public bool OnlineClass_OpLoginFirst { get; set; }
        public int OnlineClass_MaxUsers { get; set; }
        /// <summary>
        /// Null is written as DBNull, and a DBNull column leaves null on read;
        /// OnlineClass_TimeLimit below works the same way.
        /// </summary>
        public int? OnlineClass_SessionDuration { get; set; }
        public int? OnlineClass_TimeLimit { get; set; }
        public DateTime OnlineClass_CreateTime { get; set; }
        public string OnlineClass_Url { get; set; }
        public string OnlineClass_Description { get; set; }
        public byte OnlineClass_Type { get; set; }
        /// <summary>
        /// Filled only by the select methods from an IsHolding column; insert and update never send
        /// it, so setting it on an object changes nothing in the database.
        /// </summary>
        public bool IsHolding { get; set; }

        #endregion

        #region function

        /// <summary>
        /// Sends the class reference, the three external ID properties and the descriptive fields,
        /// then writes the procedure's return value to OnlineClass_ID on the caller's object.
        /// </summary>
        public static void InsertEdu_OnlineClass(ref Edu_OnlineClass onlineClass)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertEdu_OnlineClass", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@OnlineClass_Class_Ref", onlineClass.OnlineClass_Class_Ref);
            cmd.Parameters.AddWithValue("@OnlineClass_SkyRoom_ID", onlineClass.OnlineClass_SkyRoom_ID);
            // Here only the two external IDs that can be null and the two nullable ints are mapped
            // to DBNull; the string fields further down are passed as they are.
            cmd.Parameters.AddWithValue("@OnlineClass_AdobeConnect_ID", (object)onlineClass.OnlineClass_AdobeConnect_ID ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@OnlineClass_BigBlueButton_ID", (object)onlineClass.OnlineClass_BigBlueButton_ID ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@OnlineClass_Name", onlineClass.OnlineClass_Name);
            cmd.Parameters.AddWithValue("@OnlineClass_Title", onlineClass.OnlineClass_Title);
            cmd.Parameters.AddWithValue("@OnlineClass_Status", onlineClass.OnlineClass_Status);
            cmd.Parameters.AddWithValue("@OnlineClass_SessionDuration", (object)onlineClass.OnlineClass_SessionDuration ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@OnlineClass_CreateTime", onlineClass.OnlineClass_CreateTime);
            cmd.Parameters.AddWithValue("@OnlineClass_MaxUsers", onlineClass.OnlineClass_MaxUsers);
            cmd.Parameters.AddWithValue("@OnlineClass_GuestLogin", onlineClass.OnlineClass_GuestLogin);
            cmd.Parameters.AddWithValue("@OnlineClass_OpLoginFirst", onlineClass.OnlineClass_OpLoginFirst);
            cmd.Parameters.AddWithValue("@OnlineClass_TimeLimit", (object)onlineClass.OnlineClass_TimeLimit ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@OnlineClass_Url", onlineClass.OnlineClass_Url);
            cmd.Parameters.AddWithValue("@OnlineClass_Description", onlineClass.OnlineClass_Description);
            cmd.Parameters.AddWithValue("@OnlineClass_Type", onlineClass.OnlineClass_Type);

            // The ReturnValue parameter collects the integer the procedure RETURNs, and it is
            // filled only once ExecuteNonQuery completes, so it is read after that call.
            var outputIdParam = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt)
            {
                Direction = ParameterDirection.ReturnValue
            };
            cmd.Parameters.Add(outputIdParam);

            conn.Open();
            cmd.ExecuteNonQuery();
            // For example, a procedure ending in RETURN 7 leaves OnlineClass_ID as 7.
            onlineClass.OnlineClass_ID = Convert.ToInt64(outputIdParam.Value);
            conn.Close();
        }


        /// <summary>
        /// Identifies the row by OnlineClass_ID and sends only the name, title, status, duration,
        /// user limit, the two login flags, time limit, URL and description. Changes on the object
        /// to OnlineClass_Class_Ref, the three external IDs, OnlineClass_CreateTime or
        /// OnlineClass_Type are not written by this method.
        /// </summary>
        public static void UpdateEdu_OnlineClass(Edu_OnlineClass onlineClass)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_OnlineClass", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@OnlineClass_ID", onlineClass.OnlineClass_ID);
            cmd.Parameters.AddWithValue("@OnlineClass_Name", onlineClass.OnlineClass_Name);
            cmd.Parameters.AddWithValue("@OnlineClass_Title", onlineClass.OnlineClass_Title);
            cmd.Parameters.AddWithValue("@OnlineClass_Status", onlineClass.OnlineClass_Status);
            cmd.Parameters.AddWithValue("@OnlineClass_SessionDuration", (object)onlineClass.OnlineClass_SessionDuration ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@OnlineClass_MaxUsers", onlineClass.OnlineClass_MaxUsers);
            cmd.Parameters.AddWithValue("@OnlineClass_GuestLogin", onlineClass.OnlineClass_GuestLogin);
            cmd.Parameters.AddWithValue("@OnlineClass_OpLoginFirst", onlineClass.OnlineClass_OpLoginFirst);
            cmd.Parameters.AddWithValue("@OnlineClass_TimeLimit", (object)onlineClass.OnlineClass_TimeLimit ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@OnlineClass_Url", onlineClass.OnlineClass_Url);
            cmd.Parameters.AddWithValue("@OnlineClass_Description", onlineClass.OnlineClass_Description);

            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();

        }


        #endregion

        #region Delete

        /// <summary>
        /// Returns ExecuteNonQuery's affected-row count: 1 when the row was removed, 0 when none
        /// matched, or -1 if the procedure suppresses row counts. CanDeleteOnlineClass is not
        /// consulted first.
        /// </summary>
        public static int DeleteEdu_OnlineClass(Int64 OnlineClass_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteEdu_OnlineClass", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@OnlineClass_ID", OnlineClass_ID);

            conn.Open();
            int result = cmd.ExecuteNonQuery();
            conn.Close();

            return result;

        }


        #endregion

        #region select

        /// <summary>
        /// Returns a fresh object rather than null when no row matches, so an OnlineClass_ID of 0
        /// marks a missing record; only the first row is used.
        /// </summary>
        public static Edu_OnlineClass SelectEdu_OnlineClass(Int64 OnlineClass_ID)
        {
            Edu_OnlineClass onlineClass = new Edu_OnlineClass();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectEdu_OnlineClass", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@OnlineClass_ID", OnlineClass_ID);

            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {

                // IsHolding comes only from the result set. Every column is tested for DBNull
                // first so the value-type conversions do not throw, and a null column leaves the
                // property at its default.
                if (reader["IsHolding"] != DBNull.Value) onlineClass.IsHolding = Convert.ToBoolean(reader["IsHolding"]);
                // The value is turned into text and then parsed, so this works whether the column
                // arrives as a Guid or as a string in GUID format; any other text makes Guid.Parse
                // throw FormatException.
                if (reader["OnlineClass_BigBlueButton_ID"] != DBNull.Value) onlineClass.OnlineClass_BigBlueButton_ID = Guid.Parse(reader["OnlineClass_BigBlueButton_ID"].ToString());
                if (reader["OnlineClass_Type"] != DBNull.Value) onlineClass.OnlineClass_Type = Convert.ToByte(reader["OnlineClass_Type"]);
                if (reader["OnlineClass_ID"] != DBNull.Value) onlineClass.OnlineClass_ID = Convert.ToInt64(reader["OnlineClass_ID"]);
                if (reader["OnlineClass_Class_Ref"] != DBNull.Value) onlineClass.OnlineClass_Class_Ref = Convert.ToInt64(reader["OnlineClass_Class_Ref"]);
                if (reader["OnlineClass_SkyRoom_ID"] != DBNull.Value) onlineClass.OnlineClass_SkyRoom_ID = Convert.ToInt64(reader["OnlineClass_SkyRoom_ID"]);
                if (reader["OnlineClass_AdobeConnect_ID"] != DBNull.Value) onlineClass.OnlineClass_AdobeConnect_ID = Convert.ToString(reader["OnlineClass_AdobeConnect_ID"]);
                if (reader["OnlineClass_Title"] != DBNull.Value) onlineClass.OnlineClass_Title = Convert.ToString(reader["OnlineClass_Title"]);
                if (reader["OnlineClass_Name"] != DBNull.Value) onlineClass.OnlineClass_Name = Convert.ToString(reader["OnlineClass_Name"]);
                if (reader["OnlineClass_Status"] != DBNull.Value) onlineClass.OnlineClass_Status = Convert.ToInt32(reader["OnlineClass_Status"]);
                if (reader["OnlineClass_SessionDuration"] != DBNull.Value) onlineClass.OnlineClass_SessionDuration = Convert.ToInt32(reader["OnlineClass_SessionDuration"]);
                if (reader["OnlineClass_MaxUsers"] != DBNull.Value) onlineClass.OnlineClass_MaxUsers = Convert.ToInt32(reader["OnlineClass_MaxUsers"]);
                // A SQL bit arrives as bool; a numeric column also converts, with 0 giving false
                // and any other number giving true.
                if (reader["OnlineClass_GuestLogin"] != DBNull.Value) onlineClass.OnlineClass_GuestLogin = Convert.ToBoolean(reader["OnlineClass_GuestLogin"]);
                if (reader["OnlineClass_OpLoginFirst"] != DBNull.Value) onlineClass.OnlineClass_OpLoginFirst = Convert.ToBoolean(reader["OnlineClass_OpLoginFirst"]);
                if (reader["OnlineClass_TimeLimit"] != DBNull.Value) onlineClass.OnlineClass_TimeLimit = Convert.ToInt32(reader["OnlineClass_TimeLimit"]);
                if (reader["OnlineClass_CreateTime"] != DBNull.Value) onlineClass.OnlineClass_CreateTime = Convert.ToDateTime(reader["OnlineClass_CreateTime"]);
                if (reader["OnlineClass_Url"] != DBNull.Value) onlineClass.OnlineClass_Url = Convert.ToString(reader["OnlineClass_Url"]);
                if (reader["OnlineClass_Description"] != DBNull.Value) onlineClass.OnlineClass_Description = Convert.ToString(reader["OnlineClass_Description"]);
            }
            reader.Close();
            conn.Close();

            return onlineClass;

        }

        /// <summary>
        /// Lists the online classes for one OnlineClass_Class_Ref, optionally narrowed by status.
        /// Each row is mapped the same way as in SelectEdu_OnlineClass, and no matches give an
        /// empty list.
        /// </summary>
        public static List<Edu_OnlineClass> SelectAllEdu_OnlineClass(Int64 OnlineClass_Class_Ref, int? OnlineClass_Status = null)
        {
            List<Edu_OnlineClass> onlineClasss = new List<Edu_OnlineClass>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllEdu_OnlineClass", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@OnlineClass_Class_Ref", OnlineClass_Class_Ref);
            // When status is null, the parameter is left out of the call entirely instead of being
            // sent as DBNull, so the procedure decides what an absent status means; passing 2, for
            // example, adds @OnlineClass_Status = 2.
            if (OnlineClass_Status != null) cmd.Parameters.AddWithValue("@OnlineClass_Status", OnlineClass_Status);

            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                Edu_OnlineClass onlineClass = new Edu_OnlineClass();

                if (reader["IsHolding"] != DBNull.Value) onlineClass.IsHolding = Convert.ToBoolean(reader["IsHolding"]);
                // The same text-then-parse step as in SelectEdu_OnlineClass.
                if (reader["OnlineClass_BigBlueButton_ID"] != DBNull.Value) onlineClass.OnlineClass_BigBlueButton_ID = Guid.Parse(reader["OnlineClass_BigBlueButton_ID"].ToString());
                if (reader["OnlineClass_Type"] != DBNull.Value) onlineClass.OnlineClass_Type = Convert.ToByte(reader["OnlineClass_Type"]);
                if (reader["OnlineClass_ID"] != DBNull.Value) onlineClass.OnlineClass_ID = Convert.ToInt64(reader["OnlineClass_ID"]);
                if (reader["OnlineClass_Class_Ref"] != DBNull.Value) onlineClass.OnlineClass_Class_Ref = Convert.ToInt64(reader["OnlineClass_Class_Ref"]);
                if (reader["OnlineClass_SkyRoom_ID"] != DBNull.Value) onlineClass.OnlineClass_SkyRoom_ID = Convert.ToInt64(reader["OnlineClass_SkyRoom_ID"]);
                if (reader["OnlineClass_AdobeConnect_ID"] != DBNull.Value) onlineClass.OnlineClass_AdobeConnect_ID = Convert.ToString(reader["OnlineClass_AdobeConnect_ID"]);
                if (reader["OnlineClass_Title"] != DBNull.Value) onlineClass.OnlineClass_Title = Convert.ToString(reader["OnlineClass_Title"]);
                if (reader["OnlineClass_Name"] != DBNull.Value) onlineClass.OnlineClass_Name = Convert.ToString(reader["OnlineClass_Name"]);
                if (reader["OnlineClass_Status"] != DBNull.Value) onlineClass.OnlineClass_Status = Convert.ToInt32(reader["OnlineClass_Status"]);
                if (reader["OnlineClass_SessionDuration"] != DBNull.Value) onlineClass.OnlineClass_SessionDuration = Convert.ToInt32(reader["OnlineClass_SessionDuration"]);
                if (reader["OnlineClass_MaxUsers"] != DBNull.Value) onlineClass.OnlineClass_MaxUsers = Convert.ToInt32(reader["OnlineClass_MaxUsers"]);
                if (reader["OnlineClass_GuestLogin"] != DBNull.Value) onlineClass.OnlineClass_GuestLogin = Convert.ToBoolean(reader["OnlineClass_GuestLogin"]);
                if (reader["OnlineClass_OpLoginFirst"] != DBNull.Value) onlineClass.OnlineClass_OpLoginFirst = Convert.ToBoolean(reader["OnlineClass_OpLoginFirst"]);
                if (reader["OnlineClass_TimeLimit"] != DBNull.Value) onlineClass.OnlineClass_TimeLimit = Convert.ToInt32(reader["OnlineClass_TimeLimit"]);
                if (reader["OnlineClass_CreateTime"] != DBNull.Value) onlineClass.OnlineClass_CreateTime = Convert.ToDateTime(reader["OnlineClass_CreateTime"]);
                if (reader["OnlineClass_Url"] != DBNull.Value) onlineClass.OnlineClass_Url = Convert.ToString(reader["OnlineClass_Url"]);
                if (reader["OnlineClass_Description"] != DBNull.Value) onlineClass.OnlineClass_Description = Convert.ToString(reader["OnlineClass_Description"]);

                onlineClasss.Add(onlineClass);
            }
            reader.Close();
            conn.Close();

            return onlineClasss;

        }
        #endregion


        #region Functions

        /// <summary>
        /// Returns the first column of the first row the procedure yields, as text. The result is
        /// the empty string both when no row comes back and when that value is DBNull, since
        /// Convert.ToString turns DBNull into an empty string.
        /// </summary>
        public static string CanDeleteOnlineClass(Int64 OnlineClass_ID)
        {
            string resualt = "";

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CanDeleteOnlineClass", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@OnlineClass_ID", OnlineClass_ID);

            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                // reader[0] reads by position, so only the column's order in the procedure's
                // result matters, not its name.
                resualt = Convert.ToString(reader[0]);
            }
            reader.Close();
            conn.Close();

            return resualt;

        }
        #endregion

    }
}
