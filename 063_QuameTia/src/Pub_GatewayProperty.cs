/*
 * Lists the named properties that belong to one gateway type, reading them through a stored
 * procedure on a connection opened from DefaultConnection and closed before returning. Each row
 * becomes one object holding its ID, its type reference and two name strings.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Pub_GatewayProperty
    {
        public Int64 GatewayProperty_ID { get; set; }
        public Int64 GatewayProperty_GatewayType_Ref { get; set; }
        public string GatewayProperty_Name { get; set; }
        public string GatewayProperty_FaName { get; set; }

        /// <summary>
        /// Returns every row the procedure gives for the type reference, or an empty list when
        /// there are none.
        /// </summary>
        public static List<Pub_GatewayProperty> SelectAllPub_GatewayProperty(Int64 GatewayProperty_GatewayType_Ref)
        {
            List<Pub_GatewayProperty> Objs = new List<Pub_GatewayProperty>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectAllPub_GatewayProperty", conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@GatewayProperty_GatewayType_Ref", GatewayProperty_GatewayType_Ref);
            conn.Open();
            SqlDataReader rdr = Cmd.ExecuteReader();
            while (rdr.Read())
            {
                Pub_GatewayProperty GatewayProperty = new Pub_GatewayProperty();
                // A null column leaves its field at the default: 0 for the keys, null for the
                // names. A column missing from the result set makes the indexer throw.
                if (rdr["GatewayProperty_ID"] != DBNull.Value)
                {
                    GatewayProperty.GatewayProperty_ID = Convert.ToInt64(rdr["GatewayProperty_ID"]);
                }
                if (rdr["GatewayProperty_GatewayType_Ref"] != DBNull.Value)
                {
                    GatewayProperty.GatewayProperty_GatewayType_Ref = Convert.ToInt64(rdr["GatewayProperty_GatewayType_Ref"]);
                }
                if (rdr["GatewayProperty_Name"] != DBNull.Value)
                {
                    GatewayProperty.GatewayProperty_Name = Convert.ToString(rdr["GatewayProperty_Name"]);
                }
                if (rdr["GatewayProperty_FaName"] != DBNull.Value)
                {
                    GatewayProperty.GatewayProperty_FaName = Convert.ToString(rdr["GatewayProperty_FaName"]);
                }
                Objs.Add(GatewayProperty);
            }
            rdr.Close();
            conn.Close();
            return Objs;
        }
    }
}
