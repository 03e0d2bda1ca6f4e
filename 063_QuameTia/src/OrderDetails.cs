/*
 * Reads and writes order line records through stored procedures. One procedure inserts a line and
 * hands back its new key as the procedure's return value, and another updates a line by key. The
 * rest load the lines of an order, a single line, or the lines tied to a registration, either as
 * OrderDetails objects or as a DataTable. Each static method builds its own connection from the
 * DefaultConnection string, opens it just before executing and closes it afterwards. Insert and
 * update send only the editable fields, while remaining count, final price, item name and code
 * come back only from the select procedures.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    public class OrderDetails
    {
        public Int64 OrderDtl_ID { get; set; }
        public Int64 OrderDtl_Order_Ref { get; set; }
        public Int64 OrderDtl_Stuff_Ref { get; set; }
        public Int32 OrderDtl_Count { get; set; }
        public decimal OrderDtl_UnitPrice { get; set; }
        public decimal OrderDtl_Discount { get; set; }
        public String OrderDtl_Description { get; set; }
        public Int32 OrderDtl_AddedTax { get; set; }
        /// <summary>
        /// OrderDtl_RemainCount, OrderDtl_FinalPrice, Stuff_Name and Stuff_Code are filled only by
        /// the select methods; insert and update never send them.
        /// </summary>
        public Int32 OrderDtl_RemainCount { get; set; }
        public decimal OrderDtl_FinalPrice { get; set; }
        public String Stuff_Name { get; set; }
        public String Stuff_Code { get; set; }
        /// <summary>
        /// SelectAllOrderDetails sets this to false for each loaded line. The other loaders leave
        /// it at its default, which is also false.
        /// </summary>
        public bool isNew { get; set; }

        /// <summary>
        /// INSERT INTO TABLE OrderDetails, STORING THE ID OF THE INSERTED RECORD IN OrderDtl_ID
        /// </summary>
        public static void InsertStr_OrderDtl(ref OrderDetails orderDetail)
        {
            // The caller's object gains its OrderDtl_ID. Its other fields are sent as they are and
            // are not refreshed from the database, so FinalPrice and RemainCount keep their
            // previous values.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand dcmd = new SqlCommand("InsertStr_OrderDtl", con);
            dcmd.CommandType = CommandType.StoredProcedure;

            // OrderDtl_Order_Ref is sent only on insert; the update method sends OrderDtl_ID in
            // its place.
            dcmd.Parameters.AddWithValue("@OrderDtl_Order_Ref", orderDetail.OrderDtl_Order_Ref);
            dcmd.Parameters.AddWithValue("@OrderDtl_Stuff_Ref", orderDetail.OrderDtl_Stuff_Ref);
            dcmd.Parameters.AddWithValue("@OrderDtl_Count", orderDetail.OrderDtl_Count);
            dcmd.Parameters.AddWithValue("@OrderDtl_UnitPrice", orderDetail.OrderDtl_UnitPrice);
            dcmd.Parameters.AddWithValue("@OrderDtl_Discount", orderDetail.OrderDtl_Discount);
            // AddWithValue with a null string sends no value, and SQL Server then reports the
            // parameter as expected but not supplied. A null description is therefore sent as
            // DBNull.Value instead.
            dcmd.Parameters.AddWithValue("@OrderDtl_Description", (object)orderDetail.OrderDtl_Description ?? DBNull.Value);
            dcmd.Parameters.AddWithValue("@OrderDtl_AddedTax", orderDetail.OrderDtl_AddedTax);

            // A ReturnValue parameter receives the integer the procedure passes back through
            // RETURN, not a result-set column or an output parameter.
            SqlParameter returnedId = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnedId.Direction = ParameterDirection.ReturnValue;
            dcmd.Parameters.Add(returnedId);

            con.Open();

            // ExecuteNonQuery returns only after the procedure has finished, and the return value
            // parameter is filled at that point. That is why the ID is read after this call and
            // not before.
            dcmd.ExecuteNonQuery();

            // If the procedure ends without an explicit RETURN, SQL Server returns 0, so the
            // object would get OrderDtl_ID 0 instead of an error.
            orderDetail.OrderDtl_ID = Convert.ToInt64(returnedId.Value);

            con.Close();
        }

        /// <summary>
        /// UPDATE TABLE OrderDetails
        /// </summary>
        public static void UpdateStr_OrderDtl(OrderDetails orderDetail)
        {
            // The line is identified by OrderDtl_ID alone. OrderDtl_Order_Ref is not sent, so
            // changing it on the object has no effect through this call.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand dcmd = new SqlCommand("UpdateStr_OrderDtl", con);
            dcmd.CommandType = CommandType.StoredProcedure;

            dcmd.Parameters.AddWithValue("@OrderDtl_ID", orderDetail.OrderDtl_ID);
            dcmd.Parameters.AddWithValue("@OrderDtl_Stuff_Ref", orderDetail.OrderDtl_Stuff_Ref);
            dcmd.Parameters.AddWithValue("@OrderDtl_Count", orderDetail.OrderDtl_Count);
            dcmd.Parameters.AddWithValue("@OrderDtl_UnitPrice", orderDetail.OrderDtl_UnitPrice);
            dcmd.Parameters.AddWithValue("@OrderDtl_Discount", orderDetail.OrderDtl_Discount);
            dcmd.Parameters.AddWithValue("@OrderDtl_Description", (object)orderDetail.OrderDtl_Description ?? DBNull.Value);
            dcmd.Parameters.AddWithValue("@OrderDtl_AddedTax", orderDetail.OrderDtl_AddedTax);

            con.Open();

            // The row count that ExecuteNonQuery returns is not used, so an OrderDtl_ID matching
            // no row returns normally.
            dcmd.ExecuteNonQuery();
            
            con.Close();
        }

        /// <summary>
        /// SELECT ALL RECORD OF OrderDetails
        /// </summary>
        /// <returns>DataTable DT CONTAINING ALL RECORDS OF OrderDetails</returns>
        public static System.Data.DataTable SelectAllOrderDetailsDT(Int64 OrderDtl_Order_Ref)
        {
            // The table is named after the procedure. Fill creates its columns from the result
            // set, so column names and types follow what the procedure returns rather than the
            // OrderDetails properties.
            var DT = new System.Data.DataTable("SelectAllOrderDetails");

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand dcmd = new SqlCommand("SelectAllOrderDetails", con);
            dcmd.CommandType = CommandType.StoredProcedure;
            dcmd.Parameters.AddWithValue("@OrderDtl_Order_Ref", OrderDtl_Order_Ref);

            SqlDataAdapter da = new SqlDataAdapter(dcmd);

            // Populate DataTable With all OrderDetails
            con.Open();

            // Because the connection is already open, Fill uses it and leaves it open, and the
            // explicit Close below releases it. Had the connection been closed, Fill would have
            // opened and closed it itself.
            da.Fill(DT);

            con.Close();

            // The returned table is disconnected and keeps its rows after the connection closes.
            return DT;
        }

        /// <summary>
        /// SELECT ALL RECORD OF OrderDetails
        /// </summary>
        /// <returns>List CONTAINING ALL RECORDS OF OrderDetails</returns>
        public static List<OrderDetails> SelectAllOrderDetails(Int64 OrderDtl_Order_Ref)
        {
            // Returns an empty list when the order has no lines; otherwise each row becomes one
            // OrderDetails with isNew set to false.
            List<OrderDetails> result = new List<OrderDetails>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand dcmd = new SqlCommand("SelectAllOrderDetails", con);
            dcmd.CommandType = CommandType.StoredProcedure;
            dcmd.Parameters.AddWithValue("@OrderDtl_Order_Ref", OrderDtl_Order_Ref);

            con.Open();

            SqlDataReader dreader = dcmd.ExecuteReader();

            while (dreader.Read())
            {
                OrderDetails item = new OrderDetails();
                // Every column read here must be present in the result set, NULL or not, or the
                // indexer throws. A NULL number leaves 0, so a NULL discount and a zero discount
                // look the same.
                if (dreader["OrderDtl_Count"] != DBNull.Value)
                    item.OrderDtl_Count = Convert.ToInt32(dreader["OrderDtl_Count"]);
                if (dreader["OrderDtl_AddedTax"] != DBNull.Value)
                    item.OrderDtl_AddedTax = Convert.ToInt32(dreader["OrderDtl_AddedTax"]);
                if (dreader["OrderDtl_UnitPrice"] != DBNull.Value)
                    item.OrderDtl_UnitPrice = Convert.ToDecimal(dreader["OrderDtl_UnitPrice"]);
                if (dreader["OrderDtl_Discount"] != DBNull.Value)
                    item.OrderDtl_Discount = Convert.ToDecimal(dreader["OrderDtl_Discount"]);
                if (dreader["OrderDtl_ID"] != DBNull.Value)
                    item.OrderDtl_ID = Convert.ToInt64(dreader["OrderDtl_ID"]);
                if (dreader["OrderDtl_Order_Ref"] != DBNull.Value)
                    item.OrderDtl_Order_Ref = Convert.ToInt64(dreader["OrderDtl_Order_Ref"]);
                if (dreader["OrderDtl_Stuff_Ref"] != DBNull.Value)
                    item.OrderDtl_Stuff_Ref = Convert.ToInt64(dreader["OrderDtl_Stuff_Ref"]);
                if (dreader["OrderDtl_Description"] != DBNull.Value)
                    item.OrderDtl_Description = Convert.ToString(dreader["OrderDtl_Description"]);
                if (dreader["OrderDtl_RemainCount"] != DBNull.Value)
                    item.OrderDtl_RemainCount = Convert.ToInt32(dreader["OrderDtl_RemainCount"]);
                // The final price is taken as the database returns it, not computed here from
                // count, unit price, discount and tax.
                if (dreader["OrderDtl_FinalPrice"] != DBNull.Value)
                    item.OrderDtl_FinalPrice = Convert.ToDecimal(dreader["OrderDtl_FinalPrice"]);
                if (dreader["Stuff_Name"] != DBNull.Value)
                    item.Stuff_Name = Convert.ToString(dreader["Stuff_Name"]);
                if (dreader["Stuff_Code"] != DBNull.Value)
                    item.Stuff_Code = Convert.ToString(dreader["Stuff_Code"]);
                item.isNew = false;

                result.Add(item);
            }

            dreader.Close();
            con.Close();

            return result;
        }

        /// <summary>
        /// SELECT RECORD OF OrderDetails
        /// </summary>
        /// <returns>OrderDetails obj</returns>
        public static OrderDetails SelectOrderDetails(Int64 OrderDtl_ID)
        {
            // Created before the query so the method always returns an object. If no row matches,
            // every field keeps its default and OrderDtl_ID is 0.
            OrderDetails item = new OrderDetails();

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand dcmd = new SqlCommand("SelectOrderDetails", con);
            dcmd.CommandType = CommandType.StoredProcedure;
            dcmd.Parameters.AddWithValue("@OrderDtl_ID", OrderDtl_ID);

            con.Open();

            SqlDataReader dreader = dcmd.ExecuteReader();

            // Only the first row is read; any further rows the procedure returns are ignored.
            if (dreader.Read())
            {
                if (dreader["OrderDtl_Count"] != DBNull.Value)
                    item.OrderDtl_Count = Convert.ToInt32(dreader["OrderDtl_Count"]);
                if (dreader["OrderDtl_AddedTax"] != DBNull.Value)
                    item.OrderDtl_AddedTax = Convert.ToInt32(dreader["OrderDtl_AddedTax"]);
                if (dreader["OrderDtl_RemainCount"] != DBNull.Value)
                    item.OrderDtl_RemainCount = Convert.ToInt32(dreader["OrderDtl_RemainCount"]);
                if (dreader["OrderDtl_UnitPrice"] != DBNull.Value)
                    item.OrderDtl_UnitPrice = Convert.ToDecimal(dreader["OrderDtl_UnitPrice"]);
                if (dreader["OrderDtl_Discount"] != DBNull.Value)
                    item.OrderDtl_Discount = Convert.ToDecimal(dreader["OrderDtl_Discount"]);
                if (dreader["OrderDtl_ID"] != DBNull.Value)
                    item.OrderDtl_ID = Convert.ToInt64(dreader["OrderDtl_ID"]);
                if (dreader["OrderDtl_Order_Ref"] != DBNull.Value)
                    item.OrderDtl_Order_Ref = Convert.ToInt64(dreader["OrderDtl_Order_Ref"]);
                if (dreader["OrderDtl_Stuff_Ref"] != DBNull.Value)
                    item.OrderDtl_Stuff_Ref = Convert.ToInt64(dreader["OrderDtl_Stuff_Ref"]);
                if (dreader["OrderDtl_Description"] != DBNull.Value)
                    item.OrderDtl_Description = Convert.ToString(dreader["OrderDtl_Description"]);
                if (dreader["OrderDtl_FinalPrice"] != DBNull.Value)
                    item.OrderDtl_FinalPrice = Convert.ToDecimal(dreader["OrderDtl_FinalPrice"]);
                if (dreader["Stuff_Name"] != DBNull.Value)
                    item.Stuff_Name = Convert.ToString(dreader["Stuff_Name"]);
                if (dreader["Stuff_Code"] != DBNull.Value)
                    item.Stuff_Code = Convert.ToString(dreader["Stuff_Code"]);
            }

            dreader.Close();
            con.Close();

            return item;
        }

        /// <summary>
        /// SELECT PreRegister ORDER DETAIL BY Registration_ID
        /// </summary>
        public static List<OrderDetails> SelectRegistrationOrderDetails(Int64 Registration_ID)
        {
            // Maps the same columns as SelectAllOrderDetails except OrderDtl_RemainCount, which
            // stays 0. It also does not set isNew, which stays false.
            List<OrderDetails> result = new List<OrderDetails>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand dcmd = new SqlCommand("SelectRegistrationOrderDetails", con);
            dcmd.CommandType = CommandType.StoredProcedure;
            dcmd.Parameters.AddWithValue("@Registration_ID", Registration_ID);

            con.Open();

            SqlDataReader dreader = dcmd.ExecuteReader();

            // One OrderDetails per row, kept in the order the procedure returns them; no rows
            // gives an empty list.
            while (dreader.Read())
            {
                OrderDetails item = new OrderDetails();
                if (dreader["OrderDtl_Count"] != DBNull.Value)
                    item.OrderDtl_Count = Convert.ToInt32(dreader["OrderDtl_Count"]);
                if (dreader["OrderDtl_AddedTax"] != DBNull.Value)
                    item.OrderDtl_AddedTax = Convert.ToInt32(dreader["OrderDtl_AddedTax"]);
                if (dreader["OrderDtl_UnitPrice"] != DBNull.Value)
                    item.OrderDtl_UnitPrice = Convert.ToDecimal(dreader["OrderDtl_UnitPrice"]);
                if (dreader["OrderDtl_Discount"] != DBNull.Value)
                    item.OrderDtl_Discount = Convert.ToDecimal(dreader["OrderDtl_Discount"]);
                if (dreader["OrderDtl_FinalPrice"] != DBNull.Value)
                    item.OrderDtl_FinalPrice = Convert.ToDecimal(dreader["OrderDtl_FinalPrice"]);
                if (dreader["OrderDtl_ID"] != DBNull.Value)
                    item.OrderDtl_ID = Convert.ToInt64(dreader["OrderDtl_ID"]);
                if (dreader["OrderDtl_Order_Ref"] != DBNull.Value)
                    item.OrderDtl_Order_Ref = Convert.ToInt64(dreader["OrderDtl_Order_Ref"]);
                if (dreader["OrderDtl_Stuff_Ref"] != DBNull.Value)
                    item.OrderDtl_Stuff_Ref = Convert.ToInt64(dreader["OrderDtl_Stuff_Ref"]);
                if (dreader["OrderDtl_Description"] != DBNull.Value)
                    item.OrderDtl_Description = Convert.ToString(dreader["OrderDtl_Description"]);
                if (dreader["Stuff_Code"] != DBNull.Value)
                    item.Stuff_Code = Convert.ToString(dreader["Stuff_Code"]);
                if (dreader["Stuff_Name"] != DBNull.Value)
                    item.Stuff_Name = Convert.ToString(dreader["Stuff_Name"]);

                result.Add(item);
            }

            dreader.Close();
            con.Close();

            return result;
        }

        /// <summary>
        /// SELECT PreRegister ORDER DETAIL BY Registration_ID
        /// </summary>
        /// <returns>DataTable DT CONTAINING ALL RECORDS OF SPECIFIED PreRegister</returns>
        public static System.Data.DataTable SelectRegistrationOrderDetailsDT(Int64 Registration_ID)
        {
            // Same steps as SelectAllOrderDetailsDT, but the rows are the lines linked to
            // Registration_ID, and the table is named after that procedure.
            var DT = new System.Data.DataTable("SelectRegistrationOrderDetails");

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand dcmd = new SqlCommand("SelectRegistrationOrderDetails", con);
            dcmd.CommandType = CommandType.StoredProcedure;
            dcmd.Parameters.AddWithValue("@Registration_ID", Registration_ID);

            SqlDataAdapter da = new SqlDataAdapter(dcmd);

            // Populate DataTable With all OrderDetails
            con.Open();

            // Fill appends to DT; since DT is new, the result holds only this call's rows.
            da.Fill(DT);

            con.Close();

            return DT;
        }
    }
}
