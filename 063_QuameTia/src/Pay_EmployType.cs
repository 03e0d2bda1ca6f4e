/*
 * Keeps EmployType records in SQL Server and reads them back per company, entirely through stored
 * procedures named exactly like each method. Every static method opens a new connection from the
 * "DefaultConnection" connection string, runs one procedure, copies results into Pay_EmployType
 * objects or simple values, and closes the connection. Insert writes the generated key back into
 * the passed object, update sends that key to pick the row, and the list method rebuilds objects
 * column by column with DBNull checks. CanDeleteEmployType hands back whatever text the procedure
 * returns, and the class draws no conclusion from it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    public class Pay_EmployType
    {
        public long EmployType_ID { get; set; }
        /// <summary>
        /// Sent on insert and used as the filter for SelectAllPay_EmployType, but not sent by
        /// UpdatePay_EmployType, so an update never passes a new value for it.
        /// </summary>
        public long EmployType_Company_Ref { get; set; }
        public string EmployType_Name { get; set; }
        public int EmployType_Code { get; set; }
        /// <summary>
        /// Held as a double, so the value passes through floating point both when written and when
        /// read back.
        /// </summary>
        public double EmployType_ImpostCent { get; set; }
        public double EmployType_VacationCount { get; set; }
        /// <summary>
        /// Hour and Minute are two separate ints; nothing here combines them or keeps Minute within
        /// 0 to 59.
        /// </summary>
        public int EmployType_Hour { get; set; }
        public int EmployType_Minute { get; set; }
        public bool EmployType_ImpostKind { get; set; }


        #region EmployType
        /// <summary>
        /// Does no check of its own: CanDeleteEmployType is a separate call, and this method
        /// neither makes it nor requires it first. Returns ExecuteNonQuery's count, which is -1
        /// when the procedure suppresses row counts.
        /// </summary>
        public static int DeletePay_EmployType(long EmployType_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("DeletePay_EmployType", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@EmployType_ID", EmployType_ID);
            conn.Open();
            int result = comm.ExecuteNonQuery();
            conn.Close();
            return result;
        }
        /// <summary>
        /// Sends every property except the ID and stores the procedure's RETURN value as
        /// EmployType_ID on the passed object; a procedure with no explicit RETURN leaves the ID at
        /// 0.
        /// </summary>
        public static void InsertPay_EmployType(ref Pay_EmployType type)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("InsertPay_EmployType", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@EmployType_Company_Ref", type.EmployType_Company_Ref);
            comm.Parameters.AddWithValue("@EmployType_Name", type.EmployType_Name);
            comm.Parameters.AddWithValue("@EmployType_Code", type.EmployType_Code);
            comm.Parameters.AddWithValue("@EmployType_ImpostCent", type.EmployType_ImpostCent);
            comm.Parameters.AddWithValue("@EmployType_VacationCount", type.EmployType_VacationCount);
            comm.Parameters.AddWithValue("@EmployType_Hour", type.EmployType_Hour);
            comm.Parameters.AddWithValue("@EmployType_Minute", type.EmployType_Minute);
            comm.Parameters.AddWithValue("@EmployType_ImpostKind", type.EmployType_ImpostKind);

            SqlParameter paramReturn = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            paramReturn.Direction = ParameterDirection.ReturnValue;
            comm.Parameters.Add(paramReturn);
            conn.Open();
            comm.ExecuteNonQuery();
            // Must come after ExecuteNonQuery, because the return parameter is only filled once
            // the call has completed.
            type.EmployType_ID = Convert.ToInt64(paramReturn.Value);
            conn.Close();
        }
        /// <summary>
        /// Sends the ID and every editable field except EmployType_Company_Ref; nothing is read
        /// back, so the object is not refreshed from the database.
        /// </summary>
        public static void UpdatePay_EmployType(Pay_EmployType type)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("UpdatePay_EmployType", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@EmployType_ID", type.EmployType_ID);
            comm.Parameters.AddWithValue("@EmployType_Name", type.EmployType_Name);
            comm.Parameters.AddWithValue("@EmployType_Code", type.EmployType_Code);
            comm.Parameters.AddWithValue("@EmployType_ImpostCent", type.EmployType_ImpostCent);
            comm.Parameters.AddWithValue("@EmployType_VacationCount", type.EmployType_VacationCount);
            comm.Parameters.AddWithValue("@EmployType_Hour", type.EmployType_Hour);
            comm.Parameters.AddWithValue("@EmployType_Minute", type.EmployType_Minute);
            comm.Parameters.AddWithValue("@EmployType_ImpostKind", type.EmployType_ImpostKind);
            conn.Open();
            comm.ExecuteNonQuery();
            conn.Close();
        }
        /// <summary>
        /// Builds one Pay_EmployType per row returned for the given company; an empty result gives
        /// an empty list, never null. Each column is tested for DBNull first, so a NULL leaves that
        /// property at its default: a row with EmployType_Hour NULL and EmployType_Minute 30 comes
        /// back as Hour 0, Minute 30.
        /// </summary>
        public static List<Pay_EmployType> SelectAllPay_EmployType(long EmployType_Company_Ref)
        {
            List<Pay_EmployType> list = new List<Pay_EmployType>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("SelectAllPay_EmployType", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@EmployType_Company_Ref", EmployType_Company_Ref);
            conn.Open();
            SqlDataReader reader = comm.ExecuteReader();
            while (reader.Read())
            {
                Pay_EmployType type = new Pay_EmployType();
                // Columns are looked up by name, so the procedure's result must include all nine
                // of these names; a missing one makes the indexer throw IndexOutOfRangeException.
                if (reader["EmployType_Code"] != DBNull.Value)
                { type.EmployType_Code = Convert.ToInt32(reader["EmployType_Code"]); }
                if (reader["EmployType_ImpostCent"] != DBNull.Value)
                { type.EmployType_ImpostCent = Convert.ToDouble(reader["EmployType_ImpostCent"]); }
                if (reader["EmployType_VacationCount"] != DBNull.Value)
                { type.EmployType_VacationCount = Convert.ToDouble(reader["EmployType_VacationCount"]); }
                if (reader["EmployType_Hour"] != DBNull.Value)
                { type.EmployType_Hour = Convert.ToInt32(reader["EmployType_Hour"]); }
                if (reader["EmployType_Minute"] != DBNull.Value)
                { type.EmployType_Minute = Convert.ToInt32(reader["EmployType_Minute"]); }
                if (reader["EmployType_ImpostKind"] != DBNull.Value)
                { type.EmployType_ImpostKind = Convert.ToBoolean(reader["EmployType_ImpostKind"]); }

                if (reader["EmployType_ID"] != DBNull.Value)
                { type.EmployType_ID = Convert.ToInt64(reader["EmployType_ID"]); }
                if (reader["EmployType_Company_Ref"] != DBNull.Value)
                { type.EmployType_Company_Ref = Convert.ToInt64(reader["EmployType_Company_Ref"]); }
                // A NULL name stays null rather than becoming an empty string.
                if (reader["EmployType_Name"] != DBNull.Value)
                { type.EmployType_Name = Convert.ToString(reader["EmployType_Name"]); }
                list.Add(type);
            }
            reader.Close();
            conn.Close();

            return list;
        }
        /// <summary>
        /// Returns the first column of the first row as text; with no row, or with NULL there, the
        /// result is an empty string. The method only relays the text and deletes nothing.
        /// </summary>
        public static string CanDeleteEmployType(long EmployType_ID)
        {
            string result = "";
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("CanDeleteEmployType", conn);
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@EmployType_ID", EmployType_ID);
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
