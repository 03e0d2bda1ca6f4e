/*
 * Persists and reads the links between customers and tags through stored procedures, with each
 * method opening and closing its own connection from the DefaultConnection string. Dates are held
 * in memory as strings. Readers turn the stored DateTime into a string with
 * GlobalFunctions.PersianDate, and insert and update pass that string through
 * GlobalFunctions.ConvertPersianDate before sending it, so the two helpers must agree on one
 * string form. Both readers are scoped by customer and by tag branch.
 */
namespace QuameTia
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;

    public class CustomerTag
    {
        public long CustomerTagRel_ID { get; set; }

        public long CustomerTagRel_Customer_Ref { get; set; }

        public long CustomerTagRel_Tag_Ref { get; set; }

        /// <summary>
        /// A null or empty value means no date is sent on insert or update.
        /// </summary>
        public string CustomerTagRel_Date { get; set; }

        public string CustomerTagRel_Description { get; set; }

        /// <summary>
        /// Filled only by the list reader and never written back by insert or update.
        /// </summary>
        public string Tag_Name { get; set; }

        public bool isNew { get; set; }

        /// <summary>
        /// Rewrites the link identified by CustomerTagRel_ID; the customer reference is not sent,
        /// so only the tag, date and description are passed.
        /// </summary>
        public static void UpdatePub_CustomerTagRel(CustomerTag tag)
        {
            var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            var cmd = new SqlCommand("UpdatePub_CustomerTagRel", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerTagRel_ID", tag.CustomerTagRel_ID);
            cmd.Parameters.AddWithValue("@CustomerTagRel_Tag_Ref", tag.CustomerTagRel_Tag_Ref);
            // When the date is null or empty, @CustomerTagRel_Date is left out of the call
            // entirely rather than sent as NULL, so the procedure runs as if that argument were
            // not supplied.
            if (!string.IsNullOrEmpty(tag.CustomerTagRel_Date))
            {
                cmd.Parameters.AddWithValue("@CustomerTagRel_Date", GlobalFunctions.ConvertPersianDate(tag.CustomerTagRel_Date));
            }
            cmd.Parameters.AddWithValue("@CustomerTagRel_Description", tag.CustomerTagRel_Description);
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }

        /// <summary>
        /// Adds a link and writes the procedure's return value into CustomerTagRel_ID of the
        /// caller's object; for example, a returned 12 sets the ID to 12.
        /// </summary>
        public static void InsertPub_CustomerTagRel(ref CustomerTag tag)
        {
            var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            var cmd = new SqlCommand("InsertPub_CustomerTagRel", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerTagRel_Customer_Ref", tag.CustomerTagRel_Customer_Ref);
            cmd.Parameters.AddWithValue("@CustomerTagRel_Tag_Ref", tag.CustomerTagRel_Tag_Ref);
            if (!string.IsNullOrEmpty(tag.CustomerTagRel_Date))
            {
                cmd.Parameters.AddWithValue("@CustomerTagRel_Date", GlobalFunctions.ConvertPersianDate(tag.CustomerTagRel_Date));
            }
            cmd.Parameters.AddWithValue("@CustomerTagRel_Description", tag.CustomerTagRel_Description);
            // The return value exists only after ExecuteNonQuery, so the ID is read after
            // execution.
            SqlParameter returnParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnParameter.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(returnParameter);
            conn.Open();
            cmd.ExecuteNonQuery();
            tag.CustomerTagRel_ID = Convert.ToInt64(returnParameter.Value);
            conn.Close();
        }        

        /// <summary>
        /// Returns one CustomerTag per row for the customer's tags in the given branch, or an empty
        /// list if there are none; a DBNull column leaves that property at its default of 0 or
        /// null.
        /// </summary>
        public static List<CustomerTag> SelectAllCustomerTag(long CustomerTagRel_Customer_Ref, long Tag_Branch_Ref)
        {
            List<CustomerTag> TagList = new List<CustomerTag>();
            var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            var cmd = new SqlCommand("SelectAllCustomerTag", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@CustomerTagRel_Customer_Ref", CustomerTagRel_Customer_Ref);
            cmd.Parameters.AddWithValue("@Tag_Branch_Ref", Tag_Branch_Ref);
            conn.Open();
            SqlDataReader sdr = cmd.ExecuteReader();
            while (sdr.Read())
            {
                CustomerTag tag = new CustomerTag();
                // A NULL stored date stays null here, and a later insert or update then treats it
                // as no date.
                if (sdr["CustomerTagRel_Date"] != DBNull.Value)
                    tag.CustomerTagRel_Date = GlobalFunctions.PersianDate(Convert.ToDateTime(sdr["CustomerTagRel_Date"]));
                if (sdr["CustomerTagRel_ID"] != DBNull.Value)
                    tag.CustomerTagRel_ID = Convert.ToInt64(sdr["CustomerTagRel_ID"]);                
                if (sdr["CustomerTagRel_Customer_Ref"] != DBNull.Value)
                    tag.CustomerTagRel_Customer_Ref = Convert.ToInt64(sdr["CustomerTagRel_Customer_Ref"]);
                if (sdr["CustomerTagRel_Tag_Ref"] != DBNull.Value)
                    tag.CustomerTagRel_Tag_Ref = Convert.ToInt64(sdr["CustomerTagRel_Tag_Ref"]);
                if (sdr["CustomerTagRel_Description"] != DBNull.Value)
                    tag.CustomerTagRel_Description = Convert.ToString(sdr["CustomerTagRel_Description"]);
                if (sdr["Tag_Name"] != DBNull.Value)
                    tag.Tag_Name = Convert.ToString(sdr["Tag_Name"]);                
                tag.isNew = false;
                TagList.Add(tag);
            }
            sdr.Close();
            conn.Close();
            return TagList;

        }

        /// <summary>
        /// Runs the same query as SelectAllCustomerTag but returns it raw: the date column stays a
        /// DateTime without PersianDate conversion, and NULL cells remain DBNull.Value.
        /// </summary>
        public static DataTable SelectAllCustomerTagDT(long CustomerTagRel_Customer_Ref, long Tag_Branch_Ref)
        {
            DataTable DT = new DataTable("SelectAllCustomerTag");
            var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            var cmd = new SqlCommand("SelectAllCustomerTag", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@CustomerTagRel_Customer_Ref", CustomerTagRel_Customer_Ref);
            cmd.Parameters.AddWithValue("@Tag_Branch_Ref", Tag_Branch_Ref);
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            conn.Open();
            da.Fill(DT);
            // Fill leaves an already open connection open, so this Close is what releases it.
            conn.Close();
            return DT;

        }
    }
}
