/*
 * Maps calendar entries to and from the database through stored procedures. Each entry is tied to
 * a company and optionally a branch, and carries a name, text, image path, date, active flag and
 * visit value. Every static method opens its own connection, runs one procedure and closes it, so
 * calls share no state. Entries are listed unpaged by company with optional branch, active and ID
 * filters, fetched singly by ID, inserted with the new key written back to the object, and updated
 * without their company and branch references, while VisitPor_EduCalendar sends only an ID.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace QuameTia
{
    public class Por_EduCalendar
    {
       public Int64 EduCalendar_ID { get; set; }
       public Int64 EduCalendar_Company_Ref { get; set; }
       public Int64? EduCalendar_Branch_Ref { get; set; }
       public string EduCalendar_Name { get; set; }
       public string EduCalendar_Text { get; set; }
       public bool EduCalendar_Active { get; set; }
       public string EduCalendar_Image { get; set; }
       /// <summary>
       /// DateTime rather than DateTime?, so an entry that was never set, or was read from a NULL
       /// column, holds DateTime.MinValue. AddWithValue infers SqlDbType.DateTime for this value,
       /// and the minimum value lies below that type's range, so Insert or Update with it throws
       /// before any row is written.
       /// </summary>
       public DateTime EduCalendar_Date { get; set; }
       /// <summary>
       /// Sent by both Insert and Update, so an object that is loaded, edited and updated passes
       /// back the Visit value it was loaded with, alongside the edited fields.
       /// </summary>
       public Int64 EduCalendar_Visit { get; set; }
       public static int DeletePor_EduCalendar(Int64 EduCalendar_ID)
       {
           SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
           SqlCommand Comm = new SqlCommand("DeletePor_EduCalendar", Conn) { CommandType = CommandType.StoredProcedure };
           Comm.Parameters.AddWithValue("@EduCalendar_ID", EduCalendar_ID);
           Conn.Open();
           int res = Comm.ExecuteNonQuery();
           Conn.Close();
           return res;
       }
       /// <summary>
       /// Every field except the ID is sent, including Visit and Date, so both must hold valid
       /// values; the RETURN value becomes EduCalendar_ID after execution.
       /// </summary>
       public static void InsertPor_EduCalendar(ref Por_EduCalendar calendar)
       {
           SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
           SqlCommand Comm = new SqlCommand("InsertPor_EduCalendar", Conn) { CommandType = CommandType.StoredProcedure };
           Comm.Parameters.AddWithValue("@EduCalendar_Company_Ref", calendar.EduCalendar_Company_Ref);
           Comm.Parameters.AddWithValue("@EduCalendar_Branch_Ref", calendar.EduCalendar_Branch_Ref);
           Comm.Parameters.AddWithValue("@EduCalendar_Name", calendar.EduCalendar_Name);
           Comm.Parameters.AddWithValue("@EduCalendar_Text", calendar.EduCalendar_Text);
           Comm.Parameters.AddWithValue("@EduCalendar_Active", calendar.EduCalendar_Active);
           Comm.Parameters.AddWithValue("@EduCalendar_Image", calendar.EduCalendar_Image);
           Comm.Parameters.AddWithValue("@EduCalendar_Date", calendar.EduCalendar_Date);
           Comm.Parameters.AddWithValue("@EduCalendar_Visit", calendar.EduCalendar_Visit);
           SqlParameter Param = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt) { Direction = ParameterDirection.ReturnValue };
           Comm.Parameters.Add(Param);
           Conn.Open();
           Comm.ExecuteNonQuery();
           calendar.EduCalendar_ID = Convert.ToInt64(Param.Value);
           Conn.Close();
       }
       /// <summary>
       /// Company and branch references are not sent, so those stay as inserted; every other field
       /// is passed, so an edit must start from a fully loaded object or unset fields go out as
       /// defaults.
       /// </summary>
       public static void UpdatePor_EduCalendar(Por_EduCalendar calendar)
       {
           SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
           SqlCommand Comm = new SqlCommand("UpdatePor_EduCalendar", Conn) { CommandType = CommandType.StoredProcedure };
           Comm.Parameters.AddWithValue("@EduCalendar_ID", calendar.EduCalendar_ID);
           Comm.Parameters.AddWithValue("@EduCalendar_Name", calendar.EduCalendar_Name);
           Comm.Parameters.AddWithValue("@EduCalendar_Text", calendar.EduCalendar_Text);
           Comm.Parameters.AddWithValue("@EduCalendar_Active", calendar.EduCalendar_Active);
           Comm.Parameters.AddWithValue("@EduCalendar_Image", calendar.EduCalendar_Image);
           Comm.Parameters.AddWithValue("@EduCalendar_Date", calendar.EduCalendar_Date);
           Comm.Parameters.AddWithValue("@EduCalendar_Visit", calendar.EduCalendar_Visit);
           Conn.Open();
           Comm.ExecuteNonQuery();
           Conn.Close();
       }
       /// <summary>
       /// Returns a new object even when no row matches: then EduCalendar_ID is 0, Date is
       /// DateTime.MinValue and the strings are null, so callers should test the ID before using
       /// the result.
       /// </summary>
       public static Por_EduCalendar SelectPor_EduCalendar(Int64 EduCalendar_ID)
       {
           Por_EduCalendar res = new Por_EduCalendar();
           SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
           SqlCommand Comm = new SqlCommand("SelectPor_EduCalendar", Conn) { CommandType = CommandType.StoredProcedure };
           Comm.Parameters.AddWithValue("@EduCalendar_ID", EduCalendar_ID);
           Conn.Open();
           SqlDataReader Reader = Comm.ExecuteReader();
           if (Reader.Read())
           {
               // Each column is converted only when not NULL; a NULL branch column leaves
               // EduCalendar_Branch_Ref null rather than 0.
               if (Reader["EduCalendar_Date"] != DBNull.Value) { res.EduCalendar_Date = Convert.ToDateTime(Reader["EduCalendar_Date"]); }
               if (Reader["EduCalendar_Active"] != DBNull.Value) { res.EduCalendar_Active = Convert.ToBoolean(Reader["EduCalendar_Active"]); }
               if (Reader["EduCalendar_ID"] != DBNull.Value) { res.EduCalendar_ID = Convert.ToInt64(Reader["EduCalendar_ID"]); }
               if (Reader["EduCalendar_Branch_Ref"] != DBNull.Value) { res.EduCalendar_Branch_Ref = Convert.ToInt64(Reader["EduCalendar_Branch_Ref"]); }
               if (Reader["EduCalendar_Company_Ref"] != DBNull.Value) { res.EduCalendar_Company_Ref = Convert.ToInt64(Reader["EduCalendar_Company_Ref"]); }
               if (Reader["EduCalendar_Visit"] != DBNull.Value) { res.EduCalendar_Visit = Convert.ToInt64(Reader["EduCalendar_Visit"]); }
               if (Reader["EduCalendar_Name"] != DBNull.Value) { res.EduCalendar_Name = Convert.ToString(Reader["EduCalendar_Name"]); }
               if (Reader["EduCalendar_Text"] != DBNull.Value) { res.EduCalendar_Text = Convert.ToString(Reader["EduCalendar_Text"]); }
               if (Reader["EduCalendar_Image"] != DBNull.Value) { res.EduCalendar_Image = Convert.ToString(Reader["EduCalendar_Image"]); }
           }
           Reader.Close();
           Conn.Close();
           return res;
       }
       /// <summary>
       /// Unlike the group list this is not paged and returns all matches as a list, which is empty
       /// rather than null when nothing matches, even when an ID filter is given.
       /// </summary>
       public static List<Por_EduCalendar> SelectAllPor_EduCalendar(Int64 EduCalendar_Company_Ref, Int64? EduCalendar_Branch_Ref = null, bool? EduCalendar_Active = null,Int64? EduCalendar_ID = null)
       {
           List<Por_EduCalendar> res = new List<Por_EduCalendar>();
           SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
           SqlCommand Comm = new SqlCommand("SelectAllPor_EduCalendar", Conn);
           Comm.CommandType = CommandType.StoredProcedure;
           Comm.Parameters.AddWithValue("@EduCalendar_Company_Ref", EduCalendar_Company_Ref);
           // A null filter leaves its parameter off the command, while false for active is still
           // sent, so the two are not the same.
           if (EduCalendar_Branch_Ref.HasValue) { Comm.Parameters.AddWithValue("@EduCalendar_Branch_Ref", EduCalendar_Branch_Ref); }
           if (EduCalendar_Active.HasValue) { Comm.Parameters.AddWithValue("@EduCalendar_Active", EduCalendar_Active); }
           if (EduCalendar_ID.HasValue) { Comm.Parameters.AddWithValue("@EduCalendar_ID", EduCalendar_ID); }

           Conn.Open();
           SqlDataReader Reader = Comm.ExecuteReader();
           while (Reader.Read())
           {
               Por_EduCalendar calendar = new Por_EduCalendar();
               if (Reader["EduCalendar_Date"] != DBNull.Value) { calendar.EduCalendar_Date = Convert.ToDateTime(Reader["EduCalendar_Date"]); }
               if (Reader["EduCalendar_Active"] != DBNull.Value) { calendar.EduCalendar_Active = Convert.ToBoolean(Reader["EduCalendar_Active"]); }
               if (Reader["EduCalendar_ID"] != DBNull.Value) { calendar.EduCalendar_ID = Convert.ToInt64(Reader["EduCalendar_ID"]); }
               if (Reader["EduCalendar_Branch_Ref"] != DBNull.Value) { calendar.EduCalendar_Branch_Ref = Convert.ToInt64(Reader["EduCalendar_Branch_Ref"]); }
               if (Reader["EduCalendar_Company_Ref"] != DBNull.Value) { calendar.EduCalendar_Company_Ref = Convert.ToInt64(Reader["EduCalendar_Company_Ref"]); }
               if (Reader["EduCalendar_Visit"] != DBNull.Value) { calendar.EduCalendar_Visit = Convert.ToInt64(Reader["EduCalendar_Visit"]); }
               if (Reader["EduCalendar_Name"] != DBNull.Value) { calendar.EduCalendar_Name = Convert.ToString(Reader["EduCalendar_Name"]); }
               if (Reader["EduCalendar_Text"] != DBNull.Value) { calendar.EduCalendar_Text = Convert.ToString(Reader["EduCalendar_Text"]); }
               if (Reader["EduCalendar_Image"] != DBNull.Value) { calendar.EduCalendar_Image = Convert.ToString(Reader["EduCalendar_Image"]); }
               res.Add(calendar);
           }
           Reader.Close();
           Conn.Close();
           return res;
       }
       /// <summary>
       /// Takes only the ID and discards the affected-row count, so the caller gets no sign of
       /// whether the ID existed. Any change this makes to EduCalendar_Visit is computed inside the
       /// procedure, not from a value held in C#.
       /// </summary>
       public static void VisitPor_EduCalendar(Int64 EduCalendar_ID)
       {
           SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
           SqlCommand Comm = new SqlCommand("VisitPor_EduCalendar", Conn) { CommandType = CommandType.StoredProcedure };
           Comm.Parameters.AddWithValue("@EduCalendar_ID", EduCalendar_ID);
           Conn.Open();
           Comm.ExecuteNonQuery();
           Conn.Close();
       }

    }
}
