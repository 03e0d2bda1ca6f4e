/*
 * Manages phone types through five stored procedures, each method opening and closing its own
 * connection from the DefaultConnection string. PhoneType_Company_Ref is nullable:
 * InsertPub_PhoneType sends it as a database NULL when unset, and the select leaves it null when
 * the column is NULL. InsertPub_PhoneType puts the procedure's RETURN value into PhoneType_ID, the
 * key used by the update and delete methods. CanDeletePhoneType returns one text value from its
 * procedure.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    public class Pub_PhoneType
    {
        public long PhoneType_ID      { get; set; }
        /// <summary>
        /// Unlike the company references on the other classes here, this one is nullable, and null
        /// corresponds to a NULL column both on insert and on read.
        /// </summary>
        public long? PhoneType_Company_Ref {get; set; }
        public string PhoneType_Name     { get; set; }
        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery, which is -1 when the procedure
        /// suppresses counts.
        /// </summary>
        public static int DeletePub_PhoneType(long PhoneType_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeletePub_PhoneType", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@PhoneType_ID",PhoneType_ID);
            myConnection.Open();
            int result =  myCommand.ExecuteNonQuery();
            myConnection.Close();
            return result;
        }
        public static void InsertPub_PhoneType(ref Pub_PhoneType type)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertPub_PhoneType", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // The cast to object lets ?? replace a null long? with DBNull.Value. A parameter whose
            // Value is plain null would not be sent to the procedure at all.
            myCommand.Parameters.AddWithValue("@PhoneType_Company_Ref",(object)type.PhoneType_Company_Ref ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@PhoneType_Name",type.PhoneType_Name);
            SqlParameter outPutParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            outPutParameter.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(outPutParameter);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // The RETURN value is only available after ExecuteNonQuery has finished, so this
            // assignment must follow the call.
            type.PhoneType_ID = Convert.ToInt64(outPutParameter.Value);
            myConnection.Close();
        }
        /// <summary>
        /// Only the ID and the name are sent, so this method does not write PhoneType_Company_Ref.
        /// </summary>
        public static void UpdatePub_PhoneType(Pub_PhoneType type)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdatePub_PhoneType", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@PhoneType_ID",type.PhoneType_ID);
            myCommand.Parameters.AddWithValue("@PhoneType_Name",type.PhoneType_Name);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
        /// <summary>
        /// The company reference here is a plain long and is always sent. All is optional: it is
        /// left out of the call when null and otherwise passed as a bit.
        /// </summary>
        public static  List<Pub_PhoneType> SelectAllPub_PhoneType(long PhoneType_Company_Ref,bool? All=null)
        {
            List<Pub_PhoneType> types = new List<Pub_PhoneType>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPub_PhoneType", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@PhoneType_Company_Ref", PhoneType_Company_Ref);
            if (All != null)
                myCommand.Parameters.AddWithValue("@All", All);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                Pub_PhoneType type = new Pub_PhoneType();
                if (myReader["PhoneType_ID"] != DBNull.Value)
                {
                    type.PhoneType_ID = Convert.ToInt64(myReader["PhoneType_ID"]);
                }
                // A NULL company reference leaves the property null rather than 0, which keeps
                // those rows distinguishable from company 0.
                if (myReader["PhoneType_Company_Ref"] != DBNull.Value)
                {
                    type.PhoneType_Company_Ref = Convert.ToInt64(myReader["PhoneType_Company_Ref"]);
                }
                if (myReader["PhoneType_Name"] != DBNull.Value)
                {
                    type.PhoneType_Name = Convert.ToString(myReader["PhoneType_Name"]);
                }
                types.Add(type);
            }
            myReader.Close();
            myConnection.Close();
            return types;

        }
        /// <summary>
        /// Returns the first column of the first row as text, or the empty string when there is no
        /// row or the value is NULL.
        /// </summary>
        public static string CanDeletePhoneType(long PhoneType_ID)
        {
            string outPut = "";
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeletePhoneType", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@PhoneType_ID",PhoneType_ID);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
                outPut = Convert.ToString(myReader[0]);
            myReader.Close();
            myConnection.Close();
            return outPut;
        }
    }
}
