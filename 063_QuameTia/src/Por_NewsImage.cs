/*
 * Reads and writes images linked to a news item through stored procedures, with each static method
 * opening and closing its own DefaultConnection. An image points to one news row through
 * NewsImage_News_Ref. InsertPor_NewsImage sets that link and writes the returned key into
 * NewsImage_ID, while UpdatePor_NewsImage changes only title and path. The readers build objects
 * from rows and skip NULL columns.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    public class Por_NewsImage
    {
        #region Properties
        public long NewsImage_ID { get; set; }
        public string NewsImage_Title { get; set; }
        public long NewsImage_News_Ref { get; set; }
        public string NewsImage_Path { get; set; }
        /// <summary>
        /// Not stored in the database. SelectAllPor_NewsImage sets it to false for each loaded
        /// image, and a new instance also starts false, so it is true only when a caller sets it.
        /// </summary>
        public bool isNew { get; set; }
        #endregion

        /// <summary>
        /// Returns ExecuteNonQuery's affected-row count. It is 0 when the ID matched nothing, or -1
        /// if the procedure sets NOCOUNT on.
        /// </summary>
        public static int DeletePor_NewsImage(long NewsImage_ID)
        {
            SqlConnection myConection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeletePor_NewsImage", myConection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@NewsImage_ID", NewsImage_ID);
            myConection.Open();
            int n = myCommand.ExecuteNonQuery();
            myConection.Close();
            return n;
        }

        /// <summary>
        /// The new key is the procedure's RETURN value, read after ExecuteNonQuery and stored on
        /// the caller's object. A null title or path has a null Value and so counts as not
        /// supplied.
        /// </summary>
        public static void InsertPor_NewsImage(ref Por_NewsImage img)
        {
            SqlConnection myConection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertPor_NewsImage", myConection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@NewsImage_Title", img.NewsImage_Title);
            myCommand.Parameters.AddWithValue("@NewsImage_News_Ref", img.NewsImage_News_Ref);
            myCommand.Parameters.AddWithValue("@NewsImage_Path", img.NewsImage_Path);
            SqlParameter myParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            myParameter.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(myParameter);
            myConection.Open();
            myCommand.ExecuteNonQuery();
            img.NewsImage_ID = Convert.ToInt64(myParameter.Value);
            myConection.Close();
        }
        /// <summary>
        /// NewsImage_News_Ref is not sent, so this call never moves an image to another news item.
        /// </summary>
        public static void UpdatePor_NewsImage(Por_NewsImage img)
        {
            SqlConnection myConection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdatePor_NewsImage", myConection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@NewsImage_ID", img.NewsImage_ID);
            myCommand.Parameters.AddWithValue("@NewsImage_Title", img.NewsImage_Title);
            myCommand.Parameters.AddWithValue("@NewsImage_Path", img.NewsImage_Path);
            myConection.Open();
            myCommand.ExecuteNonQuery();
            myConection.Close();
        }
        /// <summary>
        /// Lists the images for one news ID. A news item with no images yields an empty list, not
        /// null.
        /// </summary>
        public static List<Por_NewsImage> SelectAllPor_NewsImage(long NewsImage_News_Ref)
        {
            List<Por_NewsImage> resultList = new List<Por_NewsImage>();
            SqlConnection myConection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPor_NewsImage", myConection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@NewsImage_News_Ref", NewsImage_News_Ref);
            myConection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();
            while (myDataReader.Read())
            {
                Por_NewsImage img = new Por_NewsImage();

                if (myDataReader["NewsImage_ID"] != DBNull.Value)
                    img.NewsImage_ID = Convert.ToInt64(myDataReader["NewsImage_ID"]);
                if (myDataReader["NewsImage_News_Ref"] != DBNull.Value)
                    img.NewsImage_News_Ref = Convert.ToInt64(myDataReader["NewsImage_News_Ref"]);
                if (myDataReader["NewsImage_Title"] != DBNull.Value)
                    img.NewsImage_Title = Convert.ToString(myDataReader["NewsImage_Title"]);
                if (myDataReader["NewsImage_Path"] != DBNull.Value)
                    img.NewsImage_Path = Convert.ToString(myDataReader["NewsImage_Path"]);
                img.isNew = false;
                resultList.Add(img);
            }
            myDataReader.Close();
            myConection.Close();
            return resultList;
        }
        /// <summary>
        /// Never returns null. With no matching row, the instance keeps NewsImage_ID 0 and null
        /// strings, which callers can test.
        /// </summary>
        public static Por_NewsImage SelectPor_NewsImage(long NewsImage_ID)
        {
            Por_NewsImage result = new Por_NewsImage();

            SqlConnection myConection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectPor_NewsImage", myConection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@NewsImage_ID", NewsImage_ID);
            myConection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();

            if (myDataReader.Read())
            {
                if (myDataReader["NewsImage_ID"] != DBNull.Value)
                    result.NewsImage_ID = Convert.ToInt64(myDataReader["NewsImage_ID"]);
                if (myDataReader["NewsImage_News_Ref"] != DBNull.Value)
                    result.NewsImage_News_Ref = Convert.ToInt64(myDataReader["NewsImage_News_Ref"]);
                if (myDataReader["NewsImage_Title"] != DBNull.Value)
                    result.NewsImage_Title = Convert.ToString(myDataReader["NewsImage_Title"]);
                if (myDataReader["NewsImage_Path"] != DBNull.Value)
                    result.NewsImage_Path = Convert.ToString(myDataReader["NewsImage_Path"]);
            }
            myDataReader.Close();
            myConection.Close();
            return result;
        }
    }
}
