/*
 * Reads the discounts attached to one registration through the SelectAllRegistrationDiscount
 * stored procedure. The result comes back either as typed objects or as a raw DataTable. Both
 * methods build the same command with the same parameters against the DefaultConnection connection
 * string. Each call opens its own connection and closes it before returning, so the two methods
 * share no state and can be called in any order. Each typed object holds the registration discount
 * columns and the discount type columns for the same row in one flat shape.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
namespace QuameTia
{
    /// <summary>
    /// One row of the procedure's result: the RegistrationDiscount_* values of a registration's
    /// discount plus the DiscountType_* values of its type. A NULL column leaves its property at
    /// the type default, so a 0 or null here cannot be told apart from a missing value, except for
    /// UserDiscountRel_ID.
    /// </summary>
    public class RegistrationDiscount
    {
        public long RegistrationDiscount_ID { get; set; }
        public long RegistrationDiscount_Registration_Ref { get; set; }
        public long RegistrationDiscount_DiscountType_Ref { get; set; }
        public decimal RegistrationDiscount_Value { get; set; }
        public string RegistrationDiscount_Desc { get; set; }
        public long DiscountType_ID { get; set; }
        public long DiscountType_Branch_Ref { get; set; }
        public string DiscountType_Name { get; set; }
        public int DiscountType_Type { get; set; }
        public float DiscountType_Amount { get; set; }
        public string DiscountType_Description { get; set; }
        public string DiscountType_Code { get; set; }
        /// <summary>
        /// This is the only nullable property in the class. It stays null when the row's
        /// UserDiscountRel_ID is NULL, so callers can tell rows with that value from rows without
        /// it.
        /// </summary>
        public Nullable<long> UserDiscountRel_ID { get; set; }
        /// <summary>
        /// Returns one object per row, in the order the procedure returns them; an empty result
        /// gives an empty list, not null. UserDiscountRel_User_Ref is sent only when it has a
        /// value, so passing null leaves the parameter out entirely instead of sending a database
        /// NULL.
        /// </summary>
        public static List<RegistrationDiscount> SelectAllRegistrationDiscount(long RegistrationDiscount_Registration_Ref ,Nullable<long> UserDiscountRel_User_Ref = null)
        {
            List<RegistrationDiscount> RegistrationDiscountList = new List<RegistrationDiscount>();
            SqlConnection DBConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SelectCommand = new SqlCommand("SelectAllRegistrationDiscount", DBConnection);
            SelectCommand.CommandType = CommandType.StoredProcedure;
            SelectCommand.Parameters.AddWithValue("@RegistrationDiscount_Registration_Ref", RegistrationDiscount_Registration_Ref);
            if (UserDiscountRel_User_Ref != null)
            {
                SelectCommand.Parameters.AddWithValue("@UserDiscountRel_User_Ref", UserDiscountRel_User_Ref);
            }
            DBConnection.Open();
            SqlDataReader DataReader = null;
            try
            {
            DataReader = SelectCommand.ExecuteReader();
            while (DataReader.Read())
            {
                var RegistrationDiscountSingle = new RegistrationDiscount();
                // Every column is checked against DBNull because Convert.ToInt32 and the other
                // conversions throw InvalidCastException on DBNull. The string indexer throws
                // IndexOutOfRangeException when a named column is absent, so the result set must
                // contain every name read in this loop.
                if (DataReader["DiscountType_Type"] != DBNull.Value)
                {
                    RegistrationDiscountSingle.DiscountType_Type = Convert.ToInt32(DataReader["DiscountType_Type"]);
                }
                if (DataReader["RegistrationDiscount_Value"] != DBNull.Value)
                {
                    RegistrationDiscountSingle.RegistrationDiscount_Value = Convert.ToDecimal(DataReader["RegistrationDiscount_Value"]);
                }
                if (DataReader["DiscountType_Amount"] != DBNull.Value)
                {
                    // The amount is stored as a float, so the database value is converted to
                    // single precision here, while RegistrationDiscount_Value keeps full decimal
                    // precision.
                    RegistrationDiscountSingle.DiscountType_Amount = Convert.ToSingle(DataReader["DiscountType_Amount"]);
                }
                if (DataReader["RegistrationDiscount_ID"] != DBNull.Value)
                {
                    RegistrationDiscountSingle.RegistrationDiscount_ID = Convert.ToInt64(DataReader["RegistrationDiscount_ID"]);
                }
                if (DataReader["RegistrationDiscount_Registration_Ref"] != DBNull.Value)
                {
                    RegistrationDiscountSingle.RegistrationDiscount_Registration_Ref = Convert.ToInt64(DataReader["RegistrationDiscount_Registration_Ref"]);
                }
                if (DataReader["RegistrationDiscount_DiscountType_Ref"] != DBNull.Value)
                {
                    RegistrationDiscountSingle.RegistrationDiscount_DiscountType_Ref = Convert.ToInt64(DataReader["RegistrationDiscount_DiscountType_Ref"]);
                }
                if (DataReader["RegistrationDiscount_Desc"] != DBNull.Value)
                {
                    RegistrationDiscountSingle.RegistrationDiscount_Desc = Convert.ToString(DataReader["RegistrationDiscount_Desc"]);
                }
                if (DataReader["UserDiscountRel_ID"] != DBNull.Value)
                {
                    RegistrationDiscountSingle.UserDiscountRel_ID = Convert.ToInt64(DataReader["UserDiscountRel_ID"]);
                }
                if (DataReader["DiscountType_ID"] != DBNull.Value)
                {
                    RegistrationDiscountSingle.DiscountType_ID = Convert.ToInt64(DataReader["DiscountType_ID"]);
                }
                if (DataReader["DiscountType_Branch_Ref"] != DBNull.Value)
                {
                    RegistrationDiscountSingle.DiscountType_Branch_Ref = Convert.ToInt64(DataReader["DiscountType_Branch_Ref"]);
                }
                if (DataReader["DiscountType_Name"] != DBNull.Value)
                {
                    RegistrationDiscountSingle.DiscountType_Name = Convert.ToString(DataReader["DiscountType_Name"]);
                }
                if (DataReader["DiscountType_Description"] != DBNull.Value)
                {
                    RegistrationDiscountSingle.DiscountType_Description = Convert.ToString(DataReader["DiscountType_Description"]);
                }
                if (DataReader["DiscountType_Code"] != DBNull.Value)
                {
                    RegistrationDiscountSingle.DiscountType_Code = Convert.ToString(DataReader["DiscountType_Code"]);
                }
                RegistrationDiscountList.Add(RegistrationDiscountSingle);
            }
            }
            finally
            {
            // The reader is closed before the connection. Both are reached whether or not an
            // exception was thrown earlier in the method.
            if (DataReader != null)
            {
                DataReader.Close();
            }
            DBConnection.Close();
            }
            return RegistrationDiscountList;
        }
        /// <summary>
        /// Uses the same procedure and parameters as SelectAllRegistrationDiscount but returns the
        /// rows untyped in a DataTable named after the procedure. The columns are kept as the
        /// procedure returns them, and NULLs stay as DBNull.
        /// </summary>
        public static DataTable SelectAllRegistrationDiscountDT(long RegistrationDiscount_Registration_Ref ,Nullable<long> UserDiscountRel_User_Ref = null)
        {
            DataTable ResultDT = new DataTable("SelectAllRegistrationDiscount");
            SqlConnection DBConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SelectCommand = new SqlCommand("SelectAllRegistrationDiscount", DBConnection);
            SelectCommand.CommandType = CommandType.StoredProcedure;
            SelectCommand.Parameters.AddWithValue("@RegistrationDiscount_Registration_Ref", RegistrationDiscount_Registration_Ref);
            if (UserDiscountRel_User_Ref != null)
            {
                SelectCommand.Parameters.AddWithValue("@UserDiscountRel_User_Ref", UserDiscountRel_User_Ref);
            }
            SqlDataAdapter Adapter = new SqlDataAdapter(SelectCommand);
            DBConnection.Open();
            try
            {
                // Because the connection was opened before Fill, Fill leaves it open, so the
                // finally block is what closes it, including when Fill throws.
                Adapter.Fill(ResultDT);
            }
            finally
            {
                DBConnection.Close();
            }
            return ResultDT;
        }
    }
}
