/*
 * Reads site text, payment gateway properties and payment percentages from the database through
 * stored procedures, and reads one flag from web.config. Each query method builds its own
 * connection from the SolmedexConnection string, absorbs any exception in an empty catch and
 * closes the connection in finally. As a result, a failed query returns the same starting value
 * (empty string or zero) as a query that finds no row. NeedConfirmMessages uses no database and
 * opens the root configuration on every call.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Web.Configuration;
using System.Web.UI;
using System.Security.Cryptography;

/// <summary>
/// شبکه  برای گرفتن اطلاعات سایت
/// </summary>
public class MyWebSite
{
    public MyWebSite()
    {
    }
    /// <summary>
    /// Returns the ItemTextFa column of the first row for the given key. Returns an empty string
    /// when there is no row or the query throws.
    /// </summary>
    public string GetItemTextFa(string ItemTypeName)
    {
        string Result = "";
        string StoredProcedure = "SelectItemTextFa";
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;




        SqlConnection conn = new SqlConnection(connectionString);
        SqlCommand cmd = new SqlCommand(StoredProcedure, conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@ItemTypeEn", ItemTypeName);
        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {

                Result = dr["ItemTextFa"].ToString();

            }
            dr.Close();
        }
        catch { }
        finally
        {
            conn.Close();
        }
        return Result;


    }
    /// <summary>
    /// Same lookup as GetItemTextFa, but through its own procedure and the ItemTextEn column.
    /// </summary>
    public string GetItemTextEn(string ItemTypeName)
    {
        string Result = "";
        string StoredProcedure = "SelectItemTextEn";
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;




        SqlConnection conn = new SqlConnection(connectionString);
        SqlCommand cmd = new SqlCommand(StoredProcedure, conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@ItemTypeEn", ItemTypeName);
        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {

                Result = dr["ItemTextEn"].ToString();

            }
            dr.Close();
        }
        catch { }
        finally
        {
            conn.Close();
        }
        return Result;


    }
    /// <summary>
    /// Joins every returned row into one string of PropName=PropValue pairs separated by '%', in
    /// row order. For example, rows (A, 1) and (B, 2) give "A=1%B=2", and no rows give an empty
    /// string.
    /// </summary>
    public string GetGetwayProp(int GetID)
    {
        string Result = "";
        string StoredProcedure = "GetGetwayProp";
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;




        SqlConnection conn = new SqlConnection(connectionString);
        SqlCommand cmd = new SqlCommand(StoredProcedure, conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@GetID", GetID);
        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                // The first pair is written without a leading separator, so the string neither
                // starts nor ends with '%'.
                if (Result == "")
                {
                    Result = dr["PropName"].ToString() + "=" + dr["PropValue"].ToString();
                }
                else
                {
                    Result = Result + "%" +dr["PropName"].ToString() + "=" + dr["PropValue"].ToString();
                }

            }
            dr.Close();
        }
        catch { }
        finally
        {
            conn.Close();
        }
        return Result;


    }
    /// <summary>
    /// Returns the GetwayID of the first row as an int. Returns 0 when there is no row, when the
    /// first column is null or when the conversion throws.
    /// </summary>
    public int GetSchoolGetwayType(int GetID) 
	{
        int Result = 0;
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;




        SqlConnection conn = new SqlConnection(connectionString);
        SqlCommand cmd = new SqlCommand("GetSchoolGetwayType", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        // A CommandTimeout of 0 lets the command wait with no time limit. GetForcePaymentPercent
        // sets the same value.
        cmd.CommandTimeout = 0;
        cmd.Parameters.AddWithValue("@GetID", GetID);
        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read() && !(dr.IsDBNull(0)))
            {
                Result = Convert.ToInt32(dr["GetwayID"].ToString());
            }
            dr.Close();
        }
        catch { }
        finally
        {
            conn.Close();
        }
        return Result;
    }

    /// <summary>
    /// Both ref values are reset to 0 before the query, so a missing row gives 0 and 0. If
    /// converting WaitPerc throws, the catch absorbs it and RegPerc keeps the value already read.
    /// </summary>
    public void GetForcePaymentPercent(string SchoolID, int Salary, ref int RegPerc, ref int WaitPerc)
    {
        RegPerc = 0;
        WaitPerc = 0;

        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;




        SqlConnection conn = new SqlConnection(connectionString);
        SqlCommand cmd = new SqlCommand("GetForcePaymentPercent", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandTimeout = 0;

        cmd.Parameters.AddWithValue("@SchoolID", SchoolID);
        cmd.Parameters.AddWithValue("@Salary", Salary);

        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                
                    RegPerc = Convert.ToInt32(dr["RegPerc"].ToString());
                    WaitPerc=Convert.ToInt32(dr["WaitPerc"].ToString());
              
            }
            dr.Close();
        }
        catch { }
        finally
        {
            conn.Close();
        }

    }

    /// <summary>
    /// بررسی تائید پیغام 1 برای تائید و صفر برای تائید نشدن پيام
    /// </summary>
    public bool NeedConfirmMessages()
    {
        // Only the exact value "1" returns true. A missing key or any other value, such as "true"
        // or " 1", returns false.
        System.Configuration.Configuration rootWebConfig =
           WebConfigurationManager.OpenWebConfiguration("~");

        System.Configuration.KeyValueConfigurationElement customSetting =
            rootWebConfig.AppSettings.Settings["NeedConfirmMessages"];
        if ((customSetting != null) && (customSetting.Value == "1"))
        {
            
            return true;
        }

        return false;
    }
}
