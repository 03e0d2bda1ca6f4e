/*
 * Reads basket contents through two stored procedures. Portal_SelectAllBasketItems returns one
 * BasketItem per row, with item, price, term, branch and basket-detail columns.
 * SelectBasketDepartmentTerm reads only the first row of its result and writes its department and
 * term references back through ref parameters. Both pick the basket by an optional guest id or
 * customer reference plus a branch and an Ok flag, and each opens and closes its own connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.ApplicationServices;
using System.Configuration;
namespace QuameTia
{
    public class BasketItem
    {
        

        /// <summary>
        /// Defaults to 0 when the column is NULL, since NULLs are skipped and the type is not
        /// nullable.
        /// </summary>
        public int BasketDtl_SessionCount { get; set; }
        public decimal Item_Salary { get; set; }
        public decimal Item_ForceSalary { get; set; }
        /// <summary>
        /// Nullable, so a missing discount stays null rather than 0.
        /// </summary>
        public decimal? Item_Discount { get; set; }
        public decimal BasketDtl_SessionSalary { get; set; }
        public decimal BasketDtl_Salary { get; set; }
        public DateTime Basket_Date { get; set; }
        public long Basket_ID { get; set; }
        public long Item_ID { get; set; }
        /// <summary>
        /// These three references are nullable, so a NULL column keeps null instead of 0.
        /// </summary>
        public long? Term_ID { get; set; }
        public long? Branch_ID { get; set; }
        public long? Department_ID { get; set; }
        public long BasketDtl_ID { get; set; }
        public string Item_Type { get; set; }
        public string Item_TypeName { get; set; }
        public string Item_Name { get; set; }
        public string Term_Name { get; set; }
        public string Branch_Name { get; set; }
        public string BasketDtl_TableName { get; set; } 


        /// <summary>
        /// The signature lists the guest id before the customer reference, the reverse of the other
        /// basket loaders, so positional callers must take care. Returns an empty list when no row
        /// matches.
        /// </summary>
        public static List<QuameTia.BasketItem> Portal_SelectAllBasketItems(long Branch_ID, bool Ok,
                Guid? Basket_GuestID = null, long? Basket_Customer_Ref = null)
        {
            List<QuameTia.BasketItem> data = new List<QuameTia.BasketItem>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("Portal_SelectAllBasketItems", con);

            cmd.CommandType = CommandType.StoredProcedure;
            // Both the guest id and the customer reference are optional and sent only when set;
            // both are sent if both are given.
            if (Basket_GuestID.HasValue)
            {
                cmd.Parameters.AddWithValue("@Basket_GuestID", Basket_GuestID);

            }
            if (Basket_Customer_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Basket_Customer_Ref", Basket_Customer_Ref);
            }
            cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            // The bool goes to the procedure as a bit parameter; its meaning is decided inside the
            // procedure.
            cmd.Parameters.AddWithValue("@Ok", Ok);
            con.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                QuameTia.BasketItem ins = new QuameTia.BasketItem();
                // A NULL column keeps the property default; a column the result set lacks throws
                // IndexOutOfRangeException from the indexer.
                if (dr["BasketDtl_SessionCount"] != DBNull.Value)
                { ins.BasketDtl_SessionCount = Convert.ToInt32(dr["BasketDtl_SessionCount"]); }
                if (dr["Item_Salary"] != DBNull.Value)
                { ins.Item_Salary = Convert.ToDecimal(dr["Item_Salary"]); }
                if (dr["Item_ForceSalary"] != DBNull.Value)
                { ins.Item_ForceSalary = Convert.ToDecimal(dr["Item_ForceSalary"]); }
                if (dr["Item_Discount"] != DBNull.Value)
                { ins.Item_Discount = Convert.ToDecimal(dr["Item_Discount"]); }
                if (dr["BasketDtl_SessionSalary"] != DBNull.Value)
                { ins.BasketDtl_SessionSalary = Convert.ToDecimal(dr["BasketDtl_SessionSalary"]); }
                if (dr["BasketDtl_Salary"] != DBNull.Value)
                { ins.BasketDtl_Salary = Convert.ToDecimal(dr["BasketDtl_Salary"]); }
                // Basket_Date is not nullable, so a NULL here leaves DateTime.MinValue.
                if (dr["Basket_Date"] != DBNull.Value)
                { ins.Basket_Date = Convert.ToDateTime(dr["Basket_Date"]); }
                if (dr["Basket_ID"] != DBNull.Value)
                { ins.Basket_ID = Convert.ToInt64(dr["Basket_ID"]); }
                if (dr["Item_ID"] != DBNull.Value)
                { ins.Item_ID = Convert.ToInt64(dr["Item_ID"]); }
                if (dr["Term_ID"] != DBNull.Value)
                { ins.Term_ID = Convert.ToInt64(dr["Term_ID"]); }
                if (dr["Branch_ID"] != DBNull.Value)
                { ins.Branch_ID = Convert.ToInt64(dr["Branch_ID"]); }
                if (dr["Department_ID"] != DBNull.Value)
                { ins.Department_ID = Convert.ToInt64(dr["Department_ID"]); }
                if (dr["BasketDtl_ID"] != DBNull.Value)
                { ins.BasketDtl_ID = Convert.ToInt64(dr["BasketDtl_ID"]); }
                if (dr["Item_Type"] != DBNull.Value)
                { ins.Item_Type = Convert.ToString(dr["Item_Type"]); }
                if (dr["Item_TypeName"] != DBNull.Value)
                { ins.Item_TypeName = Convert.ToString(dr["Item_TypeName"]); }
                if (dr["Item_Name"] != DBNull.Value)
                { ins.Item_Name = Convert.ToString(dr["Item_Name"]); }
                if (dr["Term_Name"] != DBNull.Value)
                { ins.Term_Name = Convert.ToString(dr["Term_Name"]); }
                if (dr["Branch_Name"] != DBNull.Value)
                { ins.Branch_Name = Convert.ToString(dr["Branch_Name"]); }
                if (dr["BasketDtl_TableName"] != DBNull.Value)
                { ins.BasketDtl_TableName = Convert.ToString(dr["BasketDtl_TableName"]); }
                data.Add(ins);
            }
            dr.Close();
            con.Close();
            return data;
        }

        /// <summary>
        /// The caller passes variables by ref. They change only when the procedure returns at least
        /// one row, so their previous values survive an empty result. BasketDtl_TableName, like the
        /// two basket keys, is sent only when it is not null.
        /// </summary>
        public static void SelectBasketDepartmentTerm(
          ref long? _termId, ref long? _departmentId, long Branch_ID, bool Ok,
            Guid? Basket_GuestID = null, long? Basket_Customer_Ref = null, string BasketDtl_TableName = null)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectBasketDepartmentTerm", con);

            cmd.CommandType = CommandType.StoredProcedure;
            if (Basket_GuestID.HasValue)
                cmd.Parameters.AddWithValue("@Basket_GuestID", Basket_GuestID);
            if (Basket_Customer_Ref != null)
                cmd.Parameters.AddWithValue("@Basket_Customer_Ref", Basket_Customer_Ref);
            if (BasketDtl_TableName != null)
                cmd.Parameters.AddWithValue("@BasketDtl_TableName", BasketDtl_TableName);
            cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            cmd.Parameters.AddWithValue("@Ok", Ok);
            con.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // Only the first row is read; any later rows are ignored when the reader closes.
            if (dr.Read())
            {
                // Both columns must be non-NULL, because Convert.ToInt64 throws
                // InvalidCastException on DBNull. The department is written first, so a NULL term
                // column throws after _departmentId has already changed in the caller.
                _departmentId = Convert.ToInt64(dr["BasketDtl_Department_Ref"]);
                _termId = Convert.ToInt64(dr["BasketDtl_Term_Ref"]);
            }
            // The reader closes before the connection, whether or not a row was found.
            dr.Close();
            con.Close();

        }
    }
}
