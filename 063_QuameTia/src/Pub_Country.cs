/*
 * Loads country records from SQL Server through stored procedures and maps each result row onto a
 * Pub_Country holding an ID, a name and a main flag. Both static methods build their own
 * connection from the DefaultConnection connection string, run a named procedure, copy the columns
 * into new objects, and then close the reader and the connection. No state is shared between
 * calls, and neither method must be called before the other.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Pub_Country
    {
        public long Country_ID { get; set; }
        public String Country_Name { get; set; }
        public bool Country_IsMain { get; set; }

        /// <summary>
        /// Returns one object per row, in the order the procedure yields them; an empty result
        /// gives an empty list rather than null.
        /// </summary>
        public static List<Pub_Country> SelectAllPub_Country()
        {
            List<Pub_Country> list = new List<Pub_Country>();
            SqlConnection Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Command = new SqlCommand("SelectAllPub_Country", Connection);
            Command.CommandType = CommandType.StoredProcedure;
            Connection.Open();
            SqlDataReader Reader = Command.ExecuteReader();
            while (Reader.Read())
            {
                Pub_Country mp = new Pub_Country();
                // Each column is checked for DBNull first, so a null column leaves that property
                // at its default: 0, null or false.
                if (Reader["Country_ID"] != DBNull.Value)
                {
                    mp.Country_ID = Convert.ToInt64(Reader["Country_ID"]);
                }
                if (Reader["Country_Name"] != DBNull.Value)
                {
                    mp.Country_Name = Convert.ToString(Reader["Country_Name"]);
                }
                if (Reader["Country_IsMain"] != DBNull.Value)
                {
                    mp.Country_IsMain = Convert.ToBoolean(Reader["Country_IsMain"]);
                }
                list.Add(mp);
            }
            Reader.Close();
            Connection.Close();
            return list;
        }

        public static Pub_Country SelectPub_Country(long Country_ID)
        {
            Pub_Country mp = new Pub_Country();
            SqlConnection Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Command = new SqlCommand("SelectPub_Country", Connection);
            Command.CommandType = CommandType.StoredProcedure;
            Command.Parameters.AddWithValue("@Country_ID", Country_ID);
            Connection.Open();
            SqlDataReader Reader = Command.ExecuteReader();
            if (Reader.Read())
            {
                if (Reader["Country_IsMain"] != DBNull.Value)
                {
                    mp.Country_IsMain = Convert.ToBoolean(Reader["Country_IsMain"]);
                }
                if (Reader["Country_ID"] != DBNull.Value)
                {
                    mp.Country_ID = Convert.ToInt64(Reader["Country_ID"]);
                }
                if (Reader["Country_Name"] != DBNull.Value)
                {
                    mp.Country_Name = Convert.ToString(Reader["Country_Name"]);
                }
            }
            Reader.Close();
            Connection.Close();
            // When no row matches, the result is still a new object with Country_ID 0, a null name
            // and IsMain false, rather than null.
            return mp;
        }
    }
}
