/*
 * Links terms to branches in SQL Server through stored procedures. It can add a link, delete one,
 * list a branch's links and test whether a branch/term pair exists. Each static method opens its
 * own connection from "DefaultConnection". The delete and insert methods close that connection in
 * a finally block. InsertPor_WaitingTerm returns the new key by writing it into the passed object,
 * and SelectAllPor_WaitingTerm also brings back term names from the same result set.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Collections.Generic;

namespace QuameTia
{
    public class Por_WaitingTerm
    {
        #region Properties
        public long WaitingTerm_ID { get; set; }
        public long WaitingTerm_Branch_Ref { get; set; }
        /// <summary>
        /// Together with WaitingTerm_Branch_Ref, this is the pair that ExistsWaitingTerm checks.
        /// </summary>
        public long WaitingTerm_Term_Ref { get; set; }
        /// <summary>
        /// Term_Name and Term_LName are filled only by SelectAllPor_WaitingTerm from its result
        /// columns; InsertPor_WaitingTerm does not send them.
        /// </summary>
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        #endregion

        #region Functions
        public static int DeletePor_WaitingTerm(long WaitingTerm_ID)
        {
            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("DeletePor_WaitingTerm", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@WaitingTerm_ID", WaitingTerm_ID);

            // Declared outside the try so that it can be returned after the finally block; if
            // ExecuteNonQuery throws, the exception propagates and no value is returned.
            int retValue;
            try
            {
                myConnection.Open();
                retValue = myCommand.ExecuteNonQuery();
            }
            finally
            {
                // Runs whether or not Open or ExecuteNonQuery throws, so the connection is closed
                // on both paths.
                myConnection.Close();
            }

            return retValue;
        }

        /// <summary>
        /// Sends only the branch and term references; the procedure's RETURN value, read inside the
        /// try after execution, becomes term.WaitingTerm_ID.
        /// </summary>
        public static void InsertPor_WaitingTerm( ref Por_WaitingTerm term)
        {
            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("InsertPor_WaitingTerm", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@WaitingTerm_Branch_Ref", term.WaitingTerm_Branch_Ref);
            myCommand.Parameters.AddWithValue("@WaitingTerm_Term_Ref", term.WaitingTerm_Term_Ref);

            System.Data.SqlClient.SqlParameter outputIdParam = new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt) { Direction = System.Data.ParameterDirection.ReturnValue };
            myCommand.Parameters.Add(outputIdParam);

            try
            {
                myConnection.Open();
                myCommand.ExecuteNonQuery();
                term.WaitingTerm_ID = Convert.ToInt64( outputIdParam.Value);
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// Lists every link the procedure returns for one branch; NULL columns leave 0 or null, and
        /// no matching rows give an empty list.
        /// </summary>
        public static List<Por_WaitingTerm> SelectAllPor_WaitingTerm(long WaitingTerm_Branch_Ref)
        {
            List<Por_WaitingTerm> retList = new List<Por_WaitingTerm>();

            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("SelectAllPor_WaitingTerm", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@WaitingTerm_Branch_Ref", WaitingTerm_Branch_Ref);
            myConnection.Open();
            System.Data.SqlClient.SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                Por_WaitingTerm newPor_WaitingTerm = new Por_WaitingTerm();
                if (myReader["WaitingTerm_ID"] != DBNull.Value)
                    newPor_WaitingTerm.WaitingTerm_ID = Convert.ToInt64(myReader["WaitingTerm_ID"]);
                if (myReader["WaitingTerm_Branch_Ref"] != DBNull.Value)
                    newPor_WaitingTerm.WaitingTerm_Branch_Ref = Convert.ToInt64(myReader["WaitingTerm_Branch_Ref"]);
                if (myReader["WaitingTerm_Term_Ref"] != DBNull.Value)
                    newPor_WaitingTerm.WaitingTerm_Term_Ref = Convert.ToInt64(myReader["WaitingTerm_Term_Ref"]);
                if (myReader["Term_Name"] != DBNull.Value)
                    newPor_WaitingTerm.Term_Name = Convert.ToString(myReader["Term_Name"]);
                if (myReader["Term_LName"] != DBNull.Value)
                    newPor_WaitingTerm.Term_LName = Convert.ToString(myReader["Term_LName"]);
                retList.Add(newPor_WaitingTerm);
            }
            myReader.Close();
            myConnection.Close();

            return retList;
        }
        /// <summary>
        /// Returns false when the procedure yields no row; otherwise the result is the first column
        /// of the first row.
        /// </summary>
        public static bool ExistsWaitingTerm(long WaitingTerm_Branch_Ref, long WaitingTerm_Term_Ref)
        {
            bool exists = false;

            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("ExistsWaitingTerm", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@WaitingTerm_Branch_Ref", WaitingTerm_Branch_Ref);
            myCommand.Parameters.AddWithValue("@WaitingTerm_Term_Ref", WaitingTerm_Term_Ref);
            myConnection.Open();
            System.Data.SqlClient.SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // Convert.ToBoolean maps a bit or numeric 1 to true and 0 to false; a NULL in this
                // column throws InvalidCastException rather than returning false.
                exists = Convert.ToBoolean(myReader[0]);
            }
            myReader.Close();
            myConnection.Close();

            return exists;
        }

        #endregion 
    }
}
