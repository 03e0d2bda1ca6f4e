/*
 * Reads and writes certificate records in SQL Server through stored procedures named after each
 * operation. Every static method builds its own connection from the "DefaultConnection" connection
 * string, opens it, runs one procedure and closes it, so no connection or state is shared between
 * calls. The instance properties hold one certificate row plus the columns of its linked report.
 * Only the two select methods fill the report properties. Insert hands the new key back through
 * the caller's object. CanDeleteCertificate and DeleteEdu_Certificate are separate calls that the
 * code does not chain.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// One instance is both the data carrier passed to insert and update and the row shape returned
    /// by the select methods.
    /// </summary>
    public class Edu_Certificate
    {
        #region Edu_Certificate_Tbl
        /// <summary>
        /// Zero on a fresh object. Insert sets it from the procedure's return value, and the select
        /// methods set it from the row.
        /// </summary>
        public long Certificate_ID { get; set; }
        public long Certificate_Company_Ref { get; set; }
        /// <summary>
        /// Nullable, unlike the other references. The select methods leave it null when the column
        /// is DBNull, and SelectAll uses a null argument to mean "no branch filter".
        /// </summary>
        public long? Certificate_Branch_Ref { get; set; }
        public long Certificate_Report_Ref { get; set; }
        public string Certificate_Name { get; set; }
        public string Certificate_LName { get; set; }
        public string Certificate_Picture { get; set; }
        public decimal Certificate_Price { get; set; }
        public string Certificate_Description { get; set; }
        public bool Certificate_CanRequest { get; set; }
        #endregion
        #region Edu_Report_Tbl
        /// <summary>
        /// Not stored by insert or update. These four are only filled from the joined columns that
        /// the select procedures return.
        /// </summary>
        public string Report_Name { get; set; }
        public string Report_LName { get; set; }
        public string Report_File { get; set; }
        public string Report_Language { get; set; }
        #endregion

        /// <summary>
        /// Returns whatever ExecuteNonQuery reports, which is the rows affected. ADO.NET gives -1
        /// if the procedure suppresses row counts, so a caller testing for a count greater than
        /// zero depends on the procedure's body.
        /// </summary>
        public static int DeleteEdu_Certificate(long Certificate_ID)
        {
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("DeleteEdu_Certificate", Conn) { CommandType = CommandType.StoredProcedure };
            Cmd.Parameters.AddWithValue("@Certificate_ID", (Object)Certificate_ID);


            Conn.Open();

            int Count = Cmd.ExecuteNonQuery();

            Conn.Close();

            return Count;

        }
        /// <summary>
        /// The new key comes back by setting cert.Certificate_ID. The passed object is changed in
        /// place, and the reference itself is never reassigned. Certificate_ID is not sent as a
        /// parameter.
        /// </summary>
        public static void InsertEdu_Certificate(ref Edu_Certificate cert)
        {
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("InsertEdu_Certificate", Conn) { CommandType = CommandType.StoredProcedure };
            Cmd.Parameters.AddWithValue("@Certificate_Company_Ref", (Object)cert.Certificate_Company_Ref);
            Cmd.Parameters.AddWithValue("@Certificate_Branch_Ref", (Object)cert.Certificate_Branch_Ref);
            Cmd.Parameters.AddWithValue("@Certificate_Report_Ref", (Object)cert.Certificate_Report_Ref);
            Cmd.Parameters.AddWithValue("@Certificate_Name", (Object)cert.Certificate_Name);
            Cmd.Parameters.AddWithValue("@Certificate_LName", (Object)cert.Certificate_LName);
            Cmd.Parameters.AddWithValue("@Certificate_Picture", (Object)cert.Certificate_Picture);
            Cmd.Parameters.AddWithValue("@Certificate_Price", (Object)cert.Certificate_Price);
            Cmd.Parameters.AddWithValue("@Certificate_Description", (Object)cert.Certificate_Description);
            Cmd.Parameters.AddWithValue("@Certificate_CanRequest", (Object)cert.Certificate_CanRequest);

            // A ReturnValue parameter captures the integer from the procedure's RETURN statement,
            // which is the only path by which the new ID reaches this code.
            SqlParameter parm = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            parm.Direction = ParameterDirection.ReturnValue;
            Cmd.Parameters.Add(parm);

            Conn.Open();
            Cmd.ExecuteNonQuery();
            // The return value is only populated once ExecuteNonQuery has completed, so this read
            // must stay after it. If the procedure returns nothing usable, the value is DBNull,
            // and Convert.ToInt64 throws InvalidCastException.
            cert.Certificate_ID = Convert.ToInt64(parm.Value);
            Conn.Close();
        }
        /// <summary>
        /// Company and branch are not sent, so only the ID, report reference and the descriptive
        /// fields listed here reach the procedure. Certificate_ID selects the row to change.
        /// </summary>
        public static void UpdateEdu_Certificate(Edu_Certificate cert)
        {
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("UpdateEdu_Certificate", Conn) { CommandType = CommandType.StoredProcedure };
            Cmd.Parameters.AddWithValue("@Certificate_ID", (Object)cert.Certificate_ID);
            Cmd.Parameters.AddWithValue("@Certificate_Report_Ref", (Object)cert.Certificate_Report_Ref);
            Cmd.Parameters.AddWithValue("@Certificate_Name", (Object)cert.Certificate_Name);
            Cmd.Parameters.AddWithValue("@Certificate_LName", (Object)cert.Certificate_LName);
            Cmd.Parameters.AddWithValue("@Certificate_Picture", (Object)cert.Certificate_Picture);
            Cmd.Parameters.AddWithValue("@Certificate_Price", (Object)cert.Certificate_Price);
            Cmd.Parameters.AddWithValue("@Certificate_Description", (Object)cert.Certificate_Description);
            Cmd.Parameters.AddWithValue("@Certificate_CanRequest", (Object)cert.Certificate_CanRequest);

            Conn.Open();
            Cmd.ExecuteNonQuery();
            Conn.Close();
        }
        public static List<Edu_Certificate> SelectAllEdu_Certificate(long Certificate_Company_Ref, long? Certificate_Branch_Ref = null, bool? Certificate_CanRequest = null)
        {
            List<Edu_Certificate> Certs = new List<Edu_Certificate>();

            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectAllEdu_Certificate", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Certificate_Company_Ref", (Object)Certificate_Company_Ref);
            if (Certificate_Branch_Ref != null) Cmd.Parameters.AddWithValue("@Certificate_Branch_Ref", (Object)Certificate_Branch_Ref);
            if (Certificate_CanRequest != null) Cmd.Parameters.AddWithValue("@Certificate_CanRequest", (Object)Certificate_CanRequest);

            Conn.Open();
            SqlDataReader dr = Cmd.ExecuteReader();

            // Each row becomes a new object. A DBNull column leaves its property at the default: 0
            // for price and IDs, false for CanRequest, and null for strings and the branch.
            while (dr.Read())
            {
                Edu_Certificate Cert = new Edu_Certificate();

                // Columns are looked up by name. If the procedure's result set lacks any name used
                // below, the indexer throws IndexOutOfRangeException.
                if (dr["Certificate_Price"] != DBNull.Value) Cert.Certificate_Price = Convert.ToDecimal(dr["Certificate_Price"]);

                if (dr["Certificate_CanRequest"] != DBNull.Value) Cert.Certificate_CanRequest = Convert.ToBoolean(dr["Certificate_CanRequest"]);

                if (dr["Certificate_ID"] != DBNull.Value) Cert.Certificate_ID = Convert.ToInt64(dr["Certificate_ID"]);

                if (dr["Certificate_Company_Ref"] != DBNull.Value) Cert.Certificate_Company_Ref = Convert.ToInt64(dr["Certificate_Company_Ref"]);

                if (dr["Certificate_Branch_Ref"] != DBNull.Value) Cert.Certificate_Branch_Ref = Convert.ToInt64(dr["Certificate_Branch_Ref"]);

                if (dr["Certificate_Report_Ref"] != DBNull.Value) Cert.Certificate_Report_Ref = Convert.ToInt64(dr["Certificate_Report_Ref"]);

                if (dr["Certificate_Name"] != DBNull.Value) Cert.Certificate_Name = Convert.ToString(dr["Certificate_Name"]);

                if (dr["Certificate_LName"] != DBNull.Value) Cert.Certificate_LName = Convert.ToString(dr["Certificate_LName"]);

                if (dr["Certificate_Picture"] != DBNull.Value) Cert.Certificate_Picture = Convert.ToString(dr["Certificate_Picture"]);

                if (dr["Certificate_Description"] != DBNull.Value) Cert.Certificate_Description = Convert.ToString(dr["Certificate_Description"]);

                if (dr["Report_Name"] != DBNull.Value) Cert.Report_Name = Convert.ToString(dr["Report_Name"]);

                if (dr["Report_LName"] != DBNull.Value) Cert.Report_LName = Convert.ToString(dr["Report_LName"]);

                if (dr["Report_File"] != DBNull.Value) Cert.Report_File = Convert.ToString(dr["Report_File"]);

                if (dr["Report_Language"] != DBNull.Value) Cert.Report_Language = Convert.ToString(dr["Report_Language"]);

                Certs.Add(Cert);
            }

            // The reader is closed before its connection, the order SqlDataReader requires when
            // both are closed explicitly.
            dr.Close();
            Conn.Close();

            return Certs;
        }
        /// <summary>
        /// Never returns null. When no row matches, the caller gets a blank object whose
        /// Certificate_ID is 0, so that is the value to test for "not found".
        /// </summary>
        public static Edu_Certificate SelectEdu_Certificate(long Certificate_ID)
        {
            Edu_Certificate Cert = new Edu_Certificate();

            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectEdu_Certificate", Conn) { CommandType = CommandType.StoredProcedure };
            Cmd.Parameters.AddWithValue("@Certificate_ID", (Object)Certificate_ID);

            Conn.Open();
            SqlDataReader dr = Cmd.ExecuteReader();

            // Only the first row is read, and any further rows are ignored.
            if (dr.Read())
            {
                if (dr["Certificate_Price"] != DBNull.Value) Cert.Certificate_Price = Convert.ToDecimal(dr["Certificate_Price"]);

                if (dr["Certificate_CanRequest"] != DBNull.Value) Cert.Certificate_CanRequest = Convert.ToBoolean(dr["Certificate_CanRequest"]);

                if (dr["Certificate_ID"] != DBNull.Value) Cert.Certificate_ID = Convert.ToInt64(dr["Certificate_ID"]);

                if (dr["Certificate_Company_Ref"] != DBNull.Value) Cert.Certificate_Company_Ref = Convert.ToInt64(dr["Certificate_Company_Ref"]);

                if (dr["Certificate_Branch_Ref"] != DBNull.Value) Cert.Certificate_Branch_Ref = Convert.ToInt64(dr["Certificate_Branch_Ref"]);

                if (dr["Certificate_Report_Ref"] != DBNull.Value) Cert.Certificate_Report_Ref = Convert.ToInt64(dr["Certificate_Report_Ref"]);

                if (dr["Certificate_Name"] != DBNull.Value) Cert.Certificate_Name = Convert.ToString(dr["Certificate_Name"]);

                if (dr["Certificate_LName"] != DBNull.Value) Cert.Certificate_LName = Convert.ToString(dr["Certificate_LName"]);

                if (dr["Certificate_Picture"] != DBNull.Value) Cert.Certificate_Picture = Convert.ToString(dr["Certificate_Picture"]);

                if (dr["Certificate_Description"] != DBNull.Value) Cert.Certificate_Description = Convert.ToString(dr["Certificate_Description"]);

                if (dr["Report_Name"] != DBNull.Value) Cert.Report_Name = Convert.ToString(dr["Report_Name"]);

                if (dr["Report_LName"] != DBNull.Value) Cert.Report_LName = Convert.ToString(dr["Report_LName"]);

                if (dr["Report_File"] != DBNull.Value) Cert.Report_File = Convert.ToString(dr["Report_File"]);

                if (dr["Report_Language"] != DBNull.Value) Cert.Report_Language = Convert.ToString(dr["Report_Language"]);
            }

            dr.Close();
            Conn.Close();

            return Cert;
        }
        /// <summary>
        /// Returns the first column of the first row as text. If there is no row, the result stays
        /// the empty string. A DBNull value also becomes the empty string through Convert.ToString.
        /// </summary>
        public static string CanDeleteCertificate(long Certificate_ID)
        {
            string result = "";
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("CanDeleteCertificate", Conn) { CommandType = CommandType.StoredProcedure };
            Cmd.Parameters.AddWithValue("@Certificate_ID", (Object)Certificate_ID);

            Conn.Open();
            SqlDataReader dr = Cmd.ExecuteReader();

            // The column is read by position, so the procedure's first selected column decides the
            // result regardless of its name.
            if (dr.Read())
                result = Convert.ToString(dr[0]);
           

            dr.Close();
            Conn.Close();

            return result;
        }
    }
}
