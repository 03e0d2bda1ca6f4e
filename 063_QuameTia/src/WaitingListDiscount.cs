/*
 * Loads the discounts attached to one waiting-list record by running the
 * SelectAllWaitingListDiscount stored procedure on the DefaultConnection database. Each row
 * becomes one WaitingListDiscount object, which also carries the columns of the joined discount
 * type and, when present, a user-discount link. The method opens its own connection for each call
 * and closes it before returning, so calls share no state.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI.WebControls;
using System.Configuration;
namespace QuameTia
{
    #region Rels
    /// <summary>
    /// Row shape returned by SelectAllWaitingListDiscount; each property is filled from the result
    /// column of the same name, or keeps its type default when that column is NULL.
    /// </summary>
    public class WaitingListDiscount
    {
        /// <summary>
        /// Returns one object per result row, in the order the procedure yields them; an empty list
        /// means the procedure returned no rows.
        /// </summary>
        public static List<WaitingListDiscount> SelectAllWaitingListDiscount(long WaitingListDiscount_WaitingList_Ref, long? UserDiscountRel_User_Ref = null)
        {
            List<WaitingListDiscount> ls = new List<WaitingListDiscount>();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllWaitingListDiscount", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@WaitingListDiscount_WaitingList_Ref", WaitingListDiscount_WaitingList_Ref);
            // The user filter is only added when a value is given, so a null argument leaves the
            // parameter unsent and the procedure's own default for it applies.
            if (UserDiscountRel_User_Ref != null)
                cmd.Parameters.AddWithValue("@UserDiscountRel_User_Ref", UserDiscountRel_User_Ref);
            // Declared outside the try so the finally block can reach it; if Open or ExecuteReader
            // throws, it is still null, which is why the close below checks for null.
            SqlDataReader myReader = null;
            try
            {
            cnn.Open();
            myReader = cmd.ExecuteReader();
            while (myReader.Read())
            {
                WaitingListDiscount line = new WaitingListDiscount();
                // Every column is checked for DBNull first, because Convert on DBNull.Value throws
                // for the numeric types; a NULL column leaves 0 or null in the property.
                if (myReader["DiscountType_Type"] != DBNull.Value)
                    line.DiscountType_Type = Convert.ToInt32(myReader["DiscountType_Type"]);
                if (myReader["WaitingListDiscount_Value"] != DBNull.Value)
                    line.WaitingListDiscount_Value = Convert.ToDecimal(myReader["WaitingListDiscount_Value"]);
                if (myReader["DiscountType_Amount"] != DBNull.Value)
                    line.DiscountType_Amount = Convert.ToSingle(myReader["DiscountType_Amount"]);
                if (myReader["WaitingListDiscount_ID"] != DBNull.Value)
                    line.WaitingListDiscount_ID = Convert.ToInt64(myReader["WaitingListDiscount_ID"]);
                if (myReader["WaitingListDiscount_WaitingList_Ref"] != DBNull.Value)
                    line.WaitingListDiscount_WaitingList_Ref = Convert.ToInt64(myReader["WaitingListDiscount_WaitingList_Ref"]);
                if (myReader["WaitingListDiscount_DiscountType_Ref"] != DBNull.Value)
                    line.WaitingListDiscount_DiscountType_Ref = Convert.ToInt64(myReader["WaitingListDiscount_DiscountType_Ref"]);
                if (myReader["WaitingListDiscount_Desc"] != DBNull.Value)
                    line.WaitingListDiscount_Desc = Convert.ToString(myReader["WaitingListDiscount_Desc"]);
                if (myReader["DiscountType_ID"] != DBNull.Value)
                    line.DiscountType_ID = Convert.ToInt64(myReader["DiscountType_ID"]);
                if (myReader["DiscountType_Branch_Ref"] != DBNull.Value)
                    line.DiscountType_Branch_Ref = Convert.ToInt64(myReader["DiscountType_Branch_Ref"]);
                // UserDiscountRel_ID is the only nullable reference here, so a row with no
                // matching user-discount link keeps null rather than 0.
                if (myReader["UserDiscountRel_ID"] != DBNull.Value)
                    line.UserDiscountRel_ID = Convert.ToInt64(myReader["UserDiscountRel_ID"]);
                if (myReader["DiscountType_Name"] != DBNull.Value)
                    line.DiscountType_Name = Convert.ToString(myReader["DiscountType_Name"]);
                if (myReader["DiscountType_Description"] != DBNull.Value)
                    line.DiscountType_Description = Convert.ToString(myReader["DiscountType_Description"]);
                if (myReader["DiscountType_Code"] != DBNull.Value)
                    line.DiscountType_Code = Convert.ToString(myReader["DiscountType_Code"]);
                ls.Add(line);
            }
            // Returning inside the try still runs the finally block, so the list reaches the
            // caller only after the reader and connection are closed.
            return ls;
            }
            finally
            {
                // The reader is closed before the connection, also when an exception occurs.
                if (myReader != null)
                    myReader.Close();
                cnn.Close();
            }
        }
        public int DiscountType_Type { set; get; }
        public decimal WaitingListDiscount_Value { set; get; }
        public double DiscountType_Amount { set; get; }
        public long WaitingListDiscount_ID { set; get; }
        public long WaitingListDiscount_WaitingList_Ref { set; get; }
        public long WaitingListDiscount_DiscountType_Ref { set; get; }
        public string WaitingListDiscount_Desc { set; get; }
        public long DiscountType_ID { set; get; }
        public long DiscountType_Branch_Ref { set; get; }
        public long? UserDiscountRel_ID { set; get; }
        public string DiscountType_Name { set; get; }
        public string DiscountType_Description { set; get; }
        public string DiscountType_Code { set; get; }
    }
    #endregion
}
