/*
 * Holds one asset coding record and moves it to and from SQL Server. Each static method opens its
 * own connection from the DefaultConnection string, calls one stored procedure by name, and closes
 * the connection before it returns. Records go in through InsertAst_AssetCoding and
 * UpdateAst_AssetCoding, which copy properties into parameters. They come back through the Select
 * methods, which copy reader columns onto new instances and skip any column holding DBNull. No
 * state is shared between calls. SelectAllAst_AssetCoding and SelectAllAst_AssetCodingCount take
 * the same company and optional branch filter, so one can supply a page and the other the total
 * behind it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using System.Web.UI;

namespace QuameTia
{
    /// <summary>
    /// One row of asset coding data. Value-typed properties read from a NULL column keep their C#
    /// defaults, such as 0 for the refs and price, while the nullable ones stay null.
    /// </summary>
    public class Ast_AssetCoding
    {
        /// <summary>
        /// Key of the record. InsertAst_AssetCoding sets it from the procedure's return value, and
        /// UpdateAst_AssetCoding sends it as the key of the row to write.
        /// </summary>
        public Int64 AssetCoding_ID
        {
            get;
            set;
        }
        public Int64 AssetCoding_Company_Ref
        {
            get;
            set;
        }
        /// <summary>
        /// Null means no branch. Insert always sends this value, while the list, count and exists
        /// calls leave their branch parameter off entirely when their own branch argument is null.
        /// </summary>
        public Int64? AssetCoding_Branch_Ref
        {
            get;
            set;
        }
        public Int64 AssetCoding_Stuff_Ref
        {
            get;
            set;
        }
        /// <summary>
        /// Nullable, and sent as it stands by both insert and update.
        /// </summary>
        public Int64? AssetCoding_ChargePlace_Ref
        {
            get;
            set;
        }
        /// <summary>
        /// Only SelectAllAst_AssetCoding reads this column back, together with the joined
        /// Stuff_Name. Neither insert nor update sends either of them, and SelectAst_AssetCoding
        /// reads neither.
        /// </summary>
        public String AssetCoding_StorageCode
        {
            get;
            set;
        }
        public String AssetCoding_Code
        {
            get;
            set;
        }
        public String AssetCoding_Name
        {
            get;
            set;
        }
        /// <summary>
        /// Read with Convert.ToByte, like Status, so a stored value above 255 makes the read throw
        /// OverflowException.
        /// </summary>
        public Byte AssetCoding_Type
        {
            get;
            set;
        }
        public Byte AssetCoding_Status
        {
            get;
            set;
        }
        /// <summary>
        /// Nullable so that a NULL date column stays null instead of becoming DateTime.MinValue;
        /// UseDate works the same way.
        /// </summary>
        public DateTime? AssetCoding_PurchaseDate
        {
            get;
            set;
        }
        /// <summary>
        /// Stays 0 when the price column holds NULL, so a zero price and a missing price look the
        /// same after a read.
        /// </summary>
        public Decimal AssetCoding_Price
        {
            get;
            set;
        }
        public DateTime? AssetCoding_UseDate
        {
            get;
            set;
        }
        public Int32 AssetCoding_CostType
        {
            get;
            set;
        }
        public String AssetCoding_Description
        {
            get;
            set;
        }
        //reference
        public String Stuff_Name
        {
            get;
            set;
        }

        #region Method
        /// <summary>
        /// Runs DeleteAst_AssetCoding for one ID and returns the affected-row count that
        /// ExecuteNonQuery reports. That count is -1 when the procedure runs with SET NOCOUNT ON.
        /// CanDeleteAssetCoding takes the same ID and returns a string the caller can inspect
        /// before this call.
        /// </summary>
        public static Int32 DeleteAst_AssetCoding(Int64 AssetCoding_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("DeleteAst_AssetCoding", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@AssetCoding_ID", AssetCoding_ID);
            conn.Open();
            Int32 result = command.ExecuteNonQuery();
            conn.Close();
            return result;
        }
        /// <summary>
        /// Sends every field except the ID and StorageCode. The procedure's RETURN value is then
        /// written into AssetCoding_ID on the same object, so the caller's instance carries the new
        /// key afterwards.
        /// </summary>
        public static void InsertAst_AssetCoding(ref Ast_AssetCoding coding)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("InsertAst_AssetCoding", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@AssetCoding_Company_Ref", coding.AssetCoding_Company_Ref);
            command.Parameters.AddWithValue("@AssetCoding_Branch_Ref", coding.AssetCoding_Branch_Ref);
            command.Parameters.AddWithValue("@AssetCoding_Stuff_Ref", coding.AssetCoding_Stuff_Ref);
            command.Parameters.AddWithValue("@AssetCoding_ChargePlace_Ref", coding.AssetCoding_ChargePlace_Ref);
            command.Parameters.AddWithValue("@AssetCoding_Code", coding.AssetCoding_Code);
            command.Parameters.AddWithValue("@AssetCoding_Name", coding.AssetCoding_Name);
            command.Parameters.AddWithValue("@AssetCoding_Type", coding.AssetCoding_Type);
            command.Parameters.AddWithValue("@AssetCoding_Status", coding.AssetCoding_Status);
            command.Parameters.AddWithValue("@AssetCoding_PurchaseDate", coding.AssetCoding_PurchaseDate);
            command.Parameters.AddWithValue("@AssetCoding_Price", coding.AssetCoding_Price);
            command.Parameters.AddWithValue("@AssetCoding_UseDate", coding.AssetCoding_UseDate);
            command.Parameters.AddWithValue("@AssetCoding_CostType", coding.AssetCoding_CostType);
            command.Parameters.AddWithValue("@AssetCoding_Description", coding.AssetCoding_Description);
            // The return-value parameter has to be in the collection before ExecuteNonQuery, and
            // its Value is filled only once the call completes. For example, a RETURN of 57
            // becomes AssetCoding_ID 57 through Convert.ToInt64.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            command.Parameters.Add(returnValue);
            conn.Open();
            command.ExecuteNonQuery();
            coding.AssetCoding_ID = Convert.ToInt64(returnValue.Value);
            conn.Close();
        }
        /// <summary>
        /// Returns one page of records for a company, optionally narrowed to a branch. PageNo and
        /// RowCount go straight to the procedure, which decides how they map to rows. When no rows
        /// match, the result is an empty list, not null.
        /// </summary>
        public static List<Ast_AssetCoding> SelectAllAst_AssetCoding(Int32 PageNo, Int32 RowCount, Int64 AssetCoding_Company_Ref, Int64? AssetCoding_Branch_Ref = null)
        {
            List<Ast_AssetCoding> result = new List<Ast_AssetCoding>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("SelectAllAst_AssetCoding", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@AssetCoding_Company_Ref", AssetCoding_Company_Ref);
            // A null branch leaves the parameter off the call rather than sending it as NULL.
            if (AssetCoding_Branch_Ref != null)
                command.Parameters.AddWithValue("@AssetCoding_Branch_Ref", AssetCoding_Branch_Ref);
            command.Parameters.AddWithValue("@PageNo", PageNo);
            command.Parameters.AddWithValue("@RowCount", RowCount);
            conn.Open();
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                // Each column is tested against DBNull before conversion, because
                // Convert.ToDateTime and the numeric converts throw InvalidCastException on
                // DBNull. A skipped column leaves the property at its default.
                Ast_AssetCoding item = new Ast_AssetCoding();
                if (reader["AssetCoding_PurchaseDate"] != DBNull.Value)
                    item.AssetCoding_PurchaseDate = Convert.ToDateTime(reader["AssetCoding_PurchaseDate"]);
                if (reader["AssetCoding_UseDate"] != DBNull.Value)
                    item.AssetCoding_UseDate = Convert.ToDateTime(reader["AssetCoding_UseDate"]);
                if (reader["AssetCoding_Type"] != DBNull.Value)
                    item.AssetCoding_Type = Convert.ToByte(reader["AssetCoding_Type"]);
                if (reader["AssetCoding_Status"] != DBNull.Value)
                    item.AssetCoding_Status = Convert.ToByte(reader["AssetCoding_Status"]);
                if (reader["AssetCoding_CostType"] != DBNull.Value)
                    item.AssetCoding_CostType = Convert.ToInt32(reader["AssetCoding_CostType"]);
                if (reader["AssetCoding_Price"] != DBNull.Value)
                    item.AssetCoding_Price = Convert.ToDecimal(reader["AssetCoding_Price"]);
                if (reader["AssetCoding_ID"] != DBNull.Value)
                    item.AssetCoding_ID = Convert.ToInt64(reader["AssetCoding_ID"]);
                if (reader["AssetCoding_Company_Ref"] != DBNull.Value)
                    item.AssetCoding_Company_Ref = Convert.ToInt64(reader["AssetCoding_Company_Ref"]);
                if (reader["AssetCoding_Branch_Ref"] != DBNull.Value)
                    item.AssetCoding_Branch_Ref = Convert.ToInt64(reader["AssetCoding_Branch_Ref"]);
                if (reader["AssetCoding_Stuff_Ref"] != DBNull.Value)
                    item.AssetCoding_Stuff_Ref = Convert.ToInt64(reader["AssetCoding_Stuff_Ref"]);
                if (reader["AssetCoding_ChargePlace_Ref"] != DBNull.Value)
                    item.AssetCoding_ChargePlace_Ref = Convert.ToInt64(reader["AssetCoding_ChargePlace_Ref"]);
                // For strings the test serves another purpose: Convert.ToString would turn DBNull
                // into an empty string, so skipping the column keeps the property null.
                if (reader["AssetCoding_Code"] != DBNull.Value)
                    item.AssetCoding_Code = Convert.ToString(reader["AssetCoding_Code"]);
                if (reader["AssetCoding_Name"] != DBNull.Value)
                    item.AssetCoding_Name = Convert.ToString(reader["AssetCoding_Name"]);
                if (reader["AssetCoding_Description"] != DBNull.Value)
                    item.AssetCoding_Description = Convert.ToString(reader["AssetCoding_Description"]);
                if (reader["AssetCoding_StorageCode"] != DBNull.Value)
                    item.AssetCoding_StorageCode = Convert.ToString(reader["AssetCoding_StorageCode"]);
                //reference
                if (reader["Stuff_Name"] != DBNull.Value)
                    item.Stuff_Name = Convert.ToString(reader["Stuff_Name"]);
                result.Add(item);
            }
            // The reader is closed before the connection, and the list is returned only after both
            // are closed.
            reader.Close();
            conn.Close();
            return result;
        }
        /// <summary>
        /// Returns the first column of the first row as the total for the same filter
        /// SelectAllAst_AssetCoding takes, or 0 when no row comes back. As in the list call, a null
        /// branch omits that parameter.
        /// </summary>
        public static Int32 SelectAllAst_AssetCodingCount(Int64 AssetCoding_Company_Ref, Int64? AssetCoding_Branch_Ref = null)
        {
            Int32 result = 0;
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("SelectAllAst_AssetCodingCount", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@AssetCoding_Company_Ref", AssetCoding_Company_Ref);
            if (AssetCoding_Branch_Ref != null)
                command.Parameters.AddWithValue("@AssetCoding_Branch_Ref", AssetCoding_Branch_Ref);
            conn.Open();
            SqlDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                result = Convert.ToInt32(reader[0]);
            }
            reader.Close();
            conn.Close();
            return result;
        }
        /// <summary>
        /// Returns items carrying only Stuff_Ref and Code from whatever rows the procedure yields
        /// for a company. Every other property stays at its default, so these instances are not
        /// full records and should not be passed to UpdateAst_AssetCoding.
        /// </summary>
        public static List<Ast_AssetCoding> SelectAllAst_AssetCodingMaxCode(Int64 AssetCoding_Company_Ref)
        {
            List<Ast_AssetCoding> result = new List<Ast_AssetCoding>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("SelectAllAst_AssetCodingMaxCode", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@AssetCoding_Company_Ref", AssetCoding_Company_Ref);
            conn.Open();
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Ast_AssetCoding item = new Ast_AssetCoding();
                if (reader["AssetCoding_Stuff_Ref"] != DBNull.Value)
                    item.AssetCoding_Stuff_Ref = Convert.ToInt64(reader["AssetCoding_Stuff_Ref"]);
                if (reader["AssetCoding_Code"] != DBNull.Value)
                    item.AssetCoding_Code = Convert.ToString(reader["AssetCoding_Code"]);
                result.Add(item);
            }
            reader.Close();
            conn.Close();
            return result;
        }
        /// <summary>
        /// Loads one record by ID into a new instance. If no row comes back, the caller gets that
        /// empty instance, with AssetCoding_ID 0 and null strings, rather than null.
        /// </summary>
        public static Ast_AssetCoding SelectAst_AssetCoding(Int64 AssetCoding_ID)
        {
            Ast_AssetCoding result = new Ast_AssetCoding();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("SelectAst_AssetCoding", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@AssetCoding_ID", AssetCoding_ID);
            conn.Open();
            SqlDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                if (reader["AssetCoding_PurchaseDate"] != DBNull.Value)
                    result.AssetCoding_PurchaseDate = Convert.ToDateTime(reader["AssetCoding_PurchaseDate"]);
                if (reader["AssetCoding_UseDate"] != DBNull.Value)
                    result.AssetCoding_UseDate = Convert.ToDateTime(reader["AssetCoding_UseDate"]);
                if (reader["AssetCoding_Type"] != DBNull.Value)
                    result.AssetCoding_Type = Convert.ToByte(reader["AssetCoding_Type"]);
                if (reader["AssetCoding_Status"] != DBNull.Value)
                    result.AssetCoding_Status = Convert.ToByte(reader["AssetCoding_Status"]);
                if (reader["AssetCoding_CostType"] != DBNull.Value)
                    result.AssetCoding_CostType = Convert.ToInt32(reader["AssetCoding_CostType"]);
                if (reader["AssetCoding_Price"] != DBNull.Value)
                    result.AssetCoding_Price = Convert.ToDecimal(reader["AssetCoding_Price"]);
                if (reader["AssetCoding_ID"] != DBNull.Value)
                    result.AssetCoding_ID = Convert.ToInt64(reader["AssetCoding_ID"]);
                if (reader["AssetCoding_Company_Ref"] != DBNull.Value)
                    result.AssetCoding_Company_Ref = Convert.ToInt64(reader["AssetCoding_Company_Ref"]);
                if (reader["AssetCoding_Branch_Ref"] != DBNull.Value)
                    result.AssetCoding_Branch_Ref = Convert.ToInt64(reader["AssetCoding_Branch_Ref"]);
                if (reader["AssetCoding_Stuff_Ref"] != DBNull.Value)
                    result.AssetCoding_Stuff_Ref = Convert.ToInt64(reader["AssetCoding_Stuff_Ref"]);
                if (reader["AssetCoding_ChargePlace_Ref"] != DBNull.Value)
                    result.AssetCoding_ChargePlace_Ref = Convert.ToInt64(reader["AssetCoding_ChargePlace_Ref"]);
                if (reader["AssetCoding_Code"] != DBNull.Value)
                    result.AssetCoding_Code = Convert.ToString(reader["AssetCoding_Code"]);
                if (reader["AssetCoding_Name"] != DBNull.Value)
                    result.AssetCoding_Name = Convert.ToString(reader["AssetCoding_Name"]);
                if (reader["AssetCoding_Description"] != DBNull.Value)
                    result.AssetCoding_Description = Convert.ToString(reader["AssetCoding_Description"]);
            }
            reader.Close();
            conn.Close();
            return result;
        }
        /// <summary>
        /// Writes the record keyed by AssetCoding_ID. The company and branch refs and StorageCode
        /// are not passed, so only the remaining fields travel with this call.
        /// </summary>
        public static void UpdateAst_AssetCoding(Ast_AssetCoding coding)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("UpdateAst_AssetCoding", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@AssetCoding_ID", coding.AssetCoding_ID);
            command.Parameters.AddWithValue("@AssetCoding_Stuff_Ref", coding.AssetCoding_Stuff_Ref);
            command.Parameters.AddWithValue("@AssetCoding_ChargePlace_Ref", coding.AssetCoding_ChargePlace_Ref);
            command.Parameters.AddWithValue("@AssetCoding_Code", coding.AssetCoding_Code);
            command.Parameters.AddWithValue("@AssetCoding_Name", coding.AssetCoding_Name);
            command.Parameters.AddWithValue("@AssetCoding_Type", coding.AssetCoding_Type);
            command.Parameters.AddWithValue("@AssetCoding_Status", coding.AssetCoding_Status);
            command.Parameters.AddWithValue("@AssetCoding_PurchaseDate", coding.AssetCoding_PurchaseDate);
            command.Parameters.AddWithValue("@AssetCoding_Price", coding.AssetCoding_Price);
            command.Parameters.AddWithValue("@AssetCoding_UseDate", coding.AssetCoding_UseDate);
            command.Parameters.AddWithValue("@AssetCoding_CostType", coding.AssetCoding_CostType);
            command.Parameters.AddWithValue("@AssetCoding_Description", coding.AssetCoding_Description);
            conn.Open();
            command.ExecuteNonQuery();
            conn.Close();
        }
        /// <summary>
        /// Asks whether a code is already in use for the given stuff, company and optional branch,
        /// and also sends the record's own ID. The first column of the first row goes through
        /// Convert.ToBoolean, so 1 gives true, 0 gives false, and no row at all gives false.
        /// </summary>
        public static Boolean ExistsAssetCodingCode(Int64 AssetCoding_Stuff_Ref, Int64 AssetCoding_ID, String AssetCoding_Code, Int64 AssetCoding_Company_Ref, Int64? AssetCoding_Branch_Ref = null)
        {
            Boolean result = false;
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("ExistsAssetCodingCode", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@AssetCoding_Company_Ref", AssetCoding_Company_Ref);
            if (AssetCoding_Branch_Ref != null)
                command.Parameters.AddWithValue("@AssetCoding_Branch_Ref", AssetCoding_Branch_Ref);
            command.Parameters.AddWithValue("@AssetCoding_Stuff_Ref", AssetCoding_Stuff_Ref);
            command.Parameters.AddWithValue("@AssetCoding_Code", AssetCoding_Code);
            command.Parameters.AddWithValue("@AssetCoding_ID", AssetCoding_ID);
            conn.Open();
            SqlDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                result = Convert.ToBoolean(reader[0]);
            }
            reader.Close();
            conn.Close();
            return result;
        }
        /// <summary>
        /// Returns the first column of the first row as a string, or the empty string when no row
        /// comes back. A DBNull in that column also becomes the empty string through
        /// Convert.ToString, so an empty result cannot tell those two cases apart.
        /// </summary>
        public static String CanDeleteAssetCoding(Int64 AssetCoding_ID)
        {
            String result = "";
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("CanDeleteAssetCoding", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@AssetCoding_ID", AssetCoding_ID);
            conn.Open();
            SqlDataReader reader = command.ExecuteReader();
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
