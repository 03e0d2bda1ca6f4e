/*
 * Handles cash payment records through stored procedures named after their methods, each run on
 * its own connection from the DefaultConnection string. DeleteCsh_Payment removes one payment by
 * key and returns the affected-row count. The two Select…Price methods each return a single
 * decimal total for a branch, optionally limited to a date range. The properties describe a
 * payment row with several optional references, but no method here fills or sends them.
 */
using System;
using System.Web;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;

namespace QuameTia
{
    public class Csh_Payment
    {
        public long Payment_ID { get; set; }
        public long Payment_Branch_Ref { get; set; }
        public long Payment_Customer_Ref { get; set; }
        public long? Payment_Cash_Ref { get; set; }
        public long? Payment_Registration_Ref { get; set; }
        public long? Payment_WaitingList_Ref { get; set; }
        public long? Payment_CertificateRequest_Ref { get; set; }
        public long? Payment_Document_Ref { get; set; }
        public long? Payment_ExamRegistration_Ref { get; set; }
        public long? Payment_PaymentDue_Ref { get; set; }
        public long? Payment_Credit_Ref { get; set; }
        public DateTime Payment_Date { get; set; }
        public decimal Payment_Price { get; set; }
        public byte Payment_Kind { get; set; }
        public bool Payment_IsReturn { get; set; }
        public bool Payment_IsDue { get; set; }

        /// <summary>
        /// The affected-row count comes straight from ExecuteNonQuery: 1 when the payment existed,
        /// 0 when it did not, or -1 if the procedure turns row counting off.
        /// </summary>
        public static int DeleteCsh_Payment(long Payment_ID)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("DeleteCsh_Payment", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Payment_ID", Payment_ID);
            con.Open();
            int result = com.ExecuteNonQuery();
            con.Close();
            return result;
        }

        /// <summary>
        /// Returns the first column of the first row as a decimal, or 0 when the procedure returns
        /// no row.
        /// </summary>
        public static decimal SelectNewRegistrationPaymentPrice(long Payment_Branch_Ref, DateTime? Payment_DateFrom = null, DateTime? Payment_DateTo = null)
        {
            decimal result = 0;
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectNewRegistrationPaymentPrice", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Payment_Branch_Ref", Payment_Branch_Ref);
            // A bound left as null is not added at all, so the procedure's own default for that
            // parameter applies; for example, passing only Payment_DateFrom sends the branch and
            // the start date but no end date.
            if (Payment_DateFrom != null)
                com.Parameters.AddWithValue("@Payment_DateFrom", Payment_DateFrom);
            if (Payment_DateTo != null)
                com.Parameters.AddWithValue("@Payment_DateTo", Payment_DateTo);
            con.Open();
            SqlDataReader dr = com.ExecuteReader();
            if (dr.Read())
                result = Convert.ToDecimal(dr[0]);
            dr.Close();
            con.Close();
            return result;
        }

        /// <summary>
        /// Same shape as SelectNewRegistrationPaymentPrice, including the optional date bounds and
        /// the 0 default when there is no row, but it calls the waiting-list procedure.
        /// </summary>
        public static decimal SelectWaitingListPaymentPrice(long Payment_Branch_Ref, DateTime? Payment_DateFrom = null, DateTime? Payment_DateTo = null)
        {
            decimal result = 0;
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectWaitingListPaymentPrice", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Payment_Branch_Ref", Payment_Branch_Ref);
            if (Payment_DateFrom != null)
                com.Parameters.AddWithValue("@Payment_DateFrom", Payment_DateFrom);
            if (Payment_DateTo != null)
                com.Parameters.AddWithValue("@Payment_DateTo", Payment_DateTo);
            con.Open();
            SqlDataReader dr = com.ExecuteReader();
            if (dr.Read())
                result = Convert.ToDecimal(dr[0]);
            dr.Close();
            con.Close();
            return result;
        }
    }
}
