/*
 * Maps rows for holidays, jobs, marketing types, messages, message attachments and message files
 * onto plain classes whose static methods each run one SQL Server stored procedure with the same
 * name as the method. Every call builds its own SqlConnection from the "DefaultConnection"
 * connection string, opens it, runs the command and closes it, so the classes share no state and
 * no call depends on another having run first. Insert methods read the new row's ID from the
 * procedure's return value and write it onto the object passed in, and SelectAll methods turn each
 * result row into a new instance. Because each call commits on its own connection, a chain such as
 * a CanDelete check followed by a Delete, or inserting a file and then an attachment that refers
 * to it, is not wrapped in any shared transaction.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Data;
using System.Data.SqlClient;

using System.Configuration;
using System.Security.Cryptography;

using System.Web.UI.WebControls;
using Newtonsoft.Json;
using System.Web.Configuration;

using System.Linq.Expressions;
using System.Reflection.Emit;

namespace QuameTia
{
    /// <summary>
    /// Holiday row tied to a company and optionally a branch; the properties only carry data, and
    /// every database method is static and opens its own connection.
    /// </summary>
    public class Pub_Holiday
    {
        public long Holiday_ID { get; set; }
        public long Holiday_Company_Ref { get; set; }
        /// <summary>
        /// Null means the holiday has no branch; SelectAllPub_Holiday leaves it null when the
        /// column holds NULL.
        /// </summary>
        public long? Holiday_Branch_Ref { get; set; }
        /// <summary>
        /// Stays DateTime.MinValue when a selected row holds NULL for the date.
        /// </summary>
        public DateTime Holiday_Date { get; set; }
        public string Holiday_Description { get; set; }
        //---------------------------------------------------------------------------------
        public static int DeletePub_Holiday(long Holiday_ID)
        {
            // Returns the affected-row count that ExecuteNonQuery reports for the procedure;
            // ADO.NET reports -1 when the procedure turns row counting off, so a caller should not
            // read 0 or -1 as a sure sign that nothing was deleted.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand ob = new SqlCommand("DeletePub_Holiday", objConnection);
            ob.CommandType = CommandType.StoredProcedure;
            ob.Parameters.AddWithValue("@Holiday_ID", Holiday_ID);
            objConnection.Open();
            int result = ob.ExecuteNonQuery();
            objConnection.Close();
            return result;
        }
        //---------------------------------------------------------------------------------
        public static void InsertPub_Holiday(ref Pub_Holiday holiday)
        {
            // The incoming Holiday_ID is not sent; the company, branch, date and description go
            // in, and the ID the procedure returns is written back onto the object.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand ob = new SqlCommand("InsertPub_Holiday", objConnection);
            ob.CommandType = CommandType.StoredProcedure;
            ob.Parameters.AddWithValue("@Holiday_Company_Ref", holiday.Holiday_Company_Ref);
            ob.Parameters.AddWithValue("@Holiday_Branch_Ref", holiday.Holiday_Branch_Ref);
            ob.Parameters.AddWithValue("@Holiday_Date", holiday.Holiday_Date);
            ob.Parameters.AddWithValue("@Holiday_Description", holiday.Holiday_Description);
            // The ReturnValue parameter catches the value the procedure RETURNs; its Value is only
            // filled once ExecuteNonQuery has finished, which is why the ID is read after the call
            // and not before.
            SqlParameter outputIdParam = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt) { Direction = System.Data.ParameterDirection.ReturnValue };
            ob.Parameters.Add(outputIdParam);
            objConnection.Open();
            ob.ExecuteNonQuery();
            // Convert.ToInt64 turns a null Value into 0. The object is changed in place, and the
            // ref variable itself is never reassigned.
            holiday.Holiday_ID = Convert.ToInt64(outputIdParam.Value);
            objConnection.Close();
        }
        //---------------------------------------------------------------------------------
        public static void UpdatePub_Holiday(Pub_Holiday holiday)
        {
            // Only the ID, date and description are sent, so a changed Holiday_Company_Ref or
            // Holiday_Branch_Ref on the object is not written to the database.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand ob = new SqlCommand("UpdatePub_Holiday", objConnection);
            ob.CommandType = CommandType.StoredProcedure;
            ob.Parameters.AddWithValue("@Holiday_ID", holiday.Holiday_ID);
            ob.Parameters.AddWithValue("@Holiday_Date", holiday.Holiday_Date);
            ob.Parameters.AddWithValue("@Holiday_Description", holiday.Holiday_Description);
            objConnection.Open();
            ob.ExecuteNonQuery();
            objConnection.Close();
        }
        //---------------------------------------------------------------------------------
        public static List<Pub_Holiday> SelectAllPub_Holiday(long Holiday_Company_Ref, long? Holiday_Branch_Ref = null)
        {
            List<Pub_Holiday> list = new List<Pub_Holiday>();
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPub_Holiday", objConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Holiday_Company_Ref", Holiday_Company_Ref);
            // With no branch given, the parameter is left out of the call entirely, so the
            // procedure uses its own declared default for @Holiday_Branch_Ref; SQL Server rejects
            // the call if the procedure declares none.
            if (Holiday_Branch_Ref.HasValue)
            {
                cmd.Parameters.AddWithValue("@Holiday_Branch_Ref", Holiday_Branch_Ref);
            }
            objConnection.Open();
            // Every column read below by name must be in the procedure's result set, or the
            // reader's indexer throws IndexOutOfRangeException.
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                Pub_Holiday ob = new Pub_Holiday();
                // Each NULL column is skipped and its property keeps its default: 0 for IDs, null
                // for the description and branch, and DateTime.MinValue for the date. For example,
                // a row with Holiday_Branch_Ref NULL and Holiday_ID 7 yields an object with ID 7
                // and a null branch.
                if (dr["Holiday_Date"] != DBNull.Value)
                    ob.Holiday_Date = Convert.ToDateTime(dr["Holiday_Date"]);
                if (dr["Holiday_ID"] != DBNull.Value)
                    ob.Holiday_ID = Convert.ToInt64(dr["Holiday_ID"]);
                if (dr["Holiday_Branch_Ref"] != DBNull.Value)
                    ob.Holiday_Branch_Ref = Convert.ToInt64(dr["Holiday_Branch_Ref"]);
                if (dr["Holiday_Company_Ref"] != DBNull.Value)
                    ob.Holiday_Company_Ref = Convert.ToInt64(dr["Holiday_Company_Ref"]);
                if (dr["Holiday_Description"] != DBNull.Value)
                    ob.Holiday_Description = Convert.ToString(dr["Holiday_Description"]);
                list.Add(ob);
            }
            // The reader is closed before the connection. When the procedure returns no rows, the
            // list comes back empty, never null.
            dr.Close();
            objConnection.Close();
            return list;
        }
    }
    /// <summary>
    /// Job row owned by a company, with a name and an LName; its database methods follow the same
    /// open-run-close pattern as Pub_Holiday, but it has no branch filter.
    /// </summary>
    public class Pub_Job
    {
        public long Job_ID { get; set; }
        public long Job_Company_Ref { get; set; }
        public string Job_Name { get; set; }
        public string Job_LName { get; set; }
        //------------------------------------------------------------------------------
        public static int DeletePub_Job(long Job_ID)
        {
            // Returns the row count ExecuteNonQuery reports; this does not check CanDeleteJob
            // first, so callers that want that check must make it themselves.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand ob = new SqlCommand("DeletePub_Job", objConnection);
            ob.CommandType = CommandType.StoredProcedure;
            ob.Parameters.AddWithValue("@Job_ID", Job_ID);
            objConnection.Open();
            int result = ob.ExecuteNonQuery();
            objConnection.Close();
            return result;
        }
        //------------------------------------------------------------------------------
        public static void InsertPub_Job(ref Pub_Job job)
        {
            // Sends the company ref, name and LName; the new ID comes back through the procedure's
            // return value and lands on the passed object, or 0 if that value is null.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand ob = new SqlCommand("InsertPub_Job", objConnection);
            ob.CommandType = CommandType.StoredProcedure;
            ob.Parameters.AddWithValue("@Job_Company_Ref", job.Job_Company_Ref);
            ob.Parameters.AddWithValue("@Job_Name", job.Job_Name);
            ob.Parameters.AddWithValue("@Job_LName", job.Job_LName);
            SqlParameter outputIdParam = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt) { Direction = System.Data.ParameterDirection.ReturnValue };
            ob.Parameters.Add(outputIdParam);
            objConnection.Open();
            ob.ExecuteNonQuery();
            job.Job_ID = Convert.ToInt64(outputIdParam.Value);
            objConnection.Close();
        }
        //------------------------------------------------------------------------------
        public static void UpdatePub_Job(Pub_Job job)
        {
            // Job_Company_Ref is not sent, so only the name and LName of the row with Job_ID can
            // change through this call.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand ob = new SqlCommand("UpdatePub_Job", objConnection);
            ob.CommandType = CommandType.StoredProcedure;
            ob.Parameters.AddWithValue("@Job_ID", job.Job_ID);
            ob.Parameters.AddWithValue("@Job_Name", job.Job_Name);
            ob.Parameters.AddWithValue("@Job_LName", job.Job_LName);
            objConnection.Open();
            ob.ExecuteNonQuery();
            objConnection.Close();
        }
        //------------------------------------------------------------------------------
        public static List<Pub_Job> SelectAllPub_Job(long Job_Company_Ref)
        {
            List<Pub_Job> list = new List<Pub_Job>();
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPub_Job", objConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            // The list is filtered by company only; the loop below fills each property from a
            // non-NULL column and leaves the default otherwise.
            cmd.Parameters.AddWithValue("@Job_Company_Ref", Job_Company_Ref);
            objConnection.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                Pub_Job ob = new Pub_Job();
                if (dr["Job_ID"] != DBNull.Value)
                    ob.Job_ID = Convert.ToInt64(dr["Job_ID"]);
                if (dr["Job_Company_Ref"] != DBNull.Value)
                    ob.Job_Company_Ref = Convert.ToInt64(dr["Job_Company_Ref"]);
                if (dr["Job_Name"] != DBNull.Value)
                    ob.Job_Name = Convert.ToString(dr["Job_Name"]);
                if (dr["Job_LName"] != DBNull.Value)
                    ob.Job_LName = Convert.ToString(dr["Job_LName"]);
                list.Add(ob);
            }
            dr.Close();
            objConnection.Close();
            return list;
        }
      
        /// <summary>
        /// Returns the first column of the first row the procedure yields, as text; any further
        /// rows or columns are ignored. With no row the result stays empty, and Convert.ToString
        /// also maps a NULL value to an empty string. The method only reads and deletes nothing,
        /// and a later DeletePub_Job runs on a separate connection.
        /// </summary>
        public static string CanDeleteJob(long Job_ID)
        {
            string result = "";
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CanDeleteJob", objConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Job_ID", Job_ID);
            objConnection.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                result = Convert.ToString(dr[0]);
            }
            dr.Close();
            objConnection.Close();
            return result;

        }
    }
    /// <summary>
    /// Marketing type owned by a company and optionally a branch; it follows the same static
    /// pattern as Pub_Holiday, including the optional branch filter on select.
    /// </summary>
    public class Pub_MarketingType
    {
        public long MarketingType_ID { get; set; }
        public long MarketingType_Company_Ref { get; set; }
        /// <summary>
        /// Null when the type has no branch; it stays null on select when the column holds NULL.
        /// </summary>
        public long? MarketingType_Branch_Ref { get; set; }
        public string MarketingType_Name { get; set; }

        //---------------------------------------------
        public static int DeletePub_MarketingType(long MarketingType_ID)
        {
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand ob = new SqlCommand("DeletePub_MarketingType", objConnection);
            ob.CommandType = CommandType.StoredProcedure;
            ob.Parameters.AddWithValue("@MarketingType_ID", MarketingType_ID);
            objConnection.Open();
            int result = ob.ExecuteNonQuery();
            objConnection.Close();
            return result;
        }
        //---------------------------------------------
        public static void InsertPub_MarketingType(ref Pub_MarketingType type)
        {
            // The ID on the object is not sent; the company, branch and name go in, and the return
            // value becomes MarketingType_ID.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand ob = new SqlCommand("InsertPub_MarketingType", objConnection);
            ob.CommandType = CommandType.StoredProcedure;
            ob.Parameters.AddWithValue("@MarketingType_Company_Ref", type.MarketingType_Company_Ref);
            ob.Parameters.AddWithValue("@MarketingType_Branch_Ref", type.MarketingType_Branch_Ref);
            ob.Parameters.AddWithValue("@MarketingType_Name", type.MarketingType_Name);
            SqlParameter outputIdParam = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt) { Direction = System.Data.ParameterDirection.ReturnValue };
            ob.Parameters.Add(outputIdParam);
            objConnection.Open();
            ob.ExecuteNonQuery();
            type.MarketingType_ID = Convert.ToInt64(outputIdParam.Value);
            objConnection.Close();
        }
        //---------------------------------------------
        public static void UpdatePub_MarketingType(Pub_MarketingType type)
        {
            // Only the ID and name are sent, so company and branch refs cannot be changed through
            // this method.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand ob = new SqlCommand("UpdatePub_MarketingType", objConnection);
            ob.CommandType = CommandType.StoredProcedure;
            ob.Parameters.AddWithValue("@MarketingType_ID", type.MarketingType_ID);
            ob.Parameters.AddWithValue("@MarketingType_Name", type.MarketingType_Name);
            objConnection.Open();
            ob.ExecuteNonQuery();
            objConnection.Close();
        }
        //---------------------------------------------
        public static List<Pub_MarketingType> SelectAllPub_MarketingType(long MarketingType_Company_Ref, long? MarketingType_Branch_Ref = null)
        {
            List<Pub_MarketingType> list = new List<Pub_MarketingType>();
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPub_MarketingType", objConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@MarketingType_Company_Ref", MarketingType_Company_Ref);
            // With no branch value the parameter is omitted, so the procedure's own default
            // applies; with a value, the filter is passed on as given.
            if (MarketingType_Branch_Ref.HasValue)
            {
                cmd.Parameters.AddWithValue("@MarketingType_Branch_Ref", MarketingType_Branch_Ref);
            }
            objConnection.Open();
            // The column names read below must match the procedure's result set; a NULL column
            // leaves 0 or null on the new object.
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                Pub_MarketingType ob = new Pub_MarketingType();
                if (dr["MarketingType_ID"] != DBNull.Value)
                    ob.MarketingType_ID = Convert.ToInt64(dr["MarketingType_ID"]);
                if (dr["MarketingType_Branch_Ref"] != DBNull.Value)
                    ob.MarketingType_Branch_Ref = Convert.ToInt64(dr["MarketingType_Branch_Ref"]);
                if (dr["MarketingType_Company_Ref"] != DBNull.Value)
                    ob.MarketingType_Company_Ref = Convert.ToInt64(dr["MarketingType_Company_Ref"]);
                if (dr["MarketingType_Name"] != DBNull.Value)
                    ob.MarketingType_Name = Convert.ToString(dr["MarketingType_Name"]);
                list.Add(ob);
            }
            dr.Close();
            objConnection.Close();
            return list;
        }
        //----------------------------------------------

        public static string CanDeleteMarketingType(long MarketingType_ID)
        {
            string result = "";
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CanDeleteMarketingType", objConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@MarketingType_ID", MarketingType_ID);
            objConnection.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                result = Convert.ToString(dr[0]);
            }
            dr.Close();
            objConnection.Close();
            return result;

        }
    }
    /// <summary>
    /// Message owned by a company and linked to a user by Guid; there is no SelectAll here, and a
    /// single message is loaded with SelectPub_Message.
    /// </summary>
    public class Pub_Message
    {
        public long Message_ID { get; set; }
        public long Message_Company_Ref { get; set; }

        /// <summary>
        /// Guid.Empty when the selected row holds NULL for the user.
        /// </summary>
        public Guid Message_UserID { get; set; }
        public string Message_Subject { get; set; }
        public DateTime Message_Date { get; set; }
        public string Message_Body { get; set; }
        //-------------------------------------------------
        public static int DeletePub_Message(long Message_ID)
        {
            // Returns the affected-row count reported by ExecuteNonQuery for the delete procedure.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand ob = new SqlCommand("DeletePub_Message", objConnection);
            ob.CommandType = CommandType.StoredProcedure;
            ob.Parameters.AddWithValue("@Message_ID", Message_ID);
            objConnection.Open();
            int result = ob.ExecuteNonQuery();
            objConnection.Close();
            return result;
        }
        //-------------------------------------------------
        public static void InsertPub_Message(ref Pub_Message message, long? MessageUser_Branch_Ref = null)
        {
            // MessageUser_Branch_Ref is a method argument and not a property, so it goes to the
            // procedure only and is not kept on the object. Every message field except Message_ID
            // is sent.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand ob = new SqlCommand("InsertPub_Message", objConnection);
            ob.CommandType = CommandType.StoredProcedure;
            ob.Parameters.AddWithValue("@Message_Company_Ref", message.Message_Company_Ref);
            ob.Parameters.AddWithValue("@Message_UserID", message.Message_UserID);
            ob.Parameters.AddWithValue("@Message_Subject", message.Message_Subject);
            ob.Parameters.AddWithValue("@Message_Date", message.Message_Date);
            ob.Parameters.AddWithValue("@Message_Body", message.Message_Body);
            // A null branch reaches AddWithValue as a null object, not as DBNull.Value.
            ob.Parameters.AddWithValue("@MessageUser_Branch_Ref", MessageUser_Branch_Ref);
          
            SqlParameter outputIdParam = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt) { Direction = System.Data.ParameterDirection.ReturnValue };
            ob.Parameters.Add(outputIdParam);
            objConnection.Open();
            ob.ExecuteNonQuery();
            // The procedure's return value becomes Message_ID on the caller's object; a null Value
            // converts to 0.
            message.Message_ID = Convert.ToInt64(outputIdParam.Value);
            objConnection.Close();
        }
        //-------------------------------------------------

        public static Pub_Message SelectPub_Message(long Message_ID)
        {
            // The object is created before the query, so an ID with no matching row returns an
            // empty instance with Message_ID 0 instead of null, and callers must check the ID to
            // tell the two apart.
            Pub_Message ob = new Pub_Message();
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectPub_Message", objConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Message_ID", Message_ID);
            objConnection.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                if (dr["Message_UserID"] != DBNull.Value)
                    ob.Message_UserID =  Guid.Parse(dr["Message_UserID"].ToString());
                if (dr["Message_Date"] != DBNull.Value)
                    ob.Message_Date = Convert.ToDateTime(dr["Message_Date"]);
                if (dr["Message_ID"] != DBNull.Value)
                    ob.Message_ID = Convert.ToInt64(dr["Message_ID"]);
                if (dr["Message_Company_Ref"] != DBNull.Value)
                    ob.Message_Company_Ref = Convert.ToInt64(dr["Message_Company_Ref"]);
                if (dr["Message_Subject"] != DBNull.Value)
                    ob.Message_Subject = Convert.ToString(dr["Message_Subject"]);
                if (dr["Message_Body"] != DBNull.Value)
                    ob.Message_Body = Convert.ToString(dr["Message_Body"]);

            }
            // Only the first row is read; any further rows the procedure returns are discarded
            // when the reader closes.
            dr.Close();
            objConnection.Close();
            return ob;
        }
        //-------------------------------------------------
        public static void UpdatePub_Message(Pub_Message message)
        {
            // Unlike the other Update methods, this one sends every field, including the company
            // ref and user ID, so a partly filled object overwrites those columns with its
            // defaults.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand ob = new SqlCommand("UpdatePub_Message", objConnection);
            ob.CommandType = CommandType.StoredProcedure;
            ob.Parameters.AddWithValue("@Message_ID", message.Message_ID);
            ob.Parameters.AddWithValue("@Message_Company_Ref", message.Message_Company_Ref);
            ob.Parameters.AddWithValue("@Message_UserID", message.Message_UserID);
            ob.Parameters.AddWithValue("@Message_Subject", message.Message_Subject);
            ob.Parameters.AddWithValue("@Message_Date", message.Message_Date);
            ob.Parameters.AddWithValue("@Message_Body", message.Message_Body);
            objConnection.Open();
            ob.ExecuteNonQuery();
            objConnection.Close();
        }
        //-------------------------------------------------
        public static void UpdateMessageUserId(Guid OldUserID, Guid NewUserID)
        {
            // Passes the old and new user Guids to the procedure; which rows it rewrites is left
            // to the procedure, and nothing is returned to the caller.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand ob = new SqlCommand("UpdateMessageUserId", objConnection);
            ob.CommandType = CommandType.StoredProcedure;
            ob.Parameters.AddWithValue("@OldUserID", OldUserID);
            ob.Parameters.AddWithValue("@NewUserID", NewUserID);
            objConnection.Open();
            ob.ExecuteNonQuery();
            objConnection.Close();
        }
    }
    /// <summary>
    /// Link row between a message and a stored file. The file name and size travel with it on
    /// select but are never sent on insert.
    /// </summary>
    public class Pub_MessageAttachment
    {
        public long MessageAttachment_ID { get; set; }
        /// <summary>
        /// Holds the message's ID; the misspelt name matches the parameter and column names used
        /// below, so they must all change together.
        /// </summary>
        public long MessageAttachment_Messgae_Ref { get; set; }
        public long MessageAttachment_MessageFile_Ref { get; set; }
        /// <summary>
        /// Filled only by SelectAllPub_MessageAttachment from columns the procedure returns
        /// alongside the attachment.
        /// </summary>
        public string MessageFile_FileName { get; set; }
        public long MessageFile_Size { get; set; }
      
        //--------------------------------------------------------------
        public static int DeletePub_MessageAttachment(long MessageAttachment_ID)
        {
            // Returns the row count ExecuteNonQuery reports; it takes the attachment ID, not the
            // message or file ID.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand ob = new SqlCommand("DeletePub_MessageAttachment", objConnection);
            ob.CommandType = CommandType.StoredProcedure;
            ob.Parameters.AddWithValue("@MessageAttachment_ID", MessageAttachment_ID);
            objConnection.Open();
            int result = ob.ExecuteNonQuery();
            objConnection.Close();
            return result;
        }
        //--------------------------------------------------------------
        public static void InsertPub_MessageAttachment(ref Pub_MessageAttachment attachment)
        {
            // Only the two refs are sent, so MessageFile_FileName and MessageFile_Size set on the
            // object are ignored here.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand ob = new SqlCommand("InsertPub_MessageAttachment", objConnection);
            ob.CommandType = CommandType.StoredProcedure;
            ob.Parameters.AddWithValue("@MessageAttachment_Messgae_Ref", attachment.MessageAttachment_Messgae_Ref);
            ob.Parameters.AddWithValue("@MessageAttachment_MessageFile_Ref", attachment.MessageAttachment_MessageFile_Ref);
           
            SqlParameter outputIdParam = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt) { Direction = System.Data.ParameterDirection.ReturnValue };
            ob.Parameters.Add(outputIdParam);
            objConnection.Open();
            ob.ExecuteNonQuery();
            // The ID comes from the procedure's return value and is 0 if that value is null.
            attachment.MessageAttachment_ID = Convert.ToInt64(outputIdParam.Value);
            objConnection.Close();
        }
        //--------------------------------------------------------------
        public static List<Pub_MessageAttachment> SelectAllPub_MessageAttachment(long MessageAttachment_Messgae_Ref)
        {
            // Returns every attachment row the procedure yields for one message ref, in the order
            // the procedure gives them.
            List<Pub_MessageAttachment> list = new List<Pub_MessageAttachment>();
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPub_MessageAttachment", objConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@MessageAttachment_Messgae_Ref", MessageAttachment_Messgae_Ref);
            objConnection.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                Pub_MessageAttachment ob = new Pub_MessageAttachment();
                if (dr["MessageAttachment_ID"] != DBNull.Value)
                    ob.MessageAttachment_ID = Convert.ToInt64(dr["MessageAttachment_ID"]);
                if (dr["MessageAttachment_Messgae_Ref"] != DBNull.Value)
                    ob.MessageAttachment_Messgae_Ref = Convert.ToInt64(dr["MessageAttachment_Messgae_Ref"]);
                if (dr["MessageAttachment_MessageFile_Ref"] != DBNull.Value)
                    ob.MessageAttachment_MessageFile_Ref = Convert.ToInt64(dr["MessageAttachment_MessageFile_Ref"]);
                // A NULL size leaves 0 and a NULL file name leaves null, so a row with no file
                // data still appears in the list.
                if (dr["MessageFile_Size"] != DBNull.Value)
                    ob.MessageFile_Size = Convert.ToInt64(dr["MessageFile_Size"]);
                if (dr["MessageFile_FileName"] != DBNull.Value)
                    ob.MessageFile_FileName = Convert.ToString(dr["MessageFile_FileName"]);
            
                list.Add(ob);
            }
            dr.Close();
            objConnection.Close();
            return list;
        }
        //--------------------------------------------------------------
        public static void UpdatePub_MessageUser_Read(Pub_MessageUser message)
        {
            // Takes a Pub_MessageUser although it sits in the attachment class; only its
            // MessageUser_ID and MessageUser_IsRead are sent, so the read flag of that one row is
            // set to whatever the object holds.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand ob = new SqlCommand("UpdatePub_MessageUser_Read", objConnection);
            ob.CommandType = CommandType.StoredProcedure;
            ob.Parameters.AddWithValue("@MessageUser_ID", message.MessageUser_ID);
            ob.Parameters.AddWithValue("@MessageUser_IsRead", message.MessageUser_IsRead);

            objConnection.Open();
            ob.ExecuteNonQuery();
            objConnection.Close();
        }
    }
    /// <summary>
    /// Stored-file metadata per company, with insert and delete only; no select or update method
    /// exists for it in this class.
    /// </summary>
    public class Pub_MessageFile
    {
        public long MessageFile_ID { get; set; }
        public long MessageFile_Company_Ref { get; set; }
        public string MessageFile_FileName { get; set; }
        public long MessageFile_Size { get; set; }


        #region "Insert - Delete"
        //------------------------------------------------------------------------------
        public static int DeletePub_MessageFile(long MessageFile_ID)
        {
            // Returns the row count ExecuteNonQuery reports for the delete procedure.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand ob = new SqlCommand("DeletePub_MessageFile", objConnection);
            ob.CommandType = CommandType.StoredProcedure;
            ob.Parameters.AddWithValue("@MessageFile_ID", MessageFile_ID);
            objConnection.Open();
            int result = ob.ExecuteNonQuery();
            objConnection.Close();
            return result;
        }
        //------------------------------------------------------------------------------
        public static void InsertPub_MessageFile(ref Pub_MessageFile file)
        {
            // Sends the company ref, file name and size; MessageFile_ID on the object is ignored
            // on the way in.
            SqlConnection objConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand ob = new SqlCommand("InsertPub_MessageFile", objConnection);
            ob.CommandType = CommandType.StoredProcedure;
            ob.Parameters.AddWithValue("@MessageFile_Company_Ref", file.MessageFile_Company_Ref);
            ob.Parameters.AddWithValue("@MessageFile_FileName", file.MessageFile_FileName);
            ob.Parameters.AddWithValue("@MessageFile_Size", file.MessageFile_Size);

            SqlParameter outputIdParam = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt) { Direction = System.Data.ParameterDirection.ReturnValue };
            ob.Parameters.Add(outputIdParam);
            objConnection.Open();
            ob.ExecuteNonQuery();
            // The procedure's return value becomes MessageFile_ID on the passed object, or 0 if
            // that value is null.
            file.MessageFile_ID = Convert.ToInt64(outputIdParam.Value);
            objConnection.Close();
        }
        #endregion
    }
}
