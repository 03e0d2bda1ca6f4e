/*
 * Maps gateway rows to and from SQL Server through stored procedures that each carry the name of
 * the method calling them. Every static method opens its own connection from the DefaultConnection
 * string, runs one procedure and closes the connection, so calls share no state and can run in any
 * order. Insert writes the new key back into the passed object, update and delete find the row by
 * Gateway_ID, and the two list methods build one Csh_Gateway per result row. CanDeleteGateway asks
 * the database a separate question and passes back its single string answer.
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
    /// One gateway record: the first seven properties are the values written by insert and update,
    /// while the four *_Name properties are filled only by SelectAllCsh_Gateway from extra columns
    /// in its result set.
    /// </summary>
    public class Csh_Gateway
    {
        public long Gateway_ID { get; set; }
        public long Gateway_Branch_Ref { get; set; }
        public long Gateway_GatewayType_Ref { get; set; }
        /// <summary>
        /// Nullable because a gateway may have no department; null goes to the database as DBNull
        /// and a NULL column is read back as null.
        /// </summary>
        public long? Gateway_Department_Ref { get; set; }
        public long Gateway_Account_Ref { get; set; }
        public string Gateway_Name { get; set; }
        public bool Gateway_Active { get; set; }
        public string GatewayType_Name { get; set; }
        public string Branch_Name { get; set; }
        public string Department_Name { get; set; }
        public string Account_Name { get; set; }

        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery, so deleting one existing gateway
        /// gives 1 and an unknown ID gives 0, unless the procedure turns row counting off, in which
        /// case ADO.NET reports -1.
        /// </summary>
        public static int DeleteCsh_Gateway(long Gateway_ID)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("DeleteCsh_Gateway", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Gateway_ID", Gateway_ID);
            con.Open();
            int result = com.ExecuteNonQuery();
            con.Close();
            return result;
        }

        /// <summary>
        /// The caller's object is filled in place: after the call its Gateway_ID holds the key the
        /// procedure returned, and the other properties are sent unchanged.
        /// </summary>
        public static void InsertCsh_Gateway(ref Csh_Gateway gateWay)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("InsertCsh_Gateway", con);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@Gateway_Branch_Ref", gateWay.Gateway_Branch_Ref);
            // A null long? boxed to object is null, and AddWithValue with a null value makes SQL
            // Server treat the parameter as not supplied, so the coalesce to DBNull.Value is what
            // sends an explicit SQL NULL for "no department".
            com.Parameters.AddWithValue("@Gateway_Department_Ref", (object)gateWay.Gateway_Department_Ref ?? DBNull.Value);
            com.Parameters.AddWithValue("@Gateway_GatewayType_Ref", gateWay.Gateway_GatewayType_Ref);
            com.Parameters.AddWithValue("@Gateway_Name", gateWay.Gateway_Name);
            com.Parameters.AddWithValue("@Gateway_Account_Ref", gateWay.Gateway_Account_Ref);
            com.Parameters.AddWithValue("@Gateway_Active", gateWay.Gateway_Active);

            // Captures the procedure's RETURN value, which is how the new key is handed back; a
            // procedure that ends without RETURN yields 0.
            SqlParameter sqlParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            sqlParameter.Direction = ParameterDirection.ReturnValue;

            com.Parameters.Add(sqlParameter);

            con.Open();
            com.ExecuteNonQuery();

            // The return value is only populated after execution finishes, so this read has to
            // follow ExecuteNonQuery; a 0 here means the procedure returned no key.
            gateWay.Gateway_ID = Convert.ToInt64(sqlParameter.Value);

            con.Close();
        }

        /// <summary>
        /// Only the department, name, account and active flag are sent, keyed by Gateway_ID, so
        /// branch and gateway type cannot be changed through this method.
        /// </summary>
        public static void UpdateCsh_Gateway(Csh_Gateway gateWay)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("UpdateCsh_Gateway", con);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@Gateway_ID", gateWay.Gateway_ID);
            com.Parameters.AddWithValue("@Gateway_Department_Ref", (object)gateWay.Gateway_Department_Ref ?? DBNull.Value);
            com.Parameters.AddWithValue("@Gateway_Name", gateWay.Gateway_Name);
            com.Parameters.AddWithValue("@Gateway_Account_Ref", gateWay.Gateway_Account_Ref);
            com.Parameters.AddWithValue("@Gateway_Active", gateWay.Gateway_Active);

            con.Open();
            com.ExecuteNonQuery();

            con.Close();
        }

        /// <summary>
        /// Lists the gateways of one branch; an empty result gives an empty list, never null.
        /// </summary>
        public static List<Csh_Gateway> SelectAllCsh_Gateway(long Gateway_Branch_Ref)
        {
            List<Csh_Gateway> lst = new List<Csh_Gateway>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllCsh_Gateway", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Gateway_Branch_Ref", Gateway_Branch_Ref);

            con.Open();

            SqlDataReader dr = com.ExecuteReader();

            while (dr.Read())
            {
                Csh_Gateway gateWay = new Csh_Gateway();

                // Each column is checked for DBNull before conversion, so a NULL leaves the
                // property at its default, for example false for Gateway_Active, 0 for a reference
                // and null for a name; a column missing from the result set makes the reader's
                // name lookup throw.
                if (dr["Gateway_Active"] != DBNull.Value)
                    gateWay.Gateway_Active = Convert.ToBoolean(dr["Gateway_Active"]);

                if (dr["Gateway_ID"] != DBNull.Value)
                    gateWay.Gateway_ID = Convert.ToInt64(dr["Gateway_ID"]);

                if (dr["Gateway_Branch_Ref"] != DBNull.Value)
                    gateWay.Gateway_Branch_Ref = Convert.ToInt64(dr["Gateway_Branch_Ref"]);

                if (dr["Gateway_Department_Ref"] != DBNull.Value)
                    gateWay.Gateway_Department_Ref = Convert.ToInt64(dr["Gateway_Department_Ref"]);

                if (dr["Gateway_GatewayType_Ref"] != DBNull.Value)
                    gateWay.Gateway_GatewayType_Ref = Convert.ToInt64(dr["Gateway_GatewayType_Ref"]);

                if (dr["Gateway_Account_Ref"] != DBNull.Value)
                    gateWay.Gateway_Account_Ref = Convert.ToInt64(dr["Gateway_Account_Ref"]);

                if (dr["Gateway_Name"] != DBNull.Value)
                    gateWay.Gateway_Name = Convert.ToString(dr["Gateway_Name"]);

                if (dr["GatewayType_Name"] != DBNull.Value)
                    gateWay.GatewayType_Name = Convert.ToString(dr["GatewayType_Name"]);

                if (dr["Account_Name"] != DBNull.Value)
                    gateWay.Account_Name = Convert.ToString(dr["Account_Name"]);

                if (dr["Branch_Name"] != DBNull.Value)
                    gateWay.Branch_Name = Convert.ToString(dr["Branch_Name"]);

                if (dr["Department_Name"] != DBNull.Value)
                    gateWay.Department_Name = Convert.ToString(dr["Department_Name"]);

                lst.Add(gateWay);
            }


            dr.Close();
            con.Close();

            return lst;

        }


        /// <summary>
        /// Same mapping as SelectAllCsh_Gateway but filtered by both branch and department, and
        /// only the seven core columns are read.
        /// </summary>
        public static List<Csh_Gateway> Portal_SelectAllBranchGateway(long Branch_ID, long Department_ID)
        {
            List<Csh_Gateway> lst = new List<Csh_Gateway>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("Portal_SelectAllBranchGateway", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            com.Parameters.AddWithValue("@Department_ID", Department_ID);

            con.Open();

            SqlDataReader dr = com.ExecuteReader();

            while (dr.Read())
            {
                Csh_Gateway gateWay = new Csh_Gateway();

                if (dr["Gateway_Active"] != DBNull.Value)
                    gateWay.Gateway_Active = Convert.ToBoolean(dr["Gateway_Active"]);

                if (dr["Gateway_ID"] != DBNull.Value)
                    gateWay.Gateway_ID = Convert.ToInt64(dr["Gateway_ID"]);

                if (dr["Gateway_Branch_Ref"] != DBNull.Value)
                    gateWay.Gateway_Branch_Ref = Convert.ToInt64(dr["Gateway_Branch_Ref"]);

                if (dr["Gateway_Department_Ref"] != DBNull.Value)
                    gateWay.Gateway_Department_Ref = Convert.ToInt64(dr["Gateway_Department_Ref"]);

                if (dr["Gateway_GatewayType_Ref"] != DBNull.Value)
                    gateWay.Gateway_GatewayType_Ref = Convert.ToInt64(dr["Gateway_GatewayType_Ref"]);

                if (dr["Gateway_Account_Ref"] != DBNull.Value)
                    gateWay.Gateway_Account_Ref = Convert.ToInt64(dr["Gateway_Account_Ref"]);

                if (dr["Gateway_Name"] != DBNull.Value)
                    gateWay.Gateway_Name = Convert.ToString(dr["Gateway_Name"]);


                // GatewayType_Name, Branch_Name, Department_Name and Account_Name are not read in
                // this loop, so they remain null on every returned object.
                lst.Add(gateWay);
            }


            dr.Close();
            con.Close();

            return lst;

        }

        /// <summary>
        /// Whatever string the procedure puts in the first column of its first row is returned as
        /// is; when no row comes back, the initial empty string is returned.
        /// </summary>
        public static string CanDeleteGateway(long Gateway_ID)
        {
            string res = "";
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("CanDeleteGateway", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Gateway_ID", Gateway_ID);
        
            con.Open();

            SqlDataReader dr = com.ExecuteReader();

            // Only the first row and first column are used, and any further rows or columns are
            // ignored.
            if (dr.Read())
                res = Convert.ToString(dr[0]);

            dr.Close();
            con.Close();

            return res;
        }
    }
}
