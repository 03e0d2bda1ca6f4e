/*
 * Holds one row linking a user to a department within a branch, and deletes such a row by its ID
 * through a stored procedure on the "DefaultConnection" database.
 */
namespace QuameTia
{
    using System.Data;
    using System.Data.SqlClient;
    using System.Configuration;

    public class Pub_UserDepartmentRel
    {

        #region Properties

        public long UserDepartmentRel_ID { get; set; }
        public long UserDepartmentRel_User_Ref { get; set; }
        public long UserDepartmentRel_Department_Ref { get; set; }
        public long UserDepartmentRel_Branch_Ref { get; set; }

        #region Relational Properties
        #endregion

        #endregion

        #region Static Methods
        /// <summary>
        /// Opens a fresh connection for the call. Returns ExecuteNonQuery's affected-row count,
        /// which is 0 when no row has that ID or -1 if the procedure sets NOCOUNT ON.
        /// </summary>
        public static int DeletePub_UserDepartmentRel(long UserDepartmentRel_ID)
        {
            int returnValue = 0;
            var conn = new System.Data.SqlClient.SqlConnection( ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString );
            var cmd = new System.Data.SqlClient.SqlCommand( "DeletePub_UserDepartmentRel", conn );
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue( "@UserDepartmentRel_ID", UserDepartmentRel_ID );

            conn.Open();
            returnValue = cmd.ExecuteNonQuery();
            conn.Close();
            return returnValue;
        }        
        #endregion

    }
}
