/*
 * Stores and loads download groups, each owned by a company and optionally a branch, through
 * stored procedures called over a fresh connection per method. Listing is paged:
 * SelectAllPor_DownloadGroup returns one page chosen by PageNo and RowCount.
 * SelectAllPor_DownloadGroupCount takes the same company, branch and active filters and returns
 * the total number of matches, so a caller passes identical filters to both to size its pager.
 * Optional filters are attached to the command only when they carry a value; an unset one is left
 * off rather than sent as NULL.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace QuameTia
{
    public class Por_DownloadGroup
    {
       public Int64 DownloadGroup_ID { get; set; }
       public Int64 DownloadGroup_Company_Ref { get; set; }
       /// <summary>
       /// Nullable because a group need not belong to a branch; the select method leaves it null
       /// when the column is NULL.
       /// </summary>
       public Int64? DownloadGroup_Branch_Ref { get; set; }
       public string DownloadGroup_Name { get; set; }
       public bool DownloadGroup_Active { get; set; }
       public static int DeletePor_DownloadGroup(Int64 DownloadGroup_ID)
       {
           SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
           SqlCommand Comm = new SqlCommand("DeletePor_DownloadGroup", Conn) { CommandType = CommandType.StoredProcedure };
           Comm.Parameters.AddWithValue("@DownloadGroup_ID", DownloadGroup_ID);
           Conn.Open();
           int res = Comm.ExecuteNonQuery();
           Conn.Close();
           return res;
       }
       /// <summary>
       /// The procedure's RETURN value becomes DownloadGroup_ID once ExecuteNonQuery completes, so
       /// the parameter can only be read after that call.
       /// </summary>
       public static void InsertPor_DownloadGroup(ref Por_DownloadGroup group)
       {
           SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
           SqlCommand Comm = new SqlCommand("InsertPor_DownloadGroup", Conn) { CommandType = CommandType.StoredProcedure };
           Comm.Parameters.AddWithValue("@DownloadGroup_Company_Ref", group.DownloadGroup_Company_Ref);
           Comm.Parameters.AddWithValue("@DownloadGroup_Branch_Ref", group.DownloadGroup_Branch_Ref);
           Comm.Parameters.AddWithValue("@DownloadGroup_Name", group.DownloadGroup_Name);
           Comm.Parameters.AddWithValue("@DownloadGroup_Active", group.DownloadGroup_Active);
           SqlParameter Param = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt) { Direction = ParameterDirection.ReturnValue };
           Comm.Parameters.Add(Param);
           Conn.Open();
           Comm.ExecuteNonQuery();
           group.DownloadGroup_ID = Convert.ToInt64(Param.Value);
           Conn.Close();
       }
       /// <summary>
       /// Sends only the ID, name and active flag, so a change to the company or branch reference
       /// on the object never reaches the procedure.
       /// </summary>
       public static void UpdatePor_DownloadGroup(Por_DownloadGroup group)
       {
           SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
           SqlCommand Comm = new SqlCommand("UpdatePor_DownloadGroup", Conn) { CommandType = CommandType.StoredProcedure };
           Comm.Parameters.AddWithValue("@DownloadGroup_ID", group.DownloadGroup_ID);
           Comm.Parameters.AddWithValue("@DownloadGroup_Name", group.DownloadGroup_Name);
           Comm.Parameters.AddWithValue("@DownloadGroup_Active", group.DownloadGroup_Active);
           Conn.Open();
           Comm.ExecuteNonQuery();
           Conn.Close();
       }
       /// <summary>
       /// PageNo and RowCount are passed through unchecked and the paging happens in the procedure.
       /// If the count method returns 45 for the same filters and RowCount is 20, a pager needs 45
       /// / 20 rounded up, which is 3 pages.
       /// </summary>
       public static List<Por_DownloadGroup> SelectAllPor_DownloadGroup(int PageNo,int RowCount,Int64 DownloadGroup_Company_Ref, Int64? DownloadGroup_Branch_Ref = null, bool? DownloadGroup_Active = null)
       {
           List<Por_DownloadGroup> res = new List<Por_DownloadGroup>();
           SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
           SqlCommand Comm = new SqlCommand("SelectAllPor_DownloadGroup", Conn);
           Comm.CommandType = CommandType.StoredProcedure;
           Comm.Parameters.AddWithValue("@DownloadGroup_Company_Ref", DownloadGroup_Company_Ref);
           // A null filter leaves the parameter off the command, while false for active still adds
           // it, so false and null mean different things here.
           if (DownloadGroup_Branch_Ref.HasValue) { Comm.Parameters.AddWithValue("@DownloadGroup_Branch_Ref", DownloadGroup_Branch_Ref); }
           if (DownloadGroup_Active.HasValue) { Comm.Parameters.AddWithValue("@DownloadGroup_Active", DownloadGroup_Active); }
           Comm.Parameters.AddWithValue("@PageNo", PageNo);
           Comm.Parameters.AddWithValue("@RowCount", RowCount); 
           
           Conn.Open();
           SqlDataReader Reader = Comm.ExecuteReader();
           while (Reader.Read())
           {
               Por_DownloadGroup group = new Por_DownloadGroup();
               // A NULL active column leaves the flag false, which is indistinguishable from an
               // inactive group.
               if (Reader["DownloadGroup_Active"] != DBNull.Value) { group.DownloadGroup_Active = Convert.ToBoolean(Reader["DownloadGroup_Active"]); }
               if (Reader["DownloadGroup_ID"] != DBNull.Value) { group.DownloadGroup_ID = Convert.ToInt64(Reader["DownloadGroup_ID"]); }
               if (Reader["DownloadGroup_Company_Ref"] != DBNull.Value) { group.DownloadGroup_Company_Ref = Convert.ToInt64(Reader["DownloadGroup_Company_Ref"]); }
               if (Reader["DownloadGroup_Branch_Ref"] != DBNull.Value) { group.DownloadGroup_Branch_Ref = Convert.ToInt64(Reader["DownloadGroup_Branch_Ref"]); }
               if (Reader["DownloadGroup_Name"] != DBNull.Value) { group.DownloadGroup_Name = Convert.ToString(Reader["DownloadGroup_Name"]); }
               res.Add(group);
           }
           Reader.Close();
           Conn.Close();
           return res;
       }
       /// <summary>
       /// Reads the first column of the first row and narrows it to int; when the procedure returns
       /// no row the result stays 0.
       /// </summary>
       public static int SelectAllPor_DownloadGroupCount(Int64 DownloadGroup_Company_Ref, Int64? DownloadGroup_Branch_Ref = null, bool? DownloadGroup_Active = null)
       {
           int res = 0;
           SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
           SqlCommand Comm = new SqlCommand("SelectAllPor_DownloadGroupCount", Conn);
           Comm.CommandType = CommandType.StoredProcedure;
           Comm.Parameters.AddWithValue("@DownloadGroup_Company_Ref", DownloadGroup_Company_Ref);
           if (DownloadGroup_Branch_Ref.HasValue) { Comm.Parameters.AddWithValue("@DownloadGroup_Branch_Ref", DownloadGroup_Branch_Ref); }
           if (DownloadGroup_Active.HasValue) { Comm.Parameters.AddWithValue("@DownloadGroup_Active", DownloadGroup_Active); }
           Conn.Open();
           SqlDataReader Reader = Comm.ExecuteReader();
           if (Reader.Read())
           {
               res = Convert.ToInt32(Reader[0]);
           }
           Reader.Close();
           Conn.Close();
           return res;
       }
    }
}
