/*
 * Stores detail rows holding the GatewayDtl_Name, GatewayDtl_FaName and GatewayDtl_Value strings
 * under a parent record referenced by GatewayDtl_Gateway_Ref. Each static method opens its own
 * connection from "DefaultConnection", runs one stored procedure and closes the connection. Insert
 * writes the returned key back into the passed object, and update rewrites the three text fields
 * by ID. The select-all method returns every detail of one parent as a list.
 */
namespace QuameTia
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;

public class Csh_GatewayDtl
{
	 public Csh_GatewayDtl() { }
     public long GatewayDtl_ID { get; set; }
     /// <summary>
     /// Sent on insert and used as the filter in SelectAllCsh_GatewayDtl. Update does not send it,
     /// so update gives a detail no new parent.
     /// </summary>
     public long GatewayDtl_Gateway_Ref { get; set; }
     public string GatewayDtl_Name { get; set; }
     public string GatewayDtl_FaName { get; set; }
     public string GatewayDtl_Value { get; set; }
        

     /// <summary>
     /// Returns the row count reported for the procedure: 0 when no detail had that ID, and -1 if
     /// the procedure turns counts off.
     /// </summary>
     public static int DeleteCsh_GatewayDtl(long GatewayDtl_ID )
     {
     SqlConnection sqlConnection1 = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
     SqlCommand cmd = new SqlCommand("DeleteCsh_GatewayDtl",sqlConnection1);
     cmd.CommandType = CommandType.StoredProcedure;

     cmd.Parameters.AddWithValue("@GatewayDtl_ID", GatewayDtl_ID);

     sqlConnection1.Open();
     int RowCount = cmd.ExecuteNonQuery();
     sqlConnection1.Close();

     return RowCount;
     }
        
        /// <summary>
        /// Sends everything except GatewayDtl_ID, then stores the procedure's return value as the
        /// new key in detail. The caller's object therefore has its ID once the call returns.
        /// </summary>
        public static void InsertCsh_GatewayDtl(ref Csh_GatewayDtl detail)
         {
         SqlConnection sqlConnection1 = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
         SqlCommand cmd = new SqlCommand("InsertCsh_GatewayDtl",sqlConnection1);
         cmd.CommandType = CommandType.StoredProcedure;
         cmd.Parameters.AddWithValue("@GatewayDtl_Gateway_Ref", detail.GatewayDtl_Gateway_Ref);
         cmd.Parameters.AddWithValue("@GatewayDtl_Name", detail.GatewayDtl_Name);
         cmd.Parameters.AddWithValue("@GatewayDtl_FaName", detail.GatewayDtl_FaName);
         cmd.Parameters.AddWithValue("@GatewayDtl_Value", detail.GatewayDtl_Value);

         SqlParameter returnParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
         returnParameter.Direction = ParameterDirection.ReturnValue;
         cmd.Parameters.Add(returnParameter);

         sqlConnection1.Open();
         cmd.ExecuteNonQuery();
         detail.GatewayDtl_ID = Convert.ToInt64(returnParameter.Value);
         sqlConnection1.Close();
         }
		 
		 
        /// <summary>
        /// Rewrites only the three string fields of the detail identified by GatewayDtl_ID.
        /// </summary>
        public static void UpdateCsh_GatewayDtl(Csh_GatewayDtl detail)
         {
         SqlConnection sqlConnection1 = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
         SqlCommand cmd = new SqlCommand("UpdateCsh_GatewayDtl",sqlConnection1);                 
         cmd.CommandType = CommandType.StoredProcedure;
         cmd.Parameters.AddWithValue("@GatewayDtl_ID", detail.GatewayDtl_ID);
         cmd.Parameters.AddWithValue("@GatewayDtl_Name", detail.GatewayDtl_Name);
         cmd.Parameters.AddWithValue("@GatewayDtl_FaName", detail.GatewayDtl_FaName);
         cmd.Parameters.AddWithValue("@GatewayDtl_Value", detail.GatewayDtl_Value);

         sqlConnection1.Open();
         cmd.ExecuteNonQuery();
         sqlConnection1.Close();
     }
		 
		

        /// <summary>
        /// Returns an empty list, never null, when the parent has no details. Each row read creates
        /// a new object, so list entries share nothing. The order is whatever the procedure
        /// returns.
        /// </summary>
        public static List<Csh_GatewayDtl> SelectAllCsh_GatewayDtl(long GatewayDtl_Gateway_Ref)
        {
            List<Csh_GatewayDtl> list = new List<Csh_GatewayDtl>();
            SqlConnection sqlConnection1 = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllCsh_GatewayDtl",sqlConnection1);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GatewayDtl_Gateway_Ref", GatewayDtl_Gateway_Ref);

            sqlConnection1.Open();
            SqlDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                Csh_GatewayDtl detail = new Csh_GatewayDtl();
                // The DBNull checks matter because Convert.ToInt64 throws on DBNull. A NULL string
                // column leaves its property null rather than empty.
                if (reader["GatewayDtl_ID"] != DBNull.Value) { detail.GatewayDtl_ID = Convert.ToInt64(reader["GatewayDtl_ID"]); }
                if (reader["GatewayDtl_Gateway_Ref"] != DBNull.Value) { detail.GatewayDtl_Gateway_Ref = Convert.ToInt64(reader["GatewayDtl_Gateway_Ref"]); }
                if (reader["GatewayDtl_Name"] != DBNull.Value) { detail.GatewayDtl_Name = Convert.ToString(reader["GatewayDtl_Name"]); }
                if (reader["GatewayDtl_FaName"] != DBNull.Value) { detail.GatewayDtl_FaName = Convert.ToString(reader["GatewayDtl_FaName"]); }
                if (reader["GatewayDtl_Value"] != DBNull.Value) { detail.GatewayDtl_Value = Convert.ToString(reader["GatewayDtl_Value"]); }

                list.Add(detail);
            }

            reader.Close();
            sqlConnection1.Close();

            return list;

        }		 
}
}
