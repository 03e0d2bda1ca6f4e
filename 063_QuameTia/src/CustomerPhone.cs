/*
 * Maps customer phone records to and from SQL Server stored procedures, and each static method
 * opens its own connection from the DefaultConnection string and closes it before returning.
 * Insert writes a new row and copies the procedure's return value back into the object as its ID.
 * Update rewrites an existing row by that ID. Two readers fetch all phones of one customer, either
 * as CustomerPhone objects with NULLs mapped to defaults or as a raw DataTable. A search by phone
 * number within a branch maps only the first matching row. The methods share no state beyond the
 * configuration entry.
 */
namespace QuameTia
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;

    /// <summary>
    /// One customer-phone link row, plus the phone type's display name joined in by the read
    /// procedures; the static methods below build and persist instances.
    /// </summary>
    public class CustomerPhone
    {
        public long CustomerPhoneRel_ID { get; set; }

        public long CustomerPhoneRel_Customer_Ref { get; set; }

        public long CustomerPhoneRel_PhoneType_Ref { get; set; }

        public string CustomerPhoneRel_PhoneCaption { get; set; }

        public string CustomerPhoneRel_Phone { get; set; }

        public bool CustomerPhoneRel_Sms { get; set; }

        /// <summary>
        /// Filled only by the readers from the procedure result; neither insert nor update sends
        /// it, so changing it in memory does not reach the database.
        /// </summary>
        public string PhoneType_Name { get; set; }

        /// <summary>
        /// SelectAllCustomerPhone sets this to false for loaded rows; no method in this class sets
        /// it to true or reads it.
        /// </summary>
        public bool isNew { get; set; }

        /// <summary>
        /// Sends every field except the ID and PhoneType_Name, then stores the procedure's return
        /// value in the caller's object, so the same object can next be passed to
        /// UpdatePub_CustomerPhoneRel. For example, if the procedure returns 57,
        /// phone.CustomerPhoneRel_ID becomes 57.
        /// </summary>
        public static void InsertPub_CustomerPhoneRel(ref CustomerPhone phone)
        {
            var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            var cmd = new SqlCommand("InsertPub_CustomerPhoneRel", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@CustomerPhoneRel_Customer_Ref", phone.CustomerPhoneRel_Customer_Ref);
            cmd.Parameters.AddWithValue("@CustomerPhoneRel_PhoneType_Ref", phone.CustomerPhoneRel_PhoneType_Ref);
            cmd.Parameters.AddWithValue("@CustomerPhoneRel_PhoneCaption", phone.CustomerPhoneRel_PhoneCaption);
            cmd.Parameters.AddWithValue("@CustomerPhoneRel_Phone", phone.CustomerPhoneRel_Phone);
            cmd.Parameters.AddWithValue("@CustomerPhoneRel_Sms", phone.CustomerPhoneRel_Sms);            
            // A ReturnValue parameter captures the procedure's RETURN result, and it holds a value
            // only once ExecuteNonQuery has finished, which is why the ID is read after the call.
            var returnParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnParameter.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(returnParameter);
            conn.Open();
            cmd.ExecuteNonQuery();
            phone.CustomerPhoneRel_ID = Convert.ToInt64(returnParameter.Value);
            conn.Close();
        }

        /// <summary>
        /// Targets the row by CustomerPhoneRel_ID, which must already be set by an insert or a
        /// read; the customer reference is not sent, so only type, caption, number and SMS flag go
        /// to the procedure.
        /// </summary>
        public static void UpdatePub_CustomerPhoneRel(CustomerPhone phone)
        {
            var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            var cmd = new SqlCommand("UpdatePub_CustomerPhoneRel", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@CustomerPhoneRel_ID", phone.CustomerPhoneRel_ID);
            cmd.Parameters.AddWithValue("@CustomerPhoneRel_PhoneType_Ref", phone.CustomerPhoneRel_PhoneType_Ref);
            cmd.Parameters.AddWithValue("@CustomerPhoneRel_PhoneCaption", phone.CustomerPhoneRel_PhoneCaption);
            cmd.Parameters.AddWithValue("@CustomerPhoneRel_Phone", phone.CustomerPhoneRel_Phone);
            cmd.Parameters.AddWithValue("@CustomerPhoneRel_Sms", phone.CustomerPhoneRel_Sms);
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }

       

        /// <summary>
        /// Builds one object per returned row and gives an empty list when the customer has no
        /// phones. A DBNull column leaves that property at its default: 0 for the IDs, null for the
        /// strings and false for Sms.
        /// </summary>
        public static List<CustomerPhone> SelectAllCustomerPhone(long CustomerPhoneRel_Customer_Ref)
        {
            List<CustomerPhone> PhoneList = new List<CustomerPhone>();

            var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            var cmd = new SqlCommand("SelectAllCustomerPhone", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@CustomerPhoneRel_Customer_Ref", CustomerPhoneRel_Customer_Ref);
           
            conn.Open();
            SqlDataReader sdr = cmd.ExecuteReader();
            while (sdr.Read())
            {
                CustomerPhone phone = new CustomerPhone();

                if (sdr["CustomerPhoneRel_Sms"] != DBNull.Value)
                    phone.CustomerPhoneRel_Sms = Convert.ToBoolean(sdr["CustomerPhoneRel_Sms"]);
                if (sdr["CustomerPhoneRel_ID"] != DBNull.Value)
                    phone.CustomerPhoneRel_ID = Convert.ToInt64(sdr["CustomerPhoneRel_ID"]);
                if (sdr["CustomerPhoneRel_Customer_Ref"] != DBNull.Value)
                    phone.CustomerPhoneRel_Customer_Ref = Convert.ToInt64(sdr["CustomerPhoneRel_Customer_Ref"]);
                if (sdr["CustomerPhoneRel_PhoneType_Ref"] != DBNull.Value)
                    phone.CustomerPhoneRel_PhoneType_Ref = Convert.ToInt64(sdr["CustomerPhoneRel_PhoneType_Ref"]);
                if (sdr["CustomerPhoneRel_PhoneCaption"] != DBNull.Value)
                    phone.CustomerPhoneRel_PhoneCaption = Convert.ToString(sdr["CustomerPhoneRel_PhoneCaption"]);
                if (sdr["CustomerPhoneRel_Phone"] != DBNull.Value)
                    phone.CustomerPhoneRel_Phone = Convert.ToString(sdr["CustomerPhoneRel_Phone"]);
                if (sdr["PhoneType_Name"] != DBNull.Value)
                    phone.PhoneType_Name = Convert.ToString(sdr["PhoneType_Name"]);

                // Marks every object built from a database row as an existing record.
                phone.isNew = false;

                PhoneList.Add(phone);
            }
            sdr.Close();
            conn.Close();
            return PhoneList;
        }

        /// <summary>
        /// Runs the same procedure but returns the raw result set, so column names and types come
        /// straight from the procedure and NULL cells stay DBNull.Value instead of becoming
        /// defaults.
        /// </summary>
        public static DataTable SelectAllCustomerPhoneDT(long CustomerPhoneRel_Customer_Ref)
        {
            DataTable DT = new DataTable("SelectAllCustomerPhone");

            var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            var cmd = new SqlCommand("SelectAllCustomerPhone", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@CustomerPhoneRel_Customer_Ref", CustomerPhoneRel_Customer_Ref);
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            conn.Open();

            da.Fill(DT);
            // Because the connection was opened before Fill, SqlDataAdapter leaves it open, and
            // this Close is what releases it.
            conn.Close();
            return DT;
        }

        /// <summary>
        /// Never returns null: with no match, the result is a fresh object with ID 0, null strings
        /// and Sms false, so callers tell "not found" apart by the zero CustomerPhoneRel_ID.
        /// </summary>
        public static CustomerPhone SearchCustomerPhone(string PhoneNumber, long Branch_ID)
        {
            CustomerPhone phone = new CustomerPhone();

            var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            var cmd = new SqlCommand("SearchCustomerPhone", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@PhoneNumber", PhoneNumber);
            cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);            

            conn.Open();
            SqlDataReader sdr = cmd.ExecuteReader();
            // Only the first row is read and any further matches are ignored; unlike
            // SelectAllCustomerPhone, isNew is not assigned here and keeps its default of false.
            if (sdr.Read())
            {
                if (sdr["CustomerPhoneRel_Sms"] != DBNull.Value)
                    phone.CustomerPhoneRel_Sms = Convert.ToBoolean(sdr["CustomerPhoneRel_Sms"]);
                if (sdr["CustomerPhoneRel_ID"] != DBNull.Value)
                    phone.CustomerPhoneRel_ID = Convert.ToInt64(sdr["CustomerPhoneRel_ID"]);
                if (sdr["CustomerPhoneRel_Customer_Ref"] != DBNull.Value)
                    phone.CustomerPhoneRel_Customer_Ref = Convert.ToInt64(sdr["CustomerPhoneRel_Customer_Ref"]);
                if (sdr["CustomerPhoneRel_PhoneType_Ref"] != DBNull.Value)
                    phone.CustomerPhoneRel_PhoneType_Ref = Convert.ToInt64(sdr["CustomerPhoneRel_PhoneType_Ref"]);
                if (sdr["CustomerPhoneRel_PhoneCaption"] != DBNull.Value)
                    phone.CustomerPhoneRel_PhoneCaption = Convert.ToString(sdr["CustomerPhoneRel_PhoneCaption"]);
                if (sdr["CustomerPhoneRel_Phone"] != DBNull.Value)
                    phone.CustomerPhoneRel_Phone = Convert.ToString(sdr["CustomerPhoneRel_Phone"]);
                if (sdr["PhoneType_Name"] != DBNull.Value)
                    phone.PhoneType_Name = Convert.ToString(sdr["PhoneType_Name"]);                
            }
            sdr.Close();
            conn.Close();
            return phone;
        }

        
    }
}
