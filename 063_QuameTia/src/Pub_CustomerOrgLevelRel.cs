/*
 * Maps rows linking a customer, a branch and an org level to Pub_CustomerOrgLevelRel objects and
 * back, through stored procedures on the connection string named DefaultConnection. Each static
 * method opens its own SqlConnection, runs one procedure, copies the results and closes it, so no
 * connection or state is shared between calls. Insert writes the procedure's return value into the
 * passed object's ID. Both select methods read the same four key columns, but only
 * SelectAllPub_CustomerOrgLevelRel also fills the org level name and type and marks each result as
 * not new.
 */
using System;
using System.Collections.Generic;

namespace QuameTia
{
    public class Pub_CustomerOrgLevelRel
    {
        #region properties
        public long CustomerOrgLevelRel_ID { get; set; }
        public long CustomerOrgLevelRel_Branch_Ref { get; set; }
        public long CustomerOrgLevelRel_Customer_Ref { get; set; }
        public long CustomerOrgLevelRel_OrgLevel_Ref { get; set; }
        /// <summary>
        /// OrgLevel_Name and OrgLevel_Type come only from the SelectAllPub_CustomerOrgLevelRel
        /// result set and are never sent back to the database by this class.
        /// </summary>
        public string OrgLevel_Name { get; set; }
        public byte OrgLevel_Type { get; set; }
        /// <summary>
        /// isNew is never sent to the database. SelectAllPub_CustomerOrgLevelRel sets it to false
        /// on every row it builds, and because a bool defaults to false, an instance made with new
        /// also starts false until a caller sets it.
        /// </summary>
        public bool isNew { get; set; }
        #endregion

