/*
 * Deletes a customer tag link by ID through the DeletePub_CustomerTagRel stored procedure and
 * returns the affected row count.
 */
using System;

namespace QuameTia
{
    public class Pub_CustomerTagRel
    {
        #region properties
        public long CustomerTagRel_ID { get; set; }
        public long CustomerTagRel_Customer_Ref { get; set; }
        public long CustomerTagRel_Tag_Ref { get; set; }
        public DateTime? CustomerTagRel_Date { get; set; }
        public string CustomerTagRel_Description { get; set; }
        #endregion

        #region methods


        /// <summary>
        /// The return sits inside try, so the count is computed first and the finally block then
        /// closes the connection before the value leaves the method. An exception from Open or
        /// ExecuteNonQuery also passes through that finally.
        /// </summary>
        public static int DeletePub_CustomerTagRel(long CustomerTagRel_ID)
        {
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("DeletePub_CustomerTagRel", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerTagRel_ID", CustomerTagRel_ID);


            try
            {
                con.Open();
                return cmd.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
        }
        #endregion
    }
}
