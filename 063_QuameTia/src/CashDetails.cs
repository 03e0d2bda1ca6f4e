/*
 * Reads cash detail rows through the SQL Server stored procedures SelectAllCashDetails and
 * SelectCashDetails, either mapping them onto CashDetails objects or returning them raw in a
 * DataTable. Each static method builds its own connection from the DefaultConnection entry, opens
 * it, runs one procedure and closes everything in a finally block, so calls share no state beyond
 * that configuration entry. Columns that come back as DBNull leave the property at its default: 0,
 * false, null or DateTime.MinValue. The list reader fills every property, while the single-row
 * reader leaves Cash_Department_Ref, UserAccountRel_ID and UserDepartmentRel_ID null.
 */
namespace QuameTia
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Flat row shape that joins a detail line with columns of its cash header (the Cash_ fields),
    /// account and workbook names, customer names and user relation IDs, all filled by the static
    /// readers below.
    /// </summary>
    public class CashDetails
    {
        public long CashDtl_ID { get; set; }

        public long CashDtl_Row { get; set; }

        public long CashDtl_Cash_Ref { get; set; }

        /// <summary>
        /// Nullable references stay null when the column is DBNull, whereas the non-nullable long
        /// references stay 0, so a 0 there can mean either a stored 0 or a missing value.
        /// </summary>
        public long? CashDtl_Account_Ref { get; set; }

        public long CashDtl_WorkBook_Ref { get; set; }

        public long? CashDtl_Customer_Ref { get; set; }

        /// <summary>
        /// Stays DateTime.MinValue when the column is DBNull.
        /// </summary>
        public DateTime CashDtl_Date { get; set; }

        public long? CashDtl_Transfer_Customer_Ref { get; set; }

        public long? CashDtl_Transfer_ChargePlace_Ref { get; set; }

        public string CashDtl_Picture { get; set; }

        public bool CashDtl_MaxRow { get; set; }

        /// <summary>
        /// Set only by SelectAllCashDetails; SelectCashDetails never reads this column.
        /// </summary>
        public long? Cash_Department_Ref { get; set; }

        public decimal Cash_Price { get; set; }

        /// <summary>
        /// Convert.ToByte throws OverflowException for a stored value outside 0 to 255, and that
        /// aborts the whole read.
        /// </summary>
        public byte Cash_Kind { get; set; }

        public byte Cash_Type { get; set; }

        public bool Cash_Cancel { get; set; }

        public bool Cash_Archive { get; set; }

        public string Account_Name { get; set; }

        public string WorkBook_Name { get; set; }

        public string Customer_FName { get; set; }

        public string Customer_LName { get; set; }

        /// <summary>
        /// This and UserDepartmentRel_ID are filled only by SelectAllCashDetails.
        /// </summary>
        public long? UserAccountRel_ID { get; set; }

        public long? UserDepartmentRel_ID { get; set; }

        /// <summary>
        /// Returns one object per row that SelectAllCashDetails yields for the given cash header,
        /// in the order the procedure returns them; with no matching rows the list is empty rather
        /// than null.
        /// </summary>
        public static List<CashDetails> SelectAllCashDetails(long CashDtl_Cash_Ref, long? User_ID = default)
        {
            List<CashDetails> CashDetails = new List<CashDetails>();

            // The ConfigurationManager indexer returns null for a missing DefaultConnection entry,
            // which makes this line throw NullReferenceException before any query runs.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("SelectAllCashDetails", con);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CashDtl_Cash_Ref", CashDtl_Cash_Ref);
            // When User_ID is null the parameter is omitted entirely, so SQL Server applies the
            // procedure's own default for @User_ID or fails the call if it declares none.
            if (User_ID.HasValue)
            {
                cmd.Parameters.AddWithValue("@User_ID", User_ID);
            }

            // The try starts after Open, so the finally block only has to close a connection that
            // actually opened.
            con.Open();
            SqlDataReader dr = null;
            try
            {
            dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                CashDetails CashDetail = new CashDetails();
                // Every column below is looked up by name, and SqlDataReader throws
                // IndexOutOfRangeException for a name missing from the result set, so the
                // procedure must return all of them even when they hold NULL.
                if (dr["Cash_Kind"] != DBNull.Value)
                {
                    CashDetail.Cash_Kind = Convert.ToByte(dr["Cash_Kind"]);
                }
                if (dr["Cash_Type"] != DBNull.Value)
                {
                    CashDetail.Cash_Type = Convert.ToByte(dr["Cash_Type"]);
                }
                if (dr["Cash_Price"] != DBNull.Value)
                {
                    // Convert.ToDecimal keeps the database decimal as is; a NULL price reads as 0,
                    // just like a real zero.
                    CashDetail.Cash_Price = Convert.ToDecimal(dr["Cash_Price"]);
                }
                if (dr["Cash_Cancel"] != DBNull.Value)
                {
                    CashDetail.Cash_Cancel = Convert.ToBoolean(dr["Cash_Cancel"]);
                }
                if (dr["Cash_Archive"] != DBNull.Value)
                {
                    CashDetail.Cash_Archive = Convert.ToBoolean(dr["Cash_Archive"]);
                }
                if (dr["Cash_Department_Ref"] != DBNull.Value)
                {
                    CashDetail.Cash_Department_Ref = Convert.ToInt64(dr["Cash_Department_Ref"]);
                }
                if (dr["CashDtl_MaxRow"] != DBNull.Value)
                {
                    // CashDtl_MaxRow is copied straight from the procedure's output and is not
                    // computed here.
                    CashDetail.CashDtl_MaxRow = Convert.ToBoolean(dr["CashDtl_MaxRow"]);
                }

                if (dr["CashDtl_Date"] != DBNull.Value)
                {
                    CashDetail.CashDtl_Date = Convert.ToDateTime(dr["CashDtl_Date"]);
                }
                if (dr["CashDtl_ID"] != DBNull.Value)
                {
                    CashDetail.CashDtl_ID = Convert.ToInt64(dr["CashDtl_ID"]);
                }
                if (dr["CashDtl_Row"] != DBNull.Value)
                {
                    CashDetail.CashDtl_Row = Convert.ToInt64(dr["CashDtl_Row"]);
                }
                if (dr["CashDtl_Cash_Ref"] != DBNull.Value)
                {
                    CashDetail.CashDtl_Cash_Ref = Convert.ToInt64(dr["CashDtl_Cash_Ref"]);
                }
                if (dr["CashDtl_Account_Ref"] != DBNull.Value)
                {
                    CashDetail.CashDtl_Account_Ref = Convert.ToInt64(dr["CashDtl_Account_Ref"]);
                }
                if (dr["CashDtl_WorkBook_Ref"] != DBNull.Value)
                {
                    CashDetail.CashDtl_WorkBook_Ref = Convert.ToInt64(dr["CashDtl_WorkBook_Ref"]);
                }
                if (dr["CashDtl_Customer_Ref"] != DBNull.Value)
                {
                    CashDetail.CashDtl_Customer_Ref = Convert.ToInt64(dr["CashDtl_Customer_Ref"]);
                }

                if (dr["CashDtl_Transfer_Customer_Ref"] != DBNull.Value)
                {
                    CashDetail.CashDtl_Transfer_Customer_Ref = Convert.ToInt64(dr["CashDtl_Transfer_Customer_Ref"]);
                }
                if (dr["CashDtl_Transfer_ChargePlace_Ref"] != DBNull.Value)
                {
                    CashDetail.CashDtl_Transfer_ChargePlace_Ref = Convert.ToInt64(dr["CashDtl_Transfer_ChargePlace_Ref"]);
                }
                // The picture column is read as text via Convert.ToString, so a binary column
                // would arrive as its type name rather than its data.
                if (dr["CashDtl_Picture"] != DBNull.Value)
                {
                    CashDetail.CashDtl_Picture = Convert.ToString(dr["CashDtl_Picture"]);
                }
                if (dr["UserAccountRel_ID"] != DBNull.Value)
                {
                    CashDetail.UserAccountRel_ID = Convert.ToInt64(dr["UserAccountRel_ID"]);
                }
                if (dr["UserDepartmentRel_ID"] != DBNull.Value)
                {
                    CashDetail.UserDepartmentRel_ID = Convert.ToInt64(dr["UserDepartmentRel_ID"]);
                }

                if (dr["Account_Name"] != DBNull.Value)
                {
                    CashDetail.Account_Name = Convert.ToString(dr["Account_Name"]);
                }
                if (dr["WorkBook_Name"] != DBNull.Value)
                {
                    CashDetail.WorkBook_Name = Convert.ToString(dr["WorkBook_Name"]);
                }
                if (dr["Customer_FName"] != DBNull.Value)
                {
                    CashDetail.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                }
                if (dr["Customer_LName"] != DBNull.Value)
                {
                    CashDetail.Customer_LName = Convert.ToString(dr["Customer_LName"]);
                }
                // A fresh object per row keeps rows independent; reusing one instance would leave
                // every list entry pointing at the last row.
                CashDetails.Add(CashDetail);
            }
            }
            finally
            {
                // dr is still null when ExecuteReader threw, hence the check before closing it.
                if (dr != null)
                {
                    dr.Close();
                }
                // Closing after the reader returns the connection to the ADO.NET pool even when
                // mapping a row threw.
                con.Close();
            }

            return CashDetails;
        }

        /// <summary>
        /// Maps the first row SelectCashDetails returns for the given ID onto a new object. If no
        /// row matches, the caller still gets a non-null object with every property at its default,
        /// so CashDtl_ID == 0 is the only sign that nothing was found (for example, asking for ID
        /// 42 with no such row returns CashDtl_ID 0, not 42).
        /// </summary>
        public static CashDetails SelectCashDetails(long CashDtl_ID)
        {
            CashDetails CashDetail = new CashDetails();

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("SelectCashDetails", con);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CashDtl_ID", CashDtl_ID);

            con.Open();
            SqlDataReader dr = null;
            try
            {
            dr = cmd.ExecuteReader();
            // Only the first row is read; any further rows the procedure returns are ignored and
            // discarded when the reader closes.
            if (dr.Read())
            {
                // Same DBNull-guarded mapping as the list reader, but without Cash_Department_Ref,
                // UserAccountRel_ID and UserDepartmentRel_ID, so the procedure may omit those
                // columns here without error.
                if (dr["Cash_Kind"] != DBNull.Value)
                {
                    CashDetail.Cash_Kind = Convert.ToByte(dr["Cash_Kind"]);
                }
                if (dr["Cash_Type"] != DBNull.Value)
                {
                    CashDetail.Cash_Type = Convert.ToByte(dr["Cash_Type"]);
                }
                if (dr["Cash_Price"] != DBNull.Value)
                {
                    CashDetail.Cash_Price = Convert.ToDecimal(dr["Cash_Price"]);
                }
                if (dr["Cash_Cancel"] != DBNull.Value)
                {
                    CashDetail.Cash_Cancel = Convert.ToBoolean(dr["Cash_Cancel"]);
                }
                if (dr["Cash_Archive"] != DBNull.Value)
                {
                    CashDetail.Cash_Archive = Convert.ToBoolean(dr["Cash_Archive"]);
                }
                if (dr["CashDtl_MaxRow"] != DBNull.Value)
                {
                    CashDetail.CashDtl_MaxRow = Convert.ToBoolean(dr["CashDtl_MaxRow"]);
                }

                if (dr["CashDtl_Date"] != DBNull.Value)
                {
                    CashDetail.CashDtl_Date = Convert.ToDateTime(dr["CashDtl_Date"]);
                }
                if (dr["CashDtl_ID"] != DBNull.Value)
                {
                    CashDetail.CashDtl_ID = Convert.ToInt64(dr["CashDtl_ID"]);
                }
                if (dr["CashDtl_Row"] != DBNull.Value)
                {
                    CashDetail.CashDtl_Row = Convert.ToInt64(dr["CashDtl_Row"]);
                }
                if (dr["CashDtl_Cash_Ref"] != DBNull.Value)
                {
                    CashDetail.CashDtl_Cash_Ref = Convert.ToInt64(dr["CashDtl_Cash_Ref"]);
                }
                if (dr["CashDtl_Account_Ref"] != DBNull.Value)
                {
                    CashDetail.CashDtl_Account_Ref = Convert.ToInt64(dr["CashDtl_Account_Ref"]);
                }
                if (dr["CashDtl_WorkBook_Ref"] != DBNull.Value)
                {
                    CashDetail.CashDtl_WorkBook_Ref = Convert.ToInt64(dr["CashDtl_WorkBook_Ref"]);
                }
                if (dr["CashDtl_Customer_Ref"] != DBNull.Value)
                {
                    CashDetail.CashDtl_Customer_Ref = Convert.ToInt64(dr["CashDtl_Customer_Ref"]);
                }

                if (dr["CashDtl_Transfer_Customer_Ref"] != DBNull.Value)
                {
                    CashDetail.CashDtl_Transfer_Customer_Ref = Convert.ToInt64(dr["CashDtl_Transfer_Customer_Ref"]);
                }
                if (dr["CashDtl_Transfer_ChargePlace_Ref"] != DBNull.Value)
                {
                    CashDetail.CashDtl_Transfer_ChargePlace_Ref = Convert.ToInt64(dr["CashDtl_Transfer_ChargePlace_Ref"]);
                }
                if (dr["CashDtl_Picture"] != DBNull.Value)
                {
                    CashDetail.CashDtl_Picture = Convert.ToString(dr["CashDtl_Picture"]);
                }

                if (dr["Account_Name"] != DBNull.Value)
                {
                    CashDetail.Account_Name = Convert.ToString(dr["Account_Name"]);
                }
                if (dr["WorkBook_Name"] != DBNull.Value)
                {
                    CashDetail.WorkBook_Name = Convert.ToString(dr["WorkBook_Name"]);
                }
                if (dr["Customer_FName"] != DBNull.Value)
                {
                    CashDetail.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                }
                if (dr["Customer_LName"] != DBNull.Value)
                {
                    CashDetail.Customer_LName = Convert.ToString(dr["Customer_LName"]);
                }
            }
            }
            finally
            {
                // As in the list reader, dr is null only if ExecuteReader failed.
                if (dr != null)
                {
                    dr.Close();
                }
                con.Close();
            }

            // Returned even when no row was read, never null.
            return CashDetail;
        }

        /// <summary>
        /// Runs the same SelectCashDetails procedure but hands back every column it returns,
        /// including ones CashDetails has no property for, in a table named after the procedure.
        /// </summary>
        public static DataTable SelectCashDetailsDT(long CashDtl_ID)
        {
            DataTable dt = new DataTable("SelectCashDetails");

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("SelectCashDetails", con);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CashDtl_ID", CashDtl_ID);

            // The adapter reuses cmd, so it sends the same @CashDtl_ID parameter.
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            // Fill leaves the connection in the state it found it, so opening it here means Fill
            // keeps it open and the finally block is what closes it.
            con.Open();
            try
            {
                da.Fill(dt);
            }
            finally
            {
                con.Close();
            }

            // With no matching row the table still carries the result set's columns but contains
            // zero rows.
            return dt;
        }
    }
}
