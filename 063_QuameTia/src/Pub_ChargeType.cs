/*
 * Loads every charge type from the SelectAllPub_ChargeType procedure, which takes no parameters,
 * into a list of Pub_ChargeType objects. A column holding a database null leaves the matching
 * property at 0 or null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia;

public class Pub_ChargeType
{
    #region Properties
    public long ChargeType_ID { get; set; }

    public string ChargeType_Name { get; set; }

    public string ChargeType_LName { get; set; }
    #endregion

    #region Methods
    public static List<Pub_ChargeType> SelectAllPub_ChargeType()
    {
        List<Pub_ChargeType> chargeTypeList = new();

        using SqlConnection con = new(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new("SelectAllPub_ChargeType", con)
        {
            CommandType = CommandType.StoredProcedure
        };

        con.Open();
        using SqlDataReader dr = cmd.ExecuteReader();
        // An empty result set gives an empty list, not null.
        while (dr.Read())
        {
            Pub_ChargeType chargeType = new();

            if (dr["ChargeType_ID"] != DBNull.Value)
            {
                chargeType.ChargeType_ID = Convert.ToInt64(dr["ChargeType_ID"]);
            }

            if (dr["ChargeType_Name"] != DBNull.Value)
            {
                chargeType.ChargeType_Name = Convert.ToString(dr["ChargeType_Name"]);
            }

            if (dr["ChargeType_LName"] != DBNull.Value)
            {
                chargeType.ChargeType_LName = Convert.ToString(dr["ChargeType_LName"]);
            }

            chargeTypeList.Add(chargeType);
        }

        // The using declarations also dispose the reader and connection when the method exits,
        // including when a read throws; these Close calls run only on the normal path.
        dr.Close();
        con.Close();

        return chargeTypeList;
    }
    #endregion
}
