/*
 * Represents a numbered year with begin and end dates belonging to a company. Wraps the stored
 * procedures that insert, update, delete, list and look up years, mark one as current and check
 * deletion. Every static method opens its own SqlConnection from "DefaultConnection", runs one
 * procedure and closes it, so calls share no state. The single-row readers fill the same seven
 * properties and return a default object instead of null on no match. InsertPub_Year writes the
 * new key back into the object it receives, so the object can then go to UpdatePub_Year,
 * SetCurrentYear or DeletePub_Year.
 */
namespace QuameTia
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Configuration;
    using System.Collections.Generic;

    public class Pub_Year
    {

        #region Properties

        public long Year_ID { get; set; }
        public long Year_Company_Ref { get; set; }
        /// <summary>
        /// An int, unlike the long keys, and read back with Convert.ToInt32.
        /// </summary>
        public int Year_No { get; set; }
        public DateTime Year_BeginDate { get; set; }
        public DateTime Year_EndDate { get; set; }
        /// <summary>
        /// Reflects the column at the time of reading. SetCurrentYear changes only the database, so
        /// objects already loaded keep their old value until they are read again.
        /// </summary>
        public bool Year_IsCurrent { get; set; }
        public bool Year_StorageEnd { get; set; }

        #region Relational Properties

        #endregion

        #endregion

        #region Static Methods
        /// <summary>
        /// Unlike the other methods of this class, closes the connection in a finally block, so an
        /// exception from the procedure still closes it before propagating. Returns the
        /// affected-row count, which is 0 when no row has that Year_ID.
        /// </summary>
        public static int DeletePub_Year(long Year_ID)
        {
            int returnValue = 0;
            var conn = new System.Data.SqlClient.SqlConnection( ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString );
            var cmd = new System.Data.SqlClient.SqlCommand( "DeletePub_Year", conn );
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue( "@Year_ID", Year_ID );

            conn.Open();
            try
            {
                returnValue = cmd.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
            return returnValue;
        }

        /// <summary>
        /// Year_ID is not sent. The new key comes back through the procedure's RETURN value and is
        /// written into the passed object, so the caller's variable holds it afterwards. Because of
        /// ref, the argument must be a variable, not an expression. If the procedure ends without
        /// an explicit RETURN, SQL Server returns 0, and Year_ID becomes 0.
        /// </summary>
        public static void InsertPub_Year(ref Pub_Year year)
        {
            var conn = new System.Data.SqlClient.SqlConnection( ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString );
            var cmd = new System.Data.SqlClient.SqlCommand( "InsertPub_Year", conn );
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Year_Company_Ref", year.Year_Company_Ref );
            cmd.Parameters.AddWithValue("@Year_No", year.Year_No );
            cmd.Parameters.AddWithValue("@Year_BeginDate", year.Year_BeginDate );
            cmd.Parameters.AddWithValue("@Year_EndDate", year.Year_EndDate );
            cmd.Parameters.AddWithValue("@Year_IsCurrent", year.Year_IsCurrent );
            cmd.Parameters.AddWithValue("@Year_StorageEnd", year.Year_StorageEnd );

            // Must be added before ExecuteNonQuery. Its Value is only filled once the call has
            // completed.
            var returnParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnParameter.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(returnParameter);

            conn.Open();
            cmd.ExecuteNonQuery();
            // Convert.ToInt64 turns a null Value into 0 rather than throwing.
            year.Year_ID = Convert.ToInt64(returnParameter.Value);
            conn.Close();
            return;
        }

        /// <summary>
        /// Year_Company_Ref is not sent, so this method cannot move a year to another company.
        /// Year_ID picks the row, and the other five fields overwrite it. The affected-row count is
        /// discarded.
        /// </summary>
        public static void UpdatePub_Year(Pub_Year year)
        {
            var conn = new System.Data.SqlClient.SqlConnection( ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString );
            var cmd = new System.Data.SqlClient.SqlCommand( "UpdatePub_Year", conn );
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Year_ID", year.Year_ID );
            cmd.Parameters.AddWithValue("@Year_No", year.Year_No );
            cmd.Parameters.AddWithValue("@Year_BeginDate", year.Year_BeginDate );
            cmd.Parameters.AddWithValue("@Year_EndDate", year.Year_EndDate );
            cmd.Parameters.AddWithValue("@Year_IsCurrent", year.Year_IsCurrent );
            cmd.Parameters.AddWithValue("@Year_StorageEnd", year.Year_StorageEnd );

            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
            return;
        }

        /// <summary>
        /// Returns one new object per row, in the order the procedure yields them. When the company
        /// has no years, the result is an empty list rather than null.
        /// </summary>
        public static System.Collections.Generic.List<Pub_Year> SelectAllPub_Year(long Year_Company_Ref)
        {
            var list = new System.Collections.Generic.List<Pub_Year>();
            var conn = new System.Data.SqlClient.SqlConnection( ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString );
            var cmd = new System.Data.SqlClient.SqlCommand( "SelectAllPub_Year", conn );
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue( "@Year_Company_Ref", Year_Company_Ref );

            conn.Open();
            var dr = cmd.ExecuteReader();
            while( dr.Read() )
            {
                var obj = new Pub_Year();
                // NULL columns are skipped, so the dates keep DateTime.MinValue and the numbers
                // and flags keep 0 and false.
                if ( dr["Year_No"] != DBNull.Value ) obj.Year_No = Convert.ToInt32( dr["Year_No"] );
                if ( dr["Year_BeginDate"] != DBNull.Value ) obj.Year_BeginDate = Convert.ToDateTime( dr["Year_BeginDate"] );
                if ( dr["Year_EndDate"] != DBNull.Value ) obj.Year_EndDate = Convert.ToDateTime( dr["Year_EndDate"] );
                if ( dr["Year_IsCurrent"] != DBNull.Value ) obj.Year_IsCurrent = Convert.ToBoolean( dr["Year_IsCurrent"] );
                if ( dr["Year_StorageEnd"] != DBNull.Value ) obj.Year_StorageEnd = Convert.ToBoolean( dr["Year_StorageEnd"] );
                if ( dr["Year_ID"] != DBNull.Value ) obj.Year_ID = Convert.ToInt64( dr["Year_ID"] );
                if ( dr["Year_Company_Ref"] != DBNull.Value ) obj.Year_Company_Ref = Convert.ToInt64( dr["Year_Company_Ref"] );
                list.Add( obj );
            }
            dr.Close();
            conn.Close();
            return list;
        }

        /// <summary>
        /// Reads only the first row. If the ID matches nothing, the object comes back with Year_ID
        /// 0 and both dates DateTime.MinValue, which callers must check for instead of testing for
        /// null.
        /// </summary>
        public static Pub_Year SelectPub_Year(long Year_ID)
        {
            var obj = new Pub_Year();
            var conn = new System.Data.SqlClient.SqlConnection( ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString );
            var cmd = new System.Data.SqlClient.SqlCommand( "SelectPub_Year", conn );
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue( "@Year_ID", Year_ID );

            conn.Open();
            var dr = cmd.ExecuteReader();
            if ( dr.Read() )
            {
                if ( dr["Year_No"] != DBNull.Value ) obj.Year_No = Convert.ToInt32( dr["Year_No"] );
                if ( dr["Year_BeginDate"] != DBNull.Value ) obj.Year_BeginDate = Convert.ToDateTime( dr["Year_BeginDate"] );
                if ( dr["Year_EndDate"] != DBNull.Value ) obj.Year_EndDate = Convert.ToDateTime( dr["Year_EndDate"] );
                if ( dr["Year_IsCurrent"] != DBNull.Value ) obj.Year_IsCurrent = Convert.ToBoolean( dr["Year_IsCurrent"] );
                if ( dr["Year_StorageEnd"] != DBNull.Value ) obj.Year_StorageEnd = Convert.ToBoolean( dr["Year_StorageEnd"] );
                if ( dr["Year_ID"] != DBNull.Value ) obj.Year_ID = Convert.ToInt64( dr["Year_ID"] );
                if ( dr["Year_Company_Ref"] != DBNull.Value ) obj.Year_Company_Ref = Convert.ToInt64( dr["Year_Company_Ref"] );
            }
            dr.Close();
            conn.Close();
            return obj;
        }
        #endregion
        
        
        #region Methods

        /// <summary>
        /// Only the chosen Year_ID is sent. Any change to the company's other years is made by the
        /// procedure on the server. Returns the affected-row count.
        /// </summary>
        public static int SetCurrentYear(long Year_ID)
        {
            int returnValue = 0;
            var conn = new System.Data.SqlClient.SqlConnection( ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString );
            var cmd = new System.Data.SqlClient.SqlCommand( "SetCurrentYear", conn );
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue( "@Year_ID", Year_ID );

            conn.Open();
            returnValue = cmd.ExecuteNonQuery();
            conn.Close();
            return returnValue;
        }

        /// <summary>
        /// Follows the same empty-object rule as SelectPub_Year: a company for which the procedure
        /// returns no row yields Year_ID 0.
        /// </summary>
        public static Pub_Year SelectCurrentYear(long Year_Company_Ref)
        {
            var obj = new Pub_Year();
            var conn = new System.Data.SqlClient.SqlConnection( ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString );
            var cmd = new System.Data.SqlClient.SqlCommand( "SelectCurrentYear", conn );
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue( "@Year_Company_Ref", Year_Company_Ref );

            conn.Open();
            var dr = cmd.ExecuteReader();
            if ( dr.Read() )
            {
                if ( dr["Year_No"] != DBNull.Value ) obj.Year_No = Convert.ToInt32( dr["Year_No"] );
                if ( dr["Year_BeginDate"] != DBNull.Value ) obj.Year_BeginDate = Convert.ToDateTime( dr["Year_BeginDate"] );
                if ( dr["Year_EndDate"] != DBNull.Value ) obj.Year_EndDate = Convert.ToDateTime( dr["Year_EndDate"] );
                if ( dr["Year_IsCurrent"] != DBNull.Value ) obj.Year_IsCurrent = Convert.ToBoolean( dr["Year_IsCurrent"] );
                if ( dr["Year_StorageEnd"] != DBNull.Value ) obj.Year_StorageEnd = Convert.ToBoolean( dr["Year_StorageEnd"] );
                if ( dr["Year_ID"] != DBNull.Value ) obj.Year_ID = Convert.ToInt64( dr["Year_ID"] );
                if ( dr["Year_Company_Ref"] != DBNull.Value ) obj.Year_Company_Ref = Convert.ToInt64( dr["Year_Company_Ref"] );
            }
            dr.Close();
            conn.Close();
            return obj;
        }

        public static Pub_Year SelectPub_YearFirst(long Company_ID)
        {
            var obj = new Pub_Year();
            var conn = new System.Data.SqlClient.SqlConnection( ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString );
            var cmd = new System.Data.SqlClient.SqlCommand( "SelectPub_YearFirst", conn );
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue( "@Company_ID", Company_ID );

            conn.Open();
            var dr = cmd.ExecuteReader();
            if ( dr.Read() )
            {
                if ( dr["Year_No"] != DBNull.Value ) obj.Year_No = Convert.ToInt32( dr["Year_No"] );
                if ( dr["Year_BeginDate"] != DBNull.Value ) obj.Year_BeginDate = Convert.ToDateTime( dr["Year_BeginDate"] );
                if ( dr["Year_EndDate"] != DBNull.Value ) obj.Year_EndDate = Convert.ToDateTime( dr["Year_EndDate"] );
                if ( dr["Year_IsCurrent"] != DBNull.Value ) obj.Year_IsCurrent = Convert.ToBoolean( dr["Year_IsCurrent"] );
                if ( dr["Year_StorageEnd"] != DBNull.Value ) obj.Year_StorageEnd = Convert.ToBoolean( dr["Year_StorageEnd"] );
                if ( dr["Year_ID"] != DBNull.Value ) obj.Year_ID = Convert.ToInt64( dr["Year_ID"] );
                if ( dr["Year_Company_Ref"] != DBNull.Value ) obj.Year_Company_Ref = Convert.ToInt64( dr["Year_Company_Ref"] );
            }
            dr.Close();
            conn.Close();
            return obj;
        }

        /// <summary>
        /// Sends the reference year together with its company. A result with Year_ID 0 means the
        /// procedure returned no row.
        /// </summary>
        public static Pub_Year SelectPub_YearNext(long Year_ID, long Company_ID)
        {
            var obj = new Pub_Year();
            var conn = new System.Data.SqlClient.SqlConnection( ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString );
            var cmd = new System.Data.SqlClient.SqlCommand( "SelectPub_YearNext", conn );
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue( "@Year_ID", Year_ID );
            cmd.Parameters.AddWithValue( "@Company_ID", Company_ID );

            conn.Open();
            var dr = cmd.ExecuteReader();
            if ( dr.Read() )
            {
                if ( dr["Year_No"] != DBNull.Value ) obj.Year_No = Convert.ToInt32( dr["Year_No"] );
                if ( dr["Year_BeginDate"] != DBNull.Value ) obj.Year_BeginDate = Convert.ToDateTime( dr["Year_BeginDate"] );
                if ( dr["Year_EndDate"] != DBNull.Value ) obj.Year_EndDate = Convert.ToDateTime( dr["Year_EndDate"] );
                if ( dr["Year_IsCurrent"] != DBNull.Value ) obj.Year_IsCurrent = Convert.ToBoolean( dr["Year_IsCurrent"] );
                if ( dr["Year_StorageEnd"] != DBNull.Value ) obj.Year_StorageEnd = Convert.ToBoolean( dr["Year_StorageEnd"] );
                if ( dr["Year_ID"] != DBNull.Value ) obj.Year_ID = Convert.ToInt64( dr["Year_ID"] );
                if ( dr["Year_Company_Ref"] != DBNull.Value ) obj.Year_Company_Ref = Convert.ToInt64( dr["Year_Company_Ref"] );
            }
            dr.Close();
            conn.Close();
            return obj;
        }

        /// <summary>
        /// Returns the first column of the first row as text, with its meaning decided by the
        /// procedure. With no row, the initial value is returned. A NULL in that column also
        /// converts to an empty string through Convert.ToString.
        /// </summary>
        public static string CanDeleteYear(long Year_ID)
        {
            string returnValue = "";
            var conn = new System.Data.SqlClient.SqlConnection( ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString );
            var cmd = new System.Data.SqlClient.SqlCommand( "CanDeleteYear", conn );
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue( "@Year_ID", Year_ID );

            conn.Open();
            var dr = cmd.ExecuteReader();
            if ( dr.Read() )
            {
                returnValue = Convert.ToString( dr[0] );
            }
            dr.Close();
            conn.Close();
            return returnValue;
        }        
        #endregion

    }
}
