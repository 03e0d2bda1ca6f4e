/*
 * Runs the Portal_SelectBasketFreeExam stored procedure for a branch and an optional customer
 * reference or guest id, and turns each result row into a BasketFreeExam holding basket,
 * basket-detail, term and free-exam columns. Each column is copied only when it is not NULL, so
 * absent values keep the property's default. The static method opens, reads and closes its own
 * connection and returns the filled list.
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
    public class BasketFreeExam
    {
        

        /// <summary>
        /// Nullable, so a basket row with no guest id keeps null.
        /// </summary>
        public Guid? Basket_GuestID { get; set; }
        public decimal FreeExam_Price { get; set; }
        /// <summary>
        /// Not nullable, so a NULL Basket_Date leaves DateTime.MinValue, while FreeExam_Date below
        /// stays null.
        /// </summary>
        public DateTime Basket_Date { get; set; }
        public DateTime? FreeExam_Date { get; set; }
        public bool BasketDtl_Ok { get; set; }
        public long Basket_ID { get; set; }
        public long? Basket_Customer_Ref { get; set; }
        public long BasketDtl_ID { get; set; }
        public long BasketDtl_ItemID { get; set; }
        public long FreeExam_Term_Ref { get; set; }
        public string BasketDtl_TableName { get; set; }
        public string Term_Name { get; set; }
        public string FreeExam_Name { get; set; }
        /// <summary>
        /// Kept as text exactly as the column returns it; no time parsing is done.
        /// </summary>
        public string FreeExam_Time { get; set; }
        public string Exam_Name { get; set; }




        /// <summary>
        /// Same parameter handling as the other basket loaders: Branch_ID is always sent, and the
        /// customer reference and guest id only when present. Rows come back in reader order; no
        /// rows gives an empty list.
        /// </summary>
        public static List<QuameTia.BasketFreeExam> Portal_SelectBasketFreeExam(long Branch_ID, long? Basket_Customer_Ref = null,
            Guid? Basket_GuestID = null)
        {
            List<QuameTia.BasketFreeExam> data = new List<QuameTia.BasketFreeExam>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("Portal_SelectBasketFreeExam", con);

            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            if (Basket_Customer_Ref.HasValue)
                cmd.Parameters.AddWithValue("@Basket_Customer_Ref", Basket_Customer_Ref);
            if (Basket_GuestID.HasValue)
                cmd.Parameters.AddWithValue("@Basket_GuestID", Basket_GuestID);
            // The connection opens only after all parameters are attached.
            con.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                QuameTia.BasketFreeExam ins = new QuameTia.BasketFreeExam();
                // The value is turned into text and then parsed. This works for a uniqueidentifier
                // column, whose Guid prints in the standard form, and for text holding a GUID; any
                // other text throws FormatException.
                if (dr["Basket_GuestID"] != DBNull.Value)
                { ins.Basket_GuestID = Guid.Parse(dr["Basket_GuestID"].ToString()); }
                if (dr["FreeExam_Price"] != DBNull.Value)
                { ins.FreeExam_Price = Convert.ToDecimal(dr["FreeExam_Price"]); }
                if (dr["Basket_Date"] != DBNull.Value)
                { ins.Basket_Date = Convert.ToDateTime(dr["Basket_Date"]); }
                if (dr["FreeExam_Date"] != DBNull.Value)
                { ins.FreeExam_Date = Convert.ToDateTime(dr["FreeExam_Date"]); }
                if (dr["BasketDtl_Ok"] != DBNull.Value)
                { ins.BasketDtl_Ok = Convert.ToBoolean(dr["BasketDtl_Ok"]); }
                if (dr["Basket_ID"] != DBNull.Value)
                { ins.Basket_ID = Convert.ToInt64(dr["Basket_ID"]); }
                if (dr["Basket_Customer_Ref"] != DBNull.Value)
                { ins.Basket_Customer_Ref = Convert.ToInt64(dr["Basket_Customer_Ref"]); }
                if (dr["BasketDtl_ID"] != DBNull.Value)
                { ins.BasketDtl_ID = Convert.ToInt64(dr["BasketDtl_ID"]); }
                if (dr["BasketDtl_ItemID"] != DBNull.Value)
                { ins.BasketDtl_ItemID = Convert.ToInt64(dr["BasketDtl_ItemID"]); }
                if (dr["FreeExam_Term_Ref"] != DBNull.Value)
                { ins.FreeExam_Term_Ref = Convert.ToInt64(dr["FreeExam_Term_Ref"]); }
                if (dr["BasketDtl_TableName"] != DBNull.Value)
                { ins.BasketDtl_TableName = Convert.ToString(dr["BasketDtl_TableName"]); }
                if (dr["Term_Name"] != DBNull.Value)
                { ins.Term_Name = Convert.ToString(dr["Term_Name"]); }
                if (dr["FreeExam_Name"] != DBNull.Value)
                { ins.FreeExam_Name = Convert.ToString(dr["FreeExam_Name"]); }
                if (dr["FreeExam_Time"] != DBNull.Value)
                { ins.FreeExam_Time = Convert.ToString(dr["FreeExam_Time"]); }
                if (dr["Exam_Name"] != DBNull.Value)
                { ins.Exam_Name = Convert.ToString(dr["Exam_Name"]); }
                data.Add(ins);
            }
            // The reader is closed before the connection it uses.
            dr.Close();
            con.Close();
            return data;
        }
	
    }
}