        #region methods
        /// <summary>
        /// Deletes one relation by primary key and returns ExecuteNonQuery's row count, for example
        /// 1 when the row existed and 0 when it did not. ADO.NET reports -1 if the procedure turns
        /// row counting off.
        /// </summary>
        public static int DeletePub_CustomerOrgLevelRel(long CustomerOrgLevelRel_ID)
        {
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("DeletePub_CustomerOrgLevelRel", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerOrgLevelRel_ID", CustomerOrgLevelRel_ID);

            con.Open();
            int NumAffected = cmd.ExecuteNonQuery();
            con.Close();
            return NumAffected;
        }
        /// <summary>
        /// Sends only the three reference values. The ID already on relation is not sent and is
        /// overwritten by the new key from the procedure's RETURN value.
        /// </summary>
        public static void InsertPub_CustomerOrgLevelRel(ref Pub_CustomerOrgLevelRel relation)
        {
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("InsertPub_CustomerOrgLevelRel", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerOrgLevelRel_Branch_Ref", relation.CustomerOrgLevelRel_Branch_Ref);
            cmd.Parameters.AddWithValue("@CustomerOrgLevelRel_Customer_Ref", relation.CustomerOrgLevelRel_Customer_Ref);
            cmd.Parameters.AddWithValue("@CustomerOrgLevelRel_OrgLevel_Ref", relation.CustomerOrgLevelRel_OrgLevel_Ref);
            // Direction ReturnValue binds this parameter to the procedure's RETURN status rather
            // than to a named argument, so the name only serves as a label.
            System.Data.SqlClient.SqlParameter p = new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            p.Direction = System.Data.ParameterDirection.ReturnValue;
            cmd.Parameters.Add(p);
            con.Open();
            cmd.ExecuteNonQuery();
            // p.Value is filled only after ExecuteNonQuery completes, so this read must stay after
            // that call. For example, a RETURN of 57 leaves relation.CustomerOrgLevelRel_ID at 57,
            // visible to the caller's object.
            relation.CustomerOrgLevelRel_ID = Convert.ToInt64(p.Value);
            con.Close();
        }
        /// <summary>
        /// Lists the relations matching both a branch and a customer, one object per row; when no
        /// row matches, the result is an empty list rather than null.
        /// </summary>
        public static List<Pub_CustomerOrgLevelRel> SelectAllPub_CustomerOrgLevelRel(long CustomerOrgLevelRel_Branch_Ref, long CustomerOrgLevelRel_Customer_Ref)
        {
            List<Pub_CustomerOrgLevelRel> CustomerOrgLevelRels = new List<Pub_CustomerOrgLevelRel>();
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("SelectAllPub_CustomerOrgLevelRel", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerOrgLevelRel_Branch_Ref", CustomerOrgLevelRel_Branch_Ref);
            cmd.Parameters.AddWithValue("@CustomerOrgLevelRel_Customer_Ref", CustomerOrgLevelRel_Customer_Ref);
            con.Open();
            System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader();

            while (rdr.Read())
            {
                Pub_CustomerOrgLevelRel relation = new Pub_CustomerOrgLevelRel();
                // Each column is checked against DBNull before conversion because Convert.ToInt64
                // throws on DBNull. A NULL column leaves the property at its default: 0 for the
                // longs and null for the name.
                if (rdr["CustomerOrgLevelRel_ID"] != DBNull.Value)
                    relation.CustomerOrgLevelRel_ID = Convert.ToInt64(rdr["CustomerOrgLevelRel_ID"]);
                if (rdr["CustomerOrgLevelRel_Branch_Ref"] != DBNull.Value)
                    relation.CustomerOrgLevelRel_Branch_Ref = Convert.ToInt64(rdr["CustomerOrgLevelRel_Branch_Ref"]);
                if (rdr["CustomerOrgLevelRel_Customer_Ref"] != DBNull.Value)
                    relation.CustomerOrgLevelRel_Customer_Ref = Convert.ToInt64(rdr["CustomerOrgLevelRel_Customer_Ref"]);
                if (rdr["CustomerOrgLevelRel_OrgLevel_Ref"] != DBNull.Value)
                    relation.CustomerOrgLevelRel_OrgLevel_Ref = Convert.ToInt64(rdr["CustomerOrgLevelRel_OrgLevel_Ref"]);
                if (rdr["OrgLevel_Name"] != DBNull.Value)
                    relation.OrgLevel_Name = Convert.ToString(rdr["OrgLevel_Name"]);
                if (rdr["OrgLevel_Type"] != DBNull.Value)
                    relation.OrgLevel_Type = Convert.ToByte(rdr["OrgLevel_Type"]);
                relation.isNew = false;
                CustomerOrgLevelRels.Add(relation);
            }
            rdr.Close();
            con.Close();

            return CustomerOrgLevelRels;
        }
        /// <summary>
        /// Returns relations selected by a user ID and a branch ID. Only the four ID columns are
        /// read, so OrgLevel_Name stays null, OrgLevel_Type 0 and isNew false on every result. The
        /// columns are looked up by name, so the procedure's result must contain all four, or the
        /// reader's indexer throws.
        /// </summary>
        public static List<Pub_CustomerOrgLevelRel> SelectAllUserOrgLevel(long User_ID, long Branch_ID)
        {
            List<Pub_CustomerOrgLevelRel> CustomerOrgLevelRels = new List<Pub_CustomerOrgLevelRel>();
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("SelectAllUserOrgLevel", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@User_ID", User_ID);
            cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            con.Open();
            System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader();

            while (rdr.Read())
            {
                Pub_CustomerOrgLevelRel relation = new Pub_CustomerOrgLevelRel();
                if (rdr["CustomerOrgLevelRel_ID"] != DBNull.Value)
                    relation.CustomerOrgLevelRel_ID = Convert.ToInt64(rdr["CustomerOrgLevelRel_ID"]);
                if (rdr["CustomerOrgLevelRel_Branch_Ref"] != DBNull.Value)
                    relation.CustomerOrgLevelRel_Branch_Ref = Convert.ToInt64(rdr["CustomerOrgLevelRel_Branch_Ref"]);
                if (rdr["CustomerOrgLevelRel_Customer_Ref"] != DBNull.Value)
                    relation.CustomerOrgLevelRel_Customer_Ref = Convert.ToInt64(rdr["CustomerOrgLevelRel_Customer_Ref"]);
                if (rdr["CustomerOrgLevelRel_OrgLevel_Ref"] != DBNull.Value)
                    relation.CustomerOrgLevelRel_OrgLevel_Ref = Convert.ToInt64(rdr["CustomerOrgLevelRel_OrgLevel_Ref"]);

                CustomerOrgLevelRels.Add(relation);
            }
            rdr.Close();
            con.Close();

            return CustomerOrgLevelRels;
        }
        #endregion
    }
}
