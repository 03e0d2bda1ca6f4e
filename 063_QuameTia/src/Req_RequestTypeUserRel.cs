/*
 * Holds one row that ties a branch, a request type and a user together by their numeric IDs, and
 * reads and writes such rows through stored procedures. Every static method builds its own
 * SqlConnection from the DefaultConnection connection string, opens it just before executing and
 * closes it afterwards, so calls share no connection or state. Insert sends the three references
 * and copies the procedure's return value into RequestTypeUserRel_ID on the caller's object, and
 * Update and Delete address a row by that ID. SelectAll lists rows for one user in one branch, and
 * Exists answers whether a given user, request type and branch triple is already stored.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;

namespace QuameTia
{
    public class Req_RequestTypeUserRel
    {
        /// <summary>
        /// Filled from the procedure's return value on insert; Update and Delete use it to pick the
        /// row.
        /// </summary>
        public long RequestTypeUserRel_ID { get; set; }
        public long RequestTypeUserRel_Branch_Ref { get; set; }
        public long RequestTypeUserRel_RequestType_Ref { get; set; }
        public long RequestTypeUserRel_User_Ref { get; set; }

        //Navigation Properties
        //......................
        public string RequestType_Name { get; set; }
        
        //Additional Properties
        //.....................
        public Boolean isNew { get; set; }

        /// <summary>
        /// Returns ExecuteNonQuery's count: 0 when no row has the given ID, or -1 if the procedure
        /// turns off row counts.
        /// </summary>
        public static int DeleteReq_RequestTypeUserRel(long RequestTypeUserRel_ID)
        {
            SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("DeleteReq_RequestTypeUserRel", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@RequestTypeUserRel_ID", RequestTypeUserRel_ID);
            connection.Open();
            int rowAffected = command.ExecuteNonQuery();
            connection.Close();
            return rowAffected;
        }
        /// <summary>
        /// The ID is not sent. After execution the return value is converted to long and written
        /// onto relation, so callers read the new ID from the object they passed.
        /// </summary>
        public static void InsertReq_RequestTypeUserRel(ref Req_RequestTypeUserRel relation)
        {
            SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("InsertReq_RequestTypeUserRel", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@RequestTypeUserRel_Branch_Ref", relation.RequestTypeUserRel_Branch_Ref);
            command.Parameters.AddWithValue("@RequestTypeUserRel_RequestType_Ref", relation.RequestTypeUserRel_RequestType_Ref);
            command.Parameters.AddWithValue("@RequestTypeUserRel_User_Ref", relation.RequestTypeUserRel_User_Ref);
            // A ReturnValue parameter is filled only by ExecuteNonQuery, which is why the ID is
            // read after execution and not before.
            SqlParameter objPara = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            objPara.Direction = ParameterDirection.ReturnValue;
            command.Parameters.Add(objPara);
            connection.Open();
            command.ExecuteNonQuery();
            relation.RequestTypeUserRel_ID = Convert.ToInt64(objPara.Value);
            connection.Close();
        }
        /// <summary>
        /// All four values are sent, so every reference column of the row with this ID takes the
        /// object's current values. Nothing is returned to tell whether a row matched.
        /// </summary>
        public static void UpdateReq_RequestTypeUserRel(Req_RequestTypeUserRel relation)
        {
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCmd = new SqlCommand("UpdateReq_RequestTypeUserRel", sqlCon);
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@RequestTypeUserRel_ID", relation.RequestTypeUserRel_ID);
            sqlCmd.Parameters.AddWithValue("@RequestTypeUserRel_Branch_Ref", relation.RequestTypeUserRel_Branch_Ref);
            sqlCmd.Parameters.AddWithValue("@RequestTypeUserRel_RequestType_Ref", relation.RequestTypeUserRel_RequestType_Ref);
            sqlCmd.Parameters.AddWithValue("@RequestTypeUserRel_User_Ref", relation.RequestTypeUserRel_User_Ref);
            sqlCon.Open();
            sqlCmd.ExecuteNonQuery();
            sqlCon.Close();
        }

        /// <summary>
        /// Only the user and branch go to the procedure and no request type is sent, so one call
        /// can return several request types for that pair.
        /// </summary>
        public static List<Req_RequestTypeUserRel> SelectAllReq_RequestTypeUserRel(long RequestTypeUserRel_User_Ref, long RequestTypeUserRel_Branch_Ref)
        {
            List<Req_RequestTypeUserRel> lstReq_RequestTypeUserRels = new List<Req_RequestTypeUserRel>();
            SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("SelectAllReq_RequestTypeUserRel", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@RequestTypeUserRel_User_Ref", RequestTypeUserRel_User_Ref);
            command.Parameters.AddWithValue("@RequestTypeUserRel_Branch_Ref", RequestTypeUserRel_Branch_Ref);
            connection.Open();
            SqlDataReader reader = command.ExecuteReader();
            // Each column is read by name, so the result set must hold all five columns,
            // RequestType_Name included, or the indexer throws IndexOutOfRangeException. A DBNull
            // value leaves the property at its default, 0 or null.
            while (reader.Read())
            {
                Req_RequestTypeUserRel objReq_RequestTypeUserRel = new Req_RequestTypeUserRel();
                if (reader["RequestTypeUserRel_ID"] != DBNull.Value)
                {
                    objReq_RequestTypeUserRel.RequestTypeUserRel_ID = Convert.ToInt64(reader["RequestTypeUserRel_ID"]);
                }
                if (reader["RequestTypeUserRel_Branch_Ref"] != DBNull.Value)
                {
                    objReq_RequestTypeUserRel.RequestTypeUserRel_Branch_Ref = Convert.ToInt64(reader["RequestTypeUserRel_Branch_Ref"]);
                }
                if (reader["RequestTypeUserRel_RequestType_Ref"] != DBNull.Value)
                {
                    objReq_RequestTypeUserRel.RequestTypeUserRel_RequestType_Ref = Convert.ToInt64(reader["RequestTypeUserRel_RequestType_Ref"]);
                }
                if (reader["RequestTypeUserRel_User_Ref"] != DBNull.Value)
                {
                    objReq_RequestTypeUserRel.RequestTypeUserRel_User_Ref = Convert.ToInt64(reader["RequestTypeUserRel_User_Ref"]);
                }
                if (reader["RequestType_Name"] != DBNull.Value)
                {
                    objReq_RequestTypeUserRel.RequestType_Name = Convert.ToString(reader["RequestType_Name"]);
                }
                // Loaded rows carry isNew false, which is also the default of a newly constructed
                // object, so only code that sets it to true tells new objects apart.
                objReq_RequestTypeUserRel.isNew = false;
                lstReq_RequestTypeUserRels.Add(objReq_RequestTypeUserRel);
            }
            reader.Close();
            connection.Close();
            return lstReq_RequestTypeUserRels;
        }
        /// <summary>
        /// Only the first column of the first row counts. No rows gives false, and a value such as
        /// 1 or 0 converts to true or false. A DBNull there makes Convert.ToBoolean throw
        /// InvalidCastException.
        /// </summary>
        public static Boolean ExistsRequestTypeUserRel(long RequestTypeUserRel_User_Ref, long RequestTypeUserRel_RequestType_Ref, long RequestTypeUserRel_Branch_Ref)
        {
            Boolean exists = false;
            SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("ExistsRequestTypeUserRel", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@RequestTypeUserRel_User_Ref", RequestTypeUserRel_User_Ref);
            command.Parameters.AddWithValue("@RequestTypeUserRel_RequestType_Ref", RequestTypeUserRel_RequestType_Ref);
            command.Parameters.AddWithValue("@RequestTypeUserRel_Branch_Ref", RequestTypeUserRel_Branch_Ref);
            connection.Open();
            SqlDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                exists = Convert.ToBoolean(reader[0]);
            }
            reader.Close();
            connection.Close();
            return exists;
        }
    }
}
