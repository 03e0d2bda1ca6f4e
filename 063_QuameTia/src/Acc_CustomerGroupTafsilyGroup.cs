/*
 * Persists and reads the links between a customer group and a group record identified by
 * TafsilyGroup_Ref, with an optional branch reference, through three SQL Server stored procedures.
 * Every method builds a fresh connection from the "DefaultConnection" entry, executes its
 * procedure and closes the connection before returning, so no state is shared and no call order is
 * required. Inserting fills the caller's object with the ID the procedure returns. Listing filters
 * by customer group and, when given, by branch, and also brings back the linked group's name.
 * Deleting by ID reports the affected row count.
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
/// One instance per link row; TafsilyGroup_Name is read-only data joined in by the select procedure
/// and is not stored by insert.
/// </summary>
public class Acc_CustomerGroupTafsilyGroup
{
  #region Properties

  public long CustomerGroupTafsilyGroup_ID {get;set;}
  public long CustomerGroupTafsilyGroup_CustomerGroup_Ref {get;set;}
  public long CustomerGroupTafsilyGroup_TafsilyGroup_Ref {get;set;}
  /// <summary>
  /// A null branch is written as SQL NULL and comes back null when the column is DBNull.
  /// </summary>
  public long? CustomerGroupTafsilyGroup_Branch_Ref {get;set;}
  public string TafsilyGroup_Name { get; set; }
  #endregion

  #region Methods

  
  
  
  //**** DeleteAcc_CustomerGroupTafsilyGroup ****
  public static int DeleteAcc_CustomerGroupTafsilyGroup(long CustomerGroupTafsilyGroup_ID)
  {

    // Each call constructs its own connection; a missing configuration entry makes
    // ConnectionString throw NullReferenceException.
    SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand cmd = new SqlCommand("DeleteAcc_CustomerGroupTafsilyGroup",Conn);
    cmd.CommandType = CommandType.StoredProcedure;

    cmd.Parameters.AddWithValue("@CustomerGroupTafsilyGroup_ID", CustomerGroupTafsilyGroup_ID);

    Conn.Open();
    // The server's affected-row count, or -1 when the procedure runs with NOCOUNT on.
    int result = cmd.ExecuteNonQuery();
    Conn.Close();

    return result;
  }





  //**** InsertAcc_CustomerGroupTafsilyGroup ****
  public static void InsertAcc_CustomerGroupTafsilyGroup(ref Acc_CustomerGroupTafsilyGroup customerGroupTafsilyGroup)
  {

    SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand cmd = new SqlCommand("InsertAcc_CustomerGroupTafsilyGroup",Conn);
    cmd.CommandType = CommandType.StoredProcedure;


    cmd.Parameters.AddWithValue("@CustomerGroupTafsilyGroup_CustomerGroup_Ref", customerGroupTafsilyGroup.CustomerGroupTafsilyGroup_CustomerGroup_Ref);
    cmd.Parameters.AddWithValue("@CustomerGroupTafsilyGroup_TafsilyGroup_Ref", customerGroupTafsilyGroup.CustomerGroupTafsilyGroup_TafsilyGroup_Ref);
    // Casting to object lets the null case become DBNull.Value, so SQL receives NULL rather than
    // an unset parameter.
    cmd.Parameters.AddWithValue("@CustomerGroupTafsilyGroup_Branch_Ref", (object)customerGroupTafsilyGroup.CustomerGroupTafsilyGroup_Branch_Ref ?? DBNull.Value);

    // Receives the procedure's RETURN value, used as the generated ID.
    SqlParameter outputIdParam = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt)
    {
      Direction = ParameterDirection.ReturnValue
    };
    cmd.Parameters.Add(outputIdParam);

    Conn.Open();
    cmd.ExecuteNonQuery();

    // The value is available only after ExecuteNonQuery completes; for example a RETURN of 7 sets
    // CustomerGroupTafsilyGroup_ID to 7.
    customerGroupTafsilyGroup.CustomerGroupTafsilyGroup_ID = Convert.ToInt64(outputIdParam.Value);
    Conn.Close();

  }





  //**** SelectAllAcc_CustomerGroupTafsilyGroup ****
  public static List<Acc_CustomerGroupTafsilyGroup> SelectAllAcc_CustomerGroupTafsilyGroup (long CustomerGroupTafsilyGroup_CustomerGroup_Ref, long? CustomerGroupTafsilyGroup_Branch_Ref=null)
  {


    List<Acc_CustomerGroupTafsilyGroup> customerGroupTafsilyGroupList = new List<Acc_CustomerGroupTafsilyGroup>();
    SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand cmd = new SqlCommand("SelectAllAcc_CustomerGroupTafsilyGroup", Conn);
    cmd.CommandType = CommandType.StoredProcedure;


    cmd.Parameters.AddWithValue("@CustomerGroupTafsilyGroup_CustomerGroup_Ref", CustomerGroupTafsilyGroup_CustomerGroup_Ref);
    // The branch parameter is only added when a branch is given, leaving the procedure's default
    // in effect otherwise.
    if (CustomerGroupTafsilyGroup_Branch_Ref != null)
    {
     cmd.Parameters.AddWithValue("@CustomerGroupTafsilyGroup_Branch_Ref", CustomerGroupTafsilyGroup_Branch_Ref);
    }
    Conn.Open();
    // Fields are fetched by column name, so a column missing from the result throws
    // IndexOutOfRangeException.
    SqlDataReader reader = cmd.ExecuteReader();

    while (reader.Read())
    {
      Acc_CustomerGroupTafsilyGroup customerGroupTafsilyGroup = new Acc_CustomerGroupTafsilyGroup();

      
      // Each column is checked for DBNull first; a null column keeps the property default (0, or
      // null for the nullable and string fields).
      if (reader["CustomerGroupTafsilyGroup_ID"] != DBNull.Value)
        customerGroupTafsilyGroup.CustomerGroupTafsilyGroup_ID = Convert.ToInt64(reader["CustomerGroupTafsilyGroup_ID"]);

      if (reader["CustomerGroupTafsilyGroup_CustomerGroup_Ref"] != DBNull.Value)
        customerGroupTafsilyGroup.CustomerGroupTafsilyGroup_CustomerGroup_Ref = Convert.ToInt64(reader["CustomerGroupTafsilyGroup_CustomerGroup_Ref"]);
      

      if (reader["CustomerGroupTafsilyGroup_TafsilyGroup_Ref"] != DBNull.Value)
        customerGroupTafsilyGroup.CustomerGroupTafsilyGroup_TafsilyGroup_Ref = Convert.ToInt64(reader["CustomerGroupTafsilyGroup_TafsilyGroup_Ref"]);

      if (reader["CustomerGroupTafsilyGroup_Branch_Ref"] != DBNull.Value)
        customerGroupTafsilyGroup.CustomerGroupTafsilyGroup_Branch_Ref = Convert.ToInt64(reader["CustomerGroupTafsilyGroup_Branch_Ref"]);

      // Filled only here, from the joined result, since insert never sends a name.
      if (reader["TafsilyGroup_Name"] != DBNull.Value)
        customerGroupTafsilyGroup.TafsilyGroup_Name = Convert.ToString(reader["TafsilyGroup_Name"]);


      customerGroupTafsilyGroupList.Add(customerGroupTafsilyGroup);
    }
    reader.Close();
    Conn.Close();


    // No matching rows gives an empty list rather than null.
    return customerGroupTafsilyGroupList;
  }




  #endregion
}
}
