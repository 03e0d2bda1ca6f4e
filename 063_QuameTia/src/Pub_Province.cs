/*
 * Loads provinces from two parameterless stored procedures into Pub_Province objects, each method
 * using its own connection from the DefaultConnection string. Both readers fill Province_ID and
 * Province_Name. Only Portal_SelectAllProvince also reads BranchCount, so every object from
 * SelectAllPub_Province carries a BranchCount of 0.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    public class Pub_Province
    {
        public long    Province_ID      { get; set; }
        public string  Province_Name    { get; set; }
        /// <summary>
        /// Filled only by Portal_SelectAllProvince, whose result set must include a BranchCount
        /// column or the reader's indexer throws.
        /// </summary>
        public int     BranchCount      { get; set; }
        public static List<Pub_Province> SelectAllPub_Province()
        {
            List<Pub_Province> provinces = new List<Pub_Province>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPub_Province", myConnection)
            {CommandType = CommandType.StoredProcedure};
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // Rows are added in the order the procedure returns them. A NULL ID leaves 0 and a
            // NULL name leaves null.
            while (myReader.Read())
            {
                Pub_Province province = new Pub_Province();
                if (myReader["Province_ID"] != DBNull.Value)
                {
                    province.Province_ID = Convert.ToInt64(myReader["Province_ID"]);
                }
                if (myReader["Province_Name"] != DBNull.Value)
                {
                    province.Province_Name = Convert.ToString(myReader["Province_Name"]);
                }
                provinces.Add(province);
            }
            myReader.Close();
            myConnection.Close();
            return provinces;

        }
        public static List<Pub_Province> Portal_SelectAllProvince()
        {
            List<Pub_Province> provinces = new List<Pub_Province>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("Portal_SelectAllProvince", myConnection)
            {CommandType = CommandType.StoredProcedure};
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                Pub_Province province = new Pub_Province();
                // A NULL BranchCount leaves 0, the same value every province gets from
                // SelectAllPub_Province.
                if (myReader["BranchCount"] != DBNull.Value)
                {
                    province.BranchCount = Convert.ToInt32(myReader["BranchCount"]);
                }
                if (myReader["Province_ID"] != DBNull.Value)
                {
                    province.Province_ID = Convert.ToInt64(myReader["Province_ID"]);
                }
                if (myReader["Province_Name"] != DBNull.Value)
                {
                    province.Province_Name = Convert.ToString(myReader["Province_Name"]);
                }
                provinces.Add(province);
            }
            myReader.Close();
            myConnection.Close();
            return provinces;

        }
    }
}
