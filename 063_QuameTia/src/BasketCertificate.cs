/*
 * Runs the Portal_SelectBasketCertificate stored procedure for one branch and maps each returned
 * row into a BasketCertificate. The customer reference and the guest GUID are optional narrowing
 * parameters: each is sent only when it has a value, so a call may pass either one, both, or
 * neither. The method opens and closes its own connection, found under the DefaultConnection name,
 * and keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;
using System.Web;

namespace QuameTia
{
    /// <summary>
    /// A flat row that joins basket, basket detail, certificate and branch columns. Each property
    /// is filled from the result column of the same name.
    /// </summary>
    public class BasketCertificate
    {
        /// <summary>
        /// Nullable, so a DBNull guest column leaves null instead of Guid.Empty.
        /// </summary>
        public Guid? Basket_GuestID { get; set; }
        public int BasketDtl_SessionCount { get; set; }
        public decimal Certificate_Price { get; set; }
        public decimal BasketDtl_Salary { get; set; }
        public decimal BasketDtl_SessionSalary { get; set; }
        public DateTime Basket_Date { get; set; }
        public DateTime CertificateRequest_Date { get; set; }
        public bool BasketDtl_Ok { get; set; }
        public long Basket_ID { get; set; }
        /// <summary>
        /// The nullable reference properties stay null for DBNull columns. The non-nullable ones
        /// fall back to 0, false or DateTime.MinValue instead.
        /// </summary>
        public long? Basket_Customer_Ref { get; set; }
        public long BasketDtl_ID { get; set; }
        public long BasketDtl_Basket_Ref { get; set; }
        public long BasketDtl_ItemID { get; set; }
        public long? BasketDtl_Branch_Ref { get; set; }
        public long? BasketDtl_Department_Ref { get; set; }
        public long? BasketDtl_Term_Ref { get; set; }
        public string Certificate_Name { get; set; }
        public string Certificate_LName { get; set; }
        public string Certificate_Picture { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }
        public string BasketDtl_TableName { get; set; }
        #region Method

        public static List<BasketCertificate> Portal_SelectBasketCertificate(long Branch_ID, long? Basket_Customer_Ref = null, Guid? Basket_GuestID = null)
        {
            var result = new List<BasketCertificate>();

            var scon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            var scom = new SqlCommand("Portal_SelectBasketCertificate", scon);

            scom.CommandType = CommandType.StoredProcedure;
            // Always sent. The two identifiers below are added only when the caller supplies them.
            scom.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            if (Basket_Customer_Ref.HasValue)
            {
                scom.Parameters.AddWithValue("@Basket_Customer_Ref", Basket_Customer_Ref);
            }
            if (Basket_GuestID.HasValue)
            {
                scom.Parameters.AddWithValue("@Basket_GuestID", Basket_GuestID);
            }
            // The connection stays open while the reader runs and is closed only after every row
            // has been read.
            scon.Open();
            var dr = scom.ExecuteReader();
            while (dr.Read())
            {
                var rt = new BasketCertificate();
                // The GUID is parsed from the column's string form, so a value that cannot be read
                // as a GUID throws FormatException.
                if (dr["Basket_GuestID"] != DBNull.Value) rt.Basket_GuestID = Guid.Parse(dr["Basket_GuestID"].ToString());
                if (dr["BasketDtl_SessionCount"] != DBNull.Value) rt.BasketDtl_SessionCount = Convert.ToInt32(dr["BasketDtl_SessionCount"]);
				if (dr["Certificate_Price"] != DBNull.Value) rt.Certificate_Price = Convert.ToDecimal(dr["Certificate_Price"]);
				if (dr["BasketDtl_Salary"] != DBNull.Value) rt.BasketDtl_Salary = Convert.ToDecimal(dr["BasketDtl_Salary"]);
				if (dr["BasketDtl_SessionSalary"] != DBNull.Value) rt.BasketDtl_SessionSalary = Convert.ToDecimal(dr["BasketDtl_SessionSalary"]);
				if (dr["Basket_Date"] != DBNull.Value) rt.Basket_Date = Convert.ToDateTime(dr["Basket_Date"]);
				if (dr["CertificateRequest_Date"] != DBNull.Value) rt.CertificateRequest_Date = Convert.ToDateTime(dr["CertificateRequest_Date"]);
				// Convert.ToBoolean accepts a bit column directly; any nonzero number converts to
				// true.
				if (dr["BasketDtl_Ok"] != DBNull.Value) rt.BasketDtl_Ok = Convert.ToBoolean(dr["BasketDtl_Ok"]);
				if (dr["Basket_ID"] != DBNull.Value) rt.Basket_ID = Convert.ToInt64(dr["Basket_ID"]);
				if (dr["Basket_Customer_Ref"] != DBNull.Value) rt.Basket_Customer_Ref = Convert.ToInt64(dr["Basket_Customer_Ref"]);
				if (dr["BasketDtl_ID"] != DBNull.Value) rt.BasketDtl_ID = Convert.ToInt64(dr["BasketDtl_ID"]);
				if (dr["BasketDtl_Basket_Ref"] != DBNull.Value) rt.BasketDtl_Basket_Ref = Convert.ToInt64(dr["BasketDtl_Basket_Ref"]);
				if (dr["BasketDtl_ItemID"] != DBNull.Value) rt.BasketDtl_ItemID = Convert.ToInt64(dr["BasketDtl_ItemID"]);
				// The value is assigned to a nullable property, so only a non-null column sets it
				// and it otherwise stays null.
				if (dr["BasketDtl_Branch_Ref"] != DBNull.Value) rt.BasketDtl_Branch_Ref = Convert.ToInt64(dr["BasketDtl_Branch_Ref"]);
				if (dr["BasketDtl_Department_Ref"] != DBNull.Value) rt.BasketDtl_Department_Ref = Convert.ToInt64(dr["BasketDtl_Department_Ref"]);
				if (dr["BasketDtl_Term_Ref"] != DBNull.Value) rt.BasketDtl_Term_Ref = Convert.ToInt64(dr["BasketDtl_Term_Ref"]);
                if (dr["Certificate_Name"] != DBNull.Value) rt.Certificate_Name = Convert.ToString(dr["Certificate_Name"]);
				if (dr["Certificate_LName"] != DBNull.Value) rt.Certificate_LName = Convert.ToString(dr["Certificate_LName"]);
				if (dr["Certificate_Picture"] != DBNull.Value) rt.Certificate_Picture = Convert.ToString(dr["Certificate_Picture"]);
				if (dr["Branch_Name"] != DBNull.Value) rt.Branch_Name = Convert.ToString(dr["Branch_Name"]);
				if (dr["Branch_LName"] != DBNull.Value) rt.Branch_LName = Convert.ToString(dr["Branch_LName"]);
                if (dr["BasketDtl_TableName"] != DBNull.Value) rt.BasketDtl_TableName = Convert.ToString(dr["BasketDtl_TableName"]);
                // One object is added per row, and an empty result gives an empty list rather than
                // null.
                result.Add(rt);
            }
            // The reader must be closed before the connection is closed. The connection is closed
            // by hand here because nothing in this method disposes it.
            dr.Close();
            scon.Close();
            return result;
        }
        #endregion
    }
}
