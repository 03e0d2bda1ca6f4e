/*
 * Loads the discounts linked to one class through the SelectAllClassDiscount stored procedure and
 * turns each result row into a ClassDiscount object. The static method builds the command from the
 * DefaultConnection connection string and adds the two optional filters only when they have
 * values. It then reads every row and copies each non-null column into the matching property. A
 * column that comes back null leaves its property at the default, zero or null.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    public class ClassDiscount
    {
        public long ClassDiscountRel_ID { get; set; }
        public long ClassDiscountRel_Class_Ref { get; set; }
        public long ClassDiscountRel_DiscountType_Ref { get; set; }
        public float ClassDiscountRel_Amount { get; set; }
        public string DiscountType_Name { get; set; }
        public int DiscountType_Type { get; set; }
        public string DiscountType_Code { get; set; }
        public long DiscountType_Branch_Ref { get; set; }
        /// <summary>
        /// This is the only nullable property, so a row whose UserDiscountRel_ID column is null
        /// stays null here and is not confused with an ID of zero.
        /// </summary>
        public long? UserDiscountRel_ID { get; set; }
        public static List<ClassDiscount> SelectAllClassDiscount
			(
			long ClassDiscountRel_Class_Ref,
			long? UserDiscountRel_User_Ref = null,
			bool? DiscountType_Active = null
			)
        {
            List<ClassDiscount> myList = new List<ClassDiscount>();
            SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllClassDiscount", connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@ClassDiscountRel_Class_Ref", ClassDiscountRel_Class_Ref);
            // The parameter is left out rather than sent as DBNull, so the procedure's own default
            // for it applies; SQL Server rejects the call if the procedure declares no default.
            if (UserDiscountRel_User_Ref.HasValue)
            {
                cmd.Parameters.AddWithValue("@UserDiscountRel_User_Ref", UserDiscountRel_User_Ref);
            }
            if (DiscountType_Active.HasValue)
            {
                cmd.Parameters.AddWithValue("@DiscountType_Active", DiscountType_Active);
            }
            // The connection is opened before the try, so the finally block only ever closes a
            // connection that opened.
            connection.Open();
            try
            {
            SqlDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                // Every row must carry all nine named columns, including UserDiscountRel_ID when
                // no user filter is given, or the indexer throws IndexOutOfRangeException.
                ClassDiscount newClassDiscount = new ClassDiscount();
                // The DBNull check comes first because Convert.ToInt32 and the other numeric
                // conversions throw InvalidCastException on DBNull.Value.
                if (reader["DiscountType_Type"] != DBNull.Value)
                {
                    newClassDiscount.DiscountType_Type = Convert.ToInt32(reader["DiscountType_Type"]);
                }
                if (reader["ClassDiscountRel_Amount"] != DBNull.Value)
                {
                    // A float keeps about seven significant digits, so an amount of 1234567.89 is
                    // stored as 1234567.875.
                    newClassDiscount.ClassDiscountRel_Amount = Convert.ToSingle(reader["ClassDiscountRel_Amount"]);
                }
                if (reader["ClassDiscountRel_ID"] != DBNull.Value)
                {
                    newClassDiscount.ClassDiscountRel_ID = Convert.ToInt64(reader["ClassDiscountRel_ID"]);
                }
                if (reader["ClassDiscountRel_Class_Ref"] != DBNull.Value)
                {
                    newClassDiscount.ClassDiscountRel_Class_Ref = Convert.ToInt64(reader["ClassDiscountRel_Class_Ref"]);
                }
                if (reader["ClassDiscountRel_DiscountType_Ref"] != DBNull.Value)
                {
                    newClassDiscount.ClassDiscountRel_DiscountType_Ref = Convert.ToInt64(reader["ClassDiscountRel_DiscountType_Ref"]);
                }
                if (reader["UserDiscountRel_ID"] != DBNull.Value)
                {
                    newClassDiscount.UserDiscountRel_ID = Convert.ToInt64(reader["UserDiscountRel_ID"]);
                }
                if (reader["DiscountType_Branch_Ref"] != DBNull.Value)
                {
                    newClassDiscount.DiscountType_Branch_Ref = Convert.ToInt64(reader["DiscountType_Branch_Ref"]);
                }
                // For the string columns, the check leaves the property null when the column is
                // null.
                if (reader["DiscountType_Name"] != DBNull.Value)
                {
                    newClassDiscount.DiscountType_Name = Convert.ToString(reader["DiscountType_Name"]);
                }
                if (reader["DiscountType_Code"] != DBNull.Value)
                {
                    newClassDiscount.DiscountType_Code = Convert.ToString(reader["DiscountType_Code"]);
                }

                myList.Add(newClassDiscount);
            }
            // The connection is closed in the finally block, which also runs when the read throws.
            reader.Close();
            }
            finally
            {
                connection.Close();
            }
            // When the procedure returns no rows, the result is an empty list, not null.
            return myList;
        }
}}
