/*
 * Reads the detail lines of one personnel payment through the SelectAllPersonelPaymentsDetails
 * stored procedure, keyed by the parent payment's ID. One method maps each row onto a
 * PersonelPaymentsDetails object, including the joined PremiumType_Name and PremiumType_Effect
 * columns. The other returns the same rows unmapped as a DataTable. Both open a fresh connection
 * from the DefaultConnection connection string and close it before returning.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class PersonelPaymentsDetails
    {
        #region Properties

        public long PersonelPaymentsDtl_ID { get; set; }
        public long PersonelPaymentsDtl_PersonelPayments_Ref { get; set; }
        public long PersonelPaymentsDtl_PremiumType_Ref { get; set; }
        public int PersonelPaymentsDtl_Day { get; set; }
        public int PersonelPaymentsDtl_Hour { get; set; }
        public int PersonelPaymentsDtl_Minute { get; set; }
        public decimal PersonelPaymentsDtl_Price { get; set; }
        /// <summary>
        /// Read with Convert.ToBoolean, so a bit column maps directly and any nonzero numeric value
        /// becomes true.
        /// </summary>
        public bool PersonelPaymentsDtl_Kind { get; set; }
        /// <summary>
        /// Kept as text exactly as stored; nothing in this class parses it.
        /// </summary>
        public string PersonelPaymentsDtl_Value { get; set; }

        //for dataBinding
        public string PremiumType_Name { get; set; }
        /// <summary>
        /// Filled from the PremiumType_Effect column of the same result set with Convert.ToInt32,
        /// and left at 0 when that column is NULL.
        /// </summary>
        public int PremiumType_Effect { get; set; }

        #endregion

        #region Constructor

        #endregion

        #region Methods

        #region SelectAllPersonelPaymentsDetails

        /// <summary>
        /// Returns one object per detail row, in the order the procedure yields them. A parent ID
        /// with no details gives an empty list, not null.
        /// </summary>
        public static List<PersonelPaymentsDetails> SelectAllPersonelPaymentsDetails
        (
            long PersonelPaymentsDtl_PersonelPayments_Ref
        )
        {
            List<PersonelPaymentsDetails> ls = new List<PersonelPaymentsDetails>();

            SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("SelectAllPersonelPaymentsDetails", con);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@PersonelPaymentsDtl_PersonelPayments_Ref", PersonelPaymentsDtl_PersonelPayments_Ref);

            con.Open();

            SqlDataReader dataReader = command.ExecuteReader();

            // Each column is read by name, so all eleven names used below must exist in the result
            // set or the indexer throws IndexOutOfRangeException. A DBNull column leaves its
            // property at the type default, such as 0 for Day or null for PremiumType_Name.
            while (dataReader.Read())
            {
                PersonelPaymentsDetails ci = new PersonelPaymentsDetails();

                if (dataReader["PersonelPaymentsDtl_Day"] != DBNull.Value)
                    ci.PersonelPaymentsDtl_Day = Convert.ToInt32(dataReader["PersonelPaymentsDtl_Day"]);

                if (dataReader["PersonelPaymentsDtl_Hour"] != DBNull.Value)
                    ci.PersonelPaymentsDtl_Hour = Convert.ToInt32(dataReader["PersonelPaymentsDtl_Hour"]);

                // Day, Hour and Minute are copied as stored, with no range check or carry between
                // them.
                if (dataReader["PersonelPaymentsDtl_Minute"] != DBNull.Value)
                    ci.PersonelPaymentsDtl_Minute = Convert.ToInt32(dataReader["PersonelPaymentsDtl_Minute"]);

                if (dataReader["PremiumType_Effect"] != DBNull.Value)
                    ci.PremiumType_Effect = Convert.ToInt32(dataReader["PremiumType_Effect"]);

                if (dataReader["PersonelPaymentsDtl_Price"] != DBNull.Value)
                    ci.PersonelPaymentsDtl_Price = Convert.ToDecimal(dataReader["PersonelPaymentsDtl_Price"]);

                if (dataReader["PersonelPaymentsDtl_Kind"] != DBNull.Value)
                    ci.PersonelPaymentsDtl_Kind = Convert.ToBoolean(dataReader["PersonelPaymentsDtl_Kind"]);

                if (dataReader["PersonelPaymentsDtl_ID"] != DBNull.Value)
                    ci.PersonelPaymentsDtl_ID = Convert.ToInt64(dataReader["PersonelPaymentsDtl_ID"]);

                if (dataReader["PersonelPaymentsDtl_PersonelPayments_Ref"] != DBNull.Value)
                    ci.PersonelPaymentsDtl_PersonelPayments_Ref = Convert.ToInt64(dataReader["PersonelPaymentsDtl_PersonelPayments_Ref"]);

                if (dataReader["PersonelPaymentsDtl_PremiumType_Ref"] != DBNull.Value)
                    ci.PersonelPaymentsDtl_PremiumType_Ref = Convert.ToInt64(dataReader["PersonelPaymentsDtl_PremiumType_Ref"]);

                if (dataReader["PersonelPaymentsDtl_Value"] != DBNull.Value)
                    ci.PersonelPaymentsDtl_Value = Convert.ToString(dataReader["PersonelPaymentsDtl_Value"]);


                if (dataReader["PremiumType_Name"] != DBNull.Value)
                    ci.PremiumType_Name = Convert.ToString(dataReader["PremiumType_Name"]);

                // Added only after every column is mapped, so a conversion error never leaves a
                // partly filled object in the list.
                ls.Add(ci);
            }
            // The reader is closed before the connection. Both are closed only after the loop has
            // consumed every row.
            dataReader.Close();

            con.Close();

            return ls;

        }

        #endregion

        #region SelectAllPersonelPaymentsDetailsDT

        public static DataTable SelectAllPersonelPaymentsDetailsDT
        (
            long PersonelPaymentsDtl_PersonelPayments_Ref
        )
        {
            // Named after the procedure. A parent with no details yields an empty table that still
            // carries the result's columns.
            DataTable dt = new DataTable("SelectAllPersonelPaymentsDetails");

            SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("SelectAllPersonelPaymentsDetails", con);
            command.CommandType = CommandType.StoredProcedure;

            command.Parameters.AddWithValue("@PersonelPaymentsDtl_PersonelPayments_Ref", PersonelPaymentsDtl_PersonelPayments_Ref);

            SqlDataAdapter adp = new SqlDataAdapter(command);

            con.Open();
            // Fill keeps an already-open connection open, which is why the connection is closed
            // explicitly afterwards.
            adp.Fill(dt);
            con.Close();

            return dt;
        }

        #endregion
        

        #endregion
    }
}
