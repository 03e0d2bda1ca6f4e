/*
 * Moves caller ID records between SQL Server stored procedures and Pub_CallerID objects, with one
 * static method per procedure. Every method opens its own connection from the DefaultConnection
 * connection string, binds parameters by name, runs the call and closes the connection, so calls
 * share no state. InsertPub_CallerID writes the generated key back onto the passed object, and
 * UpdatePub_CallerID and DeletePub_CallerID send that key as @CallerID_ID. The list methods take
 * paging and optional keyword and date filters. SelectAllPub_CallerIDCount takes the same filters
 * without the paging parameters. Readers check each column for DBNull and leave the property at
 * its default when it is null.
 */
namespace QuameTia;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

public class Pub_CallerID
{
    #region properties

    /// <summary>
    /// Zero on a new object until InsertPub_CallerID sets it from the procedure's return value;
    /// UpdatePub_CallerID and DeletePub_CallerID identify the row by it.
    /// </summary>
    public long CallerID_ID { get; set; }

    public long CallerID_Branch_Ref { get; set; }

    /// <summary>
    /// Nullable, so a record can have no customer link; a database null read back leaves it null
    /// rather than 0, and the same holds for CallerID_CustomerPhoneRel_Ref.
    /// </summary>
    public long? CallerID_Customer_Ref { get; set; }
    public long? CallerID_CustomerPhoneRel_Ref { get; set; }

    /// <summary>
    /// Read back with Convert.ToInt16, as are DeviceIndex, Ring and Time, so a stored value outside
    /// -32768..32767 throws OverflowException rather than being cut down.
    /// </summary>
    public short CallerID_LineIndex { get; set; }

    public short CallerID_DeviceIndex { get; set; }

    public string CallerID_PhoneNumber { get; set; }
    public short CallerID_Ring { get; set; }

    public short CallerID_Time { get; set; }

    /// <summary>
    /// A database null leaves this at DateTime.MinValue, because the readers skip the assignment
    /// instead of storing anything.
    /// </summary>
    public DateTime CallerID_Date { get; set; }

    public string CallerID_Action { get; set; }

    /// <summary>
    /// Together with CallerID_Branch_Ref this is the lookup key of SelectPub_CallerID; a null
    /// column leaves it at Guid.Empty.
    /// </summary>
    public Guid CallerID_GUID { get; set; }

    public string CallerID_Description { get; set; }

    #endregion

    #region customer

    /// <summary>
    /// The Customer_* fields and PhoneType_Name are filled only by SelectAllPub_CallerID from extra
    /// result columns; SelectPub_CallerID leaves them null, and insert and update never send them.
    /// </summary>
    public string Customer_FName { get; set; }

    public string Customer_LName { get; set; }

    public string Customer_LFName { get; set; }

    public string Customer_LLName { get; set; }

    #endregion

    #region customer phone

    public string PhoneType_Name { get; set; }

    #endregion

    #region methods

