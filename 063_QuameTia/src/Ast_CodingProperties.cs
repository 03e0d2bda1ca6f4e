/*
 * Reads and writes property values attached to an asset coding. Each row ties an asset-coding
 * reference to a property reference and a string value. Static methods insert, list, update and
 * delete rows through stored procedures of matching names, and each opens its own connection from
 * the DefaultConnection string and closes it before returning. Insert writes the generated ID back
 * into the caller's object, and update and delete then use that ID to address the row.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Ast_CodingProperties
    {
        public long CodingProperties_ID { get; set; }
        public long CodingProperties_AssetCoding_Ref { get; set; }
        public long CodingProperties_Properties_Ref { get; set; }
        public string CodingProperties_Value { get; set; }

        /// <summary>
        /// Filled only when rows are read by SelectAllAst_CodingProperties. Insert and update never
        /// send it.
        /// </summary>
        public string Properties_Name { get; set; }

        /// <summary>
        /// Returns ExecuteNonQuery's affected-row count, so 0 means the call reported no rows
        /// changed for that ID.
        /// </summary>
        public static int DeleteAst_CodingProperties(long CodingProperties_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("DeleteAst_CodingProperties", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@CodingProperties_ID", CodingProperties_ID);

            conn.Open();
            int res = comm.ExecuteNonQuery();
            conn.Close();

            return res;
        }

        /// <summary>
        /// The object is passed by ref only so that the generated ID can be written into it. The
        /// reference itself is never replaced.
        /// </summary>
        public static void InsertAst_CodingProperties(ref Ast_CodingProperties prop)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("InsertAst_CodingProperties", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@CodingProperties_AssetCoding_Ref", prop.CodingProperties_AssetCoding_Ref);
            comm.Parameters.AddWithValue("@CodingProperties_Properties_Ref", prop.CodingProperties_Properties_Ref);
            comm.Parameters.AddWithValue("@CodingProperties_Value", prop.CodingProperties_Value);

            // The new row's key comes back as the procedure's RETURN value. It can only be read
            // once ExecuteNonQuery has completed.
            SqlParameter param = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            param.Direction = ParameterDirection.ReturnValue;
            comm.Parameters.Add(param);

            conn.Open();
            comm.ExecuteNonQuery();
            // Convert.ToInt64 throws if the return value is DBNull, so a procedure that returns
            // nothing fails here rather than leaving the ID at 0.
            prop.CodingProperties_ID = Convert.ToInt64(param.Value);
            conn.Close();
        }

        /// <summary>
        /// Builds one object per row for the given asset coding. An empty result gives an empty
        /// list, never null. Each column is copied only when it is not DBNull, so a NULL column
        /// leaves the property at its default: 0 for the longs and null for the strings.
        /// </summary>
        public static List<Ast_CodingProperties> SelectAllAst_CodingProperties(long CodingProperties_AssetCoding_Ref)
        {
            List<Ast_CodingProperties> list = new List<Ast_CodingProperties>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("SelectAllAst_CodingProperties", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@CodingProperties_AssetCoding_Ref", CodingProperties_AssetCoding_Ref);

            conn.Open();
            SqlDataReader dr = comm.ExecuteReader();
            while (dr.Read())
            {
                Ast_CodingProperties single = new Ast_CodingProperties();
                if (dr["CodingProperties_ID"] != System.DBNull.Value) single.CodingProperties_ID = Convert.ToInt64(dr["CodingProperties_ID"]);
                if (dr["CodingProperties_AssetCoding_Ref"] != System.DBNull.Value) single.CodingProperties_AssetCoding_Ref = Convert.ToInt64(dr["CodingProperties_AssetCoding_Ref"]);
                if (dr["CodingProperties_Properties_Ref"] != System.DBNull.Value) single.CodingProperties_Properties_Ref = Convert.ToInt64(dr["CodingProperties_Properties_Ref"]);
                if (dr["CodingProperties_Value"] != System.DBNull.Value) single.CodingProperties_Value = Convert.ToString(dr["CodingProperties_Value"]);
                // The result set must carry a Properties_Name column. SqlDataReader's name indexer
                // throws IndexOutOfRangeException for a column that is absent.
                if (dr["Properties_Name"] != System.DBNull.Value) single.Properties_Name = Convert.ToString(dr["Properties_Name"]);

                list.Add(single);
            }
            dr.Close();
            conn.Close();

            return list;
        }

        /// <summary>
        /// Sends the ID together with all three data fields, so the asset coding and property
        /// references can also be changed here. The ID must come from an earlier insert or list
        /// call.
        /// </summary>
        public static void UpdateAst_CodingProperties(Ast_CodingProperties prop)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("UpdateAst_CodingProperties", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@CodingProperties_ID", prop.CodingProperties_ID);
            comm.Parameters.AddWithValue("@CodingProperties_AssetCoding_Ref", prop.CodingProperties_AssetCoding_Ref);
            comm.Parameters.AddWithValue("@CodingProperties_Properties_Ref", prop.CodingProperties_Properties_Ref);
            comm.Parameters.AddWithValue("@CodingProperties_Value", prop.CodingProperties_Value);

            conn.Open();

            comm.ExecuteNonQuery();

            conn.Close();
        }
    }
}
