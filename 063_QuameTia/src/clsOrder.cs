/*
 * Maps rows of the order table and the order-detail table to plain objects, and moves them to and
 * from SQL Server mostly through stored procedures named after each action. Each static method
 * builds its own SqlConnection from the DefaultConnection connection string in configuration, runs
 * one command, and closes the connection. No state is shared between calls, so the methods can be
 * called in any order. The insert writes the new key back into the caller's object. The readers
 * copy each non-null column into a fresh object, and a null column or a missing row leaves the C#
 * default in place. The two boolean checks and the final-price lookup each read only the first
 * column of the first row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;
using System.Web.ApplicationServices;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Data.SqlClient;
using System.Data.SqlTypes;
namespace QuameTia
{
    /// <summary>
    ///table:Str_Order
    /// </summary>
    public class Str_Order
    {
        #region properties
                 /// <summary>
                 /// Key of the order row. On a new object it stays 0 until InsertStr_Order stores
                 /// the procedure's return value here. It is also 0 on the object SelectStr_Order
                 /// returns when no row matches.
                 /// </summary>
                 public long         Order_ID { get; set; }

                 /// <summary>
                 /// Together with Order_Number, this picks the row in SelectStr_OrderByNumber.
                 /// Together with Order_Year_Ref, it scopes SelectStr_OrderMaxNumber.
                 /// </summary>
                 public long         Order_Branch_Ref { get; set; }

                 public long         Order_Year_Ref { get; set; }

                 public long         Order_Customer_Ref { get; set; }

                 /// <summary>
                 /// Nullable reference. A null value is written as DBNull on insert and update, and
                 /// it stays null after a read when the column is null.
                 /// </summary>
                 public long?         Order_Department_Ref { get; set; }

                 /// <summary>
                 /// Nullable like Order_Department_Ref. Null is sent as DBNull and read back as
                 /// null.
                 /// </summary>
                 public long?         Order_Term_Ref { get; set; }

                 public long         Order_User_Ref { get; set; }

                 /// <summary>
                 /// Sent on insert but not among the parameters of UpdateStr_Order, so an update
                 /// call does not pass a changed value for it. SelectStr_OrderRegistration returns
                 /// the orders for a registration id.
                 /// </summary>
                 public long?         Order_Registration_Ref { get; set; }

                 /// <summary>
                 /// Handled the same way as Order_Registration_Ref: sent on insert, not passed by
                 /// UpdateStr_Order, and read back by SelectStr_OrderWaitingList.
                 /// </summary>
                 public long?         Order_WaitingList_Ref { get; set; }

                 /// <summary>
                 /// Nothing in this class generates this number; insert sends whatever the caller
                 /// set. SelectStr_OrderMaxNumber reads a number per year and branch from the
                 /// database.
                 /// </summary>
                 public long         Order_Number { get; set; }

                 /// <summary>
                 /// Not nullable, so it stays DateTime.MinValue when a select finds no row or the
                 /// column is null.
                 /// </summary>
                 public DateTime         Order_Date { get; set; }

                 /// <summary>
                 /// A null description is written as DBNull, and a null column leaves this property
                 /// null after a read.
                 /// </summary>
                 public string         Order_Description { get; set; }

                 public bool         Order_Cancel { get; set; }

                 public bool         Order_Archive { get; set; }

                 /// <summary>
                 /// Stored and read as is. fncGetOrderFinalPrice computes its result inside the
                 /// database, not from these C# properties.
                 /// </summary>
                 public decimal         Order_Fare { get; set; }

                 public decimal         Order_Prepayment { get; set; }

                 public decimal         Order_Discount { get; set; }

                 /// <summary>
                 /// Held as an int and read with Convert.ToInt32, unlike Order_Discount, which is a
                 /// decimal.
                 /// </summary>
                 public int         Order_PercDiscount { get; set; }

                 public bool         Order_Ok { get; set; }


        #endregion

        #region static methods
                      /// <summary>
                      /// Deletes one order by key and returns what ExecuteNonQuery reports. That is
                      /// the number of affected rows, or -1 if the procedure switches off row
                      /// counts. It does not call CanDeleteStr_Order first; the caller does that if
                      /// needed.
                      /// </summary>
                      public static int DeleteStr_Order (long Order_ID)
                        {
                            // Each method opens its own connection. ADO.NET pooling by connection
                            // string keeps these repeated opens cheap.
                            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                            SqlCommand cmd = new SqlCommand("DeleteStr_Order",con) {CommandType =CommandType.StoredProcedure};
                       cmd.Parameters.AddWithValue("@Order_ID", Order_ID);
                            con.Open();
                            // The count comes from the stored procedure's statements, so a key
                            // that matches nothing usually gives 0.
                            int res = cmd.ExecuteNonQuery();
                            con.Close();
                            return res;
                        }
                      /// <summary>
                      /// Inserts the order through the InsertStr_Order procedure, then stores the
                      /// new key in order.Order_ID. The caller's object is changed in place, so the
                      /// same instance can be used afterwards, for example to update it.
                      /// </summary>
                      public static void InsertStr_Order (ref Str_Order order)
                        {
                            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                            SqlCommand cmd = new SqlCommand("InsertStr_Order",con) {CommandType =CommandType.StoredProcedure};
                            // The parameter names must match the procedure's declared parameters.
                            // AddWithValue infers each SQL type from the C# value.
                            cmd.Parameters.AddWithValue("@Order_Branch_Ref", order.Order_Branch_Ref);
                            cmd.Parameters.AddWithValue("@Order_Year_Ref", order.Order_Year_Ref);
                            cmd.Parameters.AddWithValue("@Order_Customer_Ref", order.Order_Customer_Ref);
                            cmd.Parameters.AddWithValue("@Order_User_Ref", order.Order_User_Ref);
                            // The cast to object is needed because long? and DBNull have no common
                            // type for ??. Boxing a null long? gives a null reference, so ?? picks
                            // DBNull.Value, while a value such as 5 is sent as 5.
                            cmd.Parameters.AddWithValue("@Order_Department_Ref", (object)order.Order_Department_Ref ?? DBNull.Value);
                            cmd.Parameters.AddWithValue("@Order_Term_Ref", (object)order.Order_Term_Ref ?? DBNull.Value);
                            cmd.Parameters.AddWithValue("@Order_Registration_Ref", (object)order.Order_Registration_Ref ?? DBNull.Value);
                            cmd.Parameters.AddWithValue("@Order_WaitingList_Ref", (object)order.Order_WaitingList_Ref ?? DBNull.Value);
                            cmd.Parameters.AddWithValue("@Order_Number", order.Order_Number);
                            cmd.Parameters.AddWithValue("@Order_Date", order.Order_Date);
                            // A null string would leave the parameter without a value, so null is
                            // turned into DBNull to send SQL NULL.
                            cmd.Parameters.AddWithValue("@Order_Description", (object)order.Order_Description ?? DBNull.Value);
                            cmd.Parameters.AddWithValue("@Order_Cancel", order.Order_Cancel);
                            cmd.Parameters.AddWithValue("@Order_Archive", order.Order_Archive);
                            cmd.Parameters.AddWithValue("@Order_Fare", order.Order_Fare);
                            cmd.Parameters.AddWithValue("@Order_Prepayment", order.Order_Prepayment);
                            cmd.Parameters.AddWithValue("@Order_Discount", order.Order_Discount);
                            cmd.Parameters.AddWithValue("@Order_PercDiscount", order.Order_PercDiscount);
                            cmd.Parameters.AddWithValue("@Order_Ok", order.Order_Ok);

                            // The key comes back as the procedure's RETURN value, not as a result
                            // set. This parameter with Direction ReturnValue receives it.
                            SqlParameter prm = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
                            prm.Direction = ParameterDirection.ReturnValue;
                            cmd.Parameters.Add(prm);
                            con.Open();
                            // ExecuteNonQuery ignores any rows the procedure selects. Only the
                            // return parameter carries data back.
                            cmd.ExecuteNonQuery();
                            // The return value is filled once execution completes, so it is read
                            // here. If the procedure returns 42, order.Order_ID becomes 42.
                            order.Order_ID = Convert.ToInt64(prm.Value);
                            con.Close();
                        }
                      /// <summary>
                      /// Overwrites the row whose key is order.Order_ID with the object's values. A
                      /// key of 0, as on a never-inserted object, matches whatever the procedure
                      /// finds for 0.
                      /// </summary>
                      public static void UpdateStr_Order (Str_Order order)
                        {
                            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                            SqlCommand cmd = new SqlCommand("UpdateStr_Order",con) {CommandType =CommandType.StoredProcedure};
                            // Order_ID only selects the row; it is not a value being changed.
                            cmd.Parameters.AddWithValue("@Order_ID", order.Order_ID);
                            cmd.Parameters.AddWithValue("@Order_Branch_Ref", order.Order_Branch_Ref);
                            cmd.Parameters.AddWithValue("@Order_Year_Ref", order.Order_Year_Ref);
                            cmd.Parameters.AddWithValue("@Order_Customer_Ref", order.Order_Customer_Ref);
                            cmd.Parameters.AddWithValue("@Order_User_Ref", order.Order_User_Ref);
                            cmd.Parameters.AddWithValue("@Order_Department_Ref", (object)order.Order_Department_Ref ?? DBNull.Value);
                            cmd.Parameters.AddWithValue("@Order_Term_Ref", (object)order.Order_Term_Ref ?? DBNull.Value);
                            // The list goes straight from the term reference to Order_Number. The
                            // registration and waiting-list references are not among the
                            // parameters sent.
                            cmd.Parameters.AddWithValue("@Order_Number", order.Order_Number);
                            cmd.Parameters.AddWithValue("@Order_Date", order.Order_Date);
                            cmd.Parameters.AddWithValue("@Order_Description", (object)order.Order_Description ?? DBNull.Value);
                            cmd.Parameters.AddWithValue("@Order_Cancel", order.Order_Cancel);
                            cmd.Parameters.AddWithValue("@Order_Archive", order.Order_Archive);
                            cmd.Parameters.AddWithValue("@Order_Fare", order.Order_Fare);
                            cmd.Parameters.AddWithValue("@Order_Prepayment", order.Order_Prepayment);
                            cmd.Parameters.AddWithValue("@Order_Discount", order.Order_Discount);
                            cmd.Parameters.AddWithValue("@Order_PercDiscount", order.Order_PercDiscount);
                            cmd.Parameters.AddWithValue("@Order_Ok", order.Order_Ok);

                            con.Open();
                            // The affected-row count is discarded, so the caller cannot tell from
                            // this call whether a row matched.
                            cmd.ExecuteNonQuery();
                            con.Close();
                        }
                      /// <summary>
                      /// Loads one order by key. When no row is returned, the result is a new
                      /// object with Order_ID 0 and defaults elsewhere, never null, so callers test
                      /// the key rather than null.
                      /// </summary>
                      public static Str_Order SelectStr_Order(long Order_ID)
                        {
                            // Created before the query so that an empty result still yields an
                            // object.
                            Str_Order order= new Str_Order () ;
                            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                            SqlCommand cmd = new SqlCommand("SelectStr_Order",con) {CommandType =CommandType.StoredProcedure};
                            cmd.Parameters.AddWithValue("@Order_ID", Order_ID);
                            con.Open();
                            // The reader looks up columns by name. The procedure must return every
                            // column named below, or the indexer throws.
                            SqlDataReader reader = cmd.ExecuteReader();
                            // Only the first row is read, even if the procedure returns more.
                            if (reader.Read())
                            {
                                    // Each column is copied only when it is not DBNull. A null
                                    // non-nullable column leaves 0, false or DateTime.MinValue,
                                    // and a null nullable column leaves null.
                                    if (reader["Order_PercDiscount"] != DBNull.Value)
                                        order.Order_PercDiscount = Convert.ToInt32(reader["Order_PercDiscount"]);
                                    if (reader["Order_Fare"] != DBNull.Value)
                                        order.Order_Fare = Convert.ToDecimal(reader["Order_Fare"]);
                                    if (reader["Order_Prepayment"] != DBNull.Value)
                                        order.Order_Prepayment = Convert.ToDecimal(reader["Order_Prepayment"]);
                                    if (reader["Order_Discount"] != DBNull.Value)
                                        order.Order_Discount = Convert.ToDecimal(reader["Order_Discount"]);
                                    if (reader["Order_Date"] != DBNull.Value)
                                        order.Order_Date = Convert.ToDateTime(reader["Order_Date"]);
                                    if (reader["Order_Cancel"] != DBNull.Value)
                                        order.Order_Cancel = Convert.ToBoolean(reader["Order_Cancel"]);
                                    if (reader["Order_Archive"] != DBNull.Value)
                                        order.Order_Archive = Convert.ToBoolean(reader["Order_Archive"]);
                                    if (reader["Order_Ok"] != DBNull.Value)
                                        order.Order_Ok = Convert.ToBoolean(reader["Order_Ok"]);
                                    // The key is read from the row like any other column. If it
                                    // were null, the object would keep 0 and look like a not-found
                                    // order.
                                    if (reader["Order_ID"] != DBNull.Value)
                                        order.Order_ID = Convert.ToInt64(reader["Order_ID"]);
                                    if (reader["Order_Branch_Ref"] != DBNull.Value)
                                        order.Order_Branch_Ref = Convert.ToInt64(reader["Order_Branch_Ref"]);
                                    if (reader["Order_Year_Ref"] != DBNull.Value)
                                        order.Order_Year_Ref = Convert.ToInt64(reader["Order_Year_Ref"]);
                                    if (reader["Order_Customer_Ref"] != DBNull.Value)
                                        order.Order_Customer_Ref = Convert.ToInt64(reader["Order_Customer_Ref"]);
                                    if (reader["Order_Department_Ref"] != DBNull.Value)
                                        order.Order_Department_Ref = Convert.ToInt64(reader["Order_Department_Ref"]);
                                    if (reader["Order_Term_Ref"] != DBNull.Value)
                                        order.Order_Term_Ref = Convert.ToInt64(reader["Order_Term_Ref"]);
                                    if (reader["Order_User_Ref"] != DBNull.Value)
                                        order.Order_User_Ref = Convert.ToInt64(reader["Order_User_Ref"]);
                                    if (reader["Order_Registration_Ref"] != DBNull.Value)
                                        order.Order_Registration_Ref = Convert.ToInt64(reader["Order_Registration_Ref"]);
                                    if (reader["Order_WaitingList_Ref"] != DBNull.Value)
                                        order.Order_WaitingList_Ref = Convert.ToInt64(reader["Order_WaitingList_Ref"]);
                                    if (reader["Order_Number"] != DBNull.Value)
                                        order.Order_Number = Convert.ToInt64(reader["Order_Number"]);
                                    if (reader["Order_Description"] != DBNull.Value)
                                        order.Order_Description = Convert.ToString(reader["Order_Description"]);
                            }
                            // The reader is closed before the connection, the order ADO.NET
                            // expects while a reader is open on it.
                            reader.Close();
                            con.Close();
                            return order;
                        }
                     /// <summary>
                     /// Finds an order by its number within a branch. The same number can exist
                     /// under different branches, so both values are sent. As with SelectStr_Order,
                     /// a miss returns a default object with Order_ID 0.
                     /// </summary>
                     public static Str_Order SelectStr_OrderByNumber(long Order_Number,long Order_Branch_Ref)
                        {
                            Str_Order order= new Str_Order () ;
                            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                            SqlCommand cmd = new SqlCommand("SelectStr_OrderByNumber",con) {CommandType =CommandType.StoredProcedure};
                            cmd.Parameters.AddWithValue("@Order_Number", Order_Number);
                            cmd.Parameters.AddWithValue("@Order_Branch_Ref", Order_Branch_Ref);
                            con.Open();
                            SqlDataReader reader = cmd.ExecuteReader();
                            // Only the first match is mapped. If more than one row shares this
                            // number and branch, the rest are ignored.
                            if (reader.Read())
                            {
                                    if (reader["Order_PercDiscount"] != DBNull.Value)
                                        order.Order_PercDiscount = Convert.ToInt32(reader["Order_PercDiscount"]);
                                    if (reader["Order_Fare"] != DBNull.Value)
                                        order.Order_Fare = Convert.ToDecimal(reader["Order_Fare"]);
                                    if (reader["Order_Prepayment"] != DBNull.Value)
                                        order.Order_Prepayment = Convert.ToDecimal(reader["Order_Prepayment"]);
                                    if (reader["Order_Discount"] != DBNull.Value)
                                        order.Order_Discount = Convert.ToDecimal(reader["Order_Discount"]);
                                    if (reader["Order_Date"] != DBNull.Value)
                                        order.Order_Date = Convert.ToDateTime(reader["Order_Date"]);
                                    if (reader["Order_Cancel"] != DBNull.Value)
                                        order.Order_Cancel = Convert.ToBoolean(reader["Order_Cancel"]);
                                    if (reader["Order_Archive"] != DBNull.Value)
                                        order.Order_Archive = Convert.ToBoolean(reader["Order_Archive"]);
                                    if (reader["Order_Ok"] != DBNull.Value)
                                        order.Order_Ok = Convert.ToBoolean(reader["Order_Ok"]);
                                    // Order_ID is filled from the row. It is the reliable way to
                                    // tell a found order from the default one returned on a miss.
                                    if (reader["Order_ID"] != DBNull.Value)
                                        order.Order_ID = Convert.ToInt64(reader["Order_ID"]);
                                    if (reader["Order_Branch_Ref"] != DBNull.Value)
                                        order.Order_Branch_Ref = Convert.ToInt64(reader["Order_Branch_Ref"]);
                                    if (reader["Order_Year_Ref"] != DBNull.Value)
                                        order.Order_Year_Ref = Convert.ToInt64(reader["Order_Year_Ref"]);
                                    if (reader["Order_Customer_Ref"] != DBNull.Value)
                                        order.Order_Customer_Ref = Convert.ToInt64(reader["Order_Customer_Ref"]);
                                    if (reader["Order_Department_Ref"] != DBNull.Value)
                                        order.Order_Department_Ref = Convert.ToInt64(reader["Order_Department_Ref"]);
                                    if (reader["Order_Term_Ref"] != DBNull.Value)
                                        order.Order_Term_Ref = Convert.ToInt64(reader["Order_Term_Ref"]);
                                    if (reader["Order_User_Ref"] != DBNull.Value)
                                        order.Order_User_Ref = Convert.ToInt64(reader["Order_User_Ref"]);
                                    if (reader["Order_Registration_Ref"] != DBNull.Value)
                                        order.Order_Registration_Ref = Convert.ToInt64(reader["Order_Registration_Ref"]);
                                    if (reader["Order_WaitingList_Ref"] != DBNull.Value)
                                        order.Order_WaitingList_Ref = Convert.ToInt64(reader["Order_WaitingList_Ref"]);
                                    if (reader["Order_Number"] != DBNull.Value)
                                        order.Order_Number = Convert.ToInt64(reader["Order_Number"]);
                                    if (reader["Order_Description"] != DBNull.Value)
                                        order.Order_Description = Convert.ToString(reader["Order_Description"]);
                            }
                            reader.Close();
                            con.Close();
                            return order;
                        }

                     /// <summary>
                     /// Returns every order the SelectStr_OrderRegistration procedure yields for a
                     /// registration id. No rows gives an empty list, not null.
                     /// </summary>
                     public static List<Str_Order> SelectStr_OrderRegistration(long Registration_ID)
                        {
                            List<Str_Order> orderList = new List<Str_Order>();
                            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                            SqlCommand cmd = new SqlCommand("SelectStr_OrderRegistration",con) {CommandType =CommandType.StoredProcedure};
                            // The parameter is named @Registration_ID, not
                            // @Order_Registration_Ref, so it must match the procedure's own name
                            // for it.
                            cmd.Parameters.AddWithValue("@Registration_ID",Registration_ID);
                            con.Open();
                            SqlDataReader reader = cmd.ExecuteReader();
                            // Reads all rows; each iteration maps one row.
                            while (reader.Read())
                            {
                                // A new object per row keeps each list entry separate. Reusing one
                                // instance would make every entry equal the last row.
                                Str_Order order= new Str_Order () ;
                                    if (reader["Order_PercDiscount"] != DBNull.Value)
                                        order.Order_PercDiscount = Convert.ToInt32(reader["Order_PercDiscount"]);
                                    if (reader["Order_Fare"] != DBNull.Value)
                                        order.Order_Fare = Convert.ToDecimal(reader["Order_Fare"]);
                                    if (reader["Order_Prepayment"] != DBNull.Value)
                                        order.Order_Prepayment = Convert.ToDecimal(reader["Order_Prepayment"]);
                                    if (reader["Order_Discount"] != DBNull.Value)
                                        order.Order_Discount = Convert.ToDecimal(reader["Order_Discount"]);
                                    if (reader["Order_Date"] != DBNull.Value)
                                        order.Order_Date = Convert.ToDateTime(reader["Order_Date"]);
                                    if (reader["Order_Cancel"] != DBNull.Value)
                                        order.Order_Cancel = Convert.ToBoolean(reader["Order_Cancel"]);
                                    if (reader["Order_Archive"] != DBNull.Value)
                                        order.Order_Archive = Convert.ToBoolean(reader["Order_Archive"]);
                                    if (reader["Order_Ok"] != DBNull.Value)
                                        order.Order_Ok = Convert.ToBoolean(reader["Order_Ok"]);
                                    if (reader["Order_ID"] != DBNull.Value)
                                        order.Order_ID = Convert.ToInt64(reader["Order_ID"]);
                                    if (reader["Order_Branch_Ref"] != DBNull.Value)
                                        order.Order_Branch_Ref = Convert.ToInt64(reader["Order_Branch_Ref"]);
                                    if (reader["Order_Year_Ref"] != DBNull.Value)
                                        order.Order_Year_Ref = Convert.ToInt64(reader["Order_Year_Ref"]);
                                    if (reader["Order_Customer_Ref"] != DBNull.Value)
                                        order.Order_Customer_Ref = Convert.ToInt64(reader["Order_Customer_Ref"]);
                                    // The column mapping matches SelectStr_Order's, only in a
                                    // slightly different order. The order of these assignments
                                    // does not affect the result.
                                    if (reader["Order_User_Ref"] != DBNull.Value)
                                        order.Order_User_Ref = Convert.ToInt64(reader["Order_User_Ref"]);
                                    if (reader["Order_Department_Ref"] != DBNull.Value)
                                        order.Order_Department_Ref = Convert.ToInt64(reader["Order_Department_Ref"]);
                                    if (reader["Order_Term_Ref"] != DBNull.Value)
                                        order.Order_Term_Ref = Convert.ToInt64(reader["Order_Term_Ref"]);
                                    if (reader["Order_Registration_Ref"] != DBNull.Value)
                                        order.Order_Registration_Ref = Convert.ToInt64(reader["Order_Registration_Ref"]);
                                    if (reader["Order_WaitingList_Ref"] != DBNull.Value)
                                        order.Order_WaitingList_Ref = Convert.ToInt64(reader["Order_WaitingList_Ref"]);
                                    if (reader["Order_Number"] != DBNull.Value)
                                        order.Order_Number = Convert.ToInt64(reader["Order_Number"]);
                                    if (reader["Order_Description"] != DBNull.Value)
                                        order.Order_Description = Convert.ToString(reader["Order_Description"]);
                                // Rows are added in the order the procedure returns them; no
                                // sorting happens here.
                                orderList.Add(order);
                            }
                            reader.Close();
                            con.Close();
                            return orderList;
                        }
                     /// <summary>
                     /// Same shape as SelectStr_OrderRegistration, but filtered by a waiting-list
                     /// id through the SelectStr_OrderWaitingList procedure. It returns an empty
                     /// list when nothing matches.
                     /// </summary>
                     public static List<Str_Order> SelectStr_OrderWaitingList(long WaitingList_ID)
                        {
                            List<Str_Order> orderList = new List<Str_Order>();
                            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                            SqlCommand cmd = new SqlCommand("SelectStr_OrderWaitingList",con) {CommandType =CommandType.StoredProcedure};
                            // The parameter is named @WaitingList_ID to match that procedure.
                            cmd.Parameters.AddWithValue("@WaitingList_ID",WaitingList_ID);
                            con.Open();
                            SqlDataReader reader = cmd.ExecuteReader();
                            while (reader.Read())
                            {
                                // A fresh object per row, as in the registration list.
                                Str_Order order= new Str_Order () ;
                                    if (reader["Order_PercDiscount"] != DBNull.Value)
                                        order.Order_PercDiscount = Convert.ToInt32(reader["Order_PercDiscount"]);
                                    if (reader["Order_Fare"] != DBNull.Value)
                                        order.Order_Fare = Convert.ToDecimal(reader["Order_Fare"]);
                                    if (reader["Order_Prepayment"] != DBNull.Value)
                                        order.Order_Prepayment = Convert.ToDecimal(reader["Order_Prepayment"]);
                                    if (reader["Order_Discount"] != DBNull.Value)
                                        order.Order_Discount = Convert.ToDecimal(reader["Order_Discount"]);
                                    if (reader["Order_Date"] != DBNull.Value)
                                        order.Order_Date = Convert.ToDateTime(reader["Order_Date"]);
                                    if (reader["Order_Cancel"] != DBNull.Value)
                                        order.Order_Cancel = Convert.ToBoolean(reader["Order_Cancel"]);
                                    if (reader["Order_Archive"] != DBNull.Value)
                                        order.Order_Archive = Convert.ToBoolean(reader["Order_Archive"]);
                                    if (reader["Order_Ok"] != DBNull.Value)
                                        order.Order_Ok = Convert.ToBoolean(reader["Order_Ok"]);
                                    if (reader["Order_ID"] != DBNull.Value)
                                        order.Order_ID = Convert.ToInt64(reader["Order_ID"]);
                                    if (reader["Order_Branch_Ref"] != DBNull.Value)
                                        order.Order_Branch_Ref = Convert.ToInt64(reader["Order_Branch_Ref"]);
                                    if (reader["Order_Year_Ref"] != DBNull.Value)
                                        order.Order_Year_Ref = Convert.ToInt64(reader["Order_Year_Ref"]);
                                    if (reader["Order_Customer_Ref"] != DBNull.Value)
                                        order.Order_Customer_Ref = Convert.ToInt64(reader["Order_Customer_Ref"]);
                                    if (reader["Order_User_Ref"] != DBNull.Value)
                                        order.Order_User_Ref = Convert.ToInt64(reader["Order_User_Ref"]);
                                    if (reader["Order_Department_Ref"] != DBNull.Value)
                                        order.Order_Department_Ref = Convert.ToInt64(reader["Order_Department_Ref"]);
                                    if (reader["Order_Term_Ref"] != DBNull.Value)
                                        order.Order_Term_Ref = Convert.ToInt64(reader["Order_Term_Ref"]);
                                    if (reader["Order_Registration_Ref"] != DBNull.Value)
                                        order.Order_Registration_Ref = Convert.ToInt64(reader["Order_Registration_Ref"]);
                                    if (reader["Order_WaitingList_Ref"] != DBNull.Value)
                                        order.Order_WaitingList_Ref = Convert.ToInt64(reader["Order_WaitingList_Ref"]);
                                    if (reader["Order_Number"] != DBNull.Value)
                                        order.Order_Number = Convert.ToInt64(reader["Order_Number"]);
                                    if (reader["Order_Description"] != DBNull.Value)
                                        order.Order_Description = Convert.ToString(reader["Order_Description"]);
                                // Each mapped row is appended, so the list length equals the
                                // number of rows returned.
                                orderList.Add(order);
                            }
                            reader.Close();
                            con.Close();
                            return orderList;
                        }
                      /// <summary>
                      /// Reads one number for a given year and branch from the
                      /// SelectStr_OrderMaxNumber procedure. Only the first column of the first row
                      /// is used.
                      /// </summary>
                      public static long SelectStr_OrderMaxNumber(long Order_Year_Ref,long Order_Branch_Ref)
                        {
                            // Stays 0 when the procedure returns no row.
                            long orderNumber = 0;
                            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                            SqlCommand cmd = new SqlCommand("SelectStr_OrderMaxNumber",con) {CommandType =CommandType.StoredProcedure};
                            cmd.Parameters.AddWithValue("@Order_Year_Ref",Order_Year_Ref);
                            cmd.Parameters.AddWithValue("@Order_Branch_Ref",Order_Branch_Ref);
                            con.Open();
                            SqlDataReader reader = cmd.ExecuteReader();
                            if (reader.Read())
                                orderNumber = Convert.ToInt64(reader[0]);
                            // The connection is closed directly, without a separate reader.Close
                            // call.
                            con.Close();
                            return orderNumber;
                        }

                     /// <summary>
                     /// Asks the database whether the order may be deleted. The rule lives in the
                     /// CanDeleteStr_Order procedure, and nothing here enforces it before
                     /// DeleteStr_Order.
                     /// </summary>
                     public static bool CanDeleteStr_Order(long Order_ID)
                        {
                        // Defaults to false, so an empty result means the order is treated as not
                        // deletable.
                        bool result  = false ;
                            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                            SqlCommand cmd = new SqlCommand("CanDeleteStr_Order",con) {CommandType =CommandType.StoredProcedure};
                            cmd.Parameters.AddWithValue("@Order_ID",Order_ID);
                            con.Open();
                            SqlDataReader reader = cmd.ExecuteReader();
                            if (reader.Read())
                                result = Convert.ToBoolean(reader[0]);
                            reader.Close();
                            con.Close();
                            return result;
                        }

       /// <summary>
       /// Gets an order's final price from the scalar database function dbo.fncGetOrderFinalPrice.
       /// The function is called through a SELECT, not a stored procedure.
       /// </summary>
       public static decimal fncGetOrderFinalPrice(long Order_ID)
                        {
                           decimal result = 0;
                            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                            // The command type stays Text because this is a SQL statement. The
                            // order id is still passed as a parameter, not concatenated into the
                            // text.
                            SqlCommand cmd = new SqlCommand("Select dbo.fncGetOrderFinalPrice(@Order_ID)",con);
                            cmd.Parameters.AddWithValue("@Order_ID",Order_ID);
                            con.Open();
                            // A SELECT of a scalar function yields one row with one column, which
                            // is read below.
                            SqlDataReader reader = cmd.ExecuteReader();

                            // If no row came back, result keeps its initial 0.
                            if (reader.Read())
                                result = Convert.ToDecimal(reader[0]);
                            
                            // The connection is closed directly, without a separate reader.Close
                            // call.
                            con.Close();
                            return result;
                        }

        #endregion


    }

       /// <summary>
    ///table:Str_OrderDtl
    /// </summary>
    public class Str_OrderDtl
    {
        #region properties
                 /// <summary>
                 /// Key of the detail row. The delete and can-delete methods below address a detail
                 /// line by this value.
                 /// </summary>
                 public long         OrderDtl_ID { get; set; }

                 /// <summary>
                 /// Key of the order this line belongs to, matching Str_Order.Order_ID.
                 /// </summary>
                 public long         OrderDtl_Order_Ref { get; set; }

                 /// <summary>
                 /// Reference to the item on this line, held as a long key.
                 /// </summary>
                 public long         OrderDtl_Stuff_Ref { get; set; }

                 /// <summary>
                 /// Quantity on the line, held as an int.
                 /// </summary>
                 public int         OrderDtl_Count { get; set; }

                 /// <summary>
                 /// Price for one unit, held as a decimal.
                 /// </summary>
                 public decimal         OrderDtl_UnitPrice { get; set; }

                 /// <summary>
                 /// Discount on the line, held as a decimal.
                 /// </summary>
                 public decimal         OrderDtl_Discount { get; set; }

                 /// <summary>
                 /// Free text for the line. It can be null, since it is a reference type with no
                 /// default value set here.
                 /// </summary>
                 public string         OrderDtl_Description { get; set; }

                 /// <summary>
                 /// Held as an int.
                 /// </summary>
                 public int         OrderDtl_AddedTax { get; set; }


        #endregion

        #region static methods
                      /// <summary>
                      /// Deletes one detail line by key and returns ExecuteNonQuery's count. The
                      /// count is -1 if the procedure switches off row counts. It does not check
                      /// CanDeleteStr_OrderDtl first.
                      /// </summary>
                      public static int DeleteStr_OrderDtl (long OrderDtl_ID)
                        {
                            // Opens its own connection from the DefaultConnection string, like
                            // every method in this file.
                            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                            SqlCommand cmd = new SqlCommand("DeleteStr_OrderDtl",con) {CommandType =CommandType.StoredProcedure};
                       cmd.Parameters.AddWithValue("@OrderDtl_ID", OrderDtl_ID);
                            con.Open();
                            // The count reflects the DeleteStr_OrderDtl procedure's statements, so
                            // a key that matches nothing usually gives 0.
                            int res = cmd.ExecuteNonQuery();
                            con.Close();
                            return res;
                        }
                     

                     /// <summary>
                     /// Asks the CanDeleteStr_OrderDtl procedure whether a detail line may be
                     /// deleted. It returns false when the procedure yields no row.
                     /// </summary>
                     public static bool CanDeleteStr_OrderDtl(long OrderDtl_ID)
                        {
                        // Starts as false, so only an explicit true-like value from the database
                        // allows deletion.
                        bool result  = false ;
                            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                            SqlCommand cmd = new SqlCommand("CanDeleteStr_OrderDtl",con) {CommandType =CommandType.StoredProcedure};
                            cmd.Parameters.AddWithValue("@OrderDtl_ID",OrderDtl_ID);
                            con.Open();
                            SqlDataReader reader = cmd.ExecuteReader();
                            if (reader.Read())
                                result = Convert.ToBoolean(reader[0]);
                            reader.Close();
                            con.Close();
                            return result;
                        }

       
        #endregion


    }
}
