/*
 * Moves diploma records between callers and SQL Server stored procedures, with one static method
 * per operation. Each method builds its own connection from the DefaultConnection configuration
 * entry, opens it just before executing and closes it afterward. SelectAllPub_Diploma reads the
 * records for one company, and InsertPub_Diploma and UpdatePub_Diploma write them.
 * CanDeleteDiploma returns text a caller can check before calling DeletePub_Diploma. Calls share
 * no state; an instance only carries one row's values between the database and the caller.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace QuameTia
{
    /// <summary>
    /// Holds one diploma row: its key, the owning company key and two name columns, which the
    /// static methods below fill from or send to the database.
    /// </summary>
    public class Pub_Diploma
    {
        public Int64 Diploma_ID { get; set; }

        public Int64 Diploma_Company_Ref { get; set; }

        public string Diploma_Name { get; set; }

        public string Diploma_LName { get; set; }

        /// <summary>
        /// Runs DeletePub_Diploma for one key and returns what ExecuteNonQuery reports, which
        /// depends on the procedure: for example 1 for one deleted row, 0 when nothing matched, or
        /// -1 if the procedure turns row counts off.
        /// </summary>
        public static int DeletePub_Diploma(Int64 Diploma_ID)
        {
            // ConfigurationManager returns null for a missing DefaultConnection entry, so reading
            // ConnectionString then throws NullReferenceException.
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(connectionString);

            SqlCommand com = new SqlCommand("DeletePub_Diploma", con);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@Diploma_ID", Diploma_ID); 


            con.Open();
            int rowAffected = com.ExecuteNonQuery();
            con.Close();

            return rowAffected;            
        }


        /// <summary>
        /// Sends the company key and both names but no key; the procedure's return value supplies
        /// the new key, which is written back into the passed object's Diploma_ID.
        /// </summary>
        public static void InsertPub_Diploma(ref Pub_Diploma  diploma)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(connectionString);

            SqlCommand com = new SqlCommand("InsertPub_Diploma", con);
            com.CommandType = CommandType.StoredProcedure;


            com.Parameters.AddWithValue("@Diploma_Company_Ref", diploma.Diploma_Company_Ref); 

            com.Parameters.AddWithValue("@Diploma_Name", diploma.Diploma_Name); 

            com.Parameters.AddWithValue("@Diploma_LName", diploma.Diploma_LName);

            // The ReturnValue parameter receives the procedure's RETURN and is only filled once
            // ExecuteNonQuery has run, so it must be read after the execute; a procedure ending
            // without RETURN yields 0, giving Diploma_ID 0.
            SqlParameter _resulta = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            _resulta.Direction = ParameterDirection.ReturnValue;
            com.Parameters.Add(_resulta);

            con.Open();
            com.ExecuteNonQuery();
            diploma.Diploma_ID = Convert.ToInt64(_resulta.Value);

            con.Close();
        }


        public static void UpdatePub_Diploma( Pub_Diploma diploma)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(connectionString);

            SqlCommand com = new SqlCommand("UpdatePub_Diploma", con);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@Diploma_ID", diploma.Diploma_ID);

            com.Parameters.AddWithValue("@Diploma_Name", diploma.Diploma_Name);

            com.Parameters.AddWithValue("@Diploma_LName", diploma.Diploma_LName);


            con.Open();
            com.ExecuteNonQuery();
            con.Close();
        }


        /// <summary>
        /// Builds one object per row the procedure returns for the given company, in the
        /// procedure's order; no rows gives an empty list, not null.
        /// </summary>
        public static List<Pub_Diploma> SelectAllPub_Diploma(Int64 Diploma_Company_Ref)
        {
            List<Pub_Diploma> Records = new List<Pub_Diploma>();
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(connectionString);

            SqlCommand com = new SqlCommand("SelectAllPub_Diploma", con);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@Diploma_Company_Ref", Diploma_Company_Ref);

            con.Open();

            SqlDataReader reader = com.ExecuteReader();

            while (reader.Read())
            {
                Pub_Diploma diploma = new Pub_Diploma();
                // A NULL column leaves the property at its default, 0 for keys and null for names;
                // a column absent from the result set makes the indexer throw
                // IndexOutOfRangeException.
                if (reader["Diploma_ID"] != DBNull.Value)
                {
                    diploma.Diploma_ID = Convert.ToInt64(reader["Diploma_ID"]);
                }

                if (reader["Diploma_Company_Ref"] != DBNull.Value)
                {
                    diploma.Diploma_Company_Ref = Convert.ToInt64(reader["Diploma_Company_Ref"]);
                }

                if (reader["Diploma_Name"] != DBNull.Value)
                {
                    diploma.Diploma_Name = Convert.ToString(reader["Diploma_Name"]);
                }

                if (reader["Diploma_LName"] != DBNull.Value)
                {
                    diploma.Diploma_LName = Convert.ToString(reader["Diploma_LName"]);
                }

			  Records.Add(diploma);

            }
            reader.Close();
            con.Close();
            return Records;
        }


        /// <summary>
        /// Returns the first column of the first row as text, or an empty string when no row comes
        /// back; Convert.ToString also turns a DB NULL into an empty string, so callers cannot tell
        /// those two cases apart.
        /// </summary>
        public static string CanDeleteDiploma(Int64 Diploma_ID)
        {
            string Res = "";
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(connectionString);

            SqlCommand com = new SqlCommand("CanDeleteDiploma", con);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@Diploma_ID", Diploma_ID);

            con.Open();

            SqlDataReader reader = com.ExecuteReader();

            if (reader.Read())
            {
                Res = Convert.ToString(reader[0]);
            }

            reader.Close();
            con.Close();
            return Res;
        }


    }
}
