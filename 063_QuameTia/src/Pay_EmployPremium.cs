/*
 * Reads and writes EmployPremium records in SQL Server only through stored procedures, each one
 * named exactly like the static method that calls it. Each method opens its own connection from
 * the "DefaultConnection" connection string, runs one procedure and closes the connection before
 * returning. The instance properties only carry values: insert and update copy them into
 * parameters, and insert writes the generated key back into the object. No static or shared state
 * is kept between calls, so the methods can be called in any order, though update needs an ID that
 * was already set on the object.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
   public class Pay_EmployPremium
    {
        /// <summary>
        /// Zero on a new object; InsertPay_EmployPremium fills it from the procedure's return
        /// value, and UpdatePay_EmployPremium sends it to pick the row to change.
        /// </summary>
        public long EmployPremium_ID { get; set; }
        public long EmployPremium_EmployType_Ref { get; set; }
        public long EmployPremium_PremiumType_Ref { get; set; }
        public bool EmployPremium_Type { get; set; }
        public string EmployPremium_Formula { get; set; }
        public string EmployPremium_FormulaDes { get; set; }
        public bool EmployPremium_IsImpost { get; set; }
        public bool EmployPremium_IsAssure { get; set; }
        public bool EmployPremium_IsSanavat { get; set; }
        public bool EmployPremium_IsHandsel { get; set; }
        public int EmployPremium_TimeType { get; set; }


        /// <summary>
        /// Returns the row count ExecuteNonQuery reports, so 0 means nothing was counted, while -1
        /// means the procedure switched row counts off, not that nothing happened.
        /// </summary>
        public static int DeletePay_EmployPremium(long EmployPremium_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("DeletePay_EmployPremium", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@EmployPremium_ID", EmployPremium_ID);
            conn.Open();
            int result = comm.ExecuteNonQuery();
            conn.Close();
            return result;
        }
        /// <summary>
        /// Sends every property except the ID, then reads the procedure's RETURN value through a
        /// ReturnValue parameter and stores it as the new ID. The object is changed in place, so
        /// the caller's instance carries the new key after the call.
        /// </summary>
        public static void InsertPay_EmployPremium(ref Pay_EmployPremium employPremium)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("InsertPay_EmployPremium", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@EmployPremium_EmployType_Ref", employPremium.EmployPremium_EmployType_Ref);
            comm.Parameters.AddWithValue("@EmployPremium_PremiumType_Ref", employPremium.EmployPremium_PremiumType_Ref);
            comm.Parameters.AddWithValue("@EmployPremium_Type", employPremium.EmployPremium_Type);
            // A null Formula or FormulaDes is not turned into SQL NULL: the parameter goes out
            // with no value, so the procedure's own default applies or the call fails.
            comm.Parameters.AddWithValue("@EmployPremium_Formula", employPremium.EmployPremium_Formula);
            comm.Parameters.AddWithValue("@EmployPremium_FormulaDes", employPremium.EmployPremium_FormulaDes);
            comm.Parameters.AddWithValue("@EmployPremium_IsImpost", employPremium.EmployPremium_IsImpost);
            comm.Parameters.AddWithValue("@EmployPremium_IsAssure", employPremium.EmployPremium_IsAssure);
            comm.Parameters.AddWithValue("@EmployPremium_IsSanavat", employPremium.EmployPremium_IsSanavat);
            comm.Parameters.AddWithValue("@EmployPremium_IsHandsel", employPremium.EmployPremium_IsHandsel);
            comm.Parameters.AddWithValue("@EmployPremium_TimeType", employPremium.EmployPremium_TimeType);
            // The ReturnValue direction captures the integer the procedure hands back with RETURN;
            // a procedure that returns nothing explicit gives 0, which then becomes the ID.
            SqlParameter paramReturn = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            paramReturn.Direction = ParameterDirection.ReturnValue;
            comm.Parameters.Add(paramReturn);
            conn.Open();
            comm.ExecuteNonQuery();
            // The return value is only filled once ExecuteNonQuery has finished, so this read must
            // stay after the execute; read earlier it is null, and Convert.ToInt64 turns null into
            // 0.
            employPremium.EmployPremium_ID = Convert.ToInt64(paramReturn.Value);
            conn.Close();
        }

        /// <summary>
        /// Sends the ID plus every other property, so fields left at their defaults on the object
        /// are sent just like changed ones; nothing is read back.
        /// </summary>
        public static void UpdatePay_EmployPremium(Pay_EmployPremium employPremium)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("UpdatePay_EmployPremium", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@EmployPremium_ID", employPremium.EmployPremium_ID);
            comm.Parameters.AddWithValue("@EmployPremium_EmployType_Ref", employPremium.EmployPremium_EmployType_Ref);
            comm.Parameters.AddWithValue("@EmployPremium_PremiumType_Ref", employPremium.EmployPremium_PremiumType_Ref);
            comm.Parameters.AddWithValue("@EmployPremium_Type", employPremium.EmployPremium_Type);
            comm.Parameters.AddWithValue("@EmployPremium_Formula", employPremium.EmployPremium_Formula);
            comm.Parameters.AddWithValue("@EmployPremium_FormulaDes", employPremium.EmployPremium_FormulaDes);
            comm.Parameters.AddWithValue("@EmployPremium_IsImpost", employPremium.EmployPremium_IsImpost);
            comm.Parameters.AddWithValue("@EmployPremium_IsAssure", employPremium.EmployPremium_IsAssure);
            comm.Parameters.AddWithValue("@EmployPremium_IsSanavat", employPremium.EmployPremium_IsSanavat);
            comm.Parameters.AddWithValue("@EmployPremium_IsHandsel", employPremium.EmployPremium_IsHandsel);
            comm.Parameters.AddWithValue("@EmployPremium_TimeType", employPremium.EmployPremium_TimeType);
            conn.Open();
            comm.ExecuteNonQuery();
            conn.Close();
        }
        /// <summary>
        /// Returns the first column of the first row as a bool, and false when no row comes back.
        /// Convert.ToBoolean maps a bit or any nonzero number to true, while a NULL in that column
        /// throws instead of giving false. The ID is passed together with the two references.
        /// </summary>
        public static bool ExistsEmployPremium(long EmployPremium_EmployType_Ref, long EmployPremium_PremiumType_Ref, long EmployPremium_ID)
        {
            bool result = false;
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("ExistsEmployPremium", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@EmployPremium_EmployType_Ref", EmployPremium_EmployType_Ref);
            comm.Parameters.AddWithValue("@EmployPremium_PremiumType_Ref", EmployPremium_PremiumType_Ref);
            comm.Parameters.AddWithValue("@EmployPremium_ID", EmployPremium_ID);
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

    }
}
