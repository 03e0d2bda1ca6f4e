/*
 * Holds one row linking a user to a discount type within a branch, and removes such rows through a
 * stored procedure on the "DefaultConnection" database.
 */
namespace QuameTia
{
    using System.Data;
    using System.Data.SqlClient;
    using System.Configuration;

    public class Pub_UserDiscountRel
    {

        #region Properties

        public long UserDiscountRel_ID { get; set; }
        public long UserDiscountRel_User_Ref { get; set; }
        public long UserDiscountRel_DiscountType_Ref { get; set; }
        public long UserDiscountRel_Branch_Ref { get; set; }

        #region Relational Properties

        #endregion

        #endregion

        #region Static Methods
        public static int DeletePub_UserDiscountRel(long? UserDiscountRel_ID = null, long? UserDiscountRel_DiscountType_Ref = null, long? UserDiscountRel_Branch_Ref = null)
        {
            var conn = new System.Data.SqlClient.SqlConnection( ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString );
            var cmd = new System.Data.SqlClient.SqlCommand( "DeletePub_UserDiscountRel", conn );
            cmd.CommandType = CommandType.StoredProcedure;

            if (UserDiscountRel_ID.HasValue)
                cmd.Parameters.AddWithValue( "@UserDiscountRel_ID", UserDiscountRel_ID );
            if (UserDiscountRel_DiscountType_Ref.HasValue)
                cmd.Parameters.AddWithValue( "@UserDiscountRel_DiscountType_Ref", UserDiscountRel_DiscountType_Ref );
            if (UserDiscountRel_Branch_Ref.HasValue)
                cmd.Parameters.AddWithValue( "@UserDiscountRel_Branch_Ref", UserDiscountRel_Branch_Ref );

            conn.Open();
            int returnValue = cmd.ExecuteNonQuery();
            conn.Close();
            return returnValue;
        }        
        #endregion

    }
}
