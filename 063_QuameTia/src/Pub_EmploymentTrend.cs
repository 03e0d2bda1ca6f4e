/*
 * Manages employment trend rows, each tied to an org level, with a title, a position in an order
 * and an archive flag. Static methods run stored procedures on their own connections from the
 * DefaultConnection string. Insert and update send no order value, so a row's position changes
 * only through the increase and decrease calls. The list by company also returns the org level's
 * name.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace QuameTia
{
/// <summary>
/// Summary description for Pub_EmploymentTrend
/// </summary>
public class Pub_EmploymentTrend
{
    public long EmploymentTrend_ID { get; set; }
    public long EmploymentTrend_OrgLevel_Ref { get; set; }
    public string EmploymentTrend_Title { get; set; }
    public long EmploymentTrend_Order { get; set; }
    public bool EmploymentTrend_Archive { get; set; }
    public string OrgLevel_Name { get; set; }

    /// <summary>
    /// Returns the affected-row count, for example 1 when the trend existed.
    /// </summary>
    public static int DeletePub_EmploymentTrend(long EmploymentTrend_ID)
    {
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("DeletePub_EmploymentTrend", cnn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@EmploymentTrend_ID", EmploymentTrend_ID);

        cnn.Open();
        int reval = cmd.ExecuteNonQuery();
        cnn.Close();

        return reval;
    }

    /// <summary>
    /// EmploymentTrend_Order is not sent, so any order set on the object is ignored and the new
    /// row's position is left to the procedure. The procedure's return value becomes
    /// EmploymentTrend_ID on the passed object.
    /// </summary>
    public static void InsertPub_EmploymentTrend(ref Pub_EmploymentTrend trend)
    {
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("InsertPub_EmploymentTrend", cnn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@EmploymentTrend_OrgLevel_Ref", trend.EmploymentTrend_OrgLevel_Ref);
        cmd.Parameters.AddWithValue("@EmploymentTrend_Title", trend.EmploymentTrend_Title);
        cmd.Parameters.AddWithValue("@EmploymentTrend_Archive", trend.EmploymentTrend_Archive);
        SqlParameter prmRETURN_VALUE = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
        prmRETURN_VALUE.Direction = ParameterDirection.ReturnValue;
        cmd.Parameters.Add(prmRETURN_VALUE);
        cnn.Open();
        cmd.ExecuteNonQuery();
        // Read after execution, because the ReturnValue parameter is filled only once the call
        // completes.
        trend.EmploymentTrend_ID = Convert.ToInt64(prmRETURN_VALUE.Value);
        cnn.Close();
    }

    public static List<Pub_EmploymentTrend> SelectAllPub_EmploymentTrend(long Company_ID, bool? EmploymentTrend_Archive = null)
    {
        List<Pub_EmploymentTrend> reval = new List<Pub_EmploymentTrend>();
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("SelectAllPub_EmploymentTrend", cnn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@Company_ID", Company_ID);
        if (EmploymentTrend_Archive.HasValue) { cmd.Parameters.AddWithValue("@EmploymentTrend_Archive", EmploymentTrend_Archive); }
        cnn.Open();
        SqlDataReader reader = cmd.ExecuteReader();
        while (reader.Read())
        {
            Pub_EmploymentTrend row = new Pub_EmploymentTrend();
            // DBNull columns are skipped, so a row with no org level name keeps a null
            // OrgLevel_Name and a missing archive flag reads as false.
            if (reader["EmploymentTrend_Archive"] != DBNull.Value) { row.EmploymentTrend_Archive = Convert.ToBoolean(reader["EmploymentTrend_Archive"]); }
            if (reader["EmploymentTrend_ID"] != DBNull.Value) { row.EmploymentTrend_ID = Convert.ToInt64(reader["EmploymentTrend_ID"]); }
            if (reader["EmploymentTrend_OrgLevel_Ref"] != DBNull.Value) { row.EmploymentTrend_OrgLevel_Ref = Convert.ToInt64(reader["EmploymentTrend_OrgLevel_Ref"]); }
            if (reader["EmploymentTrend_Order"] != DBNull.Value) { row.EmploymentTrend_Order = Convert.ToInt64(reader["EmploymentTrend_Order"]); }
            if (reader["EmploymentTrend_Title"] != DBNull.Value) { row.EmploymentTrend_Title = Convert.ToString(reader["EmploymentTrend_Title"]); }
            if (reader["OrgLevel_Name"] != DBNull.Value) { row.OrgLevel_Name = Convert.ToString(reader["OrgLevel_Name"]); }
            reval.Add(row);
        }
        reader.Close();
        cnn.Close();

        return reval;
    }

    /// <summary>
    /// Sends the ID, level, title and archive flag, but not the order, so the order value on the
    /// object has no effect here. Use the increase and decrease calls to move a row.
    /// </summary>
    public static void UpdatePub_EmploymentTrend(Pub_EmploymentTrend trend)
    {
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("UpdatePub_EmploymentTrend", cnn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@EmploymentTrend_ID", trend.EmploymentTrend_ID);
        cmd.Parameters.AddWithValue("@EmploymentTrend_OrgLevel_Ref", trend.EmploymentTrend_OrgLevel_Ref);
        cmd.Parameters.AddWithValue("@EmploymentTrend_Title", trend.EmploymentTrend_Title);
        cmd.Parameters.AddWithValue("@EmploymentTrend_Archive", trend.EmploymentTrend_Archive);
        cnn.Open();
        cmd.ExecuteNonQuery();
        cnn.Close();
    }

    /// <summary>
    /// Passes only the trend ID, so how the position changes is decided by the procedure. The
    /// result is the ExecuteNonQuery count of rows the procedure reports as changed.
    /// </summary>
    public static int IncreasePub_EmploymentTrendOrder(long EmploymentTrend_ID)
    {
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("IncreasePub_EmploymentTrendOrder", cnn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@EmploymentTrend_ID", EmploymentTrend_ID);

        cnn.Open();
        int reval = cmd.ExecuteNonQuery();
        cnn.Close();

        return reval;
    }

    /// <summary>
    /// Mirrors the increase call through DecreasePub_EmploymentTrendOrder: it takes the same single
    /// trend ID and returns the same kind of affected-row count.
    /// </summary>
    public static int DecreasePub_EmploymentTrendOrder(long EmploymentTrend_ID)
    {
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("DecreasePub_EmploymentTrendOrder", cnn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@EmploymentTrend_ID", EmploymentTrend_ID);

        cnn.Open();
        int reval = cmd.ExecuteNonQuery();
        cnn.Close();

        return reval;
    }
}
}
