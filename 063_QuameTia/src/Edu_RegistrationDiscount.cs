/*
 * Saves and removes discounts that belong to a registration, through SQL Server stored procedures,
 * opening one connection per call from the DefaultConnection string. Insert writes the new key
 * back onto the object it was given, using the procedure's return value. Update rewrites a
 * discount by its own key. Delete removes discounts by discount key or by registration key.
 * CanInsert returns the database's yes-or-no answer for a proposed discount.
 */
namespace QuameTia
{
    using System;
    using System.Data;
    using System.Configuration;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    public class Edu_RegistrationDiscount
    {
        /// <summary>
        /// Stays 0 until InsertEdu_RegistrationDiscount stores the returned key. Update uses it to
        /// pick the row.
        /// </summary>
        public long RegistrationDiscount_ID { get; set; }

        /// <summary>
        /// Links the discount to its registration. Delete can match on this key instead of the
        /// discount's own key.
        /// </summary>
        public long RegistrationDiscount_Registration_Ref { get; set; }

        public long RegistrationDiscount_DiscountType_Ref { get; set; }

        public decimal RegistrationDiscount_Value { get; set; }

        public string RegistrationDiscount_Desc { get; set; }

        #region Procedure
        /// <summary>
        /// Each argument becomes a parameter only when it is non-null, so the procedure receives
        /// exactly the keys the caller gave. With both null it runs with no parameters; with both
        /// set it receives both. Returns ExecuteNonQuery's rows-affected count.
        /// </summary>
        public static int DeleteEdu_RegistrationDiscount(long? RegistrationDiscount_ID = null, long? RegistrationDiscount_Registration_Ref = null)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeleteEdu_RegistrationDiscount", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            if (RegistrationDiscount_ID != null)
            {
                myCommand.Parameters.AddWithValue("@RegistrationDiscount_ID", RegistrationDiscount_ID ?? (object)DBNull.Value);
            }

            if (RegistrationDiscount_Registration_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@RegistrationDiscount_Registration_Ref", RegistrationDiscount_Registration_Ref ?? (object)DBNull.Value);
            }

            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Sends the three data properties, then copies the procedure's RETURN value into
        /// RegistrationDiscount_ID on the passed object. For example, a return of 87 leaves the
        /// discount with ID 87.
        /// </summary>
        public static void InsertEdu_RegistrationDiscount(ref Edu_RegistrationDiscount discount)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertEdu_RegistrationDiscount", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@RegistrationDiscount_Registration_Ref", discount.RegistrationDiscount_Registration_Ref);
            myCommand.Parameters.AddWithValue("@RegistrationDiscount_DiscountType_Ref", discount.RegistrationDiscount_DiscountType_Ref);
            myCommand.Parameters.AddWithValue("@RegistrationDiscount_Value", discount.RegistrationDiscount_Value);
            myCommand.Parameters.AddWithValue("@RegistrationDiscount_Desc", discount.RegistrationDiscount_Desc);
            SqlParameter returnid = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnid.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(returnid);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            discount.RegistrationDiscount_ID = Convert.ToInt64(returnid.Value);
            myConnection.Close();
        }

        /// <summary>
        /// Rewrites the discount row chosen by RegistrationDiscount_ID, including its registration
        /// link and discount type.
        /// </summary>
        public static void UpdateEdu_RegistrationDiscount(Edu_RegistrationDiscount discount)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdateEdu_RegistrationDiscount", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@RegistrationDiscount_ID", discount.RegistrationDiscount_ID);
            myCommand.Parameters.AddWithValue("@RegistrationDiscount_Registration_Ref", discount.RegistrationDiscount_Registration_Ref);
            myCommand.Parameters.AddWithValue("@RegistrationDiscount_DiscountType_Ref", discount.RegistrationDiscount_DiscountType_Ref);
            myCommand.Parameters.AddWithValue("@RegistrationDiscount_Value", discount.RegistrationDiscount_Value);
            myCommand.Parameters.AddWithValue("@RegistrationDiscount_Desc", discount.RegistrationDiscount_Desc);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Starts at true, so an empty result allows the discount. Only a returned false or zero in
        /// the first column blocks it. The discount's own key is sent too; a discount not yet
        /// inserted still has RegistrationDiscount_ID 0.
        /// </summary>
        public static bool CanInsertEdu_RegistrationDiscount(long RegistrationDiscount_Registration_Ref, long RegistrationDiscount_DiscountType_Ref, decimal RegistrationDiscount_Value, long RegistrationDiscount_ID)
        {
            bool result = true;
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanInsertEdu_RegistrationDiscount", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@RegistrationDiscount_Registration_Ref", RegistrationDiscount_Registration_Ref);
            myCommand.Parameters.AddWithValue("@RegistrationDiscount_DiscountType_Ref", RegistrationDiscount_DiscountType_Ref);
            myCommand.Parameters.AddWithValue("@RegistrationDiscount_Value", RegistrationDiscount_Value);
            myCommand.Parameters.AddWithValue("@RegistrationDiscount_ID", RegistrationDiscount_ID);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                result = Convert.ToBoolean(myReader[0]);
            }

            myReader.Close();
            myConnection.Close();
            return result;
        }
        #endregion
    }
}
