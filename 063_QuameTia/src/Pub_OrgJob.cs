/*
 * Maps org-job rows to Pub_OrgJob objects and back through four stored procedures on the
 * DefaultConnection connection string. Each static method opens its own SqlConnection, runs one
 * procedure and closes it, so no connection or state is shared between calls. InsertPub_OrgJob
 * writes the procedure's return value into the passed object's OrgJob_ID, and UpdatePub_OrgJob and
 * DeletePub_OrgJob use that ID as their key. SelectAllPub_OrgJob rebuilds the objects for one org
 * chart.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// Plain data holder whose property names match both the column names read in
    /// SelectAllPub_OrgJob and the parameter names sent to the procedures.
    /// </summary>
    public class Pub_OrgJob
    {
        public long OrgJob_ID      { get; set; }
        public long OrgJob_OrgChart_Ref    { get; set; }
        public long OrgJob_OrgLevel_Ref    { get; set; }
        public string OrgJob_Name     { get; set; }
        public int OrgJob_Code     { get; set; }
        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery, which is -1 when the procedure
        /// suppresses row counts, so the number depends on how the procedure is written.
        /// </summary>
        public static int DeletePub_OrgJob(long OrgJob_ID)
        {
            // The using block disposes the connection even if Open or the procedure throws.
            using (SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
            {
                SqlCommand myCommand = new SqlCommand("DeletePub_OrgJob", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.AddWithValue("@OrgJob_ID",OrgJob_ID);
                myConnection.Open();
                int result =  myCommand.ExecuteNonQuery();
                myConnection.Close();
                return result;
            }
        }
        /// <summary>
        /// The new key comes back as the procedure's RETURN value, not as a result set, and is
        /// written onto the caller's object. Any OrgJob_ID already on the object is not sent.
        /// </summary>
        public static void InsertPub_OrgJob(ref Pub_OrgJob orgJob)
        {
            using (SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
            {
            SqlCommand myCommand = new SqlCommand("InsertPub_OrgJob", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@OrgJob_OrgChart_Ref",orgJob.OrgJob_OrgChart_Ref);
            myCommand.Parameters.AddWithValue("@OrgJob_OrgLevel_Ref",orgJob.OrgJob_OrgLevel_Ref);
            myCommand.Parameters.AddWithValue("@OrgJob_Name",orgJob.OrgJob_Name);
            myCommand.Parameters.AddWithValue("@OrgJob_Code",orgJob.OrgJob_Code);
            // A ReturnValue parameter receives the integer the procedure RETURNs and is filled
            // only once ExecuteNonQuery has finished, so reading it must come after the call.
            SqlParameter outPutParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            outPutParameter.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(outPutParameter);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            orgJob.OrgJob_ID = Convert.ToInt64(outPutParameter.Value);
            myConnection.Close();
            }
        }
        /// <summary>
        /// Sends all five properties, with OrgJob_ID naming the row to change.
        /// </summary>
        public static void UpdatePub_OrgJob(Pub_OrgJob orgJob)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdatePub_OrgJob", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@OrgJob_ID",orgJob.OrgJob_ID);
            myCommand.Parameters.AddWithValue("@OrgJob_OrgChart_Ref",orgJob.OrgJob_OrgChart_Ref);
            myCommand.Parameters.AddWithValue("@OrgJob_OrgLevel_Ref",orgJob.OrgJob_OrgLevel_Ref);
            myCommand.Parameters.AddWithValue("@OrgJob_Name",orgJob.OrgJob_Name);
            myCommand.Parameters.AddWithValue("@OrgJob_Code",orgJob.OrgJob_Code);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
        /// <summary>
        /// Returns every job the procedure yields for the given org chart, in the order the rows
        /// arrive, or an empty list when none match.
        /// </summary>
        public static  List<Pub_OrgJob> SelectAllPub_OrgJob(long OrgJob_OrgChart_Ref)
        {
            List<Pub_OrgJob> orgJobs = new List<Pub_OrgJob>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPub_OrgJob", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@OrgJob_OrgChart_Ref", OrgJob_OrgChart_Ref);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // Each row becomes a new object, and a NULL column leaves its property at the default.
            // For example, a NULL OrgJob_Code gives 0 and a NULL OrgJob_Name gives null. Every
            // named column must be in the result set, or the reader's indexer throws.
            while (myReader.Read())
            {
                Pub_OrgJob orgJob = new Pub_OrgJob();
                if (myReader["OrgJob_Code"] != DBNull.Value)
                {
                    // Convert.ToInt32 throws OverflowException if the stored code lies outside the
                    // int range.
                    orgJob.OrgJob_Code = Convert.ToInt32(myReader["OrgJob_Code"]);
                }
                if (myReader["OrgJob_ID"] != DBNull.Value)
                {
                    orgJob.OrgJob_ID = Convert.ToInt64(myReader["OrgJob_ID"]);
                }
                if (myReader["OrgJob_OrgChart_Ref"] != DBNull.Value)
                {
                    orgJob.OrgJob_OrgChart_Ref = Convert.ToInt64(myReader["OrgJob_OrgChart_Ref"]);
                }
                if (myReader["OrgJob_OrgLevel_Ref"] != DBNull.Value)
                {
                    orgJob.OrgJob_OrgLevel_Ref = Convert.ToInt64(myReader["OrgJob_OrgLevel_Ref"]);
                }
                if (myReader["OrgJob_Name"] != DBNull.Value)
                {
                    orgJob.OrgJob_Name = Convert.ToString(myReader["OrgJob_Name"]);
                }
                orgJobs.Add(orgJob);
            }
            myReader.Close();
            myConnection.Close();
            return orgJobs;

        }
    }
}
