/*
 * Holds one discount row that ties a branch and customer to a discount type, with an amount, a
 * description and an optional begin and end date, and deletes such rows by ID through a stored
 * procedure. The class has mutable properties over private fields and a single static method that
 * opens its own connection from DefaultConnection on each call.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;

#region NameSpaces
#endregion

namespace QuameTia
{
    #region ClassHeader
    #endregion

    #region ClassStart
    #endregion
    public class Pub_CustomerDiscountRel
    {
        #region Fields
        /// <summary>
        /// The key that DeletePub_CustomerDiscountRel passes. No method of this class reads or
        /// writes the other fields.
        /// </summary>
        private Int64 _CustomerDiscountRel_ID;
        private Int64 _CustomerDiscountRel_Branch_Ref;
        private Int64 _CustomerDiscountRel_Customer_Ref;
        private Int64 _CustomerDiscountRel_DiscountType_Ref;
        private double _CustomerDiscountRel_Amount;
        private String _CustomerDiscountRel_Description;
        /// <summary>
        /// Nullable, so either end of the date range can be absent. A null here is distinct from
        /// DateTime.MinValue.
        /// </summary>
        private Nullable<DateTime> _CustomerDiscountRel_BeginDate;
        private Nullable<DateTime> _CustomerDiscountRel_EndDate;
        #endregion

        #region Properties
        public Int64 CustomerDiscountRel_ID
        {
            get { return _CustomerDiscountRel_ID; }
            set { _CustomerDiscountRel_ID = value; }
        }

        public Int64 CustomerDiscountRel_Branch_Ref
        {
            get { return _CustomerDiscountRel_Branch_Ref; }
            set { _CustomerDiscountRel_Branch_Ref = value; }
        }

        public Int64 CustomerDiscountRel_Customer_Ref
        {
            get { return _CustomerDiscountRel_Customer_Ref; }
            set { _CustomerDiscountRel_Customer_Ref = value; }
        }

        public Int64 CustomerDiscountRel_DiscountType_Ref
        {
            get { return _CustomerDiscountRel_DiscountType_Ref; }
            set { _CustomerDiscountRel_DiscountType_Ref = value; }
        }

        public double CustomerDiscountRel_Amount
        {
            get { return _CustomerDiscountRel_Amount; }
            set { _CustomerDiscountRel_Amount = value; }
        }

        public String CustomerDiscountRel_Description
        {
            get { return _CustomerDiscountRel_Description; }
            set { _CustomerDiscountRel_Description = value; }
        }

        public Nullable<DateTime> CustomerDiscountRel_BeginDate
        {
            get { return _CustomerDiscountRel_BeginDate; }
            set { _CustomerDiscountRel_BeginDate = value; }
        }

        public Nullable<DateTime> CustomerDiscountRel_EndDate
        {
            get { return _CustomerDiscountRel_EndDate; }
            set { _CustomerDiscountRel_EndDate = value; }
        }
        #endregion

        #region DataProcedure
        #region Delete
        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery, for example 1 when the row existed
        /// and 0 for an unknown ID. ADO.NET reports -1 instead when the procedure disables row
        /// counts with NOCOUNT ON.
        /// </summary>
        public static int DeletePub_CustomerDiscountRel(Int64 CustomerDiscountRel_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePub_CustomerDiscountRel", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerDiscountRel_ID", CustomerDiscountRel_ID);
            conn.Open();
            int result = cmd.ExecuteNonQuery();
            conn.Close();
            return result;
        }
        #endregion
        #endregion
    }
    #region ClassEnd
    #endregion
}
