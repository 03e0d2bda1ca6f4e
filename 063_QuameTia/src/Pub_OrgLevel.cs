/*
 * Reads and writes a company's organisation levels through five stored procedures, each call
 * opening and closing its own connection from the DefaultConnection string. InsertPub_OrgLevel
 * stores the procedure's return value as the new OrgLevel_ID, which UpdatePub_OrgLevel and
 * DeletePub_OrgLevel then take as their key. CanDeleteOrgLevel returns one text value that its
 * procedure produces for a level, and SelectAllPub_OrgLevel lists one company's levels. The
 * delete, insert, update and CanDeleteOrgLevel methods close the connection in a finally block, so
 * it is released even when the procedure throws.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    public class Pub_OrgLevel
    {
        public long OrgLevel_ID      { get; set; }
        public long OrgLevel_Company_Ref    { get; set; }
        public string OrgLevel_Name     { get; set; }
        public byte OrgLevel_Type     { get; set; }
        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery, or -1 if the procedure suppresses
        /// counts. The finally closes the connection after that value has been computed.
        /// </summary>
        public static int DeletePub_OrgLevel(long OrgLevel_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeletePub_OrgLevel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@OrgLevel_ID",OrgLevel_ID);
            myConnection.Open();
            try
            {
                return myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConnection.Close();
            }
        }
        /// <summary>
        /// Only company, name and type are sent. The procedure's RETURN value, read after
        /// ExecuteNonQuery completes, becomes OrgLevel_ID on the passed object. If the call throws,
        /// the ID is left unchanged.
        /// </summary>
        public static void InsertPub_OrgLevel(ref Pub_OrgLevel orgLevel)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertPub_OrgLevel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@OrgLevel_Company_Ref",orgLevel.OrgLevel_Company_Ref);
            myCommand.Parameters.AddWithValue("@OrgLevel_Name",orgLevel.OrgLevel_Name);
            // OrgLevel_Type is a byte, so AddWithValue sends it as a tinyint limited to 0 to 255.
            myCommand.Parameters.AddWithValue("@OrgLevel_Type",orgLevel.OrgLevel_Type);
            SqlParameter outPutParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            outPutParameter.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(outPutParameter);
            myConnection.Open();
            try
            {
                myCommand.ExecuteNonQuery();
                orgLevel.OrgLevel_ID = Convert.ToInt64(outPutParameter.Value);
            }
            finally
            {
                myConnection.Close();
            }
        }
        /// <summary>
        /// Only OrgLevel_ID and OrgLevel_Name reach the procedure, so this method does not write
        /// changes to OrgLevel_Company_Ref or OrgLevel_Type.
        /// </summary>
        public static void UpdatePub_OrgLevel(Pub_OrgLevel orgLevel)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdatePub_OrgLevel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@OrgLevel_ID",orgLevel.OrgLevel_ID);
            myCommand.Parameters.AddWithValue("@OrgLevel_Name",orgLevel.OrgLevel_Name);
            myConnection.Open();
            try
            {
                myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConnection.Close();
            }
        }
        /// <summary>
        /// Lists one company's levels in the order the procedure returns them. A column that comes
        /// back NULL leaves its property at the default, so a NULL OrgLevel_Type reads as 0 and a
        /// NULL name as null.
        /// </summary>
        public static  List<Pub_OrgLevel> SelectAllPub_OrgLevel(long OrgLevel_Company_Ref)
        {
            List<Pub_OrgLevel> orgLevels = new List<Pub_OrgLevel>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPub_OrgLevel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@OrgLevel_Company_Ref", OrgLevel_Company_Ref);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                Pub_OrgLevel orgLevel = new Pub_OrgLevel();
                if (myReader["OrgLevel_ID"] != DBNull.Value)
                {
                    orgLevel.OrgLevel_ID = Convert.ToInt64(myReader["OrgLevel_ID"]);
                }
                if (myReader["OrgLevel_Company_Ref"] != DBNull.Value)
                {
                    orgLevel.OrgLevel_Company_Ref = Convert.ToInt64(myReader["OrgLevel_Company_Ref"]);
                }
                if (myReader["OrgLevel_Name"] != DBNull.Value)
                {
                    orgLevel.OrgLevel_Name = Convert.ToString(myReader["OrgLevel_Name"]);
                }
                if (myReader["OrgLevel_Type"] != DBNull.Value)
                {
                    // Convert.ToByte throws OverflowException for a value below 0 or above 255.
                    orgLevel.OrgLevel_Type = Convert.ToByte(myReader["OrgLevel_Type"]);
                }
                orgLevels.Add(orgLevel);
            }
            myReader.Close();
            myConnection.Close();
            return orgLevels;

        }
        /// <summary>
        /// Yields the first column of the first row as a string, or the empty string when the
        /// procedure returns no row. A NULL in that column also converts to the empty string.
        /// </summary>
        public static string CanDeleteOrgLevel(long OrgLevel_ID)
        {
            string outPut = "";
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeleteOrgLevel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@OrgLevel_ID",OrgLevel_ID);
            myConnection.Open();
            try
            {
                SqlDataReader myReader = myCommand.ExecuteReader();
                // Only the first row is read, and any further rows are discarded when the reader
                // closes.
                if (myReader.Read())
                    outPut = Convert.ToString(myReader[0]);
                myReader.Close();
            }
            finally
            {
                myConnection.Close();
            }
            return outPut;
        }
    }
}
