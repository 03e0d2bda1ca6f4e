/*
 * Maps premium detail rows to and from a SQL Server database through stored procedures on the
 * "DefaultConnection" connection string. Instances carry one detail row plus names joined in by
 * one read procedure, and static methods do all database work. Insert and update send the same ten
 * detail values, with update adding the key and insert writing the new key back onto the caller's
 * object. Two list readers run the same procedure with an optional customer filter, one building
 * objects and one returning a DataTable, while the single-row reader maps only the detail columns.
 * Each method opens its own connection for its one command, so no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// One detail row: the PersonelPremiumDtl_ fields are the columns written and read, and the
    /// remaining string and operation fields are read-only extras filled by the list reader.
    /// </summary>
    public class PersonelPremiumDetails
    {

        /// <summary>
        /// Key of the row; set from the insert procedure's return value, or from the reader, and
        /// left at 0 when nothing sets it.
        /// </summary>
        public Int64 PersonelPremiumDtl_ID { get; set; }
        public Int64 PersonelPremiumDtl_PersonelPremium_Ref { get; set; }
        public Int64 PersonelPremiumDtl_Customer_Ref { get; set; }
        /// <summary>
        /// Nullable so a missing date column can stay null rather than defaulting to
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? PersonelPremiumDtl_FromDate { get; set; }
        public DateTime? PersonelPremiumDtl_ToDate { get; set; }
        /// <summary>
        /// Kept as text; Convert.ToString copies whatever the column holds, and no format is
        /// checked here.
        /// </summary>
        public string PersonelPremiumDtl_BeginTime { get; set; }
        public string PersonelPremiumDtl_EndTime { get; set; }
        /// <summary>
        /// Non-nullable, so a DBNull column leaves these at 0 after a read, indistinguishable from
        /// a stored 0.
        /// </summary>
        public int PersonelPremiumDtl_Day { get; set; }
        public int PersonelPremiumDtl_Hour { get; set; }
        public int PersonelPremiumDtl_Minute { get; set; }
        public decimal PersonelPremiumDtl_Price { get; set; }

        /// <summary>
        /// Filled only by SelectAllPersonelPremiumDetails from joined columns; never sent by insert
        /// or update, and left null by SelectPay_PersonelPremiumDtl.
        /// </summary>
        public string PersonelPremium_Name { get; set; }
        public string PremiumType_Name { get; set; }
        public Int64 PremiumType_Operation { get; set; }

        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_LFName { get; set; }
        public string Customer_LLName { get; set; }

        /// <summary>
        /// Not read or written by any method in this class.
        /// </summary>
        public bool isNew { get; set; }

        /// <summary>
        /// Sends every detail field except the key, then stores the procedure's return value as the
        /// new key on the passed object, so the caller sees the ID on the same instance after the
        /// call.
        /// </summary>
        public static void InsertPay_PersonelPremiumDtl(ref PersonelPremiumDetails detail)
        {

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);


            // Stored procedure name must match the database exactly; parameter names below must
            // match its declared parameters.
            SqlCommand cmd = new SqlCommand("InsertPay_PersonelPremiumDtl", con);
            cmd.CommandType = CommandType.StoredProcedure;


            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_PersonelPremium_Ref", detail.PersonelPremiumDtl_PersonelPremium_Ref);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_Customer_Ref", detail.PersonelPremiumDtl_Customer_Ref);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_FromDate", detail.PersonelPremiumDtl_FromDate);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_ToDate", detail.PersonelPremiumDtl_ToDate);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_BeginTime", detail.PersonelPremiumDtl_BeginTime);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_EndTime", detail.PersonelPremiumDtl_EndTime);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_Day", detail.PersonelPremiumDtl_Day);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_Hour", detail.PersonelPremiumDtl_Hour);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_Minute", detail.PersonelPremiumDtl_Minute);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_Price", detail.PersonelPremiumDtl_Price);

            // The RETURN value of the procedure is captured through a ReturnValue-direction
            // parameter, not a result set or output parameter.
            SqlParameter outPutParameter = new SqlParameter();
            outPutParameter.ParameterName = "@RETURN_VALUE";
            outPutParameter.SqlDbType = System.Data.SqlDbType.BigInt;
            outPutParameter.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(outPutParameter);

            con.Open();
            cmd.ExecuteNonQuery();
            // Read only after ExecuteNonQuery, because the return value is populated once the
            // command has completed; Convert.ToInt64 turns a null Value into 0.
            detail.PersonelPremiumDtl_ID = Convert.ToInt64(outPutParameter.Value);
            con.Close();
        }

        /// <summary>
        /// Overwrites all ten detail fields of the row whose key is PersonelPremiumDtl_ID, so an
        /// object should come from a read or insert first; nothing is returned and no affected-row
        /// count is checked.
        /// </summary>
        public static void UpdatePay_PersonelPremiumDtl(PersonelPremiumDetails detail)
        {

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("UpdatePay_PersonelPremiumDtl", con);
            cmd.CommandType = CommandType.StoredProcedure;


            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_ID", detail.PersonelPremiumDtl_ID);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_PersonelPremium_Ref", detail.PersonelPremiumDtl_PersonelPremium_Ref);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_Customer_Ref", detail.PersonelPremiumDtl_Customer_Ref);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_FromDate", detail.PersonelPremiumDtl_FromDate);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_ToDate", detail.PersonelPremiumDtl_ToDate);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_BeginTime", detail.PersonelPremiumDtl_BeginTime);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_EndTime", detail.PersonelPremiumDtl_EndTime);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_Day", detail.PersonelPremiumDtl_Day);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_Hour", detail.PersonelPremiumDtl_Hour);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_Minute", detail.PersonelPremiumDtl_Minute);
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_Price", detail.PersonelPremiumDtl_Price);

            con.Open();
            cmd.ExecuteNonQuery();
            con.Close();
        }

        /// <summary>
        /// Returns every detail of one premium, optionally narrowed to one customer, mapped into
        /// objects including the joined premium, type and customer names.
        /// </summary>
        public static List<PersonelPremiumDetails> SelectAllPersonelPremiumDetails(Int64 PersonelPremiumDtl_PersonelPremium_Ref, Int64? PersonelPremiumDtl_Customer_Ref = null)
        {
            List<PersonelPremiumDetails> details = new List<PersonelPremiumDetails>();

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("SelectAllPersonelPremiumDetails", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_PersonelPremium_Ref", PersonelPremiumDtl_PersonelPremium_Ref);
            // The customer parameter is left off the command entirely when no filter is given,
            // rather than being sent as null; for example (5) sends one parameter and (5, 12)
            // sends two.
            if (PersonelPremiumDtl_Customer_Ref != null)
            {
                cmd.Parameters.AddWithValue("@PersonelPremiumDtl_Customer_Ref", PersonelPremiumDtl_Customer_Ref);

            }

            con.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            // Each row gets a fresh object; an empty result yields an empty list, never null.
            while (reader.Read())
            {
                PersonelPremiumDetails detail = new PersonelPremiumDetails();

                // Every column is guarded against DBNull so a null leaves the property at its
                // default; reading by name still requires each column to exist in the result set.
                if (reader["PersonelPremiumDtl_Day"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_Day = Convert.ToInt32(reader["PersonelPremiumDtl_Day"]);

                if (reader["PersonelPremiumDtl_Hour"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_Hour = Convert.ToInt32(reader["PersonelPremiumDtl_Hour"]);
                if (reader["PersonelPremiumDtl_Minute"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_Minute = Convert.ToInt32(reader["PersonelPremiumDtl_Minute"]);
                if (reader["PersonelPremiumDtl_Price"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_Price = Convert.ToDecimal(reader["PersonelPremiumDtl_Price"]);

                if (reader["PersonelPremiumDtl_FromDate"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_FromDate = Convert.ToDateTime(reader["PersonelPremiumDtl_FromDate"]);
                if (reader["PersonelPremiumDtl_ToDate"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_ToDate = Convert.ToDateTime(reader["PersonelPremiumDtl_ToDate"]);

                if (reader["PersonelPremiumDtl_ID"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_ID = Convert.ToInt64(reader["PersonelPremiumDtl_ID"]);
                if (reader["PersonelPremiumDtl_PersonelPremium_Ref"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_PersonelPremium_Ref = Convert.ToInt64(reader["PersonelPremiumDtl_PersonelPremium_Ref"]);
                if (reader["PersonelPremiumDtl_Customer_Ref"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_Customer_Ref = Convert.ToInt64(reader["PersonelPremiumDtl_Customer_Ref"]);
                if (reader["PersonelPremiumDtl_BeginTime"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_BeginTime = Convert.ToString(reader["PersonelPremiumDtl_BeginTime"]);
                if (reader["PersonelPremiumDtl_EndTime"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_EndTime = Convert.ToString(reader["PersonelPremiumDtl_EndTime"]);

                if (reader["PersonelPremium_Name"] != System.DBNull.Value)
                    detail.PersonelPremium_Name = Convert.ToString(reader["PersonelPremium_Name"]);
                if (reader["PremiumType_Name"] != System.DBNull.Value)
                    detail.PremiumType_Name = Convert.ToString(reader["PremiumType_Name"]);

                // Stored as Int64 even though it is an operation value, so the column must convert
                // cleanly to a whole number.
                if (reader["PremiumType_Operation"] != System.DBNull.Value)
                    detail.PremiumType_Operation = Convert.ToInt64(reader["PremiumType_Operation"]);

                if (reader["Customer_FName"] != System.DBNull.Value)
                    detail.Customer_FName = Convert.ToString(reader["Customer_FName"]);
                if (reader["Customer_LName"] != System.DBNull.Value)
                    detail.Customer_LName = Convert.ToString(reader["Customer_LName"]);
                if (reader["Customer_LFName"] != System.DBNull.Value)
                    detail.Customer_LFName = Convert.ToString(reader["Customer_LFName"]);
                if (reader["Customer_LLName"] != System.DBNull.Value)
                    detail.Customer_LLName = Convert.ToString(reader["Customer_LLName"]);


                details.Add(detail);
            }
            // Reader is closed before the connection, and the list is built fully before
            // returning, so callers never hold an open reader.
            reader.Close();
            con.Close();

            return details;
        }

        /// <summary>
        /// Same procedure and filter rule as SelectAllPersonelPremiumDetails, but returns raw rows
        /// whose column names and types come from the result set instead of the mapped properties.
        /// </summary>
        public static DataTable SelectAllPersonelPremiumDetailsDT(Int64 PersonelPremiumDtl_PersonelPremium_Ref, Int64? PersonelPremiumDtl_Customer_Ref = null)
        {
            // Table name is set to the procedure name, so the returned DataTable carries that
            // name.
            DataTable returnValue = new DataTable("SelectAllPersonelPremiumDetails");

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("SelectAllPersonelPremiumDetails", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_PersonelPremium_Ref", PersonelPremiumDtl_PersonelPremium_Ref);
            if (PersonelPremiumDtl_Customer_Ref != null)
            {
                cmd.Parameters.AddWithValue("@PersonelPremiumDtl_Customer_Ref", PersonelPremiumDtl_Customer_Ref);

            }

            // SqlDataAdapter leaves a connection open if it was already open before Fill, so the
            // explicit Close after Fill is what releases it here.
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            con.Open();
            da.Fill(returnValue);
            con.Close();

            return returnValue;
        }

        /// <summary>
        /// Loads one detail by key, reading only the first row returned; if no row matches, a new
        /// object with all defaults and ID 0 is returned instead of null.
        /// </summary>
        public static PersonelPremiumDetails SelectPay_PersonelPremiumDtl(Int64 PersonelPremiumDtl_ID)
        {

            PersonelPremiumDetails detail = new PersonelPremiumDetails();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("SelectPay_PersonelPremiumDtl", con);
            cmd.CommandType = CommandType.StoredProcedure;


            cmd.Parameters.AddWithValue("@PersonelPremiumDtl_ID", PersonelPremiumDtl_ID);

            con.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            // Only the detail columns are mapped here; the premium, type and customer name fields
            // stay null, unlike in the list reader.
            if (reader.Read())
            {
                // Same DBNull guard pattern as the list reader, so a null Day, Hour or Minute
                // reads back as 0.
                if (reader["PersonelPremiumDtl_Day"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_Day = Convert.ToInt32(reader["PersonelPremiumDtl_Day"]);
                if (reader["PersonelPremiumDtl_Hour"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_Hour = Convert.ToInt32(reader["PersonelPremiumDtl_Hour"]);
                if (reader["PersonelPremiumDtl_Minute"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_Minute = Convert.ToInt32(reader["PersonelPremiumDtl_Minute"]);
                if (reader["PersonelPremiumDtl_Price"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_Price = Convert.ToDecimal(reader["PersonelPremiumDtl_Price"]);


                if (reader["PersonelPremiumDtl_FromDate"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_FromDate = Convert.ToDateTime(reader["PersonelPremiumDtl_FromDate"]);
                if (reader["PersonelPremiumDtl_ToDate"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_ToDate = Convert.ToDateTime(reader["PersonelPremiumDtl_ToDate"]);

                if (reader["PersonelPremiumDtl_ID"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_ID = Convert.ToInt64(reader["PersonelPremiumDtl_ID"]);
                if (reader["PersonelPremiumDtl_PersonelPremium_Ref"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_PersonelPremium_Ref = Convert.ToInt64(reader["PersonelPremiumDtl_PersonelPremium_Ref"]);
                if (reader["PersonelPremiumDtl_Customer_Ref"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_Customer_Ref = Convert.ToInt64(reader["PersonelPremiumDtl_Customer_Ref"]);
                if (reader["PersonelPremiumDtl_BeginTime"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_BeginTime = Convert.ToString(reader["PersonelPremiumDtl_BeginTime"]);
                if (reader["PersonelPremiumDtl_EndTime"] != System.DBNull.Value)
                    detail.PersonelPremiumDtl_EndTime = Convert.ToString(reader["PersonelPremiumDtl_EndTime"]);

            }
            // Reader and connection are closed before the possibly empty object is returned.
            reader.Close();
            con.Close();

            return detail;

        }
    }
}
