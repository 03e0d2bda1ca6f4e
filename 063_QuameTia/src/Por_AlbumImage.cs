/*
 * Handles the images inside an album through stored procedures on the DefaultConnection database:
 * delete, insert, update, a list by album and a single lookup. Every method opens the connection
 * and then runs the command inside try/finally, so the connection, and the reader where one is
 * used, is closed even when the command throws. Insert writes the procedure's return value into
 * AlbumImage_ID of the passed object. The read methods map columns to properties and skip DBNull
 * values.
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
    /// AlbumImage
    /// </summary>
    public class Por_AlbumImage
    {
        #region "Constructors"

        public Por_AlbumImage() { }

        #endregion

        #region "Methods"

        /// <summary>
        /// حذف تصویر آلبوم
        /// </summary>
        public static int DeletePor_AlbumImage(long AlbumImage_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeletePor_AlbumImage", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@AlbumImage_ID", AlbumImage_ID);
            myConnection.Open();
            try
            {
                // The count from ExecuteNonQuery is returned as is, and the finally block still
                // closes the connection after that value has been computed.
                return myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// درج تصویر آلبوم
        /// </summary>
        public static void InsertPor_AlbumImage(ref Por_AlbumImage img)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertPor_AlbumImage", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // All three fields are sent; a null Title or Path leaves the parameter Value null,
            // which SqlClient sends as no value, so the procedure default applies.
            myCommand.Parameters.AddWithValue("@AlbumImage_Album_Ref", img.AlbumImage_Album_Ref);
            myCommand.Parameters.AddWithValue("@AlbumImage_Title", img.AlbumImage_Title);
            myCommand.Parameters.AddWithValue("@AlbumImage_Path", img.AlbumImage_Path);

            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;

            myCommand.Parameters.Add(returnValue);
            myConnection.Open();
            try
            {
                myCommand.ExecuteNonQuery();
                // Read inside the try and after execution, since SqlClient fills RETURN_VALUE only
                // once the command has run; if the command throws, AlbumImage_ID keeps its
                // previous value.
                img.AlbumImage_ID = Convert.ToInt64(returnValue.Value);
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// ویرایش تصویر آلبوم
        /// </summary>
        public static void UpdatePor_AlbumImage(Por_AlbumImage img)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdatePor_AlbumImage", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // The image is matched by AlbumImage_ID; AlbumImage_Album_Ref is not sent, so this
            // method cannot move an image to another album.
            myCommand.Parameters.AddWithValue("@AlbumImage_ID", img.AlbumImage_ID);
            myCommand.Parameters.AddWithValue("@AlbumImage_Title", img.AlbumImage_Title);
            myCommand.Parameters.AddWithValue("@AlbumImage_Path", img.AlbumImage_Path);
            myConnection.Open();
            try
            {
                myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// لیست تصاویر آلبوم
        /// </summary>
        public static List<Por_AlbumImage> SelectAllPor_AlbumImage(long AlbumImage_Album_Ref)
        {
            // _________________ لیست
            List<Por_AlbumImage> alphabeticalKeysList = new List<Por_AlbumImage>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPor_AlbumImage", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@AlbumImage_Album_Ref", AlbumImage_Album_Ref);

            myConnection.Open();

            // Declared null outside the try so the finally block can tell whether ExecuteReader
            // produced a reader before closing it.
            SqlDataReader myDataReader = null;
            try
            {
            // ExecuteReader runs inside the try, so a failure here still reaches the finally block
            // and closes the connection.
            myDataReader = myCommand.ExecuteReader();
            while (myDataReader.Read())
            {
                Por_AlbumImage prog = new Por_AlbumImage();

                // Only non-DBNull columns are copied; a NULL title or path leaves the property
                // null, and NULL IDs leave 0.
                if (myDataReader["AlbumImage_ID"] != DBNull.Value) { prog.AlbumImage_ID = Convert.ToInt64(myDataReader["AlbumImage_ID"]); }
                if (myDataReader["AlbumImage_Album_Ref"] != DBNull.Value) { prog.AlbumImage_Album_Ref = Convert.ToInt64(myDataReader["AlbumImage_Album_Ref"]); }
                if (myDataReader["AlbumImage_Title"] != DBNull.Value) { prog.AlbumImage_Title = Convert.ToString(myDataReader["AlbumImage_Title"]); }
                if (myDataReader["AlbumImage_Path"] != DBNull.Value) { prog.AlbumImage_Path = Convert.ToString(myDataReader["AlbumImage_Path"]); }
                alphabeticalKeysList.Add(prog);
            }

            }
            finally
            {
                // Runs on normal exit and on exceptions alike; the null check covers a failure
                // inside ExecuteReader, when no reader exists yet.
                if (myDataReader != null) { myDataReader.Close(); }
                myConnection.Close();
            }

            return alphabeticalKeysList;
        }

        /// <summary>
        /// نمایش تصویر آلبوم
        /// </summary>
        public static Por_AlbumImage SelectPor_AlbumImage(long AlbumImage_ID)
        {
            // Made before the query, so an unknown ID returns an object with AlbumImage_ID 0
            // rather than null.
            Por_AlbumImage prog = new Por_AlbumImage();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectPor_AlbumImage", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@AlbumImage_ID", AlbumImage_ID);
            myConnection.Open();

            SqlDataReader myDataReader = null;
            try
            {
            myDataReader = myCommand.ExecuteReader();
            // Only the first row is used, and any extra rows are ignored.
            if (myDataReader.Read())
            {
                if (myDataReader["AlbumImage_ID"] != DBNull.Value) { prog.AlbumImage_ID = Convert.ToInt64(myDataReader["AlbumImage_ID"]); }
                if (myDataReader["AlbumImage_Album_Ref"] != DBNull.Value) { prog.AlbumImage_Album_Ref = Convert.ToInt64(myDataReader["AlbumImage_Album_Ref"]); }
                if (myDataReader["AlbumImage_Title"] != DBNull.Value) { prog.AlbumImage_Title = Convert.ToString(myDataReader["AlbumImage_Title"]); }
                if (myDataReader["AlbumImage_Path"] != DBNull.Value) { prog.AlbumImage_Path = Convert.ToString(myDataReader["AlbumImage_Path"]); }
            }
            }
            finally
            {
                if (myDataReader != null) { myDataReader.Close(); }
                myConnection.Close();
            }
            return prog;
        }

        #endregion

        #region "Properties"

        /// <summary>
        /// شماره
        /// </summary>
        public long AlbumImage_ID { get; set; }

        /// <summary>
        /// Key of the album this image belongs to; SelectAllPor_AlbumImage filters on it and
        /// InsertPor_AlbumImage sends it, while UpdatePor_AlbumImage leaves it unchanged.
        /// </summary>
        public long AlbumImage_Album_Ref { get; set; }

        /// <summary>
        /// عنوان
        /// </summary>
        public string AlbumImage_Title { get; set; }

        /// <summary>
        /// مسیر
        /// </summary>
        public string AlbumImage_Path { get; set; }

        #endregion
    }
}
