/*
 * Maps one detail row of a document to a plain object and reads and writes such rows through
 * stored procedures on the "DefaultConnection" connection string. Each static method opens its own
 * connection, runs one procedure, copies parameters or result columns between the object and the
 * command, and closes the connection, so calls share no state and need no set order. Insertion
 * writes the new key back into the caller's object, selection builds a fresh object, and the
 * delete methods report what the procedure's execution returns.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
  public class Str_DocumentDtl
  {

    /// <summary>
    /// Primary key; stays 0 on an object that has not been inserted or that was selected by an ID
    /// with no matching row.
    /// </summary>
    public long DocumentDtl_ID { get; set; }

    public long DocumentDtl_Document_Ref { get; set; }

    /// <summary>
    /// The nullable references may be absent; insertion sends a null one as a database NULL, and
    /// selection leaves it null when the column is NULL.
    /// </summary>
    public long? DocumentDtl_Storage_Ref { get; set; }

    public long? DocumentDtl_DocumentDtl_Ref { get; set; }

    public long? DocumentDtl_OrderDtl_Ref { get; set; }

    public long DocumentDtl_Stuff_Ref { get; set; }

    public int DocumentDtl_Count { get; set; }

    public decimal DocumentDtl_UnitPrice { get; set; }

    public decimal DocumentDtl_Discount { get; set; }

    public string DocumentDtl_Description { get; set; }

    public int DocumentDtl_AddedTax { get; set; }

    /// <summary>
    /// Returns the count from ExecuteNonQuery for the deletion procedure; Year_ID is forwarded as
    /// given, so its default of null is sent as a null value.
    /// </summary>
    public static int DeleteStr_DocumentDtl(long DocumentDtl_ID, long? Year_ID = null)
    {
      var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
      var command = new SqlCommand("DeleteStr_DocumentDtl", conn);
      command.CommandType = CommandType.StoredProcedure;

      command.Parameters.AddWithValue("@DocumentDtl_ID", DocumentDtl_ID);
      command.Parameters.AddWithValue("@Year_ID", Year_ID);
      conn.Open();
      int result = command.ExecuteNonQuery();
      conn.Close();
      
      return result;
    }

    /// <summary>
    /// Deletes by the parent document reference, so one call covers every detail row the procedure
    /// matches for that document, and returns the count from ExecuteNonQuery.
    /// </summary>
    public static int DeleteAllStr_DocumentDtl(long DocumentDtl_Document_Ref)
    {
      var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
      var command = new SqlCommand("DeleteAllStr_DocumentDtl", conn);
      command.CommandType = CommandType.StoredProcedure;

      command.Parameters.AddWithValue("@DocumentDtl_Document_Ref", DocumentDtl_Document_Ref);
      conn.Open();
      int result = command.ExecuteNonQuery();
      conn.Close();
      
      return result;
    }

    /// <summary>
    /// Takes the object by ref and overwrites its DocumentDtl_ID with the procedure's return value;
    /// the other properties are only read.
    /// </summary>
    public static void InsertStr_DocumentDtl(ref Str_DocumentDtl documentDetails, long? Year_ID = null)
    {
      var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
      var command = new SqlCommand("InsertStr_DocumentDtl", conn);
      command.CommandType = CommandType.StoredProcedure;

      command.Parameters.AddWithValue("@DocumentDtl_Document_Ref", documentDetails.DocumentDtl_Document_Ref);
      // Casting to object first makes a null nullable box to null, so the ?? turns it into
      // DBNull.Value; for example, a null Storage_Ref is sent as NULL, while 5 is sent as 5.
      command.Parameters.AddWithValue("@DocumentDtl_Storage_Ref", (object)documentDetails.DocumentDtl_Storage_Ref ?? DBNull.Value);
      command.Parameters.AddWithValue("@DocumentDtl_DocumentDtl_Ref", (object)documentDetails.DocumentDtl_DocumentDtl_Ref ?? DBNull.Value);
      command.Parameters.AddWithValue("@DocumentDtl_OrderDtl_Ref", (object)documentDetails.DocumentDtl_OrderDtl_Ref ?? DBNull.Value);
      command.Parameters.AddWithValue("@DocumentDtl_Stuff_Ref", documentDetails.DocumentDtl_Stuff_Ref);
      command.Parameters.AddWithValue("@DocumentDtl_Count", documentDetails.DocumentDtl_Count);
      command.Parameters.AddWithValue("@DocumentDtl_UnitPrice", documentDetails.DocumentDtl_UnitPrice);
      command.Parameters.AddWithValue("@DocumentDtl_Discount", documentDetails.DocumentDtl_Discount);
      command.Parameters.AddWithValue("@DocumentDtl_Description", (object)documentDetails.DocumentDtl_Description ?? DBNull.Value);
      command.Parameters.AddWithValue("@DocumentDtl_AddedTax", documentDetails.DocumentDtl_AddedTax);
      command.Parameters.AddWithValue("@Year_ID", Year_ID);
      // The new key comes back as the procedure's return value rather than as a result set, so
      // this parameter carries it.
      var InsertedIdParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
      InsertedIdParameter.Direction = ParameterDirection.ReturnValue;
      command.Parameters.Add(InsertedIdParameter);
      
      conn.Open();
      command.ExecuteNonQuery();
      // The return value is read after ExecuteNonQuery has finished and before the connection
      // closes; Convert.ToInt64 turns it into the long key.
      documentDetails.DocumentDtl_ID = Convert.ToInt64(InsertedIdParameter.Value);
      conn.Close();
    }

    /// <summary>
    /// Builds a new object and fills it from the first row only; if no row comes back, the object
    /// keeps its defaults (ID 0, counts and prices 0, references and description null).
    /// </summary>
    public static Str_DocumentDtl SelectStr_DocumentDtl(long DocumentDtl_ID)
    {
      var documentDetails = new Str_DocumentDtl();
      var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
      var command = new SqlCommand("SelectStr_DocumentDtl", conn);
      command.CommandType = CommandType.StoredProcedure;

      command.Parameters.AddWithValue("@DocumentDtl_ID", DocumentDtl_ID);
      conn.Open();
      var reader = command.ExecuteReader();
      if (reader.Read())
      {
        // Each column is copied only when it is not NULL, so a NULL value leaves the property's
        // default, such as 0 for the count or null for a nullable reference.
        if (reader["DocumentDtl_Count"] != DBNull.Value)
          documentDetails.DocumentDtl_Count = Convert.ToInt32(reader["DocumentDtl_Count"]);
        if (reader["DocumentDtl_AddedTax"] != DBNull.Value)
          documentDetails.DocumentDtl_AddedTax = Convert.ToInt32(reader["DocumentDtl_AddedTax"]);
        if (reader["DocumentDtl_UnitPrice"] != DBNull.Value)
          documentDetails.DocumentDtl_UnitPrice = Convert.ToDecimal(reader["DocumentDtl_UnitPrice"]);
        if (reader["DocumentDtl_Discount"] != DBNull.Value)
          documentDetails.DocumentDtl_Discount = Convert.ToDecimal(reader["DocumentDtl_Discount"]);
        

        if (reader["DocumentDtl_ID"] != DBNull.Value)
          documentDetails.DocumentDtl_ID = Convert.ToInt64(reader["DocumentDtl_ID"]);
        if (reader["DocumentDtl_Document_Ref"] != DBNull.Value)
          documentDetails.DocumentDtl_Document_Ref = Convert.ToInt64(reader["DocumentDtl_Document_Ref"]);
        if (reader["DocumentDtl_Storage_Ref"] != DBNull.Value)
          documentDetails.DocumentDtl_Storage_Ref = Convert.ToInt64(reader["DocumentDtl_Storage_Ref"]);
        if (reader["DocumentDtl_DocumentDtl_Ref"] != DBNull.Value)
          documentDetails.DocumentDtl_DocumentDtl_Ref = Convert.ToInt64(reader["DocumentDtl_DocumentDtl_Ref"]);
        if (reader["DocumentDtl_OrderDtl_Ref"] != DBNull.Value)
          documentDetails.DocumentDtl_OrderDtl_Ref = Convert.ToInt64(reader["DocumentDtl_OrderDtl_Ref"]);
        if (reader["DocumentDtl_Stuff_Ref"] != DBNull.Value)
          documentDetails.DocumentDtl_Stuff_Ref = Convert.ToInt64(reader["DocumentDtl_Stuff_Ref"]);
        if (reader["DocumentDtl_Description"] != DBNull.Value)
          documentDetails.DocumentDtl_Description = Convert.ToString(reader["DocumentDtl_Description"]);
        

      }
      reader.Close();
      conn.Close();

      return documentDetails;
    }

    /// <summary>
    /// Returns the first column of the first row converted to bool; when the procedure returns no
    /// row the result stays false.
    /// </summary>
    public static bool CanDeleteStr_DocumentDtl(long DocumentDtl_ID)
    {
      var result = false;
      var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
      var command = new SqlCommand("CanDeleteStr_DocumentDtl", conn);
      command.CommandType = CommandType.StoredProcedure;

      command.Parameters.AddWithValue("@DocumentDtl_ID", DocumentDtl_ID);
      conn.Open();
      var reader = command.ExecuteReader();
      if (reader.Read())
      {
        result = Convert.ToBoolean(reader[0]);
      }
      reader.Close();
      conn.Close();

      return result;
    }

  }
}
