/*
 * Maps bank records between SQL Server and Csh_Bank objects by calling one stored procedure per
 * method over the "DefaultConnection" connection string. Each static method opens its own
 * connection, passes property values as parameters or copies reader columns into new objects, then
 * closes the connection. No state is shared between calls apart from that configuration entry.
 * Insert writes the new key back into the caller's object, and CanDeleteBank is a separate query
 * that DeleteCsh_Bank does not call itself.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Web;
using System.Data.SqlClient;


namespace QuameTia {
    /// <summary>
    /// Each instance holds the four columns of one bank row, and the setters do no validation.
    /// </summary>
    public class Csh_Bank {
        /// <summary>
        ///کد
        /// </summary>

        public long Bank_ID {
            get;
            set;
        }
        /// <summary>
        ///شرکت
        /// </summary>

        public long Bank_Company_Ref {
            get;
            set;
        }
        /// <summary>
        ///شعبه
        /// </summary>

        public long? Bank_Branch_Ref {
            get;
            set;
        }
        /// <summary>
        ///نام بانک
        /// </summary>

        public string Bank_Name {
            get;
            set;
        }


        public static int DeleteCsh_Bank(long Account_ID) {

            int ReturnValue = 0;

            // The connection is closed in a finally block, so it is released even if the call
            // throws.
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("DeleteCsh_Bank", conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Bank_ID", Account_ID);
            // Open sits outside the try, so if opening fails there is no open connection left to
            // close.
            conn.Open();
            try {
                ReturnValue = cmd.ExecuteNonQuery();
            } finally {
                conn.Close();
            }
            return ReturnValue;
        }

        /// <summary>
        /// Bank_ID is not sent to the procedure. After the call the caller's object receives the
        /// procedure's RETURN value as its key. The parameter is declared ref even though only a
        /// property of the object is changed.
        /// </summary>
        public static void InsertCsh_Bank(ref Csh_Bank CashAccount) {

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("InsertCsh_Bank", conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Bank_Company_Ref", CashAccount.Bank_Company_Ref);
            // A null branch is converted to DBNull here, so a company-level bank without a branch
            // reaches the procedure as SQL NULL.
            cmd.Parameters.AddWithValue("@Bank_Branch_Ref", (object)CashAccount.Bank_Branch_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Bank_Name", CashAccount.Bank_Name);

            // A ReturnValue-direction parameter captures the procedure's RETURN statement. It is
            // read only after ExecuteNonQuery finishes, because that is when its value is
            // populated.
            SqlParameter id = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            id.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(id);


            conn.Open();
            try {
            cmd.ExecuteNonQuery();
            CashAccount.Bank_ID = Convert.ToInt64(id.Value);
            } finally {
                conn.Close();
            }
        }

        /// <summary>
        /// Only the key and name are sent, so this call never changes the company or branch of an
        /// existing bank.
        /// </summary>
        public static void UpdateCsh_Bank(Csh_Bank CashAccount) {

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("UpdateCsh_Bank", conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Bank_ID", CashAccount.Bank_ID);
            cmd.Parameters.AddWithValue("@Bank_Name", CashAccount.Bank_Name);

            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }

        /// <summary>
        /// Returns one object per row. An empty result gives an empty list, not null.
        /// </summary>
        public static List<Csh_Bank> SelectAllCsh_Bank(long Bank_Company_Ref, long? Bank_Branch_Ref = null) {

            List<Csh_Bank> ret = new List<Csh_Bank>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("SelectAllCsh_Bank", conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Bank_Company_Ref", Bank_Company_Ref);
            // When no branch is given, the parameter is left out entirely, so the procedure's own
            // default for @Bank_Branch_Ref applies rather than an explicit NULL.
            if (Bank_Branch_Ref != null) {
                cmd.Parameters.AddWithValue("@Bank_Branch_Ref", Bank_Branch_Ref);
            }

            conn.Open();
            SqlDataReader rdr = cmd.ExecuteReader();
            while (rdr.Read()) {

                Csh_Bank curCashAccount = new Csh_Bank();

                // Each column is checked for DBNull before conversion. For example, a row whose
                // Bank_Branch_Ref is NULL leaves that property null, and a NULL Bank_Name leaves
                // it null instead of an empty string.
                if (rdr["Bank_ID"] != DBNull.Value) { curCashAccount.Bank_ID = Convert.ToInt64(rdr["Bank_ID"]); }
                if (rdr["Bank_Branch_Ref"] != DBNull.Value) { curCashAccount.Bank_Branch_Ref = Convert.ToInt64(rdr["Bank_Branch_Ref"]); }
                if (rdr["Bank_Company_Ref"] != DBNull.Value) { curCashAccount.Bank_Company_Ref = Convert.ToInt64(rdr["Bank_Company_Ref"]); }
                if (rdr["Bank_Name"] != DBNull.Value) { curCashAccount.Bank_Name = Convert.ToString(rdr["Bank_Name"]); }

                ret.Add(curCashAccount);
            }
            rdr.Close();
            conn.Close();

            return ret;
        }

        /// <summary>
        /// Always returns an object. If no row is found, it is a blank instance with Bank_ID 0,
        /// company 0 and a null name. Only the first row is read.
        /// </summary>
        public static Csh_Bank SelectCsh_Bank(long Bank_ID) {

            Csh_Bank ret = new Csh_Bank();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("SelectCsh_Bank", conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Bank_ID", Bank_ID);

            conn.Open();
            SqlDataReader rdr = cmd.ExecuteReader();
            if (rdr.Read()) {

                if (rdr["Bank_ID"] != DBNull.Value) {
                    ret.Bank_ID = Convert.ToInt64(rdr["Bank_ID"]);
                }
                if (rdr["Bank_Branch_Ref"] != DBNull.Value) {
                    ret.Bank_Branch_Ref = Convert.ToInt64(rdr["Bank_Branch_Ref"]);
                }
                if (rdr["Bank_Company_Ref"] != DBNull.Value) {
                    ret.Bank_Company_Ref = Convert.ToInt64(rdr["Bank_Company_Ref"]);
                }
                if (rdr["Bank_Name"] != DBNull.Value) {
                    ret.Bank_Name = Convert.ToString(rdr["Bank_Name"]);
                }
            }
            rdr.Close();
            conn.Close();

            return ret;
        }

        /// <summary>
        /// Returns the first column of the first row as text. If there is no row, the result stays
        /// "", and a NULL value also converts to "".
        /// </summary>
        public static string CanDeleteBank(long Bank_ID) {

            string ret = "";

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("CanDeleteBank", conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Bank_ID", Bank_ID);

            conn.Open();
            SqlDataReader rdr = cmd.ExecuteReader();
            if (rdr.Read()) {
                ret = Convert.ToString(rdr[0]);
            }
            rdr.Close();
            conn.Close();

            return ret;
        }
    }
}
