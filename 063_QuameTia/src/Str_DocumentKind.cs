/*
 * Reads one document kind by its ID through the "SelectStr_DocumentKind" stored procedure on the
 * "DefaultConnection" connection string and copies the returned columns into a new object.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
  public class Str_DocumentKind
  {

    public long DocumentKind_ID { get; set; }

    public string DocumentKind_Name { get; set; }

    public bool DocumentKind_Kind { get; set; }

    public int DocumentKind_Type { get; set; }

    
 
    /// <summary>
    /// Opens its own connection for the one query and closes it afterwards; with no matching row
    /// the object is returned with defaults (ID 0, Name null, Kind false, Type 0).
    /// </summary>
    public static Str_DocumentKind SelectStr_DocumentKind(long DocumentKind_ID)
    {
      var documentKind = new Str_DocumentKind();
      var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
      var command = new SqlCommand("SelectStr_DocumentKind", conn);
      command.CommandType = CommandType.StoredProcedure;

      command.Parameters.AddWithValue("@DocumentKind_ID", DocumentKind_ID);
      conn.Open();
      var reader = command.ExecuteReader();
      if (reader.Read())
      {
        // Only non-NULL columns are copied, so a NULL in one column leaves that property at its
        // default while the other columns are still read.
        if (reader["DocumentKind_Type"] != DBNull.Value)
          documentKind.DocumentKind_Type = Convert.ToInt32(reader["DocumentKind_Type"]);
        if (reader["DocumentKind_Kind"] != DBNull.Value)
          documentKind.DocumentKind_Kind = Convert.ToBoolean(reader["DocumentKind_Kind"]);
        if (reader["DocumentKind_ID"] != DBNull.Value)
          documentKind.DocumentKind_ID = Convert.ToInt64(reader["DocumentKind_ID"]);
        if (reader["DocumentKind_Name"] != DBNull.Value)
          documentKind.DocumentKind_Name = Convert.ToString(reader["DocumentKind_Name"]);

      }
      reader.Close();
      conn.Close();

      return documentKind;
    }

  }
}
