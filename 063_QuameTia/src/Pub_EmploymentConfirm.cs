/*
 * Records confirmation steps for an employment record. Each row ties an employment to the user who
 * confirmed it, the trend step being confirmed, a date and a description. Static methods delete,
 * insert, list, fetch and update rows through stored procedures, and each opens and closes its own
 * connection from the DefaultConnection string. The list query also carries the trend's title and
 * order and the user's first and last names, which the single-row fetch does not fill.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace QuameTia
{
/// <summary>
/// Summary description for Pub_EmploymentConfirm
/// </summary>
public class Pub_EmploymentConfirm
{
    //CRUD COMPLETE
    public long EmploymentConfirm_ID { get; set; }
    public long EmploymentConfirm_Employment_Ref { get; set; }
    public long EmploymentConfirm_User_Ref { get; set; }
    public long EmploymentConfirm_EmploymentTrend_Ref { get; set; }
    public DateTime EmploymentConfirm_Date { get; set; }
    public string EmploymentConfirm_Description { get; set; }
    //BindedData
    public string EmploymentTrend_Title { get; set; }
    /// <summary>
    /// These joined fields are filled only by SelectAllPub_EmploymentConfirm. Anywhere else, this
    /// order stays 0 and the title and names stay null.
    /// </summary>
    public long EmploymentTrend_Order { get; set; }
    public string User_FName { get; set; }
    public string User_LName { get; set; }

    /// <summary>
    /// Returns the affected-row count from ExecuteNonQuery, for example 1 when one confirmation was
    /// removed.
    /// </summary>
    public static int DeletePub_EmploymentConfirm(long EmploymentConfirm_ID)
    {
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("DeletePub_EmploymentConfirm", cnn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@EmploymentConfirm_ID", EmploymentConfirm_ID);

        cnn.Open();
        int reval = cmd.ExecuteNonQuery();
        cnn.Close();

        return reval;
    }

    /// <summary>
    /// All five data fields are sent, including the date set by the caller. The procedure's integer
    /// return value, read through the ReturnValue parameter, becomes EmploymentConfirm_ID on the
    /// passed object.
    /// </summary>
    public static void InsertPub_EmploymentConfirm(ref Pub_EmploymentConfirm confirm)
    {
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("InsertPub_EmploymentConfirm", cnn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@EmploymentConfirm_Employment_Ref", confirm.EmploymentConfirm_Employment_Ref);
        cmd.Parameters.AddWithValue("@EmploymentConfirm_User_Ref", confirm.EmploymentConfirm_User_Ref);
        cmd.Parameters.AddWithValue("@EmploymentConfirm_EmploymentTrend_Ref", confirm.EmploymentConfirm_EmploymentTrend_Ref);
        cmd.Parameters.AddWithValue("@EmploymentConfirm_Date", confirm.EmploymentConfirm_Date);
        cmd.Parameters.AddWithValue("@EmploymentConfirm_Description", confirm.EmploymentConfirm_Description);
        SqlParameter prmRETURN_VALUE = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
        prmRETURN_VALUE.Direction = ParameterDirection.ReturnValue;
        cmd.Parameters.Add(prmRETURN_VALUE);
        cnn.Open();
        cmd.ExecuteNonQuery();
        // The return value is available only after ExecuteNonQuery finishes, so this assignment
        // must follow that call.
        confirm.EmploymentConfirm_ID = Convert.ToInt64(prmRETURN_VALUE.Value);
        cnn.Close();
    }

    /// <summary>
    /// Builds one object per returned row for the given employment, in the order the procedure
    /// returns them. An employment with no confirmations yields an empty list, never null.
    /// </summary>
    public static List<Pub_EmploymentConfirm> SelectAllPub_EmploymentConfirm(long EmploymentConfirm_Employment_Ref)
    {
        List<Pub_EmploymentConfirm> reval = new List<Pub_EmploymentConfirm>();
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("SelectAllPub_EmploymentConfirm", cnn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@EmploymentConfirm_Employment_Ref", EmploymentConfirm_Employment_Ref);
        cnn.Open();
        SqlDataReader reader = cmd.ExecuteReader();
        while (reader.Read())
        {
            Pub_EmploymentConfirm row = new Pub_EmploymentConfirm();
            // Each column is copied only when it is not DBNull, so a missing description stays
            // null and a missing user reference stays 0.
            if (reader["EmploymentConfirm_Date"] != DBNull.Value) { row.EmploymentConfirm_Date = Convert.ToDateTime(reader["EmploymentConfirm_Date"]); }
            if (reader["EmploymentConfirm_ID"] != DBNull.Value) { row.EmploymentConfirm_ID = Convert.ToInt64(reader["EmploymentConfirm_ID"]); }
            if (reader["EmploymentConfirm_Employment_Ref"] != DBNull.Value) { row.EmploymentConfirm_Employment_Ref = Convert.ToInt64(reader["EmploymentConfirm_Employment_Ref"]); }
            if (reader["EmploymentConfirm_User_Ref"] != DBNull.Value) { row.EmploymentConfirm_User_Ref = Convert.ToInt64(reader["EmploymentConfirm_User_Ref"]); }
            if (reader["EmploymentConfirm_EmploymentTrend_Ref"] != DBNull.Value) { row.EmploymentConfirm_EmploymentTrend_Ref = Convert.ToInt64(reader["EmploymentConfirm_EmploymentTrend_Ref"]); }
            if (reader["EmploymentConfirm_Description"] != DBNull.Value) { row.EmploymentConfirm_Description = Convert.ToString(reader["EmploymentConfirm_Description"]); }
            // These four joined columns must be present in the procedure's result set, because the
            // reader's name indexer throws for a column it does not have.
            if(reader["EmploymentTrend_Order"] != DBNull.Value) { row.EmploymentTrend_Order = Convert.ToInt64(reader["EmploymentTrend_Order"]); }
            if (reader["EmploymentTrend_Title"] != DBNull.Value) { row.EmploymentTrend_Title = Convert.ToString(reader["EmploymentTrend_Title"]); }
            if (reader["User_FName"] != DBNull.Value) { row.User_FName = Convert.ToString(reader["User_FName"]); }
            if (reader["User_LName"] != DBNull.Value) { row.User_LName = Convert.ToString(reader["User_LName"]); }
            reval.Add(row);
        }
        reader.Close();
        cnn.Close();

        return reval;
    }

    /// <summary>
    /// When no row matches, the method returns a new object with EmploymentConfirm_ID 0 rather than
    /// null, so callers check the ID to detect a miss. Only the confirmation's own columns are
    /// read, so the trend and user fields stay empty.
    /// </summary>
    public static Pub_EmploymentConfirm SelectPub_EmploymentConfirm(long EmploymentConfirm_ID)
    {
        Pub_EmploymentConfirm reval = new Pub_EmploymentConfirm();
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("SelectPub_EmploymentConfirm", cnn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@EmploymentConfirm_ID", EmploymentConfirm_ID);
        cnn.Open();
        SqlDataReader reader = cmd.ExecuteReader();
        // Only the first row is read; any further rows the procedure returns are ignored.
        if (reader.Read())
        {
            if (reader["EmploymentConfirm_Date"] != DBNull.Value) { reval.EmploymentConfirm_Date = Convert.ToDateTime(reader["EmploymentConfirm_Date"]); }
            if (reader["EmploymentConfirm_ID"] != DBNull.Value) { reval.EmploymentConfirm_ID = Convert.ToInt64(reader["EmploymentConfirm_ID"]); }
            if (reader["EmploymentConfirm_Employment_Ref"] != DBNull.Value) { reval.EmploymentConfirm_Employment_Ref = Convert.ToInt64(reader["EmploymentConfirm_Employment_Ref"]); }
            if (reader["EmploymentConfirm_User_Ref"] != DBNull.Value) { reval.EmploymentConfirm_User_Ref = Convert.ToInt64(reader["EmploymentConfirm_User_Ref"]); }
            if (reader["EmploymentConfirm_EmploymentTrend_Ref"] != DBNull.Value) { reval.EmploymentConfirm_EmploymentTrend_Ref = Convert.ToInt64(reader["EmploymentConfirm_EmploymentTrend_Ref"]); }
            if (reader["EmploymentConfirm_Description"] != DBNull.Value) { reval.EmploymentConfirm_Description = Convert.ToString(reader["EmploymentConfirm_Description"]); }
        }
        reader.Close();
        cnn.Close();

        return reval;
    }

    /// <summary>
    /// Only the ID and description are passed to the procedure, so this call can change at most the
    /// description. The employment, user, trend and date values on the object are not sent.
    /// </summary>
    public static void UpdatePub_EmploymentConfirm(Pub_EmploymentConfirm confirm)
    {
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("UpdatePub_EmploymentConfirm", cnn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@EmploymentConfirm_ID", confirm.EmploymentConfirm_ID);
        cmd.Parameters.AddWithValue("@EmploymentConfirm_Description", confirm.EmploymentConfirm_Description);
        cnn.Open();
        cmd.ExecuteNonQuery();
        cnn.Close();
    }
}
}
