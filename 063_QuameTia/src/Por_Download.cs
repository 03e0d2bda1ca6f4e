/*
 * Maps rows of the download table to Por_Download objects and back through stored procedures, one
 * static method per operation. Every method builds its own SqlConnection from the
 * DefaultConnection string in the application configuration, opens it just before executing and
 * closes it after reading. No connection or state is shared between calls, so they can run in any
 * order. Insert writes the new key back into the caller's object through its ref parameter, while
 * the two select methods fill objects column by column and skip database NULLs.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// Plain data holder for one download row; its properties are filled only by the static methods
    /// below, which take or return instances rather than acting on this.
    /// </summary>
    public class Por_Download
    {
       public Int64 Download_ID { get; set; }
       public Int64 Download_DownloadGroup_Ref { get; set; }
       public string Download_Title { get; set; }
       public string Download_Path { get; set; }
       public Int64 Download_Count { get; set; }
       /// <summary>
       /// Returns the row count the server reports for the procedure, so 0 means no row matched the
       /// ID; a procedure that turns off row counting reports -1 instead, so an exact 1 is not
       /// guaranteed.
       /// </summary>
       public static int DeletePor_Download(Int64 Download_ID)
       {
           SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
           SqlCommand Comm = new SqlCommand("DeletePor_Download", Conn) { CommandType = CommandType.StoredProcedure };
           Comm.Parameters.AddWithValue("@Download_ID", Download_ID);
           Conn.Open();
           int res = Comm.ExecuteNonQuery();
           Conn.Close();
           return res;
       }
       public static void InsertPor_Download(ref Por_Download download)
       {
           SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
           SqlCommand Comm = new SqlCommand("InsertPor_Download", Conn) { CommandType = CommandType.StoredProcedure };
           Comm.Parameters.AddWithValue("@Download_DownloadGroup_Ref", download.Download_DownloadGroup_Ref);
           Comm.Parameters.AddWithValue("@Download_Title", download.Download_Title);
           Comm.Parameters.AddWithValue("@Download_Path", download.Download_Path);
           Comm.Parameters.AddWithValue("@Download_Count", download.Download_Count);
           // Declared as BigInt to match the Int64 keys; a RETURN of 57, for example, sets
           // Download_ID to 57 after execution.
           SqlParameter Param = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt) { Direction = ParameterDirection.ReturnValue };
           Comm.Parameters.Add(Param);
           Conn.Open();
           Comm.ExecuteNonQuery();
           download.Download_ID = Convert.ToInt64(Param.Value);
           Conn.Close();
       }
       /// <summary>
       /// The title, path and Download_Count are sent (the public GetFile raises the count). The
       /// group reference on the object is ignored, so moving a file needs another procedure.
       /// </summary>
       public static void UpdatePor_Download(Por_Download download)
       {
           SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
           SqlCommand Comm = new SqlCommand("UpdatePor_Download", Conn) { CommandType = CommandType.StoredProcedure };
           Comm.Parameters.AddWithValue("@Download_ID", download.Download_ID);
           Comm.Parameters.AddWithValue("@Download_Title", download.Download_Title);
           Comm.Parameters.AddWithValue("@Download_Path", download.Download_Path);
           Comm.Parameters.AddWithValue("@Download_Count", download.Download_Count);
           Conn.Open();
           Comm.ExecuteNonQuery();
           Conn.Close();
       }
       /// <summary>
       /// Returns every download whose group reference matches, in the order the procedure gives;
       /// an unknown group yields an empty list, not null.
       /// </summary>
       public static List<Por_Download> SelectAllPor_Download(Int64 Download_DownloadGroup_Ref)
       {
           List<Por_Download> res = new List<Por_Download>();
           SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
           SqlCommand Comm = new SqlCommand("SelectAllPor_Download", Conn) { CommandType = CommandType.StoredProcedure };
           Comm.Parameters.AddWithValue("@Download_DownloadGroup_Ref", Download_DownloadGroup_Ref);
           Conn.Open();
           SqlDataReader Reader = Comm.ExecuteReader();
           while (Reader.Read())
           {
               Por_Download download = new Por_Download();
               // Columns are looked up by name, so their order in the result set does not matter;
               // a NULL column is skipped and leaves the property at its default of 0 or null.
               if (Reader["Download_ID"] != DBNull.Value) { download.Download_ID = Convert.ToInt64(Reader["Download_ID"]); }
               if (Reader["Download_DownloadGroup_Ref"] != DBNull.Value) { download.Download_DownloadGroup_Ref = Convert.ToInt64(Reader["Download_DownloadGroup_Ref"]); }
               if (Reader["Download_Count"] != DBNull.Value) { download.Download_Count = Convert.ToInt64(Reader["Download_Count"]); }
               if (Reader["Download_Title"] != DBNull.Value) { download.Download_Title = Convert.ToString(Reader["Download_Title"]); }
               if (Reader["Download_Path"] != DBNull.Value) { download.Download_Path = Convert.ToString(Reader["Download_Path"]); }
               res.Add(download);
           }
           Reader.Close();
           Conn.Close();
           return res;
       }
       /// <summary>
       /// Always returns a new object, never null: for SelectPor_Download(42) with no row 42, the
       /// reader yields nothing and the result has Download_ID 0 with null title and path, so
       /// callers must test the ID to detect a miss.
       /// </summary>
       public static Por_Download SelectPor_Download(Int64 Download_ID)
       {
           Por_Download res = new Por_Download();
           SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
           SqlCommand Comm = new SqlCommand("SelectPor_Download", Conn) { CommandType = CommandType.StoredProcedure };
           Comm.Parameters.AddWithValue("@Download_ID", Download_ID);
           Conn.Open();
           SqlDataReader Reader = Comm.ExecuteReader();
           // Only the first row is read; any further rows from the procedure are ignored.
           if (Reader.Read())
           {
               if (Reader["Download_ID"] != DBNull.Value) { res.Download_ID = Convert.ToInt64(Reader["Download_ID"]); }
               if (Reader["Download_DownloadGroup_Ref"] != DBNull.Value) { res.Download_DownloadGroup_Ref = Convert.ToInt64(Reader["Download_DownloadGroup_Ref"]); }
               if (Reader["Download_Count"] != DBNull.Value) { res.Download_Count = Convert.ToInt64(Reader["Download_Count"]); }
               if (Reader["Download_Title"] != DBNull.Value) { res.Download_Title = Convert.ToString(Reader["Download_Title"]); }
               if (Reader["Download_Path"] != DBNull.Value) { res.Download_Path = Convert.ToString(Reader["Download_Path"]); }
           }
           Reader.Close();
           Conn.Close();
           return res;
       }
    }
}