    /// <summary>
    /// Deletes by ID and returns the affected-row count that ExecuteNonQuery reports for the
    /// procedure, which is -1 if the procedure suppresses row counts.
    /// </summary>
    public static int DeletePub_CallerID(long CallerID_ID)
    {
        // The connection string is looked up by name on every call; if no DefaultConnection entry
        // exists, the indexer yields null and the ConnectionString access throws.
        SqlConnection con = new(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

        SqlCommand cmd = new("DeletePub_CallerID", con)
        {
            CommandType = System.Data.CommandType.StoredProcedure
        };

        cmd.Parameters.AddWithValue("@CallerID_ID", CallerID_ID);

        con.Open();
        int res = cmd.ExecuteNonQuery();
        con.Close();

        return res;
    }

    /// <summary>
    /// Fills the passed object in place: every stored field except CallerID_ID is sent, and once
    /// the call returns, its CallerID_ID holds the new key.
    /// </summary>
    public static void InsertPub_CallerID(ref Pub_CallerID callerId)
    {
        SqlConnection con = new(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

        SqlCommand cmd = new("InsertPub_CallerID", con)
        {
            CommandType = System.Data.CommandType.StoredProcedure
        };

        cmd.Parameters.AddWithValue("@CallerID_Branch_Ref", callerId.CallerID_Branch_Ref);
        // A null customer or phone is passed as DBNull, so the procedure stores a database null.
        cmd.Parameters.AddWithValue("@CallerID_Customer_Ref", (object)callerId.CallerID_Customer_Ref ?? DBNull.Value);
        cmd.Parameters.AddWithValue("@CallerID_CustomerPhoneRel_Ref", (object)callerId.CallerID_CustomerPhoneRel_Ref ?? DBNull.Value);
        cmd.Parameters.AddWithValue("@CallerID_LineIndex", callerId.CallerID_LineIndex);
        cmd.Parameters.AddWithValue("@CallerID_DeviceIndex", callerId.CallerID_DeviceIndex);
        cmd.Parameters.AddWithValue("@CallerID_PhoneNumber", callerId.CallerID_PhoneNumber);
        cmd.Parameters.AddWithValue("@CallerID_Ring", callerId.CallerID_Ring);
        cmd.Parameters.AddWithValue("@CallerID_Time", callerId.CallerID_Time);
        cmd.Parameters.AddWithValue("@CallerID_Date", callerId.CallerID_Date);
        cmd.Parameters.AddWithValue("@CallerID_Action", callerId.CallerID_Action);
        cmd.Parameters.AddWithValue("@CallerID_GUID", callerId.CallerID_GUID);
        cmd.Parameters.AddWithValue("@CallerID_Description", callerId.CallerID_Description);

        // The procedure returns the new ID through its RETURN value rather than a result set, so
        // this BigInt ReturnValue parameter must be added before execution and read after it.
        SqlParameter returnParameter = new("@RETURN_VALUE", SqlDbType.BigInt)
        {
            Direction = ParameterDirection.ReturnValue
        };

        cmd.Parameters.Add(returnParameter);

        con.Open();
        cmd.ExecuteNonQuery();
        // Valid only after ExecuteNonQuery has run; Convert.ToInt64 unboxes the return value, so a
        // RETURN of 1052 sets CallerID_ID to 1052.
        callerId.CallerID_ID = Convert.ToInt64(returnParameter.Value);

        con.Close();
    }

    /// <summary>
    /// Overwrites every stored column from the object, keyed by CallerID_ID and also sending
    /// CallerID_GUID; the affected-row count from ExecuteNonQuery is not passed back to the caller.
    /// </summary>
    public static void UpdatePub_CallerID(Pub_CallerID callerId)
    {
        SqlConnection con = new(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

        SqlCommand cmd = new("UpdatePub_CallerID", con)
        {
            CommandType = System.Data.CommandType.StoredProcedure
        };

        cmd.Parameters.AddWithValue("@CallerID_ID", callerId.CallerID_ID);
        cmd.Parameters.AddWithValue("@CallerID_GUID", callerId.CallerID_GUID);
        cmd.Parameters.AddWithValue("@CallerID_Branch_Ref", callerId.CallerID_Branch_Ref);
        cmd.Parameters.AddWithValue("@CallerID_Customer_Ref", (object)callerId.CallerID_Customer_Ref ?? DBNull.Value);
        cmd.Parameters.AddWithValue("@CallerID_CustomerPhoneRel_Ref", (object)callerId.CallerID_CustomerPhoneRel_Ref ?? DBNull.Value);
        cmd.Parameters.AddWithValue("@CallerID_LineIndex", callerId.CallerID_LineIndex);
        cmd.Parameters.AddWithValue("@CallerID_DeviceIndex", callerId.CallerID_DeviceIndex);
        cmd.Parameters.AddWithValue("@CallerID_PhoneNumber", callerId.CallerID_PhoneNumber);
        cmd.Parameters.AddWithValue("@CallerID_Ring", callerId.CallerID_Ring);
        cmd.Parameters.AddWithValue("@CallerID_Time", callerId.CallerID_Time);
        cmd.Parameters.AddWithValue("@CallerID_Date", callerId.CallerID_Date);
        cmd.Parameters.AddWithValue("@CallerID_Action", callerId.CallerID_Action);
        cmd.Parameters.AddWithValue("@CallerID_Description", callerId.CallerID_Description);

        con.Open();
        cmd.ExecuteNonQuery();

        con.Close();
    }

    /// <summary>
    /// Always returns a new object: when no row matches the GUID and branch, it keeps its defaults
    /// (CallerID_ID 0, Guid.Empty, null strings), so a miss never shows up as null.
    /// </summary>
    public static Pub_CallerID SelectPub_CallerID(Guid CallerID_GUID, long CallerID_Branch_Ref)
    {
        Pub_CallerID callerId = new();

        SqlConnection con = new(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

        SqlCommand cmd = new("SelectPub_CallerID", con)
        {
            CommandType = System.Data.CommandType.StoredProcedure
        };

        cmd.Parameters.AddWithValue("@CallerID_GUID", CallerID_GUID);
        cmd.Parameters.AddWithValue("@CallerID_Branch_Ref", CallerID_Branch_Ref);

        con.Open();
        SqlDataReader dr = cmd.ExecuteReader();

        // Only the first row is read; any further rows the procedure returns are ignored.
        if (dr.Read())
        {
            if (dr["CallerID_GUID"] != DBNull.Value)
            {
                // The column value is turned into its string form and parsed back with Guid.Parse
                // to give the Guid.
                callerId.CallerID_GUID = Guid.Parse(dr["CallerID_GUID"].ToString());
            }

            if (dr["CallerID_LineIndex"] != DBNull.Value)
            {
                callerId.CallerID_LineIndex = Convert.ToInt16(dr["CallerID_LineIndex"]);
            }

            if (dr["CallerID_DeviceIndex"] != DBNull.Value)
            {
                callerId.CallerID_DeviceIndex = Convert.ToInt16(dr["CallerID_DeviceIndex"]);
            }

            if (dr["CallerID_Ring"] != DBNull.Value)
            {
                callerId.CallerID_Ring = Convert.ToInt16(dr["CallerID_Ring"]);
            }

            if (dr["CallerID_Time"] != DBNull.Value)
            {
                callerId.CallerID_Time = Convert.ToInt16(dr["CallerID_Time"]);
            }

            if (dr["CallerID_Date"] != DBNull.Value)
            {
                callerId.CallerID_Date = Convert.ToDateTime(dr["CallerID_Date"]);
            }

            if (dr["CallerID_ID"] != DBNull.Value)
            {
                callerId.CallerID_ID = Convert.ToInt64(dr["CallerID_ID"]);
            }

            if (dr["CallerID_Branch_Ref"] != DBNull.Value)
            {
                callerId.CallerID_Branch_Ref = Convert.ToInt64(dr["CallerID_Branch_Ref"]);
            }

            if (dr["CallerID_Customer_Ref"] != DBNull.Value)
            {
                callerId.CallerID_Customer_Ref = Convert.ToInt64(dr["CallerID_Customer_Ref"]);
            }

            if (dr["CallerID_CustomerPhoneRel_Ref"] != DBNull.Value)
            {
                callerId.CallerID_CustomerPhoneRel_Ref = Convert.ToInt64(dr["CallerID_CustomerPhoneRel_Ref"]);
            }

            if (dr["CallerID_PhoneNumber"] != DBNull.Value)
            {
                callerId.CallerID_PhoneNumber = Convert.ToString(dr["CallerID_PhoneNumber"]);
            }

            if (dr["CallerID_Action"] != DBNull.Value)
            {
                callerId.CallerID_Action = Convert.ToString(dr["CallerID_Action"]);
            }

            if (dr["CallerID_Description"] != DBNull.Value)
            {
                callerId.CallerID_Description = Convert.ToString(dr["CallerID_Description"]);
            }
        }

        dr.Close();
        con.Close();

        return callerId;
    }

    public static int SelectAllPub_CallerIDCount(long CallerID_Branch_Ref,
        string Keyword = null,
        DateTime? CallerID_DateFrom = null,
        DateTime? CallerID_DateTo = null)
    {
        int CallerIDCount = 0;

        SqlConnection con = new(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

        SqlCommand cmd = new("SelectAllPub_CallerIDCount", con);

        cmd.CommandType = System.Data.CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@CallerID_Branch_Ref", CallerID_Branch_Ref);

        if (Keyword != null)
        {
            cmd.Parameters.AddWithValue("@Keyword", Keyword);
        }

        if (CallerID_DateFrom != null)
        {
            cmd.Parameters.AddWithValue("@CallerID_DateFrom", CallerID_DateFrom);
        }

        if (CallerID_DateTo != null)
        {
            cmd.Parameters.AddWithValue("@CallerID_DateTo", CallerID_DateTo);
        }

        con.Open();

        SqlDataReader dr = cmd.ExecuteReader();

        if (dr.Read())
        {
            // The count comes from the first column of the first row; if the procedure returns no
            // row, the method returns the initial 0.
            CallerIDCount = Convert.ToInt32(dr[0]);
        }

        dr.Close();
        con.Close();

        return CallerIDCount;
    }

    public static List<Pub_CallerID> SelectAllPub_CallerID(int PageNo, int RowCount, long CallerID_Branch_Ref,
        string Keyword = null,
        DateTime? CallerID_DateFrom = null,
        DateTime? CallerID_DateTo = null)
    {
        List<Pub_CallerID> CallerIDList = new();

        SqlConnection con = new(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

        SqlCommand cmd = new("SelectAllPub_CallerID", con)
        {
            CommandType = System.Data.CommandType.StoredProcedure
        };

        cmd.Parameters.AddWithValue("@CallerID_Branch_Ref", CallerID_Branch_Ref);

        if (Keyword != null)
        {
            cmd.Parameters.AddWithValue("@Keyword", Keyword);
        }

        if (CallerID_DateFrom != null)
        {
            cmd.Parameters.AddWithValue("@CallerID_DateFrom", CallerID_DateFrom);
        }

        if (CallerID_DateTo != null)
        {
            cmd.Parameters.AddWithValue("@CallerID_DateTo", CallerID_DateTo);
        }

        cmd.Parameters.AddWithValue("@PageNo", PageNo);
        cmd.Parameters.AddWithValue("@RowCount", RowCount);

        con.Open();

        SqlDataReader dr = cmd.ExecuteReader();

        while (dr.Read())
        {
            Pub_CallerID callerId = new();

            if (dr["CallerID_GUID"] != DBNull.Value)
            {
                callerId.CallerID_GUID = Guid.Parse(dr["CallerID_GUID"].ToString());
            }

            if (dr["CallerID_LineIndex"] != DBNull.Value)
            {
                callerId.CallerID_LineIndex = Convert.ToInt16(dr["CallerID_LineIndex"]);
            }

            if (dr["CallerID_DeviceIndex"] != DBNull.Value)
            {
                callerId.CallerID_DeviceIndex = Convert.ToInt16(dr["CallerID_DeviceIndex"]);
            }

            if (dr["CallerID_Ring"] != DBNull.Value)
            {
                callerId.CallerID_Ring = Convert.ToInt16(dr["CallerID_Ring"]);
            }

            if (dr["CallerID_Time"] != DBNull.Value)
            {
                callerId.CallerID_Time = Convert.ToInt16(dr["CallerID_Time"]);
            }

            if (dr["CallerID_Date"] != DBNull.Value)
            {
                callerId.CallerID_Date = Convert.ToDateTime(dr["CallerID_Date"]);
            }

            if (dr["CallerID_ID"] != DBNull.Value)
            {
                callerId.CallerID_ID = Convert.ToInt64(dr["CallerID_ID"]);
            }

            if (dr["CallerID_Branch_Ref"] != DBNull.Value)
            {
                callerId.CallerID_Branch_Ref = Convert.ToInt64(dr["CallerID_Branch_Ref"]);
            }

            if (dr["CallerID_Customer_Ref"] != DBNull.Value)
            {
                callerId.CallerID_Customer_Ref = Convert.ToInt64(dr["CallerID_Customer_Ref"]);
            }

            if (dr["CallerID_CustomerPhoneRel_Ref"] != DBNull.Value)
            {
                callerId.CallerID_CustomerPhoneRel_Ref = Convert.ToInt64(dr["CallerID_CustomerPhoneRel_Ref"]);
            }

            if (dr["CallerID_Action"] != DBNull.Value)
            {
                callerId.CallerID_Action = Convert.ToString(dr["CallerID_Action"]);
            }

            if (dr["CallerID_PhoneNumber"] != DBNull.Value)
            {
                callerId.CallerID_PhoneNumber = Convert.ToString(dr["CallerID_PhoneNumber"]);
            }

            if (dr["CallerID_Description"] != DBNull.Value)
            {
                callerId.CallerID_Description = Convert.ToString(dr["CallerID_Description"]);
            }

            #region customer

            // Reading a column by name throws if the result set lacks it, so the procedure must
            // return Customer_FName, Customer_LName, Customer_LFName, Customer_LLName and
            // PhoneType_Name columns even when their values are null.
            if (dr["Customer_FName"] != DBNull.Value)
            {
                callerId.Customer_FName = Convert.ToString(dr["Customer_FName"]);
            }

            if (dr["Customer_LName"] != DBNull.Value)
            {
                callerId.Customer_LName = Convert.ToString(dr["Customer_LName"]);
            }

            if (dr["Customer_LFName"] != DBNull.Value)
            {
                callerId.Customer_LFName = Convert.ToString(dr["Customer_LFName"]);
            }

            if (dr["Customer_LLName"] != DBNull.Value)
            {
                callerId.Customer_LLName = Convert.ToString(dr["Customer_LLName"]);
            }

            #endregion

            #region phonetype

            if (dr["PhoneType_Name"] != DBNull.Value)
            {
                callerId.PhoneType_Name = Convert.ToString(dr["PhoneType_Name"]);
            }

            #endregion

            CallerIDList.Add(callerId);
        }

        dr.Close();
        con.Close();

        return CallerIDList;
    }

    /// <summary>
    /// Makes the same procedure call as SelectAllPub_CallerID but returns the raw result set as a
    /// DataTable named after the procedure, with whatever columns the procedure returns. Unlike the
    /// other two methods, it treats an empty Keyword like null and does not send it.
    /// </summary>
    public static DataTable SelectAllPub_CallerIDDT(int PageNo, int RowCount, long CallerID_Branch_Ref,
        string Keyword = null,
        DateTime? CallerID_DateFrom = null,
        DateTime? CallerID_DateTo = null)
    {
        DataTable dt = new("SelectAllPub_CallerID");

        SqlConnection con = new(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

        SqlCommand cmd = new("SelectAllPub_CallerID", con)
        {
            CommandType = System.Data.CommandType.StoredProcedure
        };

        cmd.Parameters.AddWithValue("@CallerID_Branch_Ref", CallerID_Branch_Ref);

        if (!string.IsNullOrEmpty(Keyword))
        {
            cmd.Parameters.AddWithValue("@Keyword", Keyword);
        }

        if (CallerID_DateFrom != null)
        {
            cmd.Parameters.AddWithValue("@CallerID_DateFrom", CallerID_DateFrom);
        }

        if (CallerID_DateTo != null)
        {
            cmd.Parameters.AddWithValue("@CallerID_DateTo", CallerID_DateTo);
        }

        cmd.Parameters.AddWithValue("@PageNo", PageNo);
        cmd.Parameters.AddWithValue("@RowCount", RowCount);

        SqlDataAdapter da = new(cmd);

        // Because the connection is already open when Fill runs, the adapter leaves it open
        // afterwards, so the explicit Close below is what ends it.
        con.Open();

        da.Fill(dt);
        con.Close();

        return dt;
    }
	
	#endregion
}
