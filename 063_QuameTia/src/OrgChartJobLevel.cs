/*
 * Reads organisation-chart job rows through the SelectAllOrgChartJobLevel stored procedure. Each
 * row combines org-level, job and chart columns into one flat OrgChartJobLevel object. The single
 * method opens a connection from DefaultConnection, passes the required chart reference, maps
 * every non-NULL column by name, and then closes the reader and the connection.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;
namespace QuameTia
{
    /// <summary>
    /// One instance is one result row; the OrgLevel_, OrgJob_ and OrgChart_ prefixes show which
    /// group each column belongs to.
    /// </summary>
    public class OrgChartJobLevel
    {
        public Int64 OrgLevel_ID { get; set; }
        public Int64 OrgLevel_Company_Ref { get; set; }
        public string OrgLevel_Name { get; set; }
        /// <summary>
        /// Held in a byte, so Convert.ToByte throws OverflowException for a column value outside 0
        /// to 255.
        /// </summary>
        public byte OrgLevel_Type { get; set; }

        public Int64 OrgJob_ID { get; set; }
        public Int64 OrgJob_OrgChart_Ref { get; set; }
        public Int64 OrgJob_OrgLevel_Ref { get; set; }
        public string OrgJob_Name { get; set; }
        public int OrgJob_Code { get; set; }

        public Int64 OrgChart_ID { get; set; }
        public Int64 OrgChart_Company_Ref { get; set; }
        /// <summary>
        /// The only nullable field: it stays null when the row's parent column is NULL, whereas the
        /// other IDs fall back to 0.
        /// </summary>
        public Int64? OrgChart_Parent_Ref { get; set; }
        public string OrgChart_Name { get; set; }


        /// <summary>
        /// Returns every row the procedure gives for one chart reference. Unlike the optional
        /// filters elsewhere, this parameter is always sent, and an empty result gives an empty
        /// list.
        /// </summary>
        public static List<OrgChartJobLevel> SelectAllOrgChartJobLevel(
            Int64 OrgJob_OrgChart_Ref
            )
        {
            List<OrgChartJobLevel> lst = new List<OrgChartJobLevel>();

            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Command = new SqlCommand("SelectAllOrgChartJobLevel", Conn);
            Command.CommandType = CommandType.StoredProcedure;
            Command.Parameters.AddWithValue("@OrgJob_OrgChart_Ref", OrgJob_OrgChart_Ref);
            Conn.Open();

            // The name indexer used below needs each listed column to be present in the result
            // set; an absent name throws IndexOutOfRangeException.
            SqlDataReader Reader = Command.ExecuteReader();

            while (Reader.Read())
            {
                OrgChartJobLevel r = new OrgChartJobLevel();

                // A NULL column leaves its property at 0 or null, so a NULL OrgJob_Code reads as 0
                // and cannot be told apart from a stored 0.
                if (Reader["OrgLevel_Type"] != DBNull.Value)
                {
                    r.OrgLevel_Type = Convert.ToByte(Reader["OrgLevel_Type"]);
                }
                if (Reader["OrgJob_Code"] != DBNull.Value)
                {
                    r.OrgJob_Code = Convert.ToInt32(Reader["OrgJob_Code"]);
                }
                if (Reader["OrgLevel_ID"] != DBNull.Value)
                {
                    r.OrgLevel_ID = Convert.ToInt64(Reader["OrgLevel_ID"]);
                }
                if (Reader["OrgLevel_Company_Ref"] != DBNull.Value)
                {
                    r.OrgLevel_Company_Ref = Convert.ToInt64(Reader["OrgLevel_Company_Ref"]);
                }
                if (Reader["OrgJob_ID"] != DBNull.Value)
                {
                    r.OrgJob_ID = Convert.ToInt64(Reader["OrgJob_ID"]);
                }
                if (Reader["OrgJob_OrgChart_Ref"] != DBNull.Value)
                {
                    r.OrgJob_OrgChart_Ref = Convert.ToInt64(Reader["OrgJob_OrgChart_Ref"]);
                }
                if (Reader["OrgJob_OrgLevel_Ref"] != DBNull.Value)
                {
                    r.OrgJob_OrgLevel_Ref = Convert.ToInt64(Reader["OrgJob_OrgLevel_Ref"]);
                }
                if (Reader["OrgChart_ID"] != DBNull.Value)
                {
                    r.OrgChart_ID = Convert.ToInt64(Reader["OrgChart_ID"]);
                }
                if (Reader["OrgChart_Company_Ref"] != DBNull.Value)
                {
                    r.OrgChart_Company_Ref = Convert.ToInt64(Reader["OrgChart_Company_Ref"]);
                }
                if (Reader["OrgChart_Parent_Ref"] != DBNull.Value)
                {
                    r.OrgChart_Parent_Ref = Convert.ToInt64(Reader["OrgChart_Parent_Ref"]);
                }
                if (Reader["OrgLevel_Name"] != DBNull.Value)
                {
                    r.OrgLevel_Name = Convert.ToString(Reader["OrgLevel_Name"]);
                }
                if (Reader["OrgJob_Name"] != DBNull.Value)
                {
                    r.OrgJob_Name = Convert.ToString(Reader["OrgJob_Name"]);
                }
                if (Reader["OrgChart_Name"] != DBNull.Value)
                {
                    r.OrgChart_Name = Convert.ToString(Reader["OrgChart_Name"]);
                }

                lst.Add(r);
            }

            Reader.Close();

            Conn.Close();

            return lst;
        }


    }
}
