/*
 * Moves education records between callers and SQL Server stored procedures, one static method per
 * operation, each with its own short-lived connection built from the DefaultConnection
 * configuration entry. SelectAllPub_Education lists a company's records. InsertPub_Education and
 * UpdatePub_Education write single records. CanDeleteEducation yields text a caller can check
 * before DeletePub_Education removes a record. No state outlives a call; an instance just carries
 * one row's values.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace QuameTia
{
    /// <summary>
    /// Holds one education row: its key, the owning company key and two name columns, filled or
    /// sent by the static methods below.
    /// </summary>
    public class Pub_Education
    {
        public Int64 Education_ID { get; set; }

        public Int64 Education_Company_Ref { get; set; }

        public string Education_Name { get; set; }

        public string Education_LName { get; set; }

        /// <summary>
        /// Runs DeletePub_Education for one key and returns the count from ExecuteNonQuery, which
        /// reflects the procedure's own statements: 1 for one removed row, 0 for no match, -1 if
        /// row counts are switched off.
        /// </summary>
        public static int DeletePub_Education(Int64 Education_ID)
        {
            // ConnectionStrings returns null when the DefaultConnection entry is missing, so this
            // line then throws NullReferenceException.
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(connectionString);

            SqlCommand com = new SqlCommand("DeletePub_Education", con);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@Education_ID", Education_ID); 


            con.Open();
            int rowAffected = com.ExecuteNonQuery();
            con.Close();

            return rowAffected;            
        }


        /// <summary>
        /// The key is not sent; the procedure's return value is taken as the new key and stored in
        /// the passed object's Education_ID after the call.
        /// </summary>
        public static void InsertPub_Education(ref Pub_Education  education)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(connectionString);

            SqlCommand com = new SqlCommand("InsertPub_Education", con);
            com.CommandType = CommandType.StoredProcedure;


            com.Parameters.AddWithValue("@Education_Company_Ref", education.Education_Company_Ref); 

            com.Parameters.AddWithValue("@Education_Name", education.Education_Name); 

            com.Parameters.AddWithValue("@Education_LName", education.Education_LName);

            SqlParameter _resulta = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            _resulta.Direction = ParameterDirection.ReturnValue;
            com.Parameters.Add(_resulta);

            con.Open();
            com.ExecuteNonQuery();
            education.Education_ID = Convert.ToInt64(_resulta.Value);

            con.Close();
        }


        /// <summary>
        /// Sends just the key and both names; Education_Company_Ref is left out, so the owning
        /// company stays as stored.
        /// </summary>
        public static void UpdatePub_Education( Pub_Education education)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(connectionString);

            SqlCommand com = new SqlCommand("UpdatePub_Education", con);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@Education_ID", education.Education_ID);

            com.Parameters.AddWithValue("@Education_Name", education.Education_Name);

            com.Parameters.AddWithValue("@Education_LName", education.Education_LName);


            con.Open();
            com.ExecuteNonQuery();
            con.Close();
        }


        /// <summary>
        /// Returns one object per row the procedure yields for the company, in its order; an empty
        /// result gives an empty list rather than null.
        /// </summary>
        public static List<Pub_Education> SelectAllPub_Education(Int64 Education_Company_Ref)
        {
            List<Pub_Education> Records = new List<Pub_Education>();
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(connectionString);

            SqlCommand com = new SqlCommand("SelectAllPub_Education", con);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@Education_Company_Ref", Education_Company_Ref);

            con.Open();

            SqlDataReader reader = com.ExecuteReader();

            while (reader.Read())
            {
                Pub_Education education = new Pub_Education();
                // A NULL column keeps the property's default, 0 for keys and null for names; a
                // column the result set lacks makes the indexer throw IndexOutOfRangeException.
                if (reader["Education_ID"] != DBNull.Value)
                {
                    education.Education_ID = Convert.ToInt64(reader["Education_ID"]);
                }

                if (reader["Education_Company_Ref"] != DBNull.Value)
                {
                    education.Education_Company_Ref = Convert.ToInt64(reader["Education_Company_Ref"]);
                }

                if (reader["Education_Name"] != DBNull.Value)
                {
                    education.Education_Name = Convert.ToString(reader["Education_Name"]);
                }

                if (reader["Education_LName"] != DBNull.Value)
                {
                    education.Education_LName = Convert.ToString(reader["Education_LName"]);
                }

			  Records.Add(education);

            }
            reader.Close();
            con.Close();
            return Records;
        }


        /// <summary>
        /// Gives back the first column of the first row as text, or an empty string when no row is
        /// returned or the value is NULL, since Convert.ToString maps DBNull to an empty string.
        /// </summary>
        public static string CanDeleteEducation(Int64 Education_ID)
        {
            string Res = "";
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(connectionString);

            SqlCommand com = new SqlCommand("CanDeleteEducation", con);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@Education_ID", Education_ID);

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
