/*
 * Checks whether a payment reference has related rows by calling the ExistsAcc_PersonelPaymentsRel
 * stored procedure. The class also carries the four ID columns of such a row as properties. The
 * static check opens its own connection from the DefaultConnection string on each call.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Web;

namespace QuameTia
{
    public class Acc_PersonelPaymentsRel
    {
        public Acc_PersonelPaymentsRel()
        {
        }
        public long PersonelPaymentsRel_ID { get; set; }
        public long PersonelPaymentsRel_PersonelPayments_Ref { get; set; }
        public long PersonelPaymentsRel_Bed_Ref { get; set; }
        public long PersonelPaymentsRel_Bes_Ref { get; set; }

        public static bool ExistsAcc_PersonelPaymentsRel(long PersonelPaymentsRel_PersonelPayments_Ref)
        {
            bool result = false;
            SqlConnection oConn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand oComm = new SqlCommand("ExistsAcc_PersonelPaymentsRel", oConn);
            oComm.CommandType = System.Data.CommandType.StoredProcedure;

            oComm.Parameters.AddWithValue("@PersonelPaymentsRel_PersonelPayments_Ref", PersonelPaymentsRel_PersonelPayments_Ref);

            oConn.Open();
            SqlDataReader oReader = oComm.ExecuteReader();

            // Only the first column of the first row is read, and with no row the answer stays
            // false. There is no catch, so database or conversion errors reach the caller.
            if (oReader.Read())
            {
                result = Convert.ToBoolean(oReader[0]);
            }
            oReader.Close();
            oConn.Close();
            return result;
        }
    }
}
