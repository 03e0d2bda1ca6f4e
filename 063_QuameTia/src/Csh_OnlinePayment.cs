/*
 * Stores and reads online payment headers through three stored procedures, each named after its
 * method and each run on a fresh connection from the DefaultConnection string.
 * InsertCsh_OnlinePayment creates the row from branch, customer, gateway, term, date and price and
 * writes the returned key into the object. UpdateCsh_OnlinePayment later sets the confirmation
 * flag and bank reference by that key. Portal_SelectOnlinePayment reads one payment back by ID,
 * including the department, token and branch-company columns that the insert does not send.
 */
using System;
using System.Web;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;

namespace QuameTia
{
    /// <summary>
    /// One online payment; the detail rows that point to it through
    /// OnlinePaymentDtl_OnlinePayment_Ref are handled by Csh_OnlinePaymentDtl.
    /// </summary>
    public class Csh_OnlinePayment
    {

        public long OnlinePayment_ID { get; set; }
        public long OnlinePayment_Branch_Ref { get; set; }
        public long OnlinePayment_Customer_Ref { get; set; }
        public long OnlinePayment_Gateway_Ref { get; set; }
        public long? OnlinePayment_Department_Ref { get; set; }
        public long? OnlinePayment_Term_Ref { get; set; }
        public DateTime OnlinePayment_Date { get; set; }
        public decimal OnlinePayment_Price { get; set; }
        public bool OnlinePayment_Confirmed { get; set; }
        /// <summary>
        /// Filled by the update and by the select; the insert does not send it.
        /// </summary>
        public string OnlinePayment_BankRef { get; set; }
        /// <summary>
        /// Only ever read back by Portal_SelectOnlinePayment; none of the methods here send it to
        /// the database.
        /// </summary>
        public string OnlinePayment_Token { get; set; }

        /// <summary>
        /// Private, so it is set only inside this class, by Portal_SelectOnlinePayment, and callers
        /// cannot read it.
        /// </summary>
        long Branch_Company_Ref { get; set; }
        

        /// <summary>
        /// The passed object receives OnlinePayment_ID from the procedure's RETURN value.
        /// Department, confirmation, bank reference and token are not among the parameters sent.
        /// </summary>
        public static void InsertCsh_OnlinePayment(ref Csh_OnlinePayment onlinePayment)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("InsertCsh_OnlinePayment", con);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@OnlinePayment_Branch_Ref", onlinePayment.OnlinePayment_Branch_Ref);
            com.Parameters.AddWithValue("@OnlinePayment_Customer_Ref", onlinePayment.OnlinePayment_Customer_Ref);
            com.Parameters.AddWithValue("@OnlinePayment_Gateway_Ref", onlinePayment.OnlinePayment_Gateway_Ref);
            // A null term becomes DBNull.Value, because a plain null value would make the
            // parameter count as not supplied.
            com.Parameters.AddWithValue("@OnlinePayment_Term_Ref", (object)onlinePayment.OnlinePayment_Term_Ref ?? DBNull.Value);
            com.Parameters.AddWithValue("@OnlinePayment_Date", onlinePayment.OnlinePayment_Date);
            com.Parameters.AddWithValue("@OnlinePayment_Price", onlinePayment.OnlinePayment_Price);
          
            SqlParameter sqlParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            sqlParameter.Direction = ParameterDirection.ReturnValue;

            com.Parameters.Add(sqlParameter);

            con.Open();
            com.ExecuteNonQuery();

          
            // Read after ExecuteNonQuery because the return value is only set once the command has
            // run; a procedure without an explicit RETURN gives 0.
            onlinePayment.OnlinePayment_ID = Convert.ToInt64(sqlParameter.Value);

            con.Close();
        }


