/*
 * Reads and deletes customer phone entries through stored procedures on the DefaultConnection
 * connection string, mapping a row's six columns onto a Pub_CustomerPhoneRel. Both methods open a
 * fresh connection per call and close it in a finally block, so the connection is released whether
 * or not the database call throws.
 */
using System;

namespace QuameTia
{
    public class Pub_CustomerPhoneRel
    {
        #region properties
        public long CustomerPhoneRel_ID { get; set; }
        public long CustomerPhoneRel_Customer_Ref { get; set; }
        public long CustomerPhoneRel_PhoneType_Ref { get; set; }
        public string CustomerPhoneRel_PhoneCaption { get; set; }
        public string CustomerPhoneRel_Phone { get; set; }
        /// <summary>
        /// CustomerPhoneRel_Sms stays false when the column is NULL or when no row was found.
        /// </summary>
        public bool CustomerPhoneRel_Sms { get; set; }
        #endregion

        #region methods



        /// <summary>
        /// Returns the delete procedure's row count. If Open or ExecuteNonQuery throws, the
        /// exception propagates after the finally block has closed the connection, and no count is
        /// returned.
        /// </summary>
        public static int DeletePub_CustomerPhoneRel(long CustomerPhoneRel_ID)
        {
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("DeletePub_CustomerPhoneRel", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerPhoneRel_ID", CustomerPhoneRel_ID);


            // Declared outside try so the return after finally can read it. C# definite assignment
            // allows this because the only path that reaches the return without an exception runs
            // the assignment.
            int NumAffected;
            try
            {
                con.Open();
                NumAffected = cmd.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
            return NumAffected;
        }

        /// <summary>
        /// Fetches one entry by ID. When no row comes back, the result is a fresh object with ID 0
        /// and null strings rather than null, so callers test the ID to detect a miss.
        /// </summary>
        public static Pub_CustomerPhoneRel SelectPub_CustomerPhoneRel(long CustomerPhoneRel_ID)
        {
            Pub_CustomerPhoneRel phone = new Pub_CustomerPhoneRel();
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("SelectPub_CustomerPhoneRel", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerPhoneRel_ID", CustomerPhoneRel_ID);

            // Starts as null so the finally block can tell whether ExecuteReader ever returned; if
            // Open throws, there is no reader to close.
            System.Data.SqlClient.SqlDataReader rdr = null;
            try
            {
            con.Open();
            rdr = cmd.ExecuteReader();

            // Only the first row is read, and any further rows from the procedure are ignored.
            if (rdr.Read())
            {
                if (rdr["CustomerPhoneRel_ID"] != DBNull.Value)
                    phone.CustomerPhoneRel_ID = Convert.ToInt64(rdr["CustomerPhoneRel_ID"]);
                if (rdr["CustomerPhoneRel_Customer_Ref"] != DBNull.Value)
                    phone.CustomerPhoneRel_Customer_Ref = Convert.ToInt64(rdr["CustomerPhoneRel_Customer_Ref"]);
                if (rdr["CustomerPhoneRel_PhoneType_Ref"] != DBNull.Value)
                    phone.CustomerPhoneRel_PhoneType_Ref = Convert.ToInt64(rdr["CustomerPhoneRel_PhoneType_Ref"]);
                if (rdr["CustomerPhoneRel_PhoneCaption"] != DBNull.Value)
                    phone.CustomerPhoneRel_PhoneCaption = Convert.ToString(rdr["CustomerPhoneRel_PhoneCaption"]);
                if (rdr["CustomerPhoneRel_Phone"] != DBNull.Value)
                    phone.CustomerPhoneRel_Phone = Convert.ToString(rdr["CustomerPhoneRel_Phone"]);
                if (rdr["CustomerPhoneRel_Sms"] != DBNull.Value)
                    phone.CustomerPhoneRel_Sms = Convert.ToBoolean(rdr["CustomerPhoneRel_Sms"]);

            }
            }
            finally
            {
                // The reader is closed before the connection because the SqlDataReader still holds
                // that connection while it is open.
                if (rdr != null)
                    rdr.Close();
                con.Close();
            }

            return phone;
        }
        #endregion



    }
}
