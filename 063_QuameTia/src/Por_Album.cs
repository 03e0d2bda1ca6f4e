/*
 * Manages photo albums through stored procedures on the DefaultConnection database: delete,
 * insert, update, a paged listing with a separate count, a single-album lookup and a visit call.
 * Paging takes two calls: SelectAllPor_AlbumCount returns the total for the same company, branch
 * and active filters that SelectAllPor_Album applies to one page, so a caller passes identical
 * filters to both to work out page numbers. Insert writes the procedure's return value back into
 * Album_ID, and only the list query fills Album_PicCount and Album_FirstPicture. Each method
 * builds, opens and closes its own connection.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web;

namespace QuameTia
{
    /// <summary>
    /// Album
    /// </summary>
    public class Por_Album
    {
        #region "Constructors"

        public Por_Album() { }

        #endregion

        #region "Methods"

        /// <summary>
        /// حذف آلبوم
        /// </summary>
        public static int DeletePor_Album(long Album_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeletePor_Album", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Album_ID", Album_ID);
            myConnection.Open();
            // ExecuteNonQuery returns the rows affected as the procedure reports them, so 0 means
            // no album matched the ID, unless the procedure uses SET NOCOUNT ON, in which case the
            // value is -1.
            int f = myCommand.ExecuteNonQuery();
            myConnection.Close();
            return f;
        }

        /// <summary>
        /// درج آلبوم
        /// </summary>
        public static void InsertPor_Album(ref Por_Album album)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertPor_Album", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // Album_Branch_Ref is nullable; a null leaves the parameter Value null, which
            // SqlClient sends as no value, so the procedure default applies. Album_Visit is sent
            // too, so a new album starts at whatever count the object holds, 0 by default.
            myCommand.Parameters.AddWithValue("@Album_Company_Ref", album.Album_Company_Ref);
            myCommand.Parameters.AddWithValue("@Album_Branch_Ref", album.Album_Branch_Ref);
            myCommand.Parameters.AddWithValue("@Album_Name", album.Album_Name);
            myCommand.Parameters.AddWithValue("@Album_Active", album.Album_Active);
            myCommand.Parameters.AddWithValue("@Album_Visit", album.Album_Visit);

            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;

            myCommand.Parameters.Add(returnValue);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // The caller's object receives the new key from the RETURN_VALUE parameter, which can
            // only be read after execution.
            album.Album_ID = Convert.ToInt64(returnValue.Value);
            myConnection.Close();
        }

        /// <summary>
        /// ويرايش آلبوم
        /// </summary>
        public static void UpdatePor_Album(Por_Album album)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdatePor_Album", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // Only the name and active flag are sent alongside the ID; company, branch and visit
            // count are not passed, so this method cannot alter them.
            myCommand.Parameters.AddWithValue("@Album_ID", album.Album_ID);
            myCommand.Parameters.AddWithValue("@Album_Name", album.Album_Name);
            myCommand.Parameters.AddWithValue("@Album_Active", album.Album_Active);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// لیست آلبوم ها به تفکیک صفحات
        /// </summary>
        public static int SelectAllPor_AlbumCount(long Album_Company_Ref, long? Album_Branch_Ref = null, bool? Album_Active = null)
        {
            // Stays 0 when the procedure returns no row, so an empty result reads as zero albums.
            int count = 0;
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPor_AlbumCount", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Album_Company_Ref", Album_Company_Ref);

            if (Album_Branch_Ref != null) { myCommand.Parameters.AddWithValue("@Album_Branch_Ref", Album_Branch_Ref); }
            // These filters mirror those of SelectAllPor_Album so the count matches the set being
            // paged; a null filter is omitted and left to the procedure's default.
            if (Album_Active != null) { myCommand.Parameters.AddWithValue("@Album_Active", Album_Active); }

            myConnection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();
            if (myDataReader.Read())
            {
                // Only the first column of the first row is read; for example, a total of 23 with
                // RowCount 10 gives 3 pages when the caller rounds up.
                count = Convert.ToInt32(myDataReader[0]);
            }
            myDataReader.Close();
            myConnection.Close();

            return count;
        }
        /// <summary>
        /// Returns one page of albums for the company, filtered like SelectAllPor_AlbumCount;
        /// PageNo and RowCount are passed through unchanged, so whether the first page is 0 or 1 is
        /// decided by the procedure.
        /// </summary>
        public static List<Por_Album> SelectAllPor_Album(int PageNo, int RowCount, long Album_Company_Ref, long? Album_Branch_Ref = null, bool? Album_Active = null)
        {
            // _________________ لیست
            List<Por_Album> alphabeticalKeysList = new List<Por_Album>();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPor_Album", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Album_Company_Ref", Album_Company_Ref);

            if (Album_Branch_Ref != null) { myCommand.Parameters.AddWithValue("@Album_Branch_Ref", Album_Branch_Ref); }
            if (Album_Active != null) { myCommand.Parameters.AddWithValue("@Album_Active", Album_Active); }
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);
            myConnection.Open();

            SqlDataReader myDataReader = myCommand.ExecuteReader();
            // Builds one object per row; an empty page yields an empty list rather than null.
            while (myDataReader.Read())
            {
                Por_Album prog = new Por_Album();

                // Each column is copied only when it is not DBNull, so a NULL Album_Branch_Ref
                // leaves the nullable property null, while NULL numeric or bit columns leave 0 or
                // false. Every column named here must exist in the result, because the indexer
                // throws on an unknown name.
                if (myDataReader["Album_Active"] != DBNull.Value) { prog.Album_Active = Convert.ToBoolean(myDataReader["Album_Active"]); }
				// Album_PicCount and Album_FirstPicture are read only in this list method; objects
				// from SelectPor_Album leave them at 0 and null.
				if (myDataReader["Album_PicCount"] != DBNull.Value) { prog.Album_PicCount = Convert.ToInt32(myDataReader["Album_PicCount"]); }
                if (myDataReader["Album_ID"] != DBNull.Value) { prog.Album_ID = Convert.ToInt64(myDataReader["Album_ID"]); }
                if (myDataReader["Album_Company_Ref"] != DBNull.Value) { prog.Album_Company_Ref = Convert.ToInt64(myDataReader["Album_Company_Ref"]); }
                if (myDataReader["Album_Branch_Ref"] != DBNull.Value) { prog.Album_Branch_Ref = Convert.ToInt64(myDataReader["Album_Branch_Ref"]); }
                if (myDataReader["Album_Visit"] != DBNull.Value) { prog.Album_Visit = Convert.ToInt64(myDataReader["Album_Visit"]); }
                if (myDataReader["Album_Name"] != DBNull.Value) { prog.Album_Name = Convert.ToString(myDataReader["Album_Name"]); }
				if (myDataReader["Album_FirstPicture"] != DBNull.Value) { prog.Album_FirstPicture = Convert.ToString(myDataReader["Album_FirstPicture"]); }
                alphabeticalKeysList.Add(prog);
            }

            myDataReader.Close();
            myConnection.Close();

            return alphabeticalKeysList;
        }

        /// <summary>
        /// نمایش آلبوم خاص
        /// </summary>
        public static Por_Album SelectPor_Album(long Album_ID)
        {
            // Created before the query, so an unknown ID returns a default object with Album_ID 0
            // instead of null, and a miss shows as that 0.
            Por_Album prog = new Por_Album();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectPor_Album", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Album_ID", Album_ID);
            myConnection.Open();

            SqlDataReader myDataReader = myCommand.ExecuteReader();
            // Only the first row is read; any further rows from the procedure are ignored.
            if (myDataReader.Read())
            {
                if (myDataReader["Album_Active"] != DBNull.Value) { prog.Album_Active = Convert.ToBoolean(myDataReader["Album_Active"]); }
                if (myDataReader["Album_ID"] != DBNull.Value) { prog.Album_ID = Convert.ToInt64(myDataReader["Album_ID"]); }
                if (myDataReader["Album_Company_Ref"] != DBNull.Value) { prog.Album_Company_Ref = Convert.ToInt64(myDataReader["Album_Company_Ref"]); }
                if (myDataReader["Album_Branch_Ref"] != DBNull.Value) { prog.Album_Branch_Ref = Convert.ToInt64(myDataReader["Album_Branch_Ref"]); }
                if (myDataReader["Album_Visit"] != DBNull.Value) { prog.Album_Visit = Convert.ToInt64(myDataReader["Album_Visit"]); }
                if (myDataReader["Album_Name"] != DBNull.Value) { prog.Album_Name = Convert.ToString(myDataReader["Album_Name"]); }
            }
            myDataReader.Close();
            myConnection.Close();

            return prog;
        }

		/// <summary>
		/// Runs VisitPor_Album for the given ID and returns nothing, so the caller gets no sign of
		/// whether an album matched.
		/// </summary>
		public static void VisitPor_Album(long Album_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("VisitPor_Album", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Album_ID", Album_ID);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        #endregion

        #region "Properties"

        /// <summary>
        /// شماره
        /// </summary>
        public long Album_ID { get; set; }

        /// <summary>
        /// شماره شرکت
        /// </summary>
        public long Album_Company_Ref { get; set; }

        /// <summary>
        /// شماره شعبه
        /// </summary>
        public long? Album_Branch_Ref { get; set; }

        /// <summary>
        /// نام
        /// </summary>
        public string Album_Name { get; set; }
        /// <summary>
        /// فعال
        /// </summary>
        public bool Album_Active { get; set; }

        /// <summary>
        /// بازید
        /// </summary>
        public long Album_Visit { get; set; }
		
		/// <summary>
        /// مسیر عکس نمایش
        /// </summary>
        public string Album_FirstPicture { get; set; }
        /// <summary>
        /// تعداد عکس
        /// </summary>
        public int Album_PicCount { get; set; }
        #endregion
    }
}
