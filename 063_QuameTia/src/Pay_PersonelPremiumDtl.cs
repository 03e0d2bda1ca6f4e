/*
 * Holds one detail line of a premium. The line carries two Int64 references, an optional date
 * range, begin and end times as strings, day, hour and minute counts and a price. Its only methods
 * delete a detail row by ID and run a check before deletion; both open and close their own
 * connection per call from "DefaultConnection".
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Pay_PersonelPremiumDtl
    {

        #region Properties ...
        public Int64 PersonelPremiumDtl_ID { get; set; }

        public Int64 PersonelPremiumDtl_PersonelPremium_Ref { get; set; }

        public Int64 PersonelPremiumDtl_Customer_Ref { get; set; }

        /// <summary>
        /// Nullable, unlike the header's date, so either end of the range can be absent.
        /// </summary>
        public DateTime? PersonelPremiumDtl_FromDate { get; set; }

        public DateTime? PersonelPremiumDtl_ToDate { get; set; }

        /// <summary>
        /// Kept as a string, so nothing here checks its time format.
        /// </summary>
        public string PersonelPremiumDtl_BeginTime { get; set; }

        public string PersonelPremiumDtl_EndTime { get; set; }

        public int PersonelPremiumDtl_Day { get; set; }

        public int PersonelPremiumDtl_Hour { get; set; }

        public int PersonelPremiumDtl_Minute { get; set; }
        /// <summary>
        /// Decimal, which avoids binary rounding of the price.
        /// </summary>
        public decimal PersonelPremiumDtl_Price { get; set; }
        #endregion


        #region Methods...
        /// <summary>
        /// Returns the affected row count from ExecuteNonQuery, or -1 if the procedure suppresses
        /// counts.
        /// </summary>
        public static int DeletePay_PersonelPremiumDtl(Int64 PersonelPremiumDtl_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // No CommandTimeout is set here, so the default 30 seconds applies, unlike the
            // header's delete.
            SqlCommand comm = new SqlCommand("DeletePay_PersonelPremiumDtl", conn) { CommandType = CommandType.StoredProcedure };
            comm.Parameters.AddWithValue("@PersonelPremiumDtl_ID", PersonelPremiumDtl_ID);
            conn.Open();
            int iResult = comm.ExecuteNonQuery();
            conn.Close();
            return iResult;
        }

        /// <summary>
        /// Same pattern as the header check: the first column of the first row as text, or "" when
        /// no row is returned.
        /// </summary>
        public static string CanDeletePersonelPremiumDtl(Int64 PersonelPremiumDtl_ID)
        {
            string sResult = "";
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("CanDeletePersonelPremiumDtl", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@PersonelPremiumDtl_ID", PersonelPremiumDtl_ID);

            conn.Open();


            SqlDataReader Reader = comm.ExecuteReader();

            if (Reader.Read())
            {
                sResult = Convert.ToString(Reader[0]);
            }
            Reader.Close();
            conn.Close();
            return sResult;
        }
        #endregion
    }

}
