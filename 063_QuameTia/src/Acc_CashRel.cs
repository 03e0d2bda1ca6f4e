/*
 * Holds one row that links a cash detail reference to Bed and Bes references, and asks the
 * database whether such a link exists. The check runs through a stored procedure on a connection
 * opened from the DefaultConnection string and closed before returning.
 */
using System;
using System.Web;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Acc_CashRel
    {
        public long CashRel_ID { get; set; }
        public long CashRel_CashDtl_Ref { get; set; }
        public long CashRel_Bed_Ref { get; set; }
        public long CashRel_Bes_Ref { get; set; }

        /// <summary>
        /// Both filters are optional. A null argument is left out of the parameter list entirely,
        /// so the procedure receives no value for it. The method returns false when no row comes
        /// back; otherwise it returns the first column of the first row, converted to bool.
        /// </summary>
        public static bool ExistsAcc_CashRel(long? CashRel_CashDtl_Ref = null, long? Cash_ID = null)
        {
            bool res = false;

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("ExistsAcc_CashRel", conn);
            comm.CommandType = CommandType.StoredProcedure;

            if (CashRel_CashDtl_Ref != null)
                comm.Parameters.AddWithValue("@CashRel_CashDtl_Ref", CashRel_CashDtl_Ref);
            if (Cash_ID != null)
                comm.Parameters.AddWithValue("@Cash_ID", Cash_ID);

            conn.Open();
            SqlDataReader dr = comm.ExecuteReader();
            if (dr.Read())
            {
                res = Convert.ToBoolean(dr[0]);
            }
            dr.Close();
            conn.Close();

            return res;
        }
    }
}
