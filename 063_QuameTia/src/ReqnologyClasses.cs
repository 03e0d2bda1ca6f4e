/*
 * Maps request-tracking records to SQL Server stored procedures, one static method per procedure,
 * with each procedure named after its method. Every method builds its own connection from the
 * "DefaultConnection" connection string and opens it just before executing. Each method then
 * either sends an object's properties as parameters or reads result rows back into new objects.
 * Insert methods read the stored procedure's return value and write it onto the passed object as
 * the new ID. List methods send an optional filter only when it has a value, so the procedure's
 * own parameter default decides what an omitted filter means. The request list is paged through
 * PageNo and RowCount, and a separate count method takes the same filters without paging.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    #region -------------[Req_Request]-------------
    #region --------------Properties-------------
    public partial class Req_Request
    {
        /// <summary>
        /// Key of the request: zero on a new object until InsertReq_Request writes the procedure's
        /// return value here, and read back from the Request_ID column by the select methods.
        /// </summary>
        public long Request_ID { get; set; }
        /// <summary>
        /// Not sent by UpdateReq_Request, so after insert this value can only be changed by code
        /// outside these methods.
        /// </summary>
        public long Request_Branch_Ref { get; set; }
        /// <summary>
        /// Like Request_Branch_Ref, this is sent on insert but never on update.
        /// </summary>
        public long Request_Customer_Ref { get; set; }
        public long Request_RequestType_Ref { get; set; }
        public long Request_RequestStatus_Ref { get; set; }
        /// <summary>
        /// Nullable, unlike the other _Ref values; a null is sent as DBNull.Value on insert and
        /// update, and is left null on read when the column is a database null.
        /// </summary>
        public long? Request_CompletedUser_Ref { get; set; }
        public string Request_Subject { get; set; }
        public DateTime Request_Date { get; set; }
        public string Request_Body { get; set; }
        /// <summary>
        /// A byte, so reading a Request_Priority column value outside 0 to 255 makes Convert.ToByte
        /// throw an OverflowException.
        /// </summary>
        public byte Request_Priority { get; set; }
        /// <summary>
        /// Null while the request has no completion date; the select methods only set it when the
        /// column is not a database null.
        /// </summary>
        public DateTime? Request_CompletedDate { get; set; }

        /// <summary>
        /// These display values are never sent to the database; only the select methods fill them
        /// from columns the procedures return, and SelectReq_Request leaves the three name fields
        /// null.
        /// </summary>
        public string RequestType_Name { get; set; }
        /// <summary>
        /// Read only by SelectAllReq_Request, from a column of the same name.
        /// </summary>
        public string MaxRequestType_Name { get; set; }
        public string RequestStatus_Name { get; set; }
        /// <summary>
        /// Filled by both SelectAllReq_Request and SelectReq_Request, together with the customer's
        /// first and last name below.
        /// </summary>
        public string Customer_NCode { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
    }
    #endregion
    #region --------------Methods---------------
    public partial class Req_Request
    {
        /// <summary>
        /// Sends every stored field except Request_ID, then writes the procedure's return value
        /// onto request as its new ID; for example, a return of 42 leaves request.Request_ID at 42.
        /// </summary>
        static public void InsertReq_Request(ref Req_Request request)
        {
            // If the "DefaultConnection" entry is missing, the indexer returns null and reading
            // ConnectionString throws before any database work starts.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("InsertReq_Request", con);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Request_Branch_Ref", request.Request_Branch_Ref);
            cmd.Parameters.AddWithValue("@Request_Customer_Ref", request.Request_Customer_Ref);
            cmd.Parameters.AddWithValue("@Request_RequestType_Ref", request.Request_RequestType_Ref);
            cmd.Parameters.AddWithValue("@Request_RequestStatus_Ref", request.Request_RequestStatus_Ref);
            // Request_CompletedUser_Ref and Request_CompletedDate are nullable and an unset value is
            // sent as a database null, so a new request normally goes in with both unset.
            cmd.Parameters.AddWithValue("@Request_CompletedUser_Ref", (object)request.Request_CompletedUser_Ref ?? DBNull.Value);
            // Unlike the two nullable fields, a null subject or body is passed as a plain null
            // rather than DBNull.Value.
            cmd.Parameters.AddWithValue("@Request_Subject", request.Request_Subject);
            cmd.Parameters.AddWithValue("@Request_Date", request.Request_Date);
            cmd.Parameters.AddWithValue("@Request_Body", request.Request_Body);
            cmd.Parameters.AddWithValue("@Request_Priority", request.Request_Priority);
            cmd.Parameters.AddWithValue("@Request_CompletedDate", (object)request.Request_CompletedDate ?? DBNull.Value);

            // A ReturnValue parameter gets no input value; SqlClient fills it with the procedure's
            // RETURN result once the command has run.
            SqlParameter retVal = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            retVal.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(retVal);

            con.Open();
            cmd.ExecuteNonQuery();
            // The return value is only available after ExecuteNonQuery completes, so it has to be
            // read at this point and not before.
            request.Request_ID = Convert.ToInt64(retVal.Value);
            con.Close();
        }
        /// <summary>
        /// Returns one page of requests for a branch. Request_Branch_Ref, PageNo and RowCount are
        /// always sent, and each other filter is sent only when it is non-null. How the page number
        /// and row count select rows is decided inside the procedure.
        /// </summary>
        static public List<Req_Request> SelectAllReq_Request(
                                             int PageNo,
                                             int RowCount,
                                             long Request_Branch_Ref,
                                             long? Request_Customer_Ref = null,
                                             long? Request_RequestType_Ref = null,
                                             long? Request_RequestStatus_Ref = null,
                                             DateTime? Request_DateFrom = null,
                                             DateTime? Request_DateTo = null,
                                             long? User_ID = null)
        {
            // Stays empty when the procedure returns no rows, so callers get an empty list rather
            // than null.
            List<Req_Request> request_list = new List<Req_Request>();

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("SelectAllReq_Request", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Request_Branch_Ref", Request_Branch_Ref);
            // A null filter is left out of the parameter list entirely instead of being sent as
            // DBNull.Value, so the procedure sees its own default for it.
            if (Request_Customer_Ref != null)
                cmd.Parameters.AddWithValue("@Request_Customer_Ref", Request_Customer_Ref);
            if (Request_RequestType_Ref != null)
                cmd.Parameters.AddWithValue("@Request_RequestType_Ref", Request_RequestType_Ref);
            if (Request_RequestStatus_Ref != null)
                cmd.Parameters.AddWithValue("@Request_RequestStatus_Ref", Request_RequestStatus_Ref);
            if (Request_DateFrom != null)
                cmd.Parameters.AddWithValue("@Request_DateFrom", Request_DateFrom);
            if (Request_DateTo != null)
                cmd.Parameters.AddWithValue("@Request_DateTo", Request_DateTo);
            // User_ID has no matching property on Req_Request; it is only passed through to the
            // procedure as a filter.
            if (User_ID != null)
                cmd.Parameters.AddWithValue("@User_ID", User_ID);
            // Sent unconditionally, so every call must give a page number and a row count.
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);

            con.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            // One new object per row. Each column is checked against DBNull first, so a null
            // column leaves the property at its default: 0 for the longs and the byte,
            // DateTime.MinValue for Request_Date, and null for strings and nullable fields.
            while (reader.Read())
            {
                Req_Request request = new Req_Request();
                // Columns are looked up by name, and a column missing from the result set makes
                // the indexer throw, so the procedure must return every column named in this loop.
                if (reader["Request_Priority"] != DBNull.Value)
                    request.Request_Priority = Convert.ToByte(reader["Request_Priority"]);
                if (reader["Request_Date"] != DBNull.Value)
                    request.Request_Date = Convert.ToDateTime(reader["Request_Date"]);
                if (reader["Request_CompletedDate"] != DBNull.Value)
                    request.Request_CompletedDate = Convert.ToDateTime(reader["Request_CompletedDate"]);
                if (reader["Request_ID"] != DBNull.Value)
                    request.Request_ID = Convert.ToInt64(reader["Request_ID"]);
                if (reader["Request_Branch_Ref"] != DBNull.Value)
                    request.Request_Branch_Ref = Convert.ToInt64(reader["Request_Branch_Ref"]);
                if (reader["Request_Customer_Ref"] != DBNull.Value)
                    request.Request_Customer_Ref = Convert.ToInt64(reader["Request_Customer_Ref"]);
                if (reader["Request_RequestType_Ref"] != DBNull.Value)
                    request.Request_RequestType_Ref = Convert.ToInt64(reader["Request_RequestType_Ref"]);
                if (reader["Request_RequestStatus_Ref"] != DBNull.Value)
                    request.Request_RequestStatus_Ref = Convert.ToInt64(reader["Request_RequestStatus_Ref"]);
                if (reader["Request_CompletedUser_Ref"] != DBNull.Value)
                    request.Request_CompletedUser_Ref = Convert.ToInt64(reader["Request_CompletedUser_Ref"]);
                if (reader["Request_Subject"] != DBNull.Value)
                    request.Request_Subject = Convert.ToString(reader["Request_Subject"]);
                if (reader["Request_Body"] != DBNull.Value)
                    request.Request_Body = Convert.ToString(reader["Request_Body"]);

                // These joined names are read only here, not in SelectReq_Request.
                if (reader["RequestType_Name"] != DBNull.Value)
                    request.RequestType_Name = Convert.ToString(reader["RequestType_Name"]);
                if (reader["RequestStatus_Name"] != DBNull.Value)
                    request.RequestStatus_Name = Convert.ToString(reader["RequestStatus_Name"]);
                if (reader["MaxRequestType_Name"] != DBNull.Value)
                    request.MaxRequestType_Name = Convert.ToString(reader["MaxRequestType_Name"]);
                if (reader["Customer_NCode"] != DBNull.Value)
                    request.Customer_NCode = Convert.ToString(reader["Customer_NCode"]);
                if (reader["Customer_FName"] != DBNull.Value)
                    request.Customer_FName = Convert.ToString(reader["Customer_FName"]);
                if (reader["Customer_LName"] != DBNull.Value)
                    request.Customer_LName = Convert.ToString(reader["Customer_LName"]);
                request_list.Add(request);
            }
            // The reader is closed before the connection it reads from.
            reader.Close();
            con.Close();
            return request_list;
        }

        /// <summary>
        /// Counts the requests matching the same filters as SelectAllReq_Request, without PageNo
        /// and RowCount. A caller pairing the two must pass identical filters for the count to
        /// describe the same rows that are being paged.
        /// </summary>
        static public int SelectAllReq_RequestCount(
                                             long Request_Branch_Ref,
                                             long? Request_Customer_Ref = null,
                                             long? Request_RequestType_Ref = null,
                                             long? Request_RequestStatus_Ref = null,
                                             DateTime? Request_DateFrom = null,
                                             DateTime? Request_DateTo = null,
                                             long? User_ID = null)
        {
            int request_count = 0;

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("SelectAllReq_RequestCount", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Request_Branch_Ref", Request_Branch_Ref);
            // As in SelectAllReq_Request, a null filter is left out rather than sent as a database
            // null.
            if (Request_Customer_Ref != null)
                cmd.Parameters.AddWithValue("@Request_Customer_Ref", Request_Customer_Ref);
            if (Request_RequestType_Ref != null)
                cmd.Parameters.AddWithValue("@Request_RequestType_Ref", Request_RequestType_Ref);
            if (Request_RequestStatus_Ref != null)
                cmd.Parameters.AddWithValue("@Request_RequestStatus_Ref", Request_RequestStatus_Ref);
            if (Request_DateFrom != null)
                cmd.Parameters.AddWithValue("@Request_DateFrom", Request_DateFrom);
            if (Request_DateTo != null)
                cmd.Parameters.AddWithValue("@Request_DateTo", Request_DateTo);
            if (User_ID != null)
                cmd.Parameters.AddWithValue("@User_ID", User_ID);

            con.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            // Only the first column of the first row is read; if the procedure returns no row the
            // count stays 0.
            if (reader.Read())
            {
                request_count= Convert.ToInt32(reader[0]);
            }
            reader.Close();
            con.Close();
            
            return request_count;
        }

        /// <summary>
        /// Always returns a new object, even when no row matches; in that case every field stays at
        /// its default, so Request_ID is 0.
        /// </summary>
        static public Req_Request SelectReq_Request(long Request_ID)
        {
            Req_Request request = new Req_Request();

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("SelectReq_Request", con);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Request_ID", Request_ID);

            con.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            // Only the first row is read, and any further rows are ignored.
            if (reader.Read())
            {
                if (reader["Request_Priority"] != DBNull.Value)
                    request.Request_Priority = Convert.ToByte(reader["Request_Priority"]);
                if (reader["Request_Date"] != DBNull.Value)
                    request.Request_Date = Convert.ToDateTime(reader["Request_Date"]);
                if (reader["Request_CompletedDate"] != DBNull.Value)
                    request.Request_CompletedDate = Convert.ToDateTime(reader["Request_CompletedDate"]);
                if (reader["Request_ID"] != DBNull.Value)
                    request.Request_ID = Convert.ToInt64(reader["Request_ID"]);
                if (reader["Request_Branch_Ref"] != DBNull.Value)
                    request.Request_Branch_Ref = Convert.ToInt64(reader["Request_Branch_Ref"]);
                if (reader["Request_Customer_Ref"] != DBNull.Value)
                    request.Request_Customer_Ref = Convert.ToInt64(reader["Request_Customer_Ref"]);
                if (reader["Request_RequestType_Ref"] != DBNull.Value)
                    request.Request_RequestType_Ref = Convert.ToInt64(reader["Request_RequestType_Ref"]);
                if (reader["Request_RequestStatus_Ref"] != DBNull.Value)
                    request.Request_RequestStatus_Ref = Convert.ToInt64(reader["Request_RequestStatus_Ref"]);
                if (reader["Request_CompletedUser_Ref"] != DBNull.Value)
                    request.Request_CompletedUser_Ref = Convert.ToInt64(reader["Request_CompletedUser_Ref"]);
                if (reader["Request_Subject"] != DBNull.Value)
                    request.Request_Subject = Convert.ToString(reader["Request_Subject"]);
                if (reader["Request_Body"] != DBNull.Value)
                    request.Request_Body = Convert.ToString(reader["Request_Body"]);
                // The customer fields are read here, but RequestType_Name, RequestStatus_Name and
                // MaxRequestType_Name are not and stay null.
                if (reader["Customer_NCode"] != DBNull.Value)
                    request.Customer_NCode = Convert.ToString(reader["Customer_NCode"]);
                if (reader["Customer_FName"] != DBNull.Value)
                    request.Customer_FName = Convert.ToString(reader["Customer_FName"]);
                if (reader["Customer_LName"] != DBNull.Value)
                    request.Customer_LName = Convert.ToString(reader["Customer_LName"]);
            }
            reader.Close();
            con.Close();
            return request;
        }

        /// <summary>
        /// Rewrites the request identified by Request_ID with the type, status, completion user,
        /// subject, date, body, priority and completion date from the object. Branch and customer
        /// are not sent, so this method cannot change them.
        /// </summary>
        static public void UpdateReq_Request(Req_Request request)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("UpdateReq_Request", con);
            cmd.CommandType = CommandType.StoredProcedure;

            // Request_ID only picks the row to update; it is not changed here.
            cmd.Parameters.AddWithValue("@Request_ID", request.Request_ID);
            cmd.Parameters.AddWithValue("@Request_RequestType_Ref", request.Request_RequestType_Ref);
            cmd.Parameters.AddWithValue("@Request_RequestStatus_Ref", request.Request_RequestStatus_Ref);
            cmd.Parameters.AddWithValue("@Request_CompletedUser_Ref", (object)request.Request_CompletedUser_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Request_Subject", request.Request_Subject);
            cmd.Parameters.AddWithValue("@Request_Date", request.Request_Date);
            cmd.Parameters.AddWithValue("@Request_Body", request.Request_Body);
            cmd.Parameters.AddWithValue("@Request_Priority", request.Request_Priority);
            // A null completion date or completing user is sent as a database null, so the
            // stored value is cleared.
            cmd.Parameters.AddWithValue("@Request_CompletedDate", (object)request.Request_CompletedDate ?? DBNull.Value);

            con.Open();
            cmd.ExecuteNonQuery();
            con.Close();
        }

        /// <summary>
        /// Changes only the status of one request and leaves all its other stored fields as they
        /// are.
        /// </summary>
        static public void UpdateReq_Request_Status(
                                              long Request_ID,
                                              long Request_RequestStatus_Ref)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("UpdateReq_Request_Status", con);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Request_ID", Request_ID);
            cmd.Parameters.AddWithValue("@Request_RequestStatus_Ref", Request_RequestStatus_Ref);

            con.Open();
            cmd.ExecuteNonQuery();
            con.Close();
        }
    }
    #endregion
    #endregion [Req_Request]

    #region -------------[Req_RequestComment]-------------
    #region --------------Properties-------------
    public partial class Req_RequestComment
    {
        /// <summary>
        /// Zero on a new object until InsertReq_RequestComment writes the procedure's return value
        /// here.
        /// </summary>
        public long RequestComment_ID { get; set; }
        public long RequestComment_Request_Ref { get; set; }
        /// <summary>
        /// Nullable; a null value is sent as DBNull.Value on insert and left null on read.
        /// </summary>
        public long? RequestComment_User_Ref { get; set; }
        public DateTime RequestComment_Date { get; set; }
        public string RequestComment_Body { get; set; }
        public string RequestComment_File { get; set; }

        /// <summary>
        /// Filled only by SelectAllReq_RequestComment from columns returned by its procedure, and
        /// never sent to the database.
        /// </summary>
        public string User_FName { get; set; }
        public string User_LName { get; set; }
    }
    #endregion
    #region --------------Methods---------------
    public partial class Req_RequestComment
    {
        /// <summary>
        /// Stores one comment on a request and writes the procedure's return value onto comment as
        /// its new RequestComment_ID.
        /// </summary>
        static public void InsertReq_RequestComment(ref Req_RequestComment comment)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("InsertReq_RequestComment", con);
            cmd.CommandType = CommandType.StoredProcedure;

            // Links the comment to its request and is sent as is, with no check that the request
            // exists.
            cmd.Parameters.AddWithValue("@RequestComment_Request_Ref", comment.RequestComment_Request_Ref);
            cmd.Parameters.AddWithValue("@RequestComment_User_Ref", (object)comment.RequestComment_User_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@RequestComment_Date", comment.RequestComment_Date);
            cmd.Parameters.AddWithValue("@RequestComment_Body", comment.RequestComment_Body);
            // The attachment value is passed through as given, with null sent as a database null,
            // and is not checked here.
            cmd.Parameters.AddWithValue("@RequestComment_File", (object)comment.RequestComment_File ?? DBNull.Value);

            // Read the same way as in InsertReq_Request, after ExecuteNonQuery has completed.
            SqlParameter retVal = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            retVal.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(retVal);

            con.Open();
            cmd.ExecuteNonQuery();
            comment.RequestComment_ID = Convert.ToInt64(retVal.Value);
            con.Close();
        }

        /// <summary>
        /// Returns all comments of one request, in the order the procedure returns them, with the
        /// author's first and last name when those columns are not null.
        /// </summary>
        static public List<Req_RequestComment> SelectAllReq_RequestComment(
                                             long RequestComment_Request_Ref)
        {
            List<Req_RequestComment> comment_list = new List<Req_RequestComment>();

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("SelectAllReq_RequestComment", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@RequestComment_Request_Ref", RequestComment_Request_Ref);

            con.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            // A database null in any column leaves that property at its default, for example
            // DateTime.MinValue for RequestComment_Date.
            while (reader.Read())
            {
                Req_RequestComment comment = new Req_RequestComment();
                if (reader["RequestComment_Date"] != DBNull.Value)
                    comment.RequestComment_Date = Convert.ToDateTime(reader["RequestComment_Date"]);
                if (reader["RequestComment_ID"] != DBNull.Value)
                    comment.RequestComment_ID = Convert.ToInt64(reader["RequestComment_ID"]);
                if (reader["RequestComment_Request_Ref"] != DBNull.Value)
                    comment.RequestComment_Request_Ref = Convert.ToInt64(reader["RequestComment_Request_Ref"]);
                if (reader["RequestComment_User_Ref"] != DBNull.Value)
                    comment.RequestComment_User_Ref = Convert.ToInt64(reader["RequestComment_User_Ref"]);
                if (reader["RequestComment_Body"] != DBNull.Value)
                    comment.RequestComment_Body = Convert.ToString(reader["RequestComment_Body"]);
                if (reader["RequestComment_File"] != DBNull.Value)
                    comment.RequestComment_File = Convert.ToString(reader["RequestComment_File"]);
                if (reader["User_FName"] != DBNull.Value)
                    comment.User_FName = Convert.ToString(reader["User_FName"]);
                if (reader["User_LName"] != DBNull.Value)
                    comment.User_LName = Convert.ToString(reader["User_LName"]);
                comment_list.Add(comment);
            }
            reader.Close();
            con.Close();
            return comment_list;
        }
    }
    #endregion
    #endregion [Req_RequestComment]

    #region -------------[Req_RequestRefer]-------------
    #region --------------Properties-------------
    public partial class Req_RequestRefer
    {
        /// <summary>
        /// Set by InsertReq_RequestRefer from the procedure's return value.
        /// </summary>
        public long RequestRefer_ID { get; set; }
        public long RequestRefer_Request_Ref { get; set; }
        public long RequestRefer_RequestType_Ref { get; set; }
    }
    #endregion
    #region --------------Methods---------------
    public partial class Req_RequestRefer
    {
        /// <summary>
        /// Stores one record pairing a request with a request type and writes the new ID back onto
        /// refer; only these two reference values are sent.
        /// </summary>
        static public void InsertReq_RequestRefer(ref Req_RequestRefer refer)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("InsertReq_RequestRefer", con);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@RequestRefer_Request_Ref", refer.RequestRefer_Request_Ref);
            cmd.Parameters.AddWithValue("@RequestRefer_RequestType_Ref", refer.RequestRefer_RequestType_Ref);

            SqlParameter retVal = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            retVal.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(retVal);

            con.Open();
            cmd.ExecuteNonQuery();
            refer.RequestRefer_ID = Convert.ToInt64(retVal.Value);
            con.Close();
        }
    }
    #endregion
    #endregion [Req_RequestRefer]

    #region -------------[Req_RequestStatus]-------------
    #region --------------Properties-------------
    public partial class Req_RequestStatus
    {
        /// <summary>
        /// Filled from the RequestStatus_ID column, and only when that column is not a database
        /// null.
        /// </summary>
        public long RequestStatus_ID { get; set; }
        public string RequestStatus_Name { get; set; }
        /// <summary>
        /// Read as a plain string and passed on unchanged; nothing here checks its format.
        /// </summary>
        public string RequestStatus_Color { get; set; }
    }
    #endregion
    #region --------------Methods---------------
    public partial class Req_RequestStatus
    {
        /// <summary>
        /// Takes no parameters and returns every row the procedure gives, or an empty list when
        /// there are none.
        /// </summary>
        static public List<Req_RequestStatus> SelectAllReq_RequestStatus()
        {
            List<Req_RequestStatus> status_list = new List<Req_RequestStatus>();

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("SelectAllReq_RequestStatus", con);
            cmd.CommandType = CommandType.StoredProcedure;

            con.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                // Each row becomes a new status object; a null column leaves its property null or
                // 0.
                Req_RequestStatus status = new Req_RequestStatus();
                if (reader["RequestStatus_ID"] != DBNull.Value)
                    status.RequestStatus_ID = Convert.ToInt64(reader["RequestStatus_ID"]);
                if (reader["RequestStatus_Name"] != DBNull.Value)
                    status.RequestStatus_Name = Convert.ToString(reader["RequestStatus_Name"]);
                if (reader["RequestStatus_Color"] != DBNull.Value)
                    status.RequestStatus_Color = Convert.ToString(reader["RequestStatus_Color"]);
                status_list.Add(status);
            }
            reader.Close();
            con.Close();
            return status_list;
        }
    }
    #endregion
    #endregion [Req_RequestStatus]

    #region -------------[Req_RequestType]-------------
    #region --------------Properties-------------
    public partial class Req_RequestType
    {
        public long RequestType_ID { get; set; }
        /// <summary>
        /// Sent on insert and used as the required filter on select, but not sent by
        /// UpdateReq_RequestType.
        /// </summary>
        public long RequestType_Company_Ref { get; set; }
        public string RequestType_Name { get; set; }
        public bool RequestType_Archive { get; set; }
        public bool RequestType_Student { get; set; }
        public bool RequestType_Teacher { get; set; }
        public bool RequestType_Personel { get; set; }
        /// <summary>
        /// Never sent by the insert or update methods; it is only read back on select and can be
        /// used as a select filter.
        /// </summary>
        public byte RequestType_Kind { get; set; }
    }
    #endregion
    #region --------------Methods---------------
    public partial class Req_RequestType
    {
        /// <summary>
        /// Returns the row count ExecuteNonQuery reports for the procedure, which SQL Server
        /// reports as -1 when the procedure suppresses row counts. This method does not call
        /// CanDeleteRequestType.
        /// </summary>
        static public int DeleteReq_RequestType(long RequestType_ID)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("DeleteReq_RequestType", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@RequestType_ID", RequestType_ID);

            con.Open();
            int Result = cmd.ExecuteNonQuery();
            con.Close();
            return Result;
        }

        /// <summary>
        /// Sends the company, the name and the four flags, then writes the procedure's return value
        /// onto type as RequestType_ID; RequestType_Kind is not sent.
        /// </summary>
        static public void InsertReq_RequestType(ref Req_RequestType type)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("InsertReq_RequestType", con);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@RequestType_Company_Ref", type.RequestType_Company_Ref);
            cmd.Parameters.AddWithValue("@RequestType_Name", type.RequestType_Name);
            cmd.Parameters.AddWithValue("@RequestType_Archive", type.RequestType_Archive);
            cmd.Parameters.AddWithValue("@RequestType_Student", type.RequestType_Student);
            cmd.Parameters.AddWithValue("@RequestType_Teacher", type.RequestType_Teacher);
            cmd.Parameters.AddWithValue("@RequestType_Personel", type.RequestType_Personel);

            // Read the same way as in InsertReq_Request, after ExecuteNonQuery has completed.
            SqlParameter retVal = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            retVal.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(retVal);

            con.Open();
            cmd.ExecuteNonQuery();
            type.RequestType_ID = Convert.ToInt64(retVal.Value);
            con.Close();
        }

        /// <summary>
        /// Lists request types for one company. Each optional flag or kind filter is sent only when
        /// it has a value, so a null leaves that condition to the procedure's default.
        /// </summary>
        static public List<Req_RequestType> SelectAllReq_RequestType(
                                             long RequestType_Company_Ref,
                                             bool? RequestType_Archive = null,
                                             bool? RequestType_Student = null,
                                             bool? RequestType_Teacher = null,
                                             bool? RequestType_Personel = null,
                                             byte? RequestType_Kind = null)
        {
            List<Req_RequestType> type_list = new List<Req_RequestType>();

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("SelectAllReq_RequestType", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@RequestType_Company_Ref", RequestType_Company_Ref);
            // A bool? filter with value false is still sent, so false and null are different
            // requests to the procedure.
            if (RequestType_Archive != null)
                cmd.Parameters.AddWithValue("@RequestType_Archive", RequestType_Archive);
            if (RequestType_Student != null)
                cmd.Parameters.AddWithValue("@RequestType_Student", RequestType_Student);
            if (RequestType_Teacher != null)
                cmd.Parameters.AddWithValue("@RequestType_Teacher", RequestType_Teacher);
            if (RequestType_Personel != null)
                cmd.Parameters.AddWithValue("@RequestType_Personel", RequestType_Personel);
            if (RequestType_Kind != null)
                cmd.Parameters.AddWithValue("@RequestType_Kind", RequestType_Kind);

            con.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                Req_RequestType type = new Req_RequestType();
                // Convert.ToBoolean maps the bit column; a database null skips the assignment and
                // leaves the flag false.
                if (reader["RequestType_Archive"] != DBNull.Value)
                    type.RequestType_Archive = Convert.ToBoolean(reader["RequestType_Archive"]);
                if (reader["RequestType_Student"] != DBNull.Value)
                    type.RequestType_Student = Convert.ToBoolean(reader["RequestType_Student"]);
                if (reader["RequestType_Teacher"] != DBNull.Value)
                    type.RequestType_Teacher = Convert.ToBoolean(reader["RequestType_Teacher"]);
                if (reader["RequestType_Personel"] != DBNull.Value)
                    type.RequestType_Personel = Convert.ToBoolean(reader["RequestType_Personel"]);
                if (reader["RequestType_Kind"] != DBNull.Value)
                    type.RequestType_Kind = Convert.ToByte(reader["RequestType_Kind"]);
                if (reader["RequestType_ID"] != DBNull.Value)
                    type.RequestType_ID = Convert.ToInt64(reader["RequestType_ID"]);
                if (reader["RequestType_Company_Ref"] != DBNull.Value)
                    type.RequestType_Company_Ref = Convert.ToInt64(reader["RequestType_Company_Ref"]);
                if (reader["RequestType_Name"] != DBNull.Value)
                    type.RequestType_Name = Convert.ToString(reader["RequestType_Name"]);
                type_list.Add(type);
            }
            reader.Close();
            con.Close();
            return type_list;
        }

        /// <summary>
        /// Updates the name and the four flags of the type identified by RequestType_ID; the
        /// company and RequestType_Kind are not sent, so they keep their stored values.
        /// </summary>
        static public void UpdateReq_RequestType(Req_RequestType type)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("UpdateReq_RequestType", con);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@RequestType_ID", type.RequestType_ID);
            cmd.Parameters.AddWithValue("@RequestType_Name", type.RequestType_Name);
            cmd.Parameters.AddWithValue("@RequestType_Archive", type.RequestType_Archive);
            cmd.Parameters.AddWithValue("@RequestType_Student", type.RequestType_Student);
            cmd.Parameters.AddWithValue("@RequestType_Teacher", type.RequestType_Teacher);
            cmd.Parameters.AddWithValue("@RequestType_Personel", type.RequestType_Personel);

            con.Open();
            cmd.ExecuteNonQuery();
            con.Close();
        }

        /// <summary>
        /// Returns the first column of the first row from the procedure as a string. Result starts
        /// as an empty string and stays so when no row comes back.
        /// </summary>
        static public string CanDeleteRequestType(long RequestType_ID)
        {
            string Result = "";
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("CanDeleteRequestType", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@RequestType_ID", RequestType_ID);

            con.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            { 
                // Convert.ToString turns a database null into an empty string, so a null column
                // gives the same result as no row.
                Result = Convert.ToString(reader[0]);
            }
            reader.Close();
            con.Close();
            return Result;
        }

    }
    #endregion
    #endregion [Req_RequestType]

}
