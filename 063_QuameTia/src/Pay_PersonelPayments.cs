/*
 * Starts a server-side payment calculation for a branch and date range, and reads, checks,
 * confirms and deletes PersonelPayments records, all through stored procedures named exactly like
 * the methods. Each static method opens its own connection from the "DefaultConnection" connection
 * string, runs one procedure and closes it, so no state is shared and calls can be made in any
 * order. The instance properties are filled only by SelectPay_PersonelPayments, which maps every
 * one of them from a column of the same name. Of those values, only the confirmation byte and the
 * description are written back, through a separate targeted update.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
   public class Pay_PersonelPayments
    {
        public long PersonelPayments_ID { get; set; }
        public long PersonelPayments_Customer_Ref { get; set; }
        public long PersonelPayments_Statement_Ref { get; set; }
        /// <summary>
        /// The only nullable property: a NULL column leaves it null, where the numeric properties
        /// beside it fall back to 0.
        /// </summary>
        public long? PersonelPayments_Assessment_Ref { get; set; }
        public decimal PersonelPayments_AssessmentPrice { get; set; }
        /// <summary>
        /// Stays DateTime.MinValue when the column is NULL or when no row is found; the same holds
        /// for PersonelPayments_ToDate.
        /// </summary>
        public DateTime PersonelPayments_FromDate { get; set; }
        public DateTime PersonelPayments_ToDate { get; set; }
        public decimal PersonelPayments_AssurePrice { get; set; }
        public decimal PersonelPayments_AssurePriceEmployer { get; set; }
        public decimal PersonelPayments_Assess_AllPrice { get; set; }
        public decimal PersonelPayments_Assure_AllPrice { get; set; }
        public decimal PersonelPayments_SumPremium { get; set; }
        public decimal PersonelPayments_SumDeficit { get; set; }
        public bool PersonelPayments_IsSanavat { get; set; }
        public decimal PersonelPayments_SanavatPay { get; set; }
        public bool PersonelPayments_IsHandsel { get; set; }
        public decimal PersonelPayments_HandselPay { get; set; }
        public decimal PersonelPayments_RoundPlus { get; set; }
        public decimal PersonelPayments_RoundSub { get; set; }
        /// <summary>
        /// Hour and Minute are separate ints read from separate columns; nothing combines them or
        /// keeps Minute under 60.
        /// </summary>
        public int PersonelPayments_Hour { get; set; }
        public int PersonelPayments_Minute { get; set; }
        public decimal PersonelPayments_PricePayding { get; set; }
        public bool PersonelPayments_IsAssure { get; set; }
        public decimal PersonelPayments_RemindDebit { get; set; }
        public decimal PersonelPayments_RemindCredit { get; set; }

        /// <summary>
        /// Held as a byte and read with Convert.ToByte; UpdatePay_PersonelPayments_TeacherConfirmed
        /// writes it together with the description.
        /// </summary>
        public byte PersonelPayments_TeacherConfirmed { get; set; }
        public string PersonelPayments_Description { get; set; }

  
        #region PersonelPayments
        public static int CalculatePersonelPayments(long Branch_ID, DateTime FromDate, DateTime ToDate, bool IsHandsel, bool IsSanavat, long? Customer_ID = null)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("CalculatePersonelPayments", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            if (Customer_ID.HasValue)
            {
                comm.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            }
            // The dates are sent as given; nothing here checks that FromDate precedes ToDate or
            // strips the time of day.
            comm.Parameters.AddWithValue("@FromDate", FromDate);
            comm.Parameters.AddWithValue("@ToDate", ToDate);
            comm.Parameters.AddWithValue("@IsHandsel", IsHandsel);
            comm.Parameters.AddWithValue("@IsSanavat", IsSanavat);
            // The return parameter is declared BigInt, but the result later goes through
            // Convert.ToInt32, which throws OverflowException for a value outside the int range.
            SqlParameter paramReturn = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            paramReturn.Direction = ParameterDirection.ReturnValue;
            comm.Parameters.Add(paramReturn);
            conn.Open();
            comm.ExecuteNonQuery();
            // Read only after ExecuteNonQuery, when the return value becomes available; a
            // procedure with no explicit RETURN yields 0.
            int result = Convert.ToInt32(paramReturn.Value);
            conn.Close();
            return result;
        }
        /// <summary>
        /// Returns ExecuteNonQuery's count, -1 when the procedure suppresses counts;
        /// CanDeletePersonelPayments is a separate call that this method does not make.
        /// </summary>
        public static int DeletePay_PersonelPayments(long PersonelPayments_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("DeletePay_PersonelPayments", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@PersonelPayments_ID", PersonelPayments_ID);
            conn.Open();
            int result = comm.ExecuteNonQuery();
            conn.Close();
            return result;
        }

        /// <summary>
        /// Writes only the confirmation byte and the description for one record. When no
        /// description is given, an empty string is sent, not NULL.
        /// </summary>
        public static void UpdatePay_PersonelPayments_TeacherConfirmed(long PersonelPayments_ID, byte PersonelPayments_TeacherConfirmed, string description = "")
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("UpdatePay_PersonelPayments_TeacherConfirmed", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@PersonelPayments_ID", PersonelPayments_ID);
            comm.Parameters.AddWithValue("@PersonelPayments_TeacherConfirmed", PersonelPayments_TeacherConfirmed);
            comm.Parameters.AddWithValue("@PersonelPayments_Description", description);
            conn.Open();
            comm.ExecuteNonQuery();
            conn.Close();
        }


        /// <summary>
        /// Always returns an object, even when no row matches; then every property keeps its
        /// default, e.g. ID 0, both dates DateTime.MinValue and Assessment_Ref null, so checking
        /// PersonelPayments_ID against 0 is one way to tell a miss. Only the first row is read.
        /// </summary>
        public static Pay_PersonelPayments SelectPay_PersonelPayments(long PersonelPayments_ID)
        {

            Pay_PersonelPayments rec = new Pay_PersonelPayments();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("SelectPay_PersonelPayments", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@PersonelPayments_ID", PersonelPayments_ID);
            conn.Open();
            SqlDataReader reader = comm.ExecuteReader();
            if (reader.Read())
            {
                // All 27 columns are looked up by name, so the procedure's result must carry every
                // one or the indexer throws; each is tested for DBNull before conversion, so a
                // NULL keeps the default instead of failing the conversion.
                if (reader["PersonelPayments_TeacherConfirmed"] != DBNull.Value)
                { rec.PersonelPayments_TeacherConfirmed = Convert.ToByte(reader["PersonelPayments_TeacherConfirmed"]); }
                if (reader["PersonelPayments_Hour"] != DBNull.Value)
                { rec.PersonelPayments_Hour = Convert.ToInt32(reader["PersonelPayments_Hour"]); }
                if (reader["PersonelPayments_Minute"] != DBNull.Value)
                { rec.PersonelPayments_Minute = Convert.ToInt32(reader["PersonelPayments_Minute"]); }
                if (reader["PersonelPayments_AssessmentPrice"] != DBNull.Value)
                { rec.PersonelPayments_AssessmentPrice = Convert.ToDecimal(reader["PersonelPayments_AssessmentPrice"]); }
                if (reader["PersonelPayments_AssurePrice"] != DBNull.Value)
                { rec.PersonelPayments_AssurePrice = Convert.ToDecimal(reader["PersonelPayments_AssurePrice"]); }
                if (reader["PersonelPayments_AssurePriceEmployer"] != DBNull.Value)
                { rec.PersonelPayments_AssurePriceEmployer = Convert.ToDecimal(reader["PersonelPayments_AssurePriceEmployer"]); }
                if (reader["PersonelPayments_Assess_AllPrice"] != DBNull.Value)
                { rec.PersonelPayments_Assess_AllPrice = Convert.ToDecimal(reader["PersonelPayments_Assess_AllPrice"]); }
                if (reader["PersonelPayments_Assure_AllPrice"] != DBNull.Value)
                { rec.PersonelPayments_Assure_AllPrice = Convert.ToDecimal(reader["PersonelPayments_Assure_AllPrice"]); }
                if (reader["PersonelPayments_SumPremium"] != DBNull.Value)
                { rec.PersonelPayments_SumPremium = Convert.ToDecimal(reader["PersonelPayments_SumPremium"]); }
                if (reader["PersonelPayments_SumDeficit"] != DBNull.Value)
                { rec.PersonelPayments_SumDeficit = Convert.ToDecimal(reader["PersonelPayments_SumDeficit"]); }
                if (reader["PersonelPayments_RemindCredit"] != DBNull.Value)
                { rec.PersonelPayments_RemindCredit = Convert.ToDecimal(reader["PersonelPayments_RemindCredit"]); }
                if (reader["PersonelPayments_SanavatPay"] != DBNull.Value)
                { rec.PersonelPayments_SanavatPay = Convert.ToDecimal(reader["PersonelPayments_SanavatPay"]); }
                if (reader["PersonelPayments_HandselPay"] != DBNull.Value)
                { rec.PersonelPayments_HandselPay = Convert.ToDecimal(reader["PersonelPayments_HandselPay"]); }
                if (reader["PersonelPayments_RoundPlus"] != DBNull.Value)
                { rec.PersonelPayments_RoundPlus = Convert.ToDecimal(reader["PersonelPayments_RoundPlus"]); }
                if (reader["PersonelPayments_RoundSub"] != DBNull.Value)
                { rec.PersonelPayments_RoundSub = Convert.ToDecimal(reader["PersonelPayments_RoundSub"]); }
                if (reader["PersonelPayments_PricePayding"] != DBNull.Value)
                { rec.PersonelPayments_PricePayding = Convert.ToDecimal(reader["PersonelPayments_PricePayding"]); }
                if (reader["PersonelPayments_RemindDebit"] != DBNull.Value)
                { rec.PersonelPayments_RemindDebit = Convert.ToDecimal(reader["PersonelPayments_RemindDebit"]); }
                if (reader["PersonelPayments_FromDate"] != DBNull.Value)
                { rec.PersonelPayments_FromDate = Convert.ToDateTime(reader["PersonelPayments_FromDate"]); }
                if (reader["PersonelPayments_ToDate"] != DBNull.Value)
                { rec.PersonelPayments_ToDate = Convert.ToDateTime(reader["PersonelPayments_ToDate"]); }
                if (reader["PersonelPayments_IsSanavat"] != DBNull.Value)
                { rec.PersonelPayments_IsSanavat = Convert.ToBoolean(reader["PersonelPayments_IsSanavat"]); }
                if (reader["PersonelPayments_IsHandsel"] != DBNull.Value)
                { rec.PersonelPayments_IsHandsel = Convert.ToBoolean(reader["PersonelPayments_IsHandsel"]); }
                if (reader["PersonelPayments_IsAssure"] != DBNull.Value)
                { rec.PersonelPayments_IsAssure = Convert.ToBoolean(reader["PersonelPayments_IsAssure"]); }
                if (reader["PersonelPayments_ID"] != DBNull.Value)
                { rec.PersonelPayments_ID = Convert.ToInt64(reader["PersonelPayments_ID"]); }
                if (reader["PersonelPayments_Customer_Ref"] != DBNull.Value)
                { rec.PersonelPayments_Customer_Ref = Convert.ToInt64(reader["PersonelPayments_Customer_Ref"]); }
                if (reader["PersonelPayments_Statement_Ref"] != DBNull.Value)
                { rec.PersonelPayments_Statement_Ref = Convert.ToInt64(reader["PersonelPayments_Statement_Ref"]); }
                // Any present value, including 0, makes the nullable property non-null; only a
                // NULL column leaves it null.
                if (reader["PersonelPayments_Assessment_Ref"] != DBNull.Value)
                { rec.PersonelPayments_Assessment_Ref = Convert.ToInt64(reader["PersonelPayments_Assessment_Ref"]); }
                // A NULL description stays null, while UpdatePay_PersonelPayments_TeacherConfirmed
                // sends an empty string by default.
                if (reader["PersonelPayments_Description"] != DBNull.Value)
                { rec.PersonelPayments_Description = Convert.ToString(reader["PersonelPayments_Description"]); }
            }
            reader.Close();
            conn.Close();
            return rec;
        }
        /// <summary>
        /// Returns the first column of the first row as a bool, and false when no row comes back; a
        /// NULL in that column throws rather than giving false.
        /// </summary>
        public static bool ExistsPersonelPayment(long PersonelPayments_Statement_Ref)
        {
            bool result = false;
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("ExistsPersonelPayment", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@PersonelPayments_Statement_Ref", PersonelPayments_Statement_Ref);
            conn.Open();
            SqlDataReader reader = comm.ExecuteReader();
            if (reader.Read())
            {
                result = Convert.ToBoolean(reader[0]);
            }
            reader.Close();
            conn.Close();
            return result;
        }
        /// <summary>
        /// Relays the first column of the first row as text; no row, or NULL there, gives an empty
        /// string. Deleting is a separate call to DeletePay_PersonelPayments.
        /// </summary>
        public static string CanDeletePersonelPayments(long PersonelPayments_ID)
        {
            string result = "";
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("CanDeletePersonelPayments", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@PersonelPayments_ID", PersonelPayments_ID);
            conn.Open();
            SqlDataReader reader = comm.ExecuteReader();
            if (reader.Read())
            {
                result = Convert.ToString(reader[0]);
            }
            reader.Close();
            conn.Close();
            return result;
        }
        #endregion
    }
}
