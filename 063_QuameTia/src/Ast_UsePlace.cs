/*
 * Reads and writes the usage records of an asset coding. Each record places an asset coding in a
 * placement on a date, with optional deliverer and charge-place references and a description.
 * Static methods wrap stored procedures to insert, list by asset coding, read one by ID, update
 * and delete, each on its own connection from the DefaultConnection string. The list call also
 * fills joined display fields that the single-row read leaves unset and that insert and update
 * never send. Insert writes the generated ID back into the caller's object.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Ast_UsePlace
    {
        public long UsePlace_ID { get; set; }
        public long UsePlace_AssetCoding_Ref { get; set; }
        public long UsePlace_Placement_Ref { get; set; }
        /// <summary>
        /// Both optional references are nullable. A DBNull column leaves them null, and a null
        /// value is passed through unchanged on insert and update.
        /// </summary>
        public long? UsePlace_Deliverer_Ref { get; set; }
        public long? UsePlace_ChargePlace_Ref { get; set; }
        /// <summary>
        /// DateTime is not nullable, so a DBNull date in a result leaves this at DateTime.MinValue.
        /// </summary>
        public DateTime UsePlace_Date { get; set; }
        public string UsePlace_Description { get; set; }

        /// <summary>
        /// The fields from Placement_Branch_Ref through ChargePlace_Name are filled only by
        /// SelectAllAst_UsePlace. They are never sent to the database.
        /// </summary>
        public long Placement_Branch_Ref { get; set; }
        public string Placement_Name { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string ChargePlace_Name { get; set; }

        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery, so 0 means no record was reported
        /// deleted.
        /// </summary>
        public static int DeleteAst_UsePlace(long UsePlace_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("DeleteAst_UsePlace", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@UsePlace_ID", UsePlace_ID);

            conn.Open();
            int res = comm.ExecuteNonQuery();
            conn.Close();

            return res;
        }

        /// <summary>
        /// Passed by ref so that the generated ID can be stored in it. The object's display fields
        /// are ignored.
        /// </summary>
        public static void InsertAst_UsePlace(ref Ast_UsePlace place)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("InsertAst_UsePlace", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@UsePlace_AssetCoding_Ref", place.UsePlace_AssetCoding_Ref);
            comm.Parameters.AddWithValue("@UsePlace_Placement_Ref", place.UsePlace_Placement_Ref);
            comm.Parameters.AddWithValue("@UsePlace_Deliverer_Ref", place.UsePlace_Deliverer_Ref);
            comm.Parameters.AddWithValue("@UsePlace_ChargePlace_Ref", place.UsePlace_ChargePlace_Ref);
            comm.Parameters.AddWithValue("@UsePlace_Date", place.UsePlace_Date);
            comm.Parameters.AddWithValue("@UsePlace_Description", place.UsePlace_Description);

            // The new record's key is taken from the procedure's RETURN value.
            SqlParameter param = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            param.Direction = ParameterDirection.ReturnValue;
            comm.Parameters.Add(param);


            conn.Open();
            comm.ExecuteNonQuery();
            // The value is read after execution. Convert.ToInt64 throws on DBNull.
            place.UsePlace_ID = Convert.ToInt64(param.Value);
            conn.Close();
        }

        /// <summary>
        /// Returns one object per record of the given asset coding, or an empty list when there are
        /// none. Every column is checked for DBNull before it is converted, so missing values leave
        /// their defaults: 0, null, or DateTime.MinValue for the date.
        /// </summary>
        public static List<Ast_UsePlace> SelectAllAst_UsePlace(long UsePlace_AssetCoding_Ref)
        {
            List<Ast_UsePlace> list = new List<Ast_UsePlace>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("SelectAllAst_UsePlace", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@UsePlace_AssetCoding_Ref", UsePlace_AssetCoding_Ref);


            conn.Open();
            SqlDataReader dr = comm.ExecuteReader();
            while (dr.Read())
            {
                Ast_UsePlace single = new Ast_UsePlace();
                if (dr["UsePlace_Date"] != System.DBNull.Value) single.UsePlace_Date = Convert.ToDateTime(dr["UsePlace_Date"]);
                if (dr["UsePlace_ID"] != System.DBNull.Value) single.UsePlace_ID = Convert.ToInt64(dr["UsePlace_ID"]);
                if (dr["UsePlace_AssetCoding_Ref"] != System.DBNull.Value) single.UsePlace_AssetCoding_Ref = Convert.ToInt64(dr["UsePlace_AssetCoding_Ref"]);
                if (dr["UsePlace_Placement_Ref"] != System.DBNull.Value) single.UsePlace_Placement_Ref = Convert.ToInt64(dr["UsePlace_Placement_Ref"]);
                if (dr["UsePlace_Deliverer_Ref"] != System.DBNull.Value) single.UsePlace_Deliverer_Ref = Convert.ToInt64(dr["UsePlace_Deliverer_Ref"]);
                if (dr["UsePlace_ChargePlace_Ref"] != System.DBNull.Value) single.UsePlace_ChargePlace_Ref = Convert.ToInt64(dr["UsePlace_ChargePlace_Ref"]);
                // The result set must supply these joined columns by name. SqlDataReader throws
                // IndexOutOfRangeException if any of them is absent.
                if (dr["Placement_Branch_Ref"] != System.DBNull.Value) single.Placement_Branch_Ref = Convert.ToInt64(dr["Placement_Branch_Ref"]);
                if (dr["UsePlace_Description"] != System.DBNull.Value) single.UsePlace_Description = Convert.ToString(dr["UsePlace_Description"]);
                if (dr["Placement_Name"] != System.DBNull.Value) single.Placement_Name = Convert.ToString(dr["Placement_Name"]);
                if (dr["Customer_FName"] != System.DBNull.Value) single.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                if (dr["Customer_LName"] != System.DBNull.Value) single.Customer_LName = Convert.ToString(dr["Customer_LName"]);
                if (dr["ChargePlace_Name"] != System.DBNull.Value) single.ChargePlace_Name = Convert.ToString(dr["ChargePlace_Name"]);

                list.Add(single);
            }
            dr.Close();
            conn.Close();

            return list;
        }

        /// <summary>
        /// Always returns an object, even when no row matches. In that case every field keeps its
        /// default, so UsePlace_ID is 0 and UsePlace_Date is DateTime.MinValue. Only the first row
        /// is read.
        /// </summary>
        public static Ast_UsePlace SelectAst_UsePlace(long UsePlace_ID)
        {
            Ast_UsePlace single = new Ast_UsePlace();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("SelectAst_UsePlace", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@UsePlace_ID", UsePlace_ID);


            conn.Open();
            SqlDataReader dr = comm.ExecuteReader();
            if (dr.Read())
            {
                // Only the record's own columns are read here. Placement_Branch_Ref, the names and
                // the other display fields stay at their defaults even when a row is found.
                if (dr["UsePlace_Date"] != System.DBNull.Value) single.UsePlace_Date = Convert.ToDateTime(dr["UsePlace_Date"]);
                if (dr["UsePlace_ID"] != System.DBNull.Value) single.UsePlace_ID = Convert.ToInt64(dr["UsePlace_ID"]);
                if (dr["UsePlace_AssetCoding_Ref"] != System.DBNull.Value) single.UsePlace_AssetCoding_Ref = Convert.ToInt64(dr["UsePlace_AssetCoding_Ref"]);
                if (dr["UsePlace_Placement_Ref"] != System.DBNull.Value) single.UsePlace_Placement_Ref = Convert.ToInt64(dr["UsePlace_Placement_Ref"]);
                if (dr["UsePlace_Deliverer_Ref"] != System.DBNull.Value) single.UsePlace_Deliverer_Ref = Convert.ToInt64(dr["UsePlace_Deliverer_Ref"]);
                if (dr["UsePlace_ChargePlace_Ref"] != System.DBNull.Value) single.UsePlace_ChargePlace_Ref = Convert.ToInt64(dr["UsePlace_ChargePlace_Ref"]);
                if (dr["UsePlace_Description"] != System.DBNull.Value) single.UsePlace_Description = Convert.ToString(dr["UsePlace_Description"]);

            }
            dr.Close();
            conn.Close();

            return single;
        }

        /// <summary>
        /// Sends every stored field except UsePlace_AssetCoding_Ref, so the asset coding of an
        /// existing record cannot be changed through this call.
        /// </summary>
        public static void UpdateAst_UsePlace(Ast_UsePlace place)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("UpdateAst_UsePlace", conn);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.AddWithValue("@UsePlace_ID", place.UsePlace_ID);
            comm.Parameters.AddWithValue("@UsePlace_Placement_Ref", place.UsePlace_Placement_Ref);
            comm.Parameters.AddWithValue("@UsePlace_Deliverer_Ref", place.UsePlace_Deliverer_Ref);
            comm.Parameters.AddWithValue("@UsePlace_ChargePlace_Ref", place.UsePlace_ChargePlace_Ref);
            comm.Parameters.AddWithValue("@UsePlace_Date", place.UsePlace_Date);
            comm.Parameters.AddWithValue("@UsePlace_Description", place.UsePlace_Description);

            conn.Open();

            comm.ExecuteNonQuery();

            conn.Close();
        }
    }
}
