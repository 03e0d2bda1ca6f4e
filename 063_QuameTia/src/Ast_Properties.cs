/*
 * Reads and writes property definitions owned by a company and optionally scoped to a branch, each
 * with a name and a byte type code. Static methods wrap stored procedures to insert, list, update
 * and delete them. Insert writes the generated ID back into the caller's object, and the list call
 * filters by company and optionally by branch. CanDeleteProperties returns the database's text
 * answer for a given ID. Each call opens and closes its own connection from the DefaultConnection
 * string.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Ast_Properties
    {
        public long Properties_ID { get; set; }
        public long Properties_Company_Ref { get; set; }
        /// <summary>
        /// Nullable so that a property need not belong to a branch. It is left null when the column
        /// is DBNull.
        /// </summary>
        public long? Properties_Branch_Ref { get; set; }
        public string Properties_Name { get; set; }
        /// <summary>
        /// The list reader fills this with Convert.ToByte, which throws OverflowException for any
        /// column value outside 0 to 255.
        /// </summary>
        public byte Properties_Type { get; set; }

        /// <summary>
        /// Returns ExecuteNonQuery's affected-row count, so 0 means no deletion was reported for
        /// that ID.
        /// </summary>
        public static int DeleteAst_Properties(long Properties_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("DeleteAst_Properties", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@Properties_ID", Properties_ID);

            conn.Open();
            int res = comm.ExecuteNonQuery();
            conn.Close();

            return res;
        }

        /// <summary>
        /// Passed by ref so that the generated ID can be written back. The branch reference may be
        /// null, and the ID itself is not sent.
        /// </summary>
        public static void InsertAst_Properties(ref Ast_Properties property)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("InsertAst_Properties", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@Properties_Company_Ref", property.Properties_Company_Ref);
            comm.Parameters.AddWithValue("@Properties_Branch_Ref", property.Properties_Branch_Ref);
            comm.Parameters.AddWithValue("@Properties_Name", property.Properties_Name);
            comm.Parameters.AddWithValue("@Properties_Type", property.Properties_Type);

            // The new key arrives as the procedure's RETURN value, declared as BigInt.
            SqlParameter param = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            param.Direction = ParameterDirection.ReturnValue;
            comm.Parameters.Add(param);


            conn.Open();
            comm.ExecuteNonQuery();
            // The value is read after execution. Convert.ToInt64 throws if it is DBNull.
            property.Properties_ID = Convert.ToInt64(param.Value);
            conn.Close();
        }

        public static List<Ast_Properties> SelectAllAst_Properties(long Properties_Company_Ref, long? Properties_Branch_Ref = null)
        {
            List<Ast_Properties> list = new List<Ast_Properties>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("SelectAllAst_Properties", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@Properties_Company_Ref", Properties_Company_Ref);
            if (Properties_Branch_Ref != null) comm.Parameters.AddWithValue("@Properties_Branch_Ref", Properties_Branch_Ref);


            conn.Open();
            SqlDataReader dr = comm.ExecuteReader();
            while (dr.Read())
            {
                Ast_Properties single = new Ast_Properties();
                if (dr["Properties_Type"] != System.DBNull.Value) single.Properties_Type = Convert.ToByte(dr["Properties_Type"]);
                if (dr["Properties_ID"] != System.DBNull.Value) single.Properties_ID = Convert.ToInt64(dr["Properties_ID"]);
                if (dr["Properties_Company_Ref"] != System.DBNull.Value) single.Properties_Company_Ref = Convert.ToInt64(dr["Properties_Company_Ref"]);
                // A DBNull branch stays null rather than becoming 0.
                if (dr["Properties_Branch_Ref"] != System.DBNull.Value) single.Properties_Branch_Ref = Convert.ToInt64(dr["Properties_Branch_Ref"]);
                if (dr["Properties_Name"] != System.DBNull.Value) single.Properties_Name = Convert.ToString(dr["Properties_Name"]);

                list.Add(single);
            }
            dr.Close();
            conn.Close();

            return list;
        }

        /// <summary>
        /// Only the name and type are sent with the ID. The company and branch references cannot be
        /// changed here.
        /// </summary>
        public static void UpdateAst_Properties(Ast_Properties property)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("UpdateAst_Properties", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@Properties_ID", property.Properties_ID);
            comm.Parameters.AddWithValue("@Properties_Name", property.Properties_Name);
            comm.Parameters.AddWithValue("@Properties_Type", property.Properties_Type);

            conn.Open();

            comm.ExecuteNonQuery();

            conn.Close();
        }

        /// <summary>
        /// Yields an empty string when the procedure returns no row or a NULL first column.
        /// Otherwise it yields the first column of the first row as text.
        /// </summary>
        public static string CanDeleteProperties(long Properties_ID)
        {
            string res = "";

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("CanDeleteProperties", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@Properties_ID", Properties_ID);

            conn.Open();
            SqlDataReader dr = comm.ExecuteReader();
            if (dr.Read())
            {
                res = Convert.ToString(dr[0]);
            }
            dr.Close();
            conn.Close();

            return res;
        }
    }
}