        /// <summary>
        /// Only the confirmation flag and bank reference are changed, by ID, and only when the flag
        /// differs. Price, date and gateway stay as inserted.
        /// </summary>
        public static void UpdateCsh_OnlinePayment(Csh_OnlinePayment onlinePayment)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("UpdateCsh_OnlinePayment", con);
            com.CommandType = CommandType.StoredProcedure;

            
            com.Parameters.AddWithValue("@OnlinePayment_ID", onlinePayment.OnlinePayment_ID);
            com.Parameters.AddWithValue("@OnlinePayment_Confirmed", onlinePayment.OnlinePayment_Confirmed);
            // A null bank reference is sent as SQL NULL rather than omitted, for the same reason
            // as the nullable references elsewhere.
            com.Parameters.AddWithValue("@OnlinePayment_BankRef", (object)onlinePayment.OnlinePayment_BankRef ?? DBNull.Value);

            con.Open();
            com.ExecuteNonQuery();

            con.Close();
        }

        /// <summary>
        /// Always returns an object: when no row matches the ID, every property keeps its default
        /// and OnlinePayment_ID stays 0.
        /// </summary>
        public static Csh_OnlinePayment Portal_SelectOnlinePayment(long OnlinePayment_ID)
        {
            Csh_OnlinePayment onlinePayment = new Csh_OnlinePayment();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("Portal_SelectOnlinePayment", con);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@OnlinePayment_ID", OnlinePayment_ID);

            con.Open();

            SqlDataReader dr = com.ExecuteReader();

            // Only the first row is mapped; if the procedure returned more than one, the rest are
            // ignored.
            if (dr.Read())
            {

                if (dr["OnlinePayment_Price"] != DBNull.Value)
                    onlinePayment.OnlinePayment_Price = Convert.ToDecimal(dr["OnlinePayment_Price"]);

                if (dr["OnlinePayment_Date"] != DBNull.Value)
                    onlinePayment.OnlinePayment_Date = Convert.ToDateTime(dr["OnlinePayment_Date"]);

                if (dr["OnlinePayment_Confirmed"] != DBNull.Value)
                    onlinePayment.OnlinePayment_Confirmed = Convert.ToBoolean(dr["OnlinePayment_Confirmed"]);

                if (dr["OnlinePayment_ID"] != DBNull.Value)
                    onlinePayment.OnlinePayment_ID = Convert.ToInt64(dr["OnlinePayment_ID"]);

                if (dr["OnlinePayment_Branch_Ref"] != DBNull.Value)
                    onlinePayment.OnlinePayment_Branch_Ref = Convert.ToInt64(dr["OnlinePayment_Branch_Ref"]);

                if (dr["OnlinePayment_Customer_Ref"] != DBNull.Value)
                    onlinePayment.OnlinePayment_Customer_Ref = Convert.ToInt64(dr["OnlinePayment_Customer_Ref"]);

                if (dr["OnlinePayment_Gateway_Ref"] != DBNull.Value)
                    onlinePayment.OnlinePayment_Gateway_Ref = Convert.ToInt64(dr["OnlinePayment_Gateway_Ref"]);

                // This column must be present in the result set even though the value lands in a
                // private property, since the reader's name lookup throws for a missing column.
                if (dr["Branch_Company_Ref"] != DBNull.Value)
                    onlinePayment.Branch_Company_Ref = Convert.ToInt64(dr["Branch_Company_Ref"]);

                if (dr["OnlinePayment_Department_Ref"] != DBNull.Value)
                    onlinePayment.OnlinePayment_Department_Ref = Convert.ToInt64(dr["OnlinePayment_Department_Ref"]);

                if (dr["OnlinePayment_Term_Ref"] != DBNull.Value)
                    onlinePayment.OnlinePayment_Term_Ref = Convert.ToInt64(dr["OnlinePayment_Term_Ref"]);

                if (dr["OnlinePayment_BankRef"] != DBNull.Value)
                    onlinePayment.OnlinePayment_BankRef = Convert.ToString(dr["OnlinePayment_BankRef"]);

                if (dr["OnlinePayment_Token"] != DBNull.Value)
                    onlinePayment.OnlinePayment_Token = Convert.ToString(dr["OnlinePayment_Token"]);

            }

            dr.Close();
            con.Close();

            return onlinePayment;
        }

    }
}
