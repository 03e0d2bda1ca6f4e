/*
 * Reads and writes placements: named places belonging to a branch that can sit under a parent
 * placement through Placement_Parent_Ref. Static methods wrap stored procedures to insert, list,
 * update and delete rows. CanDeletePlacement returns the database's text answer, which callers can
 * consult before calling DeleteAst_Placement. Every call opens its own connection from the
 * DefaultConnection string, and insert writes the generated ID back into the caller's object. The
 * list call can be narrowed to the children of one parent.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Ast_Placement
    {
        public long Placement_ID { get; set; }
        public long Placement_Branch_Ref { get; set; }
        /// <summary>
        /// Nullable so that a placement can have no parent. The list reader leaves it null when the
        /// column is DBNull instead of turning it into 0.
        /// </summary>
        public long? Placement_Parent_Ref { get; set; }
        public string Placement_Name { get; set; }
        public string Placement_Description { get; set; }

        /// <summary>
        /// Returns the affected-row count reported by ExecuteNonQuery, so 0 means nothing was
        /// reported deleted.
        /// </summary>
        public static int DeleteAst_Placement(long Placement_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("DeleteAst_Placement", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@Placement_ID", Placement_ID);

            conn.Open();
            int res = comm.ExecuteNonQuery();
            conn.Close();

            return res;
        }

        public static void InsertAst_Placement(ref Ast_Placement placement)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("InsertAst_Placement", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@Placement_Branch_Ref", placement.Placement_Branch_Ref);
            // The parent reference may be null. The ID is not sent, because the database assigns
            // it and returns it below.
            comm.Parameters.AddWithValue("@Placement_Parent_Ref", placement.Placement_Parent_Ref);
            comm.Parameters.AddWithValue("@Placement_Name", placement.Placement_Name);
            comm.Parameters.AddWithValue("@Placement_Description", placement.Placement_Description);

            // The generated key is read from the procedure's RETURN value as a BigInt.
            SqlParameter param = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            param.Direction = ParameterDirection.ReturnValue;
            comm.Parameters.Add(param);


            conn.Open();
            comm.ExecuteNonQuery();
            // The value is read after execution. Convert.ToInt64 throws if it is DBNull.
            placement.Placement_ID = Convert.ToInt64(param.Value);
            conn.Close();
        }

        public static List<Ast_Placement> SelectAllAst_Placement(long Placement_Branch_Ref, long? Placement_Parent_Ref = null)
        {
            List<Ast_Placement> list = new List<Ast_Placement>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("SelectAllAst_Placement", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@Placement_Branch_Ref", Placement_Branch_Ref);
            if (Placement_Parent_Ref != null) comm.Parameters.AddWithValue("@Placement_Parent_Ref", Placement_Parent_Ref);


            conn.Open();
            SqlDataReader dr = comm.ExecuteReader();
            while (dr.Read())
            {
                Ast_Placement single = new Ast_Placement();
                if (dr["Placement_ID"] != System.DBNull.Value) single.Placement_ID = Convert.ToInt64(dr["Placement_ID"]);
                if (dr["Placement_Branch_Ref"] != System.DBNull.Value) single.Placement_Branch_Ref = Convert.ToInt64(dr["Placement_Branch_Ref"]);
                // A DBNull parent stays null, so a placement without a parent is not confused with
                // a parent whose ID is 0.
                if (dr["Placement_Parent_Ref"] != System.DBNull.Value) single.Placement_Parent_Ref = Convert.ToInt64(dr["Placement_Parent_Ref"]);
                if (dr["Placement_Name"] != System.DBNull.Value) single.Placement_Name = Convert.ToString(dr["Placement_Name"]);
                if (dr["Placement_Description"] != System.DBNull.Value) single.Placement_Description = Convert.ToString(dr["Placement_Description"]);

                list.Add(single);
            }
            dr.Close();
            conn.Close();

            return list;
        }

        /// <summary>
        /// Only the ID, name and description are sent. The branch and parent references cannot be
        /// changed through this call, whatever the object holds.
        /// </summary>
        public static void UpdateAst_Placement(Ast_Placement placement)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("UpdateAst_Placement", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@Placement_ID", placement.Placement_ID);
            comm.Parameters.AddWithValue("@Placement_Name", placement.Placement_Name);
            comm.Parameters.AddWithValue("@Placement_Description", placement.Placement_Description);

            conn.Open();

            comm.ExecuteNonQuery();

            conn.Close();
        }


        /// <summary>
        /// Returns the first column of the first row as text. It returns an empty string when no
        /// row comes back, and also when that column is NULL, because Convert.ToString maps DBNull
        /// to an empty string.
        /// </summary>
        public static string CanDeletePlacement(long Placement_ID)
        {
            string res = "";

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("CanDeletePlacement", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@Placement_ID", Placement_ID);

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
