/*
 * Maps one row linking a user to a branch, with an optional access reference and permission text,
 * and wraps the stored procedures that delete, update, read and test such rows. Each static method
 * builds its own SqlConnection from the "DefaultConnection" connection string, runs one stored
 * procedure and closes the connection before returning. The methods therefore share no state and
 * can be called in any order. SelectPub_UserBranchRel and UpdatePub_UserBranchRel exchange whole
 * objects, while DeletePub_UserBranchRel and ExistsUserInBranch work from key values alone.
 */
namespace QuameTia
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Configuration;

    public class Pub_UserBranchRel
    {

        #region Properties

        public long UserBranchRel_ID { get; set; }
        public long UserBranchRel_User_Ref { get; set; }
        public long UserBranchRel_Branch_Ref { get; set; }
        /// <summary>
        /// This is the only nullable key of the class. SelectPub_UserBranchRel leaves it null when
        /// the column holds NULL.
        /// </summary>
        public long? UserBranchRel_Access_Ref { get; set; }
        public string UserBranchRel_Permission { get; set; }

        #region Relational Properties

        #endregion

        #endregion

        #region Static Methods
        public static int DeletePub_UserBranchRel(long? UserBranchRel_ID = null, long? UserBranchRel_Branch_Ref = null, long? UserBranchRel_User_Ref = null)
        {
            var conn = new System.Data.SqlClient.SqlConnection( ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString );
            var cmd = new System.Data.SqlClient.SqlCommand( "DeletePub_UserBranchRel", conn );
            cmd.CommandType = CommandType.StoredProcedure;

            if (UserBranchRel_ID.HasValue)
                cmd.Parameters.AddWithValue( "@UserBranchRel_ID", UserBranchRel_ID );
            if (UserBranchRel_Branch_Ref.HasValue)
                cmd.Parameters.AddWithValue( "@UserBranchRel_Branch_Ref", UserBranchRel_Branch_Ref );
            if (UserBranchRel_User_Ref.HasValue)
                cmd.Parameters.AddWithValue( "@UserBranchRel_User_Ref", UserBranchRel_User_Ref );

            conn.Open();
            int returnValue = cmd.ExecuteNonQuery();
            conn.Close();
            return returnValue;
        }

        /// <summary>
        /// Sends all five properties, with UserBranchRel_ID naming the row. The affected-row count
        /// from ExecuteNonQuery is discarded, so the caller cannot tell whether any row changed.
        /// </summary>
        public static void UpdatePub_UserBranchRel(Pub_UserBranchRel userBranch)
        {
            var conn = new System.Data.SqlClient.SqlConnection( ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString );
            var cmd = new System.Data.SqlClient.SqlCommand( "UpdatePub_UserBranchRel", conn );
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@UserBranchRel_ID", userBranch.UserBranchRel_ID );
            cmd.Parameters.AddWithValue("@UserBranchRel_User_Ref", userBranch.UserBranchRel_User_Ref );
            cmd.Parameters.AddWithValue("@UserBranchRel_Branch_Ref", userBranch.UserBranchRel_Branch_Ref );
            // A null Access_Ref or Permission is sent as DBNull, so the procedure receives NULL
            // for that column.
            cmd.Parameters.AddWithValue("@UserBranchRel_Access_Ref", (object)userBranch.UserBranchRel_Access_Ref ?? DBNull.Value );
            cmd.Parameters.AddWithValue("@UserBranchRel_Permission", (object)userBranch.UserBranchRel_Permission ?? DBNull.Value );

            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
            return;
        }

        /// <summary>
        /// Reads only the first row the procedure returns. When no row comes back, the fresh object
        /// is returned unchanged, so a miss shows as UserBranchRel_ID 0 with null Access_Ref and
        /// Permission rather than as a null result. Null filters are left out of the command, as in
        /// DeletePub_UserBranchRel.
        /// </summary>
        public static Pub_UserBranchRel SelectPub_UserBranchRel(long? UserBranchRel_ID = null, long? UserBranchRel_User_Ref = null, long? UserBranchRel_Branch_Ref = null)
        {
            var obj = new Pub_UserBranchRel();

            var conn = new System.Data.SqlClient.SqlConnection( ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString );
            var cmd = new System.Data.SqlClient.SqlCommand( "SelectPub_UserBranchRel", conn );
            cmd.CommandType = CommandType.StoredProcedure;
            if (UserBranchRel_ID.HasValue)
                cmd.Parameters.AddWithValue( "@UserBranchRel_ID", UserBranchRel_ID );
            if (UserBranchRel_User_Ref.HasValue)
                cmd.Parameters.AddWithValue( "@UserBranchRel_User_Ref", UserBranchRel_User_Ref );
            if (UserBranchRel_Branch_Ref.HasValue)
                cmd.Parameters.AddWithValue( "@UserBranchRel_Branch_Ref", UserBranchRel_Branch_Ref );

            conn.Open();
            var dr = cmd.ExecuteReader();
            if ( dr.Read() )
            {
                // Columns holding NULL are skipped, so the property keeps its default: 0 for the
                // long keys and null for Access_Ref and Permission.
                if ( dr["UserBranchRel_ID"] != DBNull.Value ) obj.UserBranchRel_ID = Convert.ToInt64( dr["UserBranchRel_ID"] );
                if ( dr["UserBranchRel_User_Ref"] != DBNull.Value ) obj.UserBranchRel_User_Ref = Convert.ToInt64( dr["UserBranchRel_User_Ref"] );
                if ( dr["UserBranchRel_Branch_Ref"] != DBNull.Value ) obj.UserBranchRel_Branch_Ref = Convert.ToInt64( dr["UserBranchRel_Branch_Ref"] );
                if ( dr["UserBranchRel_Access_Ref"] != DBNull.Value ) obj.UserBranchRel_Access_Ref = Convert.ToInt64( dr["UserBranchRel_Access_Ref"] );
                if ( dr["UserBranchRel_Permission"] != DBNull.Value ) obj.UserBranchRel_Permission = Convert.ToString( dr["UserBranchRel_Permission"] );
            }
            dr.Close();
            conn.Close();
            return obj;
        }
        #endregion
        
        
        #region Methods

        /// <summary>
        /// Both keys are always sent. The first column of the first row goes through
        /// Convert.ToBoolean, so 1 gives true and 0 gives false. If the procedure returns no row,
        /// the result stays false.
        /// </summary>
        public static bool ExistsUserInBranch(long UserBranchRel_Branch_Ref, long UserBranchRel_User_Ref)
        {
            bool returnValue = false;
            var conn = new System.Data.SqlClient.SqlConnection( ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString );
            var cmd = new System.Data.SqlClient.SqlCommand( "ExistsUserInBranch", conn );
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue( "@UserBranchRel_Branch_Ref", UserBranchRel_Branch_Ref );
            cmd.Parameters.AddWithValue( "@UserBranchRel_User_Ref", UserBranchRel_User_Ref );

            conn.Open();
            var dr = cmd.ExecuteReader();
            if ( dr.Read() )
            {
                returnValue = Convert.ToBoolean( dr[0] );
            }
            dr.Close();
            conn.Close();
            return returnValue;
        }
        
        #endregion

    }
}
