/*
 * Reads and updates per-company premium account settings through stored procedures, opening and
 * closing a separate connection from "DefaultConnection" on each call. SelectAll turns every row
 * returned for a company into its own object in a list. Select fetches a single row, sending only
 * the optional filters that were given. Update writes the six account fields PremiumAcc_Coll,
 * PremiumAcc_Moin and PremiumAcc_Joz1 to PremiumAcc_Joz4, plus the personnel-link flag, to the row
 * with the given ID. Every reader maps a NULL column to the property's default (0, false or null),
 * so a missing value and a stored zero look the same to callers.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Pay_PremiumAcc
    {
        #region Properties ...
        public Int64 PremiumAcc_ID { get; set; }

        public Int64 PremiumAcc_Company_Ref { get; set; }

        public string PremiumAcc_Name { get; set; }

        /// <summary>
        /// Read by both select methods but not sent by UpdatePay_PremiumAcc, so changes to it are
        /// not saved through Update.
        /// </summary>
        public bool PremiumAcc_Effect { get; set; }

        public Int64 PremiumAcc_Coll { get; set; }

        public Int64 PremiumAcc_Moin { get; set; }

        public Int64 PremiumAcc_Joz1 { get; set; }

        public Int64 PremiumAcc_Joz2 { get; set; }

        public Int64 PremiumAcc_Joz3 { get; set; }

        public Int64 PremiumAcc_Joz4 { get; set; }

        /// <summary>
        /// Stored as int, while SelectPay_PremiumAcc takes the type code as a nullable Int64
        /// filter.
        /// </summary>
        public int PremiumAcc_TypeCode { get; set; }

        public bool PremiumAcc_PersonelLink { get; set; }


        #endregion

        #region Methods...
        /// <summary>
        /// Returns an empty list, not null, when the company has no rows. The list keeps the order
        /// in which the procedure returns rows.
        /// </summary>
        public static List<Pay_PremiumAcc> SelectAllPay_PremiumAcc(Int64 PremiumAcc_Company_Ref)
        {
            List<Pay_PremiumAcc> resultList = new List<Pay_PremiumAcc>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("SelectAllPay_PremiumAcc", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@PremiumAcc_Company_Ref", PremiumAcc_Company_Ref);

            conn.Open();


            SqlDataReader Reader = comm.ExecuteReader();

            while (Reader.Read())
            {
                // A new instance per row keeps list entries independent; reusing one object would
                // make every entry point at the last row's values.
                Pay_PremiumAcc premiumAcc = new Pay_PremiumAcc();
                // Each column is checked for DBNull before conversion; Convert.ToInt64 or
                // Convert.ToBoolean on DBNull would throw InvalidCastException.
                if (Reader["PremiumAcc_TypeCode"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_TypeCode = Convert.ToInt32(Reader["PremiumAcc_TypeCode"]);
                }
                if (Reader["PremiumAcc_Effect"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_Effect = Convert.ToBoolean(Reader["PremiumAcc_Effect"]);
                }
                if (Reader["PremiumAcc_PersonelLink"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_PersonelLink = Convert.ToBoolean(Reader["PremiumAcc_PersonelLink"]);
                }
                if (Reader["PremiumAcc_ID"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_ID = Convert.ToInt64(Reader["PremiumAcc_ID"]);
                }
                if (Reader["PremiumAcc_Company_Ref"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_Company_Ref = Convert.ToInt64(Reader["PremiumAcc_Company_Ref"]);
                }
                if (Reader["PremiumAcc_Coll"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_Coll = Convert.ToInt64(Reader["PremiumAcc_Coll"]);
                }
                if (Reader["PremiumAcc_Moin"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_Moin = Convert.ToInt64(Reader["PremiumAcc_Moin"]);
                }
                if (Reader["PremiumAcc_Joz1"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_Joz1 = Convert.ToInt64(Reader["PremiumAcc_Joz1"]);
                }
                if (Reader["PremiumAcc_Joz2"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_Joz2 = Convert.ToInt64(Reader["PremiumAcc_Joz2"]);
                }
                if (Reader["PremiumAcc_Joz3"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_Joz3 = Convert.ToInt64(Reader["PremiumAcc_Joz3"]);
                }
                if (Reader["PremiumAcc_Joz4"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_Joz4 = Convert.ToInt64(Reader["PremiumAcc_Joz4"]);
                }
                if (Reader["PremiumAcc_Name"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_Name = Convert.ToString(Reader["PremiumAcc_Name"]);
                }

                resultList.Add(premiumAcc);
            }
            Reader.Close();
            conn.Close();
            return resultList;
        }

        public static Pay_PremiumAcc SelectPay_PremiumAcc(Int64? PremiumAcc_ID = null, Int64? PremiumAcc_TypeCode = null, Int64? PremiumAcc_Company_Ref = null)
        {
            Pay_PremiumAcc premiumAcc = new Pay_PremiumAcc();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("SelectPay_PremiumAcc", conn);
            comm.CommandType = CommandType.StoredProcedure;
            // Testing HasValue instead of always sending the parameter keeps a null argument from
            // reaching the procedure as a value at all.
            if (PremiumAcc_ID.HasValue)
            {
                comm.Parameters.AddWithValue("@PremiumAcc_ID", PremiumAcc_ID);
            }
            if (PremiumAcc_TypeCode.HasValue)
            {
                comm.Parameters.AddWithValue("@PremiumAcc_TypeCode", PremiumAcc_TypeCode);
            }
            if (PremiumAcc_Company_Ref.HasValue)
            {
                comm.Parameters.AddWithValue("@PremiumAcc_Company_Ref", PremiumAcc_Company_Ref);
            }
            conn.Open();


            SqlDataReader Reader = comm.ExecuteReader();

            // Only the first row is mapped; if the filters match several accounts, the rest are
            // ignored, so callers should pass enough filters to single out one account.
            if (Reader.Read())
            {
                if (Reader["PremiumAcc_TypeCode"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_TypeCode = Convert.ToInt32(Reader["PremiumAcc_TypeCode"]);
                }
                if (Reader["PremiumAcc_Effect"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_Effect = Convert.ToBoolean(Reader["PremiumAcc_Effect"]);
                }
                if (Reader["PremiumAcc_PersonelLink"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_PersonelLink = Convert.ToBoolean(Reader["PremiumAcc_PersonelLink"]);
                }
                // The ID is taken from the row, not from the argument, so a lookup by type code
                // and company still returns the real ID, which UpdatePay_PremiumAcc needs.
                if (Reader["PremiumAcc_ID"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_ID = Convert.ToInt64(Reader["PremiumAcc_ID"]);
                }
                if (Reader["PremiumAcc_Company_Ref"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_Company_Ref = Convert.ToInt64(Reader["PremiumAcc_Company_Ref"]);
                }
                if (Reader["PremiumAcc_Coll"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_Coll = Convert.ToInt64(Reader["PremiumAcc_Coll"]);
                }
                if (Reader["PremiumAcc_Moin"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_Moin = Convert.ToInt64(Reader["PremiumAcc_Moin"]);
                }
                if (Reader["PremiumAcc_Joz1"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_Joz1 = Convert.ToInt64(Reader["PremiumAcc_Joz1"]);
                }
                if (Reader["PremiumAcc_Joz2"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_Joz2 = Convert.ToInt64(Reader["PremiumAcc_Joz2"]);
                }
                if (Reader["PremiumAcc_Joz3"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_Joz3 = Convert.ToInt64(Reader["PremiumAcc_Joz3"]);
                }
                if (Reader["PremiumAcc_Joz4"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_Joz4 = Convert.ToInt64(Reader["PremiumAcc_Joz4"]);
                }
                if (Reader["PremiumAcc_Name"] != DBNull.Value)
                {
                    premiumAcc.PremiumAcc_Name = Convert.ToString(Reader["PremiumAcc_Name"]);
                }
            }
            Reader.Close();
            conn.Close();
            return premiumAcc;
        }

        /// <summary>
        /// The row is located by PremiumAcc_ID, so the object should come from one of the select
        /// methods; a new instance has ID 0. Name, Effect, TypeCode and Company_Ref are not sent,
        /// so only the six account fields and the personnel-link flag change. The method returns
        /// nothing, so the caller cannot tell from it whether any row matched.
        /// </summary>
        public static void UpdatePay_PremiumAcc(Pay_PremiumAcc premium)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("UpdatePay_PremiumAcc", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@PremiumAcc_ID", premium.PremiumAcc_ID);
            comm.Parameters.AddWithValue("@PremiumAcc_Coll", premium.PremiumAcc_Coll);
            comm.Parameters.AddWithValue("@PremiumAcc_Moin", premium.PremiumAcc_Moin);
            comm.Parameters.AddWithValue("@PremiumAcc_Joz1", premium.PremiumAcc_Joz1);
            comm.Parameters.AddWithValue("@PremiumAcc_Joz2", premium.PremiumAcc_Joz2);
            comm.Parameters.AddWithValue("@PremiumAcc_Joz3", premium.PremiumAcc_Joz3);
            comm.Parameters.AddWithValue("@PremiumAcc_Joz4", premium.PremiumAcc_Joz4);
            // The bool is passed as-is, and AddWithValue infers the bit type from it.
            comm.Parameters.AddWithValue("@PremiumAcc_PersonelLink", premium.PremiumAcc_PersonelLink);
            conn.Open();
            int _iResult = comm.ExecuteNonQuery();
            conn.Close();
        }
        #endregion
    }

}
