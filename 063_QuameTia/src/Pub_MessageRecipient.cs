/*
 * Loads the recipient list of one message from SQL Server through the
 * SelectAllPub_MessageRecipient stored procedure and turns each returned row into a
 * Pub_MessageRecipient holding the recipient's user ID and both the user and customer name pairs.
 * The connection string is read from the DefaultConnection entry of the application configuration
 * on every call, and the connection is opened, read and closed within the single method.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
namespace QuameTia
{
  public class Pub_MessageRecipient
  {
    public long MessageRecipient_ID { get; set; }
    public long MessageRecipient_Message_Ref { get; set; }
    public Guid MessageRecipient_UserID { get; set; }
    public string User_FName { get; set; }
    public string User_LName { get; set; }
    public string Customer_FName { get; set; }
    public string Customer_LName { get; set; }
    /// <summary>
    /// Returns one object per row, in the order the procedure yields them; a message with no
    /// recipients gives an empty list, never null.
    /// </summary>
    public static List<Pub_MessageRecipient> SelectAllPub_MessageRecipient(long MessageRecipient_Message_Ref)
    {
    //Get an instance of the database Object
    List<Pub_MessageRecipient> dt = new List<Pub_MessageRecipient>();
    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand c = new SqlCommand("SelectAllPub_MessageRecipient", con);
    c.CommandType = CommandType.StoredProcedure;
    //Add the parameters
    c.Parameters.AddWithValue("@MessageRecipient_Message_Ref", MessageRecipient_Message_Ref);
    con.Open();
    SqlDataReader dr = c.ExecuteReader();
    //Parse the result
    while (dr.Read())
    {
      Pub_MessageRecipient a = new Pub_MessageRecipient();
      // A column holding DBNull is skipped, so its property keeps its default: Guid.Empty for the
      // user ID, 0 for the longs, null for the names. The Guid is parsed from the value's text
      // form.
      if (dr["MessageRecipient_UserID"] != DBNull.Value) { a.MessageRecipient_UserID = Guid.Parse(dr["MessageRecipient_UserID"].ToString()); }
      if (dr["MessageRecipient_ID"] != DBNull.Value) { a.MessageRecipient_ID = Convert.ToInt64(dr["MessageRecipient_ID"]); }
      if (dr["MessageRecipient_Message_Ref"] != DBNull.Value) { a.MessageRecipient_Message_Ref = Convert.ToInt64(dr["MessageRecipient_Message_Ref"]); }
      if (dr["User_FName"] != DBNull.Value) { a.User_FName = Convert.ToString(dr["User_FName"]); }
      if (dr["User_LName"] != DBNull.Value) { a.User_LName = Convert.ToString(dr["User_LName"]); }
      if (dr["Customer_FName"] != DBNull.Value) { a.Customer_FName = Convert.ToString(dr["Customer_FName"]); }
      if (dr["Customer_LName"] != DBNull.Value) { a.Customer_LName = Convert.ToString(dr["Customer_LName"]); }
      dt.Add(a);
    }
    //Close the connection
    dr.Close();
    con.Close();
    return dt;
    }
  }
}
