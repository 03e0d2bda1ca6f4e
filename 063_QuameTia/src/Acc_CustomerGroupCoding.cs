/*
 * Stores and loads the records that tie a customer group to a coding entry, optionally scoped to a
 * branch, using SQL Server stored procedures. Each static method opens its own connection from the
 * "DefaultConnection" connection string, runs one procedure and closes the connection again, so
 * the methods share no state and can be called in any order. Insert sends the link's references
 * and writes the ID the procedure returns back into the caller's object. SelectAll turns every row
 * the procedure yields into a new object, and Delete removes one link by its ID.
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
/// Each instance is one link row; the first four properties mirror stored columns, while the last
/// two arrive only through SelectAll.
/// </summary>
public class Acc_CustomerGroupCoding
{
  #region Properties

  public long CustomerGroupCoding_ID {get;set;}
  public long CustomerGroupCoding_CustomerGroup_Ref {get;set;}
  public long CustomerGroupCoding_Coding_Ref {get;set;}
  /// <summary>
  /// Null means no branch: insert sends it as DBNull, and a DBNull read back leaves it null.
  /// </summary>
  public long? CustomerGroupCoding_Branch_Ref {get;set;}
  /// <summary>
  /// Never sent by insert, so values set here before inserting are ignored.
  /// </summary>
  public long? Coding_ShowCode {get;set;}
  public string Coding_ShowDes {get;set;}
  #endregion

  #region Methods

  
  
  
  //**** DeleteAcc_CustomerGroupCoding ****
  public static int DeleteAcc_CustomerGroupCoding(long CustomerGroupCoding_ID)
  {

    // Looked up by name on every call; if the entry is absent from configuration, the indexer
    // yields null and reading ConnectionString throws NullReferenceException.
    SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand cmd = new SqlCommand("DeleteAcc_CustomerGroupCoding",Conn);
    cmd.CommandType = CommandType.StoredProcedure;

    cmd.Parameters.AddWithValue("@CustomerGroupCoding_ID", CustomerGroupCoding_ID);

    Conn.Open();
    // Returns the row count the server reports, which is -1 when the procedure suppresses counts
    // with NOCOUNT.
    int result = cmd.ExecuteNonQuery();
    Conn.Close();

    return result;
  }





  //**** InsertAcc_CustomerGroupCoding ****
  public static void InsertAcc_CustomerGroupCoding(ref Acc_CustomerGroupCoding customerGroupCoding)
  {

    SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand cmd = new SqlCommand("InsertAcc_CustomerGroupCoding",Conn);
    cmd.CommandType = CommandType.StoredProcedure;


    cmd.Parameters.AddWithValue("@CustomerGroupCoding_CustomerGroup_Ref", customerGroupCoding.CustomerGroupCoding_CustomerGroup_Ref);
    cmd.Parameters.AddWithValue("@CustomerGroupCoding_Coding_Ref", customerGroupCoding.CustomerGroupCoding_Coding_Ref);
    // The object cast lets ?? mix long? with DBNull; a plain null would leave the parameter
    // without a value instead of passing SQL NULL.
    cmd.Parameters.AddWithValue("@CustomerGroupCoding_Branch_Ref", (object)customerGroupCoding.CustomerGroupCoding_Branch_Ref ?? DBNull.Value);

    // Captures the value of the procedure's RETURN statement, which this method treats as the new
    // row's ID.
    SqlParameter outputIdParam = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt)
    {
      Direction = ParameterDirection.ReturnValue
    };
    cmd.Parameters.Add(outputIdParam);

    Conn.Open();
    cmd.ExecuteNonQuery();

    // Read only after execution has finished; a RETURN of 42 sets CustomerGroupCoding_ID to 42 on
    // the caller's object.
    customerGroupCoding.CustomerGroupCoding_ID = Convert.ToInt64(outputIdParam.Value);
    Conn.Close();

  }





  //**** SelectAllAcc_CustomerGroupCoding ****
  public static List<Acc_CustomerGroupCoding> SelectAllAcc_CustomerGroupCoding (long CustomerGroupCoding_CustomerGroup_Ref, long? CustomerGroupCoding_Branch_Ref=null)
  {


    List<Acc_CustomerGroupCoding> customerGroupCodingList = new List<Acc_CustomerGroupCoding>();
    SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
    SqlCommand cmd = new SqlCommand("SelectAllAcc_CustomerGroupCoding", Conn);
    cmd.CommandType = CommandType.StoredProcedure;

    cmd.Parameters.AddWithValue("@CustomerGroupCoding_CustomerGroup_Ref", CustomerGroupCoding_CustomerGroup_Ref);
    // Without a branch the parameter is left out entirely, so the procedure falls back to its own
    // default for it.
    if (CustomerGroupCoding_Branch_Ref != null)
    {
      cmd.Parameters.AddWithValue("@CustomerGroupCoding_Branch_Ref", CustomerGroupCoding_Branch_Ref);
    }

    Conn.Open();
    // Columns are read by name below, so a result set lacking any of them throws
    // IndexOutOfRangeException.
    SqlDataReader reader = cmd.ExecuteReader();

    while (reader.Read())
    {
      Acc_CustomerGroupCoding customerGroupCoding = new Acc_CustomerGroupCoding();

      
      // A DBNull column leaves the property at its default, 0 for long and null for long? or
      // string.
      if (reader["CustomerGroupCoding_ID"] != DBNull.Value)
        customerGroupCoding.CustomerGroupCoding_ID = Convert.ToInt64(reader["CustomerGroupCoding_ID"]);

      if (reader["CustomerGroupCoding_CustomerGroup_Ref"] != DBNull.Value)
        customerGroupCoding.CustomerGroupCoding_CustomerGroup_Ref = Convert.ToInt64(reader["CustomerGroupCoding_CustomerGroup_Ref"]);
      

      if (reader["CustomerGroupCoding_Coding_Ref"] != DBNull.Value)
        customerGroupCoding.CustomerGroupCoding_Coding_Ref = Convert.ToInt64(reader["CustomerGroupCoding_Coding_Ref"]);

      if (reader["CustomerGroupCoding_Branch_Ref"] != DBNull.Value)
        customerGroupCoding.CustomerGroupCoding_Branch_Ref = Convert.ToInt64(reader["CustomerGroupCoding_Branch_Ref"]);

      if (reader["Coding_ShowCode"] != DBNull.Value)
        customerGroupCoding.Coding_ShowCode = Convert.ToInt64(reader["Coding_ShowCode"]);

      if (reader["Coding_ShowDes"] != DBNull.Value)
        customerGroupCoding.Coding_ShowDes = Convert.ToString(reader["Coding_ShowDes"]);


      customerGroupCodingList.Add(customerGroupCoding);
    }
    reader.Close();
    Conn.Close();


    // An empty result set yields an empty list, never null.
    return customerGroupCodingList;
  }






  #endregion
}
}
