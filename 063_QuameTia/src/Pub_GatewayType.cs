/*
 * Reads every gateway type the stored procedure returns, passing it no parameters and turning each
 * row into an ID and a name on a connection that is opened and closed within the call.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Pub_GatewayType
    {
        public Int64 GatewayType_ID { get; set; }
        public string GatewayType_Name { get; set; }

        /// <summary>
        /// A null ID stays 0 and a null name stays null. With no rows, the result is an empty list.
        /// </summary>
        public static List<Pub_GatewayType> SelectAllPub_GatewayType()
        {
            List<Pub_GatewayType> Objs = new List<Pub_GatewayType>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectAllPub_GatewayType", conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            conn.Open();
            SqlDataReader rdr = Cmd.ExecuteReader();
            while (rdr.Read())
            {
                Pub_GatewayType GatewayType = new Pub_GatewayType();
                if (rdr["GatewayType_ID"] != DBNull.Value)
                {
                    GatewayType.GatewayType_ID = Convert.ToInt64(rdr["GatewayType_ID"]);
                }
                if (rdr["GatewayType_Name"] != DBNull.Value)
                {
                    GatewayType.GatewayType_Name = Convert.ToString(rdr["GatewayType_Name"]);
                }
                Objs.Add(GatewayType);
            }
            rdr.Close();
            conn.Close();
            return Objs;
        }
    }
}
