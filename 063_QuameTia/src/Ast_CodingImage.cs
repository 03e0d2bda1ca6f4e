/*
 * Holds one image entry tied to an asset coding record through CodingImage_AssetCoding_Ref, and
 * moves it to and from SQL Server through stored procedures. Each static method opens and closes
 * its own connection from the DefaultConnection string. InsertAst_CodingImage writes a new row and
 * copies the procedure's RETURN value into CodingImage_ID. The Select methods copy columns that
 * are not DBNull onto new instances, and UpdateAst_CodingImage and DeleteAst_CodingImage act on
 * one row by its ID.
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
    /// One image row. Unlike the asset coding record, its date is not nullable.
    /// </summary>
    public class Ast_CodingImage
    {
        public Int64 CodingImage_ID
        {
            get;
            set;
        }
        /// <summary>
        /// Key of the parent asset coding record. SelectAllAst_CodingImage lists images by this
        /// value, and UpdateAst_CodingImage does not send it.
        /// </summary>
        public Int64 CodingImage_AssetCoding_Ref
        {
            get;
            set;
        }
        /// <summary>
        /// Null means no branch. Only the insert sends this value; the update leaves it out.
        /// </summary>
        public Int64? CodingImage_Branch_Ref
        {
            get;
            set;
        }
        /// <summary>
        /// Not nullable, so a NULL date column read back leaves DateTime.MinValue in place.
        /// </summary>
        public DateTime CodingImage_Date
        {
            get;
            set;
        }
        public String CodingImage_Path
        {
            get;
            set;
        }
        public String CodingImage_Description
        {
            get;
            set;
        }

        #region Method
        /// <summary>
        /// Deletes one image by ID and returns the affected-row count from ExecuteNonQuery, which
        /// is -1 when the procedure runs with SET NOCOUNT ON.
        /// </summary>
        public static Int32 DeleteAst_CodingImage(Int64 CodingImage_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("DeleteAst_CodingImage", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@CodingImage_ID", CodingImage_ID);
            conn.Open();
            Int32 result = command.ExecuteNonQuery();
            conn.Close();
            return result;
        }
        /// <summary>
        /// Sends the parent ref, branch, date, path and description, then writes the procedure's
        /// RETURN value into CodingImage_ID on the same object. The caller's instance therefore
        /// holds the new key after the call.
        /// </summary>
        public static void InsertAst_CodingImage(ref Ast_CodingImage image)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("InsertAst_CodingImage", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@CodingImage_AssetCoding_Ref", image.CodingImage_AssetCoding_Ref);
            command.Parameters.AddWithValue("@CodingImage_Branch_Ref", image.CodingImage_Branch_Ref);
            command.Parameters.AddWithValue("@CodingImage_Date", image.CodingImage_Date);
            command.Parameters.AddWithValue("@CodingImage_Path", image.CodingImage_Path);
            command.Parameters.AddWithValue("@CodingImage_Description", image.CodingImage_Description);
            // Added before execution and read only after it completes, since ADO.NET fills the
            // Value once the call returns. For example, a RETURN of 12 becomes CodingImage_ID 12.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            command.Parameters.Add(returnValue);
            conn.Open();
            command.ExecuteNonQuery();
            image.CodingImage_ID = Convert.ToInt64(returnValue.Value);
            conn.Close();
        }
        /// <summary>
        /// Returns every image row the procedure yields for one asset coding record, or an empty
        /// list when none match.
        /// </summary>
        public static List<Ast_CodingImage> SelectAllAst_CodingImage(Int64 CodingImage_AssetCoding_Ref)
        {
            List<Ast_CodingImage> result = new List<Ast_CodingImage>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("SelectAllAst_CodingImage", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@CodingImage_AssetCoding_Ref", CodingImage_AssetCoding_Ref);
            conn.Open();
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Ast_CodingImage item = new Ast_CodingImage();
                // Each column is tested against DBNull first. Convert.ToDateTime and
                // Convert.ToInt64 would throw on DBNull, and Convert.ToString would turn it into
                // an empty string instead of leaving the property null.
                if (reader["CodingImage_Date"] != DBNull.Value)
                    item.CodingImage_Date = Convert.ToDateTime(reader["CodingImage_Date"]);
                if (reader["CodingImage_ID"] != DBNull.Value)
                    item.CodingImage_ID = Convert.ToInt64(reader["CodingImage_ID"]);
                if (reader["CodingImage_Branch_Ref"] != DBNull.Value)
                    item.CodingImage_Branch_Ref = Convert.ToInt64(reader["CodingImage_Branch_Ref"]);
                if (reader["CodingImage_AssetCoding_Ref"] != DBNull.Value)
                    item.CodingImage_AssetCoding_Ref = Convert.ToInt64(reader["CodingImage_AssetCoding_Ref"]);
                if (reader["CodingImage_Path"] != DBNull.Value)
                    item.CodingImage_Path = Convert.ToString(reader["CodingImage_Path"]);
                if (reader["CodingImage_Description"] != DBNull.Value)
                    item.CodingImage_Description = Convert.ToString(reader["CodingImage_Description"]);
                result.Add(item);
            }
            reader.Close();
            conn.Close();
            return result;
        }

        /// <summary>
        /// Loads one image by ID into a new instance. When no row comes back, the caller gets that
        /// empty instance, with CodingImage_ID 0 and DateTime.MinValue as its date, rather than
        /// null.
        /// </summary>
        public static Ast_CodingImage SelectAst_CodingImage(Int64 CodingImage_ID)
        {
            Ast_CodingImage result = new Ast_CodingImage();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("SelectAst_CodingImage", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@CodingImage_ID", CodingImage_ID);
            conn.Open();
            SqlDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                if (reader["CodingImage_Date"] != DBNull.Value)
                    result.CodingImage_Date = Convert.ToDateTime(reader["CodingImage_Date"]);
                if (reader["CodingImage_ID"] != DBNull.Value)
                    result.CodingImage_ID = Convert.ToInt64(reader["CodingImage_ID"]);
                if (reader["CodingImage_Branch_Ref"] != DBNull.Value)
                    result.CodingImage_Branch_Ref = Convert.ToInt64(reader["CodingImage_Branch_Ref"]);
                if (reader["CodingImage_AssetCoding_Ref"] != DBNull.Value)
                    result.CodingImage_AssetCoding_Ref = Convert.ToInt64(reader["CodingImage_AssetCoding_Ref"]);
                if (reader["CodingImage_Path"] != DBNull.Value)
                    result.CodingImage_Path = Convert.ToString(reader["CodingImage_Path"]);
                if (reader["CodingImage_Description"] != DBNull.Value)
                    result.CodingImage_Description = Convert.ToString(reader["CodingImage_Description"]);
            }
            reader.Close();
            conn.Close();
            return result;
        }
        /// <summary>
        /// Sends only the ID, date, path and description, so the parent ref and branch are not part
        /// of this update.
        /// </summary>
        public static void UpdateAst_CodingImage(Ast_CodingImage image)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("UpdateAst_CodingImage", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@CodingImage_ID", image.CodingImage_ID);
            command.Parameters.AddWithValue("@CodingImage_Date", image.CodingImage_Date);
            command.Parameters.AddWithValue("@CodingImage_Path", image.CodingImage_Path);
            command.Parameters.AddWithValue("@CodingImage_Description", image.CodingImage_Description);
            conn.Open();
            command.ExecuteNonQuery();
            conn.Close();
        }
        #endregion
    }
}
