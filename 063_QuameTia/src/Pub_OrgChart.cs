using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
namespace QuameTia
{
  /// <summary>
  /// A department node; OrgChart_Parent_Ref links it to its parent, and a null parent marks a
  /// top-level node.
  /// </summary>
  public class Pub_OrgChart
  {
    public long OrgChart_ID { get; set; }
    public long OrgChart_Company_Ref { get; set; }
    public long? OrgChart_Parent_Ref { get; set; }
    public string OrgChart_Name { get; set; }
    /// <summary>
    /// Call CanDeleteOrgChart first; this call deletes without checking and returns the affected
    /// row count.
    /// </summary>
    public static int DeletePub_OrgChart(long OrgChart_ID)
    {
    //Get an instance of the database Object
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand c = new SqlCommand("DeletePub_OrgChart", con);
    c.CommandType = CommandType.StoredProcedure;
    //Add the parameters
    c.Parameters.AddWithValue("@OrgChart_ID", OrgChart_ID);
    //Execute the Delete & get back the deleted rows count
    con.Open();
    int result = c.ExecuteNonQuery();
    //Close the connection
    con.Close();
    return result;
    }
    public static void InsertPub_OrgChart(ref Pub_OrgChart orgChart)
    {
    //Get an instance of the database Object
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand c = new SqlCommand("InsertPub_OrgChart", con);
    c.CommandType = CommandType.StoredProcedure;
    //Add the parameters
    c.Parameters.AddWithValue("@OrgChart_Company_Ref", orgChart.OrgChart_Company_Ref);
    // A null parent is sent as DBNull, so a top-level node is stored with no parent.
    c.Parameters.AddWithValue("@OrgChart_Parent_Ref", (object)orgChart.OrgChart_Parent_Ref ?? DBNull.Value);
    c.Parameters.AddWithValue("@OrgChart_Name", orgChart.OrgChart_Name);
    SqlParameter otuput = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
    otuput.Direction = ParameterDirection.ReturnValue;
    c.Parameters.Add(otuput);
    //Execute the insert & get back the new ID
    con.Open();
    c.ExecuteNonQuery();
    orgChart.OrgChart_ID = Convert.ToInt64(otuput.Value);
    con.Close();
    }
    /// <summary>
    /// Company is not sent, so an update can never move a node to another company.
    /// </summary>
    public static void UpdatePub_OrgChart(Pub_OrgChart orgChart)
    {
    //Get an instance of the database Object
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand c = new SqlCommand("UpdatePub_OrgChart", con);
    c.CommandType = CommandType.StoredProcedure;
    //Add the parameters
    c.Parameters.AddWithValue("@OrgChart_ID", orgChart.OrgChart_ID);
    // Reparenting is not checked here for cycles; a node set under one of its own descendants
    // would give a loop in the tree.
    c.Parameters.AddWithValue("@OrgChart_Parent_Ref", (object)orgChart.OrgChart_Parent_Ref ?? DBNull.Value);
    c.Parameters.AddWithValue("@OrgChart_Name", orgChart.OrgChart_Name);
    con.Open();
    c.ExecuteNonQuery();
    con.Close();
    }
    /// <summary>
    /// With no parent given, the filter is left to the procedure's default, which may return the
    /// whole company or only the top level.
    /// </summary>
    public static List<Pub_OrgChart> SelectAllPub_OrgChart(long OrgChart_Company_Ref, long? OrgChart_Parent_Ref = null)
    {
    //Get an instance of the database Object
    List<Pub_OrgChart> dt = new List<Pub_OrgChart>();
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand c = new SqlCommand("SelectAllPub_OrgChart", con);
    c.CommandType = CommandType.StoredProcedure;
    //Add the parameters
    c.Parameters.AddWithValue("@OrgChart_Company_Ref", OrgChart_Company_Ref);
    if (OrgChart_Parent_Ref is long) { c.Parameters.AddWithValue("@OrgChart_Parent_Ref", OrgChart_Parent_Ref); }
    con.Open();
    SqlDataReader dr = c.ExecuteReader();
    //Parse the result
    while (dr.Read())
    {
      Pub_OrgChart a = new Pub_OrgChart();
      if (dr["OrgChart_ID"] != DBNull.Value) { a.OrgChart_ID = Convert.ToInt64(dr["OrgChart_ID"]); }
      if (dr["OrgChart_Company_Ref"] != DBNull.Value) { a.OrgChart_Company_Ref = Convert.ToInt64(dr["OrgChart_Company_Ref"]); }
      if (dr["OrgChart_Parent_Ref"] != DBNull.Value) { a.OrgChart_Parent_Ref = Convert.ToInt64(dr["OrgChart_Parent_Ref"]); }
      if (dr["OrgChart_Name"] != DBNull.Value) { a.OrgChart_Name = Convert.ToString(dr["OrgChart_Name"]); }
      dt.Add(a);
    }
    //Close the connection
    dr.Close();
    con.Close();
    return dt;
    }
    /// <summary>
    /// This loops over every row, so if several rows came back the last one would win; an unknown
    /// ID gives an object with ID 0.
    /// </summary>
    public static Pub_OrgChart SelectPub_OrgChart(long OrgChart_ID)
    {
    //Get an instance of the database Object
    Pub_OrgChart a = new Pub_OrgChart();
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand c = new SqlCommand("SelectPub_OrgChart", con);
    c.CommandType = CommandType.StoredProcedure;
    //Add the parameters
    c.Parameters.AddWithValue("@OrgChart_ID", OrgChart_ID);
    con.Open();
    SqlDataReader dr = c.ExecuteReader();
    //Parse the result
    while (dr.Read())
    {
      if (dr["OrgChart_ID"] != DBNull.Value) { a.OrgChart_ID = Convert.ToInt64(dr["OrgChart_ID"]); }
      if (dr["OrgChart_Company_Ref"] != DBNull.Value) { a.OrgChart_Company_Ref = Convert.ToInt64(dr["OrgChart_Company_Ref"]); }
      if (dr["OrgChart_Parent_Ref"] != DBNull.Value) { a.OrgChart_Parent_Ref = Convert.ToInt64(dr["OrgChart_Parent_Ref"]); }
      if (dr["OrgChart_Name"] != DBNull.Value) { a.OrgChart_Name = Convert.ToString(dr["OrgChart_Name"]); }
    }
    //Close the connection
    dr.Close();
    con.Close();
    return a;
    }
    /// <summary>
    /// Returns the procedure's first column as text; an empty result gives an empty string, and the
    /// text that allows deletion is defined by the procedure.
    /// </summary>
    public static string CanDeleteOrgChart(long OrgChart_ID)
    {
    //Get an instance of the database Object
    string result = "";
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand c = new SqlCommand("CanDeleteOrgChart", con);
    c.CommandType = CommandType.StoredProcedure;
    //Add the parameters
    c.Parameters.AddWithValue("@OrgChart_ID", OrgChart_ID);
    con.Open();
    SqlDataReader dr = c.ExecuteReader();
    //Parse the result
    if (dr.Read())
    {
      result = Convert.ToString(dr[0]);
    }
    //Close the connection
    dr.Close();
    con.Close();
    return result;
    }
  }
}
