/*
 * Stores and loads a customer's discount assignments for a branch through stored procedures, and
 * each call opens and closes its own connection. A CustomerDiscount carries the assignment's own
 * columns plus joined discount-type, customer and user-link columns, which only the select fills.
 * Dates travel as strings. The select turns database dates into strings with
 * GlobalFunctions.PersianDate and sets missing ones to an empty string. Insert and update pass
 * non-empty strings through GlobalFunctions.ConvertPersianDate and leave empty ones out of the
 * call. A list loaded by SelectAllCustomerDiscount can therefore go back through insert or update
 * with its absent dates still omitted.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;


namespace QuameTia
{
    public class CustomerDiscount
    {
        /// <summary>
        /// This is the key of the assignment row. The insert fills it from the procedure's return
        /// value and the select fills it from the row. The update sends it to choose which row to
        /// rewrite.
        /// </summary>
        public long CustomerDiscountRel_ID { get; set; }
        public long CustomerDiscountRel_Branch_Ref { get; set; }
        public long CustomerDiscountRel_Customer_Ref { get; set; }
        public long CustomerDiscountRel_DiscountType_Ref { get; set; }
        public double CustomerDiscountRel_Amount { get; set; }
        public string CustomerDiscountRel_Description { get; set; }
        public string CustomerDiscountRel_BeginDate { get; set; }
        public string CustomerDiscountRel_EndDate { get; set; }

        /// <summary>
        /// The DiscountType_ and Customer_ properties and UserDiscountRel_ID are filled only by
        /// SelectAllCustomerDiscount. The insert and update send none of them.
        /// </summary>
        public string DiscountType_Name { get; set; }
        public float DiscountType_Amount { get; set; }
        public int DiscountType_Type { get; set; }
        public string DiscountType_Code { get; set; }

        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_NCode { get; set; }

        /// <summary>
        /// It is nullable so that a row whose UserDiscountRel_ID column is NULL leaves it null
        /// rather than 0.
        /// </summary>
        public long? UserDiscountRel_ID { get; set; }


        /// <summary>
        /// The select sets this to false on every object it builds. Neither the insert nor the
        /// update reads it.
        /// </summary>
        public bool isNew { get; set; }

                
        /// <summary>
        /// Inserts one assignment and writes the new key back into discount.CustomerDiscountRel_ID
        /// on the caller's object. The branch, customer, type, amount and description are always
        /// sent.
        /// </summary>
        public static void InsertPub_CustomerDiscountRel(ref CustomerDiscount discount)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPub_CustomerDiscountRel", conn);

            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CustomerDiscountRel_Branch_Ref", discount.CustomerDiscountRel_Branch_Ref);
            cmd.Parameters.AddWithValue("@CustomerDiscountRel_Customer_Ref", discount.CustomerDiscountRel_Customer_Ref);
            cmd.Parameters.AddWithValue("@CustomerDiscountRel_DiscountType_Ref", discount.CustomerDiscountRel_DiscountType_Ref);
            cmd.Parameters.AddWithValue("@CustomerDiscountRel_Amount", discount.CustomerDiscountRel_Amount);
            cmd.Parameters.AddWithValue("@CustomerDiscountRel_Description", discount.CustomerDiscountRel_Description);
            // An empty begin or end date leaves that parameter out of the call entirely. Any other
            // value, null included, is passed through ConvertPersianDate first.
            if (discount.CustomerDiscountRel_BeginDate != "")
                cmd.Parameters.AddWithValue("@CustomerDiscountRel_BeginDate", GlobalFunctions.ConvertPersianDate(discount.CustomerDiscountRel_BeginDate));
            
            if (discount.CustomerDiscountRel_EndDate != "")
                cmd.Parameters.AddWithValue("@CustomerDiscountRel_EndDate", GlobalFunctions.ConvertPersianDate(discount.CustomerDiscountRel_EndDate));

            // The procedure's RETURN value is read through this parameter once ExecuteNonQuery has
            // finished, and it is taken as the new row's key.
            SqlParameter ret = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            ret.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(ret);

            conn.Open();
            cmd.ExecuteNonQuery();
            discount.CustomerDiscountRel_ID = Convert.ToInt64(ret.Value);
            conn.Close();
        }
        
        /// <summary>
        /// Rewrites the row chosen by CustomerDiscountRel_ID with the object's values, so the ID
        /// must already be set by the insert or by the select. Dates follow the same empty-string
        /// rule as the insert.
        /// </summary>
        public static void UpdatePub_CustomerDiscountRel(CustomerDiscount discount)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePub_CustomerDiscountRel", conn);

            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CustomerDiscountRel_ID", discount.CustomerDiscountRel_ID);
            cmd.Parameters.AddWithValue("@CustomerDiscountRel_Branch_Ref", discount.CustomerDiscountRel_Branch_Ref);
            cmd.Parameters.AddWithValue("@CustomerDiscountRel_Customer_Ref", discount.CustomerDiscountRel_Customer_Ref);
            cmd.Parameters.AddWithValue("@CustomerDiscountRel_DiscountType_Ref", discount.CustomerDiscountRel_DiscountType_Ref);
            cmd.Parameters.AddWithValue("@CustomerDiscountRel_Amount", discount.CustomerDiscountRel_Amount);
            cmd.Parameters.AddWithValue("@CustomerDiscountRel_Description", discount.CustomerDiscountRel_Description);
            if (discount.CustomerDiscountRel_BeginDate != "")
                cmd.Parameters.AddWithValue("@CustomerDiscountRel_BeginDate", GlobalFunctions.ConvertPersianDate(discount.CustomerDiscountRel_BeginDate));

            if (discount.CustomerDiscountRel_EndDate != "")
                cmd.Parameters.AddWithValue("@CustomerDiscountRel_EndDate", GlobalFunctions.ConvertPersianDate(discount.CustomerDiscountRel_EndDate));

            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }
        
        /// <summary>
        /// Loads the assignments for one customer and branch. Each of the three optional filters is
        /// added as a parameter only when it is given, and a null leaves it out of the call. For
        /// example, (5, 2, null, true) sends customer 5, branch 2 and DiscountType_Active = true,
        /// with no user or date parameter.
        /// </summary>
        public static List<CustomerDiscount> SelectAllCustomerDiscount(long CustomerDiscountRel_Customer_Ref, long CustomerDiscountRel_Branch_Ref, long? UserDiscountRel_User_Ref = null, bool? DiscountType_Active = null, DateTime? CustomerDiscountRel_Date=null)
        {
            List<CustomerDiscount> discounts = new List<CustomerDiscount>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllCustomerDiscount", conn);

            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CustomerDiscountRel_Customer_Ref", CustomerDiscountRel_Customer_Ref);
            cmd.Parameters.AddWithValue("@CustomerDiscountRel_Branch_Ref", CustomerDiscountRel_Branch_Ref);

            if (UserDiscountRel_User_Ref != null)
                cmd.Parameters.AddWithValue("@UserDiscountRel_User_Ref", UserDiscountRel_User_Ref);

            if (DiscountType_Active != null)
                cmd.Parameters.AddWithValue("@DiscountType_Active", DiscountType_Active);

            if (CustomerDiscountRel_Date != null)
                cmd.Parameters.AddWithValue("@CustomerDiscountRel_Date", CustomerDiscountRel_Date);

            conn.Open();

            SqlDataReader dr = cmd.ExecuteReader();

            while (dr.Read())
            {
                CustomerDiscount discount = new CustomerDiscount();
                // Both dates start as empty strings. A NULL date column therefore keeps the value
                // that the insert and update treat as having no date.
                discount.CustomerDiscountRel_BeginDate = "";
                discount.CustomerDiscountRel_EndDate = "";
                // Each column is copied only when it is not NULL. Otherwise the property keeps its
                // default: 0, null, or the empty date set above.
                if (dr["UserDiscountRel_ID"] != DBNull.Value)
                {
                    discount.UserDiscountRel_ID = Convert.ToInt64(dr["UserDiscountRel_ID"]);
                }
                if (dr["DiscountType_Type"] != DBNull.Value)
                {
                    discount.DiscountType_Type = Convert.ToInt32(dr["DiscountType_Type"]);
                }
                if (dr["DiscountType_Amount"] != DBNull.Value)
                {
                    discount.DiscountType_Amount = Convert.ToSingle(dr["DiscountType_Amount"]);
                }
                if (dr["CustomerDiscountRel_Amount"] != DBNull.Value)
                {
                    discount.CustomerDiscountRel_Amount = Convert.ToSingle(dr["CustomerDiscountRel_Amount"]);
                }
                if (dr["CustomerDiscountRel_ID"] != DBNull.Value)
                {
                    discount.CustomerDiscountRel_ID = Convert.ToInt64(dr["CustomerDiscountRel_ID"]);
                }
                if (dr["CustomerDiscountRel_Branch_Ref"] != DBNull.Value)
                {
                    discount.CustomerDiscountRel_Branch_Ref = Convert.ToInt64(dr["CustomerDiscountRel_Branch_Ref"]);
                }
                if (dr["CustomerDiscountRel_Customer_Ref"] != DBNull.Value)
                {
                    discount.CustomerDiscountRel_Customer_Ref = Convert.ToInt64(dr["CustomerDiscountRel_Customer_Ref"]);
                }
                if (dr["CustomerDiscountRel_DiscountType_Ref"] != DBNull.Value)
                {
                    discount.CustomerDiscountRel_DiscountType_Ref = Convert.ToInt64(dr["CustomerDiscountRel_DiscountType_Ref"]);
                }
                if (dr["CustomerDiscountRel_Description"] != DBNull.Value)
                {
                    discount.CustomerDiscountRel_Description = Convert.ToString(dr["CustomerDiscountRel_Description"]);
                }
                if (dr["CustomerDiscountRel_BeginDate"] != DBNull.Value)
                {
                    discount.CustomerDiscountRel_BeginDate = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["CustomerDiscountRel_BeginDate"]));
                }
                if (dr["CustomerDiscountRel_EndDate"] != DBNull.Value)
                {
                    discount.CustomerDiscountRel_EndDate = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["CustomerDiscountRel_EndDate"]));
                }
                if (dr["DiscountType_Name"] != DBNull.Value)
                {
                    discount.DiscountType_Name = Convert.ToString(dr["DiscountType_Name"]);
                }
                if (dr["DiscountType_Code"] != DBNull.Value)
                {
                    discount.DiscountType_Code = Convert.ToString(dr["DiscountType_Code"]);
                }
                if (dr["Customer_FName"] != DBNull.Value)
                {
                    discount.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                }
                if (dr["Customer_LName"] != DBNull.Value)
                {
                    discount.Customer_LName = Convert.ToString(dr["Customer_LName"]);
                }
                if (dr["Customer_NCode"] != DBNull.Value)
                {
                    discount.Customer_NCode = Convert.ToString(dr["Customer_NCode"]);
                }

                discount.isNew = false;

                discounts.Add(discount);
            }

            dr.Close();
            conn.Close();

            return discounts;
        }

        /// <summary>
        /// Runs the same SelectAllCustomerDiscount procedure but returns the raw rows in a
        /// DataTable named after it, with whatever columns the procedure returns. Only the customer
        /// and branch are sent, so none of the optional filters of SelectAllCustomerDiscount apply.
        /// </summary>
        public static DataTable SelectAllCustomerDiscountDT(long CustomerDiscountRel_Customer_Ref, long CustomerDiscountRel_Branch_Ref)
        {
            DataTable dtDiscounts = new DataTable("SelectAllCustomerDiscount");

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllCustomerDiscount", conn);

            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CustomerDiscountRel_Customer_Ref", CustomerDiscountRel_Customer_Ref);
            cmd.Parameters.AddWithValue("@CustomerDiscountRel_Branch_Ref", CustomerDiscountRel_Branch_Ref);

            SqlDataAdapter da = new SqlDataAdapter(cmd);

            // The connection is opened here, so Fill leaves it open when it is done. The explicit
            // Close below is what releases it.
            conn.Open();

            da.Fill(dtDiscounts);

            conn.Close();

            return dtDiscounts;
        }
    }
}
