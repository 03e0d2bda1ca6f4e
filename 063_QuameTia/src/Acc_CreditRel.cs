/*
 * Represents a row tying a credit reference to Bed and Bes references. One call stores such a row
 * and one asks whether any row exists for a given credit reference. Both run through stored
 * procedures of matching names, and each opens and closes its own connection from the
 * DefaultConnection string.
 */
using System;
using System.Web;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Acc_CreditRel
    {
        public long CreditRel_ID { get; set; }
        public long CreditRel_Credit_Ref { get; set; }
        public long CreditRel_Bed_Ref { get; set; }
        public long CreditRel_Bes_Ref { get; set; }

        /// <summary>
        /// Only the three reference fields are sent. CreditRel_ID is neither sent nor read back, so
        /// it keeps whatever value the caller set, even though the object is passed by ref.
        /// </summary>
        public static void InsertAcc_CreditRel(ref Acc_CreditRel relation)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("InsertAcc_CreditRel", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@CreditRel_Credit_Ref", relation.CreditRel_Credit_Ref);
            comm.Parameters.AddWithValue("@CreditRel_Bed_Ref", relation.CreditRel_Bed_Ref);
            comm.Parameters.AddWithValue("@CreditRel_Bes_Ref", relation.CreditRel_Bes_Ref);

            conn.Open();
            comm.ExecuteNonQuery();
            conn.Close();
        }

        /// <summary>
        /// Returns false when the procedure yields no row. Otherwise it returns the first column of
        /// the first row, converted to bool.
        /// </summary>
        public static bool ExistsAcc_CreditRel(long CreditRel_Credit_Ref)
        {
            bool res = false;

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("ExistsAcc_CreditRel", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@CreditRel_Credit_Ref", CreditRel_Credit_Ref);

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
