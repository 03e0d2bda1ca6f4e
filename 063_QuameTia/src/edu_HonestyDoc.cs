/*
 * Loads and saves Edu_HonestyDoc records through five static methods, each running a stored
 * procedure of the same name on its own connection built from the DefaultConnection connection
 * string. No state is shared between calls: each method opens its connection, runs one command and
 * closes the connection before returning. Only InsertEdu_HonestyDoc assigns HonestyDoc_ID, which
 * it reads from the procedure's return value, so a record must be inserted before that ID can be
 * used with the update, select or delete calls. Reads and writes treat nulls the same way: null
 * strings and dates go in as DBNull, and a DBNull column leaves the property at its default.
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
    /// One instance per row. HonestyDoc_Registration_Ref is the key that SelectAllEdu_HonestyDoc
    /// filters on, so several records can share one value.
    /// </summary>
    public class Edu_HonestyDoc
    {
        #region parameter declaration

        /// <summary>
        /// Zero on a new object until InsertEdu_HonestyDoc sets it from the procedure's return
        /// value; the update, select and delete calls all identify the row by it.
        /// </summary>
        public Int64 HonestyDoc_ID { get; set; }
        public Int64 HonestyDoc_Registration_Ref { get; set; }
        /// <summary>
        /// A byte, so only 0 to 255 fit; on read, Convert.ToByte throws OverflowException if the
        /// column holds a value outside that range.
        /// </summary>
        public byte HonestyDoc_Type { get; set; }
        public decimal HonestyDoc_Price { get; set; }
        /// <summary>
        /// Not nullable: it is always sent on insert and update, and a DBNull column on read leaves
        /// DateTime.MinValue here.
        /// </summary>
        public DateTime HonestyDoc_Date { get; set; }
        public string HonestyDoc_Bank { get; set; }
        public string HonestyDoc_Branch { get; set; }
        /// <summary>
        /// Unlike HonestyDoc_Date this is nullable: null is written as DBNull, and a DBNull column
        /// reads back as null.
        /// </summary>
        public DateTime? HonestyDoc_ChequeDate { get; set; }
        public string HonestyDoc_DocNumber { get; set; }
        public string HonestyDoc_Description { get; set; }
        /// <summary>
        /// Same null handling as HonestyDoc_ChequeDate.
        /// </summary>
        public DateTime? HonestyDoc_ReturnDate { get; set; }


        #endregion

        /// <summary>
        /// Returns ExecuteNonQuery's count of affected rows, for example 1 when a row had that ID
        /// and 0 when none did, or -1 if the procedure turns off row counts with SET NOCOUNT ON.
        /// </summary>
        public static int DeleteEdu_HonestyDoc(Int64 HonestyDoc_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteEdu_HonestyDoc", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@HonestyDoc_ID", HonestyDoc_ID);

            conn.Open();
            int result = cmd.ExecuteNonQuery();
            conn.Close();

            return result;

        }


        /// <summary>
        /// Sends every property except HonestyDoc_ID, then stores the procedure's return value on
        /// the caller's object as its new ID.
        /// </summary>
        public static void InsertEdu_HonestyDoc(ref Edu_HonestyDoc honestyDoc)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertEdu_HonestyDoc", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@HonestyDoc_Registration_Ref", honestyDoc.HonestyDoc_Registration_Ref);
            cmd.Parameters.AddWithValue("@HonestyDoc_Type", honestyDoc.HonestyDoc_Type);
            cmd.Parameters.AddWithValue("@HonestyDoc_Price", honestyDoc.HonestyDoc_Price);
            cmd.Parameters.AddWithValue("@HonestyDoc_Date", honestyDoc.HonestyDoc_Date);
            // The cast to object lets ?? combine a string with DBNull; a null reference becomes
            // DBNull, so the column is written as NULL.
            cmd.Parameters.AddWithValue("@HonestyDoc_Bank", (object)honestyDoc.HonestyDoc_Bank ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@HonestyDoc_Branch", (object)honestyDoc.HonestyDoc_Branch ?? DBNull.Value);
            // An empty DateTime? boxes to null, so the same ?? turns it into DBNull.
            cmd.Parameters.AddWithValue("@HonestyDoc_ChequeDate", (object)honestyDoc.HonestyDoc_ChequeDate ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@HonestyDoc_DocNumber", (object)honestyDoc.HonestyDoc_DocNumber ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@HonestyDoc_Description", (object)honestyDoc.HonestyDoc_Description ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@HonestyDoc_ReturnDate", (object)honestyDoc.HonestyDoc_ReturnDate ?? DBNull.Value);

            // A ReturnValue parameter receives the integer the procedure ends with through RETURN,
            // and that integer is taken as the new ID.
            var outputIdParam = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt)
            {
                Direction = ParameterDirection.ReturnValue
            };
            cmd.Parameters.Add(outputIdParam);

            conn.Open();
            cmd.ExecuteNonQuery();
            // This is read only after ExecuteNonQuery because the return value is filled in when
            // the command finishes; for example, RETURN 42 sets HonestyDoc_ID to 42.
            honestyDoc.HonestyDoc_ID = Convert.ToInt64(outputIdParam.Value);
            conn.Close();
        }


        /// <summary>
        /// Overwrites every column of the row whose ID matches honestyDoc.HonestyDoc_ID, mapping
        /// nulls to DBNull as the insert does. Nothing is returned, so an unknown ID gives no sign
        /// that no row changed.
        /// </summary>
        public static void UpdateEdu_HonestyDoc(Edu_HonestyDoc honestyDoc)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_HonestyDoc", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@HonestyDoc_ID", honestyDoc.HonestyDoc_ID);
            cmd.Parameters.AddWithValue("@HonestyDoc_Registration_Ref", honestyDoc.HonestyDoc_Registration_Ref);
            cmd.Parameters.AddWithValue("@HonestyDoc_Type", honestyDoc.HonestyDoc_Type);
            cmd.Parameters.AddWithValue("@HonestyDoc_Price", honestyDoc.HonestyDoc_Price);
            cmd.Parameters.AddWithValue("@HonestyDoc_Date", honestyDoc.HonestyDoc_Date);
            cmd.Parameters.AddWithValue("@HonestyDoc_Bank", (object)honestyDoc.HonestyDoc_Bank ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@HonestyDoc_Branch", (object)honestyDoc.HonestyDoc_Branch ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@HonestyDoc_ChequeDate", (object)honestyDoc.HonestyDoc_ChequeDate ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@HonestyDoc_DocNumber", (object)honestyDoc.HonestyDoc_DocNumber ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@HonestyDoc_Description", (object)honestyDoc.HonestyDoc_Description ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@HonestyDoc_ReturnDate", (object)honestyDoc.HonestyDoc_ReturnDate ?? DBNull.Value);

            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();

        }


        /// <summary>
        /// Builds one object per row returned for the given HonestyDoc_Registration_Ref; when no
        /// rows match, the list is empty rather than null.
        /// </summary>
        public static List<Edu_HonestyDoc> SelectAllEdu_HonestyDoc(Int64 HonestyDoc_Registration_Ref)
        {
            List<Edu_HonestyDoc> honestyDocs = new List<Edu_HonestyDoc>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllEdu_HonestyDoc", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@HonestyDoc_Registration_Ref", HonestyDoc_Registration_Ref);

            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                Edu_HonestyDoc honestyDoc = new Edu_HonestyDoc();

                // Each column is checked for DBNull before converting, because the date, number
                // and byte conversions throw InvalidCastException on DBNull; a skipped column
                // keeps the property's default.
                if (reader["HonestyDoc_ReturnDate"] != DBNull.Value) honestyDoc.HonestyDoc_ReturnDate = Convert.ToDateTime(reader["HonestyDoc_ReturnDate"]);
                if (reader["HonestyDoc_Type"] != DBNull.Value) honestyDoc.HonestyDoc_Type = Convert.ToByte(reader["HonestyDoc_Type"]);
                if (reader["HonestyDoc_Price"] != DBNull.Value) honestyDoc.HonestyDoc_Price = Convert.ToDecimal(reader["HonestyDoc_Price"]);
                if (reader["HonestyDoc_Date"] != DBNull.Value) honestyDoc.HonestyDoc_Date = Convert.ToDateTime(reader["HonestyDoc_Date"]);
                if (reader["HonestyDoc_ChequeDate"] != DBNull.Value) honestyDoc.HonestyDoc_ChequeDate = Convert.ToDateTime(reader["HonestyDoc_ChequeDate"]);
                if (reader["HonestyDoc_ID"] != DBNull.Value) honestyDoc.HonestyDoc_ID = Convert.ToInt64(reader["HonestyDoc_ID"]);
                if (reader["HonestyDoc_Registration_Ref"] != DBNull.Value) honestyDoc.HonestyDoc_Registration_Ref = Convert.ToInt64(reader["HonestyDoc_Registration_Ref"]);
                if (reader["HonestyDoc_Bank"] != DBNull.Value) honestyDoc.HonestyDoc_Bank = Convert.ToString(reader["HonestyDoc_Bank"]);
                if (reader["HonestyDoc_Branch"] != DBNull.Value) honestyDoc.HonestyDoc_Branch = Convert.ToString(reader["HonestyDoc_Branch"]);
                if (reader["HonestyDoc_DocNumber"] != DBNull.Value) honestyDoc.HonestyDoc_DocNumber = Convert.ToString(reader["HonestyDoc_DocNumber"]);
                if (reader["HonestyDoc_Description"] != DBNull.Value) honestyDoc.HonestyDoc_Description = Convert.ToString(reader["HonestyDoc_Description"]);

                honestyDocs.Add(honestyDoc);
            }
            reader.Close();
            conn.Close();

            return honestyDocs;

        }


        /// <summary>
        /// Returns a new object even when no row matches; a missing row then shows as HonestyDoc_ID
        /// 0 with every other property at its default, not as null.
        /// </summary>
        public static Edu_HonestyDoc SelectEdu_HonestyDoc(Int64 HonestyDoc_ID)
        {
            Edu_HonestyDoc honestyDoc = new Edu_HonestyDoc();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectEdu_HonestyDoc", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@HonestyDoc_ID", HonestyDoc_ID);

            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            // Only the first row is read; any further rows the procedure returns are ignored.
            if (reader.Read())
            {

                if (reader["HonestyDoc_ReturnDate"] != DBNull.Value) honestyDoc.HonestyDoc_ReturnDate = Convert.ToDateTime(reader["HonestyDoc_ReturnDate"]);
                if (reader["HonestyDoc_Type"] != DBNull.Value) honestyDoc.HonestyDoc_Type = Convert.ToByte(reader["HonestyDoc_Type"]);
                if (reader["HonestyDoc_Price"] != DBNull.Value) honestyDoc.HonestyDoc_Price = Convert.ToDecimal(reader["HonestyDoc_Price"]);
                if (reader["HonestyDoc_Date"] != DBNull.Value) honestyDoc.HonestyDoc_Date = Convert.ToDateTime(reader["HonestyDoc_Date"]);
                if (reader["HonestyDoc_ChequeDate"] != DBNull.Value) honestyDoc.HonestyDoc_ChequeDate = Convert.ToDateTime(reader["HonestyDoc_ChequeDate"]);
                if (reader["HonestyDoc_ID"] != DBNull.Value) honestyDoc.HonestyDoc_ID = Convert.ToInt64(reader["HonestyDoc_ID"]);
                if (reader["HonestyDoc_Registration_Ref"] != DBNull.Value) honestyDoc.HonestyDoc_Registration_Ref = Convert.ToInt64(reader["HonestyDoc_Registration_Ref"]);
                if (reader["HonestyDoc_Bank"] != DBNull.Value) honestyDoc.HonestyDoc_Bank = Convert.ToString(reader["HonestyDoc_Bank"]);
                if (reader["HonestyDoc_Branch"] != DBNull.Value) honestyDoc.HonestyDoc_Branch = Convert.ToString(reader["HonestyDoc_Branch"]);
                if (reader["HonestyDoc_DocNumber"] != DBNull.Value) honestyDoc.HonestyDoc_DocNumber = Convert.ToString(reader["HonestyDoc_DocNumber"]);
                if (reader["HonestyDoc_Description"] != DBNull.Value) honestyDoc.HonestyDoc_Description = Convert.ToString(reader["HonestyDoc_Description"]);

            }
            reader.Close();
            conn.Close();

            return honestyDoc;

        }

    }
}
