/*
 * Handles rows that link a class to a discount type with an amount, using the same pattern as the
 * class record: one static method per stored procedure, each opening and closing its own
 * connection from the "DefaultConnection" setting. Insert writes the key returned by the procedure
 * back into the passed object, update sends all fields keyed by the ID, and delete returns the row
 * count.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{

    public class Edu_ClassDiscountRel
    {
        public Int64 ClassDiscountRel_ID { get; set; }
        public Int64 ClassDiscountRel_Class_Ref { get; set; }
        public Int64 ClassDiscountRel_DiscountType_Ref { get; set; }
        /// <summary>
        /// float maps through AddWithValue to a single-precision SQL real, so amounts like 0.1 are
        /// held only approximately.
        /// </summary>
        public float ClassDiscountRel_Amount { get; set; }

        /// <summary>
        /// Removes one link by its ID and returns the ExecuteNonQuery count, 0 when nothing
        /// matched.
        /// </summary>
        public static int DeleteEdu_ClassDiscountRel(Int64 ClassDiscountRel_ID)
        {
            SqlConnection Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SqlComm = new SqlCommand("DeleteEdu_ClassDiscountRel", Connection);
            SqlComm.CommandType = CommandType.StoredProcedure;
            SqlComm.Parameters.AddWithValue("@ClassDiscountRel_ID", ClassDiscountRel_ID);
            Connection.Open();
            int result = SqlComm.ExecuteNonQuery();
            Connection.Close();
            return result;
        }

        /// <summary>
        /// ClassDiscountRel_ID is not sent; it is replaced by the procedure's RETURN value, which
        /// is read only once ExecuteNonQuery has completed.
        /// </summary>
        public static void InsertEdu_ClassDiscountRel(ref Edu_ClassDiscountRel relation)
        {
            SqlConnection Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SqlComm = new SqlCommand("InsertEdu_ClassDiscountRel", Connection);
            SqlComm.CommandType = CommandType.StoredProcedure;             
            SqlComm.Parameters.AddWithValue("@ClassDiscountRel_Class_Ref", relation.ClassDiscountRel_Class_Ref);
            SqlComm.Parameters.AddWithValue("@ClassDiscountRel_DiscountType_Ref", relation.ClassDiscountRel_DiscountType_Ref);
            SqlComm.Parameters.AddWithValue("@ClassDiscountRel_Amount", relation.ClassDiscountRel_Amount);
            SqlParameter outPutParameter = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            outPutParameter.Direction = System.Data.ParameterDirection.ReturnValue;
            SqlComm.Parameters.Add(outPutParameter);
            Connection.Open();
            SqlComm.ExecuteNonQuery();
            relation.ClassDiscountRel_ID = Convert.ToInt64(outPutParameter.Value);
            Connection.Close();
        }

        /// <summary>
        /// Rewrites the class, discount type and amount of the link identified by
        /// ClassDiscountRel_ID; no row count is returned.
        /// </summary>
        public static void UpdateEdu_ClassDiscountRel(Edu_ClassDiscountRel relation)
        {
            SqlConnection Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SqlComm = new SqlCommand("UpdateEdu_ClassDiscountRel", Connection);
            SqlComm.CommandType = CommandType.StoredProcedure;
            SqlComm.Parameters.AddWithValue("@ClassDiscountRel_ID", relation.ClassDiscountRel_ID);
            SqlComm.Parameters.AddWithValue("@ClassDiscountRel_Class_Ref", relation.ClassDiscountRel_Class_Ref);
            SqlComm.Parameters.AddWithValue("@ClassDiscountRel_DiscountType_Ref", relation.ClassDiscountRel_DiscountType_Ref);
            SqlComm.Parameters.AddWithValue("@ClassDiscountRel_Amount", relation.ClassDiscountRel_Amount);
            Connection.Open();
            SqlComm.ExecuteNonQuery();
            Connection.Close();
        }

    }


}
