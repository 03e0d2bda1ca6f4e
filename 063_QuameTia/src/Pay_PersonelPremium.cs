/*
 * Maps a premium header record to SQL Server stored procedures. Each static method opens its own
 * connection from the "DefaultConnection" connection string, runs one procedure and closes the
 * connection, so nothing is shared between calls except the objects passed in. Insert sends the
 * header fields and writes the procedure's return value back into the caller's object as its ID.
 * Update locates the row by that ID. Select rebuilds one object from the first row matching a
 * branch, date and type code. CanDelete returns the first cell of the procedure's result as text,
 * and Delete returns the reported row count.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Pay_PersonelPremium
    {
        #region Properties ...
        /// <summary>
        /// Zero on a new instance until InsertPay_PersonelPremium fills it from the procedure's
        /// return value, or SelectPay_PersonelPremium reads it.
        /// </summary>
        public Int64 PersonelPremium_ID { get; set; }

        /// <summary>
        /// Sent by Insert but not by UpdatePay_PersonelPremium, so changing it after insert is not
        /// written back through Update.
        /// </summary>
        public Int64 PersonelPremium_Branch_Ref { get; set; }

        public Int64 PersonelPremium_PremiumType_Ref { get; set; }

        public string PersonelPremium_Name { get; set; }

        public DateTime PersonelPremium_Date { get; set; }

        /// <summary>
        /// Filled with Convert.ToByte, so a stored value outside 0–255 makes
        /// SelectPay_PersonelPremium throw an OverflowException.
        /// </summary>
        public Byte PersonelPremium_Type { get; set; }

        #endregion

        #region Methods...
        /// <summary>
        /// Returns ExecuteNonQuery's count, which is the rows affected as reported by the
        /// procedure, or -1 if the procedure suppresses row counts.
        /// </summary>
        public static int DeletePay_PersonelPremium(Int64 PersonelPremium_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // CommandTimeout 0 lets this call wait without limit; the other methods keep the
            // default 30-second timeout.
            SqlCommand comm = new SqlCommand("DeletePay_PersonelPremium", conn) { CommandType = CommandType.StoredProcedure, CommandTimeout = 0 };
            comm.Parameters.AddWithValue("@PersonelPremium_ID", PersonelPremium_ID);
            conn.Open();
            int iResult = comm.ExecuteNonQuery();
            conn.Close();
            return iResult;
        }

        /// <summary>
        /// No ID is sent; the new ID arrives only through the procedure's RETURN value.
        /// </summary>
        public static void InsertPay_PersonelPremium(ref Pay_PersonelPremium personelPremium)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("InsertPay_PersonelPremium", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@PersonelPremium_Branch_Ref", personelPremium.PersonelPremium_Branch_Ref);
            comm.Parameters.AddWithValue("@PersonelPremium_PremiumType_Ref", personelPremium.PersonelPremium_PremiumType_Ref);
            comm.Parameters.AddWithValue("@PersonelPremium_Name", personelPremium.PersonelPremium_Name);
            comm.Parameters.AddWithValue("@PersonelPremium_Date", personelPremium.PersonelPremium_Date);
            comm.Parameters.AddWithValue("@PersonelPremium_Type", personelPremium.PersonelPremium_Type);
            // The return-value parameter must be attached before execution, because its Value is
            // filled only when ExecuteNonQuery completes.
            SqlParameter RETURN_VALUE = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            RETURN_VALUE.Direction = ParameterDirection.ReturnValue;
            comm.Parameters.Add(RETURN_VALUE);
            conn.Open();
            comm.ExecuteNonQuery();
            // A procedure that ends without an explicit RETURN value yields 0, which would leave
            // the ID at 0.
            personelPremium.PersonelPremium_ID = Convert.ToInt64(RETURN_VALUE.Value);
            conn.Close();
        }

        /// <summary>
        /// The row is picked by PersonelPremium_ID; premium type, name, date and type are
        /// overwritten, and nothing is returned to the caller.
        /// </summary>
        public static void UpdatePay_PersonelPremium(Pay_PersonelPremium personelPremium)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("UpdatePay_PersonelPremium", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@PersonelPremium_ID", personelPremium.PersonelPremium_ID);
            comm.Parameters.AddWithValue("@PersonelPremium_PremiumType_Ref", personelPremium.PersonelPremium_PremiumType_Ref);
            comm.Parameters.AddWithValue("@PersonelPremium_Name", personelPremium.PersonelPremium_Name);
            comm.Parameters.AddWithValue("@PersonelPremium_Date", personelPremium.PersonelPremium_Date);
            comm.Parameters.AddWithValue("@PersonelPremium_Type", personelPremium.PersonelPremium_Type);
            conn.Open();
            int _iResult = comm.ExecuteNonQuery();
            conn.Close();
        }

        /// <summary>
        /// PremiumType_TypeCode is a filter value with no matching property on this class. If no
        /// row matches, the caller gets a fresh object: ID 0, Name null, Date DateTime.MinValue,
        /// Type 0.
        /// </summary>
        public static Pay_PersonelPremium SelectPay_PersonelPremium(Int64 PersonelPremium_Branch_Ref, DateTime PersonelPremium_Date, int PremiumType_TypeCode)
        {

            Pay_PersonelPremium personelPremium = new Pay_PersonelPremium();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("SelectPay_PersonelPremium", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@PersonelPremium_Branch_Ref", PersonelPremium_Branch_Ref);
            comm.Parameters.AddWithValue("@PersonelPremium_Date", PersonelPremium_Date);
            comm.Parameters.AddWithValue("@PremiumType_TypeCode", PremiumType_TypeCode);

            conn.Open();


            SqlDataReader Reader = comm.ExecuteReader();

            // Only the first row is read; any further matches are ignored.
            if (Reader.Read())
            {
                // A NULL column leaves the property at its default instead of throwing on
                // conversion.
                if (Reader["PersonelPremium_Type"] != DBNull.Value)
                {
                    personelPremium.PersonelPremium_Type = Convert.ToByte(Reader["PersonelPremium_Type"]);
                }
                if (Reader["PersonelPremium_Date"] != DBNull.Value)
                {
                    personelPremium.PersonelPremium_Date = Convert.ToDateTime(Reader["PersonelPremium_Date"]);
                }
                if (Reader["PersonelPremium_ID"] != DBNull.Value)
                {
                    personelPremium.PersonelPremium_ID = Convert.ToInt64(Reader["PersonelPremium_ID"]);
                }
                if (Reader["PersonelPremium_Branch_Ref"] != DBNull.Value)
                {
                    personelPremium.PersonelPremium_Branch_Ref = Convert.ToInt64(Reader["PersonelPremium_Branch_Ref"]);
                }
                if (Reader["PersonelPremium_PremiumType_Ref"] != DBNull.Value)
                {
                    personelPremium.PersonelPremium_PremiumType_Ref = Convert.ToInt64(Reader["PersonelPremium_PremiumType_Ref"]);
                }
                if (Reader["PersonelPremium_Name"] != DBNull.Value)
                {
                    personelPremium.PersonelPremium_Name = Convert.ToString(Reader["PersonelPremium_Name"]);
                }
            }
            Reader.Close();
            conn.Close();
            return personelPremium;
        }

        /// <summary>
        /// Returns "" when the procedure yields no row. Otherwise it returns the first column of
        /// the first row as text, with a NULL cell also becoming "" through Convert.ToString.
        /// </summary>
        public static string CanDeletePersonelPremium(Int64 PersonelPremium_ID)
        {
            string sResult = "";
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("CanDeletePersonelPremium", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@PersonelPremium_ID", PersonelPremium_ID);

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
