/*
 * Stores and lists branch-scoped text entries through stored procedures on the DefaultConnection
 * connection string. Each method opens a connection, calls one procedure and closes it. Insert
 * writes the procedure's return value into the passed object's Description_ID, and update
 * identifies the row by that ID. The branch is fixed at insert time, since update sends only the
 * ID and the text.
 */
using System;
using System.Collections.Generic;

namespace QuameTia
{
    public class Pub_Description
    {
        #region properties
        public long Description_ID { get; set; }
        public long Description_Branch_Ref { get; set; }
        public string Description_Text { get; set; }
        #endregion

        #region methods
        /// <summary>
        /// Returns the row count reported for the delete, for example 1 when the ID existed and 0
        /// when it did not.
        /// </summary>
        public static int DeletePub_Description(long Description_ID)
        {
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("DeletePub_Description", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Description_ID", Description_ID);


            con.Open();
            int NumAffected = cmd.ExecuteNonQuery();
            con.Close();
            return NumAffected;
        }
        /// <summary>
        /// Sends branch and text, then reads the new key from the RETURN value once the call
        /// finishes. The incoming Description_ID is ignored and overwritten.
        /// </summary>
        public static void InsertPub_Description(ref Pub_Description description)
        {
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("InsertPub_Description", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Description_Branch_Ref", description.Description_Branch_Ref);
            // If Description_Text is null, the parameter value is null rather than DBNull, and
            // SqlClient then sends no value for that parameter, so whatever default the procedure
            // declares applies.
            cmd.Parameters.AddWithValue("@Description_Text", description.Description_Text);

            System.Data.SqlClient.SqlParameter p = new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            p.Direction = System.Data.ParameterDirection.ReturnValue;
            cmd.Parameters.Add(p);
            con.Open();
            cmd.ExecuteNonQuery();
            description.Description_ID = Convert.ToInt64(p.Value);
            con.Close();


        }
        /// <summary>
        /// Changes only the text of the row matched by Description_ID. The row count is not
        /// returned, so a caller cannot tell whether any row matched.
        /// </summary>
        public static void UpdatePub_Description(Pub_Description description)
        {
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("UpdatePub_Description", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Description_ID", description.Description_ID);
            cmd.Parameters.AddWithValue("@Description_Text", description.Description_Text);


            con.Open();
            cmd.ExecuteNonQuery();
            con.Close();

        }
        /// <summary>
        /// Lists every description for one branch. A NULL text column leaves Description_Text null,
        /// and no matching rows gives an empty list rather than null.
        /// </summary>
        public static List<Pub_Description> SelectAllPub_Description(long Description_Branch_Ref)
        {
            List<Pub_Description> Descriptions = new List<Pub_Description>();
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("SelectAllPub_Description", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Description_Branch_Ref", Description_Branch_Ref);
            con.Open();
            System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader();

            while (rdr.Read())
            {
                Pub_Description description = new Pub_Description();
                if (rdr["Description_ID"] != DBNull.Value)
                    description.Description_ID = Convert.ToInt64(rdr["Description_ID"]);
                if (rdr["Description_Branch_Ref"] != DBNull.Value)
                    description.Description_Branch_Ref = Convert.ToInt64(rdr["Description_Branch_Ref"]);
                if (rdr["Description_Text"] != DBNull.Value)
                    description.Description_Text = Convert.ToString(rdr["Description_Text"]);
                Descriptions.Add(description);
            }
            rdr.Close();
            con.Close();

            return Descriptions;
        }
        #endregion
    }
}
