/*
 * Looks up one NCode value in RegisterReportView for a given RegisterCode and returns it as a
 * string. When no row matches or any error occurs, it returns an empty string.
 */
using System;
using System.Web.Configuration;
using System.Data.SqlClient;

public class Registration
{
	public Registration()
	{
	}
    public static String GetNCodeByRegCode(Object regCode)
    {
        String NCode = "";
        string webConfigConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(webConfigConnectionString);

        try
        {

            SqlCommand cmd = new SqlCommand("Select NCode From RegisterReportView Where RegisterCode=@RegisterCode", con);
            // A timeout of 0 lets the query wait with no time limit.
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@RegisterCode", regCode);
            con.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                // Only the first row is read; a NULL NCode converts to an empty string.
                NCode = Convert.ToString(dr[0]);
            }
            dr.Close();
        }
        catch
        {
        }
        finally
        {
            con.Close();
        }

        return NCode;
    }
}
