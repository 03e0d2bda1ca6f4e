/*
 * Maps news rows to and from a SQL Server database through named stored procedures, one procedure
 * per static method. Each method opens its own connection from the DefaultConnection connection
 * string and closes it before returning. Write methods copy Por_News properties into procedure
 * parameters, and Insert writes the procedure's return value back as News_ID. Read methods build
 * one Por_News per result row and copy a column only when it is not DBNull. Optional filters are
 * added as parameters only when they are non-null, so any that are left out fall back to the
 * procedure's own defaults. No state is kept between calls, and instances are plain property
 * holders.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    /// <summary>
    /// Carries one news item plus two display values, NewsType_Name and Color, which the read
    /// methods fill from result columns but neither InsertPor_News nor UpdatePor_News sends.
    /// </summary>
    public class Por_News
    {
        #region Properties
        /// <summary>
        /// Key for Update, Delete, Visit and the two order calls. It stays 0 until Insert writes
        /// the new key or a read finds a row, so 0 after SelectPor_News means no row matched.
        /// </summary>
        public long News_ID { get; set; }
        /// <summary>
        /// Sent by InsertPor_News only. UpdatePor_News has no parameter for it, so these methods
        /// never change the owning company after creation.
        /// </summary>
        public long News_Company_Ref { get; set; }
        /// <summary>
        /// Nullable so a news item can have no branch at all, which is kept distinct from branch 0.
        /// </summary>
        public Nullable<long> News_Branch_Ref { get; set; }
        public long News_NewsType_Ref { get; set; }
        public string News_OverTitle { get; set; }
        public string News_Title { get; set; }
        public string News_Picture { get; set; }
        public string News_Body { get; set; }
        /// <summary>
        /// The readers skip NULL columns rather than assign them, so a NULL date leaves this at
        /// DateTime.MinValue.
        /// </summary>
        public DateTime News_Date { get; set; }
        public bool News_Confirmed { get; set; }
        public string News_Description { get; set; }
        /// <summary>
        /// Sent by Insert but not by Update, so an update never writes the object's copy of this
        /// count back to the row.
        /// </summary>
        public int News_Visitors { get; set; }
        public string News_MetaDescription { get; set; }
        public string News_MetaKeyword { get; set; }
        /// <summary>
        /// No method here sends this value. It is only read back, and the order procedures receive
        /// just News_ID.
        /// </summary>
        public long News_Order { get; set; }
        /// <summary>
        /// Comes only from result sets. Portal_Select4LastNewsByType does not read Color, so Color
        /// stays null on its results.
        /// </summary>
        public string NewsType_Name { get; set; }
        public string Color { get; set; }
        #endregion

        /// <summary>
        /// Runs the DeletePor_News procedure for one ID and returns ExecuteNonQuery's affected-row
        /// count. That count is 0 when nothing matched, or -1 if the procedure turns row counts off
        /// with SET NOCOUNT ON.
        /// </summary>
        public static int DeletePor_News(long News_ID)
        {
            SqlConnection myConection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeletePor_News", myConection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@News_ID", News_ID);
            int n;
            // Open comes before the try, so a failed Open throws without reaching Close. Once the
            // connection is open, the finally closes it even when the command throws, which
            // returns it to the pool.
            myConection.Open();
            try
            {
                n = myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConection.Close();
            }
            return n;
        }
        /// <summary>
        /// Same shape as DeletePor_News but calls DecreasePor_NewsOrder. How News_Order changes is
        /// decided in the procedure, and the method returns only the affected-row count.
        /// </summary>
        public static int DecreasePor_NewsOrder(long News_ID)
        {
            SqlConnection myConection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DecreasePor_NewsOrder", myConection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@News_ID", News_ID);
            int n;
            myConection.Open();
            try
            {
                n = myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConection.Close();
            }
            return n;
        }

        /// <summary>
        /// Mirror of DecreasePor_NewsOrder for IncreasePor_NewsOrder. The caller gets the
        /// affected-row count, for example 0 if the procedure touched no row.
        /// </summary>
        public static int IncreasePor_NewsOrder(long News_ID)
        {
            SqlConnection myConection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("IncreasePor_NewsOrder", myConection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@News_ID", News_ID);
            int n;
            myConection.Open();
            try
            {
                n = myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConection.Close();
            }
            return n;
        }
        /// <summary>
        /// Sends every stored field except News_ID and News_Order. It then puts the procedure's
        /// RETURN value into news.News_ID, so the caller's object holds its new key after the call.
        /// </summary>
        public static void InsertPor_News(ref Por_News news)
        {
            SqlConnection myConection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertPor_News", myConection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@News_Company_Ref", news.News_Company_Ref);
            // An empty Nullable<long> boxes to null, and ADO.NET treats a parameter whose Value is
            // null as not supplied rather than as SQL NULL. A null string property is handled the
            // same way.
            myCommand.Parameters.AddWithValue("@News_Branch_Ref", news.News_Branch_Ref);
            myCommand.Parameters.AddWithValue("@News_NewsType_Ref", news.News_NewsType_Ref);
            myCommand.Parameters.AddWithValue("@News_OverTitle", news.News_OverTitle);
            myCommand.Parameters.AddWithValue("@News_Title", news.News_Title);
            myCommand.Parameters.AddWithValue("@News_Picture", news.News_Picture);
            myCommand.Parameters.AddWithValue("@News_Body", news.News_Body);
            myCommand.Parameters.AddWithValue("@News_Date", news.News_Date);
            myCommand.Parameters.AddWithValue("@News_Confirmed", news.News_Confirmed);
            myCommand.Parameters.AddWithValue("@News_Description", news.News_Description);
            myCommand.Parameters.AddWithValue("@News_Visitors", news.News_Visitors);
            myCommand.Parameters.AddWithValue("@News_MetaDescription", news.News_MetaDescription);
            myCommand.Parameters.AddWithValue("@News_MetaKeyword", news.News_MetaKeyword);
            // A ReturnValue parameter receives the integer from the procedure's RETURN statement.
            // It is filled only once ExecuteNonQuery has completed, which is why it is read after
            // that call.
            SqlParameter myParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            myParameter.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(myParameter);
            myConection.Open();
            try
            {
                myCommand.ExecuteNonQuery();
                // Convert.ToInt64 turns the returned value into the key. A procedure that returns
                // 0 leaves News_ID at 0, the same value as an item that was never saved.
                news.News_ID = Convert.ToInt64(myParameter.Value);
            }
            finally
            {
                myConection.Close();
            }
        }

        /// <summary>
        /// Overwrites type, titles, picture, body, date, confirmation, description and meta fields
        /// of the row found by News_ID. Company, branch, visitors and order are not passed, so
        /// edits to those properties are not saved by this call.
        /// </summary>
        public static void UpdatePor_News(Por_News news)
        {
            SqlConnection myConection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdatePor_News", myConection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@News_ID", news.News_ID);
            myCommand.Parameters.AddWithValue("@News_NewsType_Ref", news.News_NewsType_Ref);
            myCommand.Parameters.AddWithValue("@News_OverTitle", news.News_OverTitle);
            myCommand.Parameters.AddWithValue("@News_Title", news.News_Title);
            myCommand.Parameters.AddWithValue("@News_Picture", news.News_Picture);
            myCommand.Parameters.AddWithValue("@News_Body", news.News_Body);
            myCommand.Parameters.AddWithValue("@News_Date", news.News_Date);
            myCommand.Parameters.AddWithValue("@News_Confirmed", news.News_Confirmed);
            myCommand.Parameters.AddWithValue("@News_Description", news.News_Description);
            myCommand.Parameters.AddWithValue("@News_MetaDescription", news.News_MetaDescription);
            myCommand.Parameters.AddWithValue("@News_MetaKeyword", news.News_MetaKeyword);
            myConection.Open();
            try
            {
                myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConection.Close();
            }
        }

        /// <summary>
        /// Returns the first column of the first row from SelectAllPor_NewsCount, or 0 when the
        /// procedure returns no row. It takes the same optional filters as SelectAllPor_News, so
        /// identical arguments to both give a total and one page of that total.
        /// </summary>
        public static int SelectAllPor_NewsCount(long News_Company_Ref, Nullable<long> News_Branch_Ref = null, Nullable<bool> News_Confirmed = null, Nullable<long> NewsType_ID = null)
        {
            int count = 0;
            SqlConnection myConection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPor_NewsCount", myConection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@News_Company_Ref", News_Company_Ref);
            // Each filter is added only when it has a value. Leaving a parameter out makes the
            // procedure use the default it declares for that parameter.
            if (News_Branch_Ref != null)
                myCommand.Parameters.AddWithValue("@News_Branch_Ref", News_Branch_Ref);
            if (News_Confirmed != null)
                myCommand.Parameters.AddWithValue("@News_Confirmed", News_Confirmed);
            if (NewsType_ID != null)
                myCommand.Parameters.AddWithValue("@NewsType_ID", NewsType_ID);
            myConection.Open();
            try
            {
                // Only the first row is read, and any further rows or result sets are ignored.
                SqlDataReader myDataReader = myCommand.ExecuteReader();
                if (myDataReader.Read())
                {
                    // Convert.ToInt32 narrows the value, so a count above int.MaxValue would throw
                    // OverflowException.
                    count = Convert.ToInt32(myDataReader[0]);
                }
                // The reader is closed before the connection. If Read throws, the finally still
                // closes the connection, which also ends the reader.
                myDataReader.Close();
            }
            finally
            {
                myConection.Close();
            }
            return count;
        }
        /// <summary>
        /// Loads one page of news rows. PageNo and RowCount are passed through unchanged, so how a
        /// page is cut, such as whether PageNo starts at 0 or 1, is decided by the procedure.
        /// </summary>
        public static List<Por_News> SelectAllPor_News(int PageNo, int RowCount, long News_Company_Ref, Nullable<long> News_Branch_Ref = null, Nullable<bool> News_Confirmed = null, Nullable<long> NewsType_ID = null)
        {
            List<Por_News> resultList = new List<Por_News>();
            SqlConnection myConection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPor_News", myConection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@News_Company_Ref", News_Company_Ref);
            if (News_Branch_Ref != null)
                myCommand.Parameters.AddWithValue("@News_Branch_Ref", News_Branch_Ref);
            if (News_Confirmed != null)
                myCommand.Parameters.AddWithValue("@News_Confirmed", News_Confirmed);
            if (NewsType_ID != null)
                myCommand.Parameters.AddWithValue("@NewsType_ID", NewsType_ID);
            // Stored procedure parameters are bound by name, so adding the paging values after the
            // optional filters shifts no positions.
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);
            myConection.Open();
            try
            {
            SqlDataReader myDataReader = myCommand.ExecuteReader();
            while (myDataReader.Read())
            {
                // A fresh object is made for each row, so list entries never share state.
                Por_News news = new Por_News();
                // Every column is looked up by name, so the result set must include all seventeen
                // columns read below, or the indexer throws IndexOutOfRangeException. A NULL
                // column leaves its property at the default: 0, false, null or DateTime.MinValue.
                if (myDataReader["News_Visitors"] != DBNull.Value)
                    news.News_Visitors = Convert.ToInt32(myDataReader["News_Visitors"]);
                if (myDataReader["News_Date"] != DBNull.Value)
                    news.News_Date = Convert.ToDateTime(myDataReader["News_Date"]);
                if (myDataReader["News_Confirmed"] != DBNull.Value)
                    news.News_Confirmed = Convert.ToBoolean(myDataReader["News_Confirmed"]);
                if (myDataReader["News_ID"] != DBNull.Value)
                    news.News_ID = Convert.ToInt64(myDataReader["News_ID"]);
                if (myDataReader["News_Order"] != DBNull.Value)
                    news.News_Order = Convert.ToInt64(myDataReader["News_Order"]);
                if (myDataReader["News_Company_Ref"] != DBNull.Value)
                    news.News_Company_Ref = Convert.ToInt64(myDataReader["News_Company_Ref"]);
                // A NULL branch column leaves News_Branch_Ref null. A value, such as 5, gives it
                // HasValue true.
                if (myDataReader["News_Branch_Ref"] != DBNull.Value)
                    news.News_Branch_Ref = Convert.ToInt64(myDataReader["News_Branch_Ref"]);
                if (myDataReader["News_NewsType_Ref"] != DBNull.Value)
                    news.News_NewsType_Ref = Convert.ToInt64(myDataReader["News_NewsType_Ref"]);
                if (myDataReader["News_Picture"] != DBNull.Value)
                    news.News_Picture = Convert.ToString(myDataReader["News_Picture"]);
                if (myDataReader["News_OverTitle"] != DBNull.Value)
                    news.News_OverTitle = Convert.ToString(myDataReader["News_OverTitle"]);
                if (myDataReader["News_Title"] != DBNull.Value)
                    news.News_Title = Convert.ToString(myDataReader["News_Title"]);
                if (myDataReader["News_Body"] != DBNull.Value)
                    news.News_Body = Convert.ToString(myDataReader["News_Body"]);
                if (myDataReader["News_Description"] != DBNull.Value)
                    news.News_Description = Convert.ToString(myDataReader["News_Description"]);
                if (myDataReader["News_MetaDescription"] != DBNull.Value)
                    news.News_MetaDescription = Convert.ToString(myDataReader["News_MetaDescription"]);
                if (myDataReader["News_MetaKeyword"] != DBNull.Value)
                    news.News_MetaKeyword = Convert.ToString(myDataReader["News_MetaKeyword"]);
                if (myDataReader["NewsType_Name"] != DBNull.Value)
                    news.NewsType_Name = Convert.ToString(myDataReader["NewsType_Name"]);
                if (myDataReader["Color"] != DBNull.Value)
                    news.Color = Convert.ToString(myDataReader["Color"]);
                resultList.Add(news);
            }
            myDataReader.Close();
            }
            finally
            {
                myConection.Close();
            }
            return resultList;
        }
        /// <summary>
        /// Returns a new Por_News in every case and never null. When no row comes back, all
        /// properties keep their defaults, so callers test News_ID == 0.
        /// </summary>
        public static Por_News SelectPor_News(long News_ID, Nullable<bool> News_Confirmed = null)
        {
            Por_News result = new Por_News();
           
            SqlConnection myConection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectPor_News", myConection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@News_ID", News_ID);
            // When News_Confirmed is null, the parameter is omitted and the procedure's default
            // applies.
            if (News_Confirmed != null)
                myCommand.Parameters.AddWithValue("@News_Confirmed", News_Confirmed);
            myConection.Open();
            try
            {
            SqlDataReader myDataReader = myCommand.ExecuteReader();

            // Reads the same seventeen columns as SelectAllPor_News, so both procedures must
            // return that shape. Only the first row is used and any others are discarded.
            if (myDataReader.Read())
            {
                if (myDataReader["News_Visitors"] != DBNull.Value)
                    result.News_Visitors = Convert.ToInt32(myDataReader["News_Visitors"]);
                if (myDataReader["News_Date"] != DBNull.Value)
                    result.News_Date = Convert.ToDateTime(myDataReader["News_Date"]);
                if (myDataReader["News_Confirmed"] != DBNull.Value)
                    result.News_Confirmed = Convert.ToBoolean(myDataReader["News_Confirmed"]);
                if (myDataReader["News_ID"] != DBNull.Value)
                    result.News_ID = Convert.ToInt64(myDataReader["News_ID"]);
                if (myDataReader["News_Order"] != DBNull.Value)
                    result.News_Order = Convert.ToInt64(myDataReader["News_Order"]);
                if (myDataReader["News_Company_Ref"] != DBNull.Value)
                    result.News_Company_Ref = Convert.ToInt64(myDataReader["News_Company_Ref"]);
                if (myDataReader["News_Branch_Ref"] != DBNull.Value)
                    result.News_Branch_Ref = Convert.ToInt64(myDataReader["News_Branch_Ref"]);
                if (myDataReader["News_NewsType_Ref"] != DBNull.Value)
                    result.News_NewsType_Ref = Convert.ToInt64(myDataReader["News_NewsType_Ref"]);
                if (myDataReader["News_Picture"] != DBNull.Value)
                    result.News_Picture = Convert.ToString(myDataReader["News_Picture"]);
                if (myDataReader["News_OverTitle"] != DBNull.Value)
                    result.News_OverTitle = Convert.ToString(myDataReader["News_OverTitle"]);
                if (myDataReader["News_Title"] != DBNull.Value)
                    result.News_Title = Convert.ToString(myDataReader["News_Title"]);
                if (myDataReader["News_Body"] != DBNull.Value)
                    result.News_Body = Convert.ToString(myDataReader["News_Body"]);
                if (myDataReader["News_Description"] != DBNull.Value)
                    result.News_Description = Convert.ToString(myDataReader["News_Description"]);
                if (myDataReader["News_MetaDescription"] != DBNull.Value)
                    result.News_MetaDescription = Convert.ToString(myDataReader["News_MetaDescription"]);
                if (myDataReader["News_MetaKeyword"] != DBNull.Value)
                    result.News_MetaKeyword = Convert.ToString(myDataReader["News_MetaKeyword"]);
                if (myDataReader["NewsType_Name"] != DBNull.Value)
                    result.NewsType_Name = Convert.ToString(myDataReader["NewsType_Name"]);
                if (myDataReader["Color"] != DBNull.Value)
                    result.Color = Convert.ToString(myDataReader["Color"]);
            }
            myDataReader.Close();
            }
            finally
            {
                myConection.Close();
            }
            return result;
        }
        public static List<Por_News> Portal_Select3LastNews(long Company_ID, Nullable<long> Branch_ID = null)
        {
            List<Por_News> resultList = new List<Por_News>();
            SqlConnection myConection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("Portal_Select3LastNews", myConection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Company_ID", Company_ID);
            // Branch_ID is sent only when given; otherwise the procedure's default for @Branch_ID
            // applies.
            if (Branch_ID != null)
                myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            myConection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();
            while (myDataReader.Read())
            {
                Por_News news = new Por_News();

                if (myDataReader["News_Date"] != DBNull.Value)
                    news.News_Date = Convert.ToDateTime(myDataReader["News_Date"]);
                if (myDataReader["News_Confirmed"] != DBNull.Value)
                    news.News_Confirmed = Convert.ToBoolean(myDataReader["News_Confirmed"]);
                if (myDataReader["News_ID"] != DBNull.Value)
                    news.News_ID = Convert.ToInt64(myDataReader["News_ID"]);
                if (myDataReader["News_Company_Ref"] != DBNull.Value)
                    news.News_Company_Ref = Convert.ToInt64(myDataReader["News_Company_Ref"]);
                if (myDataReader["News_Branch_Ref"] != DBNull.Value)
                    news.News_Branch_Ref = Convert.ToInt64(myDataReader["News_Branch_Ref"]);
                if (myDataReader["News_NewsType_Ref"] != DBNull.Value)
                    news.News_NewsType_Ref = Convert.ToInt64(myDataReader["News_NewsType_Ref"]);
                if (myDataReader["News_Order"] != DBNull.Value)
                    news.News_Order = Convert.ToInt64(myDataReader["News_Order"]);
                if (myDataReader["News_Picture"] != DBNull.Value)
                    news.News_Picture = Convert.ToString(myDataReader["News_Picture"]);
                if (myDataReader["Color"] != DBNull.Value)
                    news.Color = Convert.ToString(myDataReader["Color"]);
                if (myDataReader["News_OverTitle"] != DBNull.Value)
                    news.News_OverTitle = Convert.ToString(myDataReader["News_OverTitle"]);
                if (myDataReader["News_Title"] != DBNull.Value)
                    news.News_Title = Convert.ToString(myDataReader["News_Title"]);
                if (myDataReader["News_Description"] != DBNull.Value)
                    news.News_Description = Convert.ToString(myDataReader["News_Description"]);
                if (myDataReader["NewsType_Name"] != DBNull.Value)
                    news.NewsType_Name = Convert.ToString(myDataReader["NewsType_Name"]);

                resultList.Add(news);
            }
            myDataReader.Close();
            myConection.Close();
            return resultList;
        }
        /// <summary>
        /// Reads the same columns as Portal_Select3LastNews except Color. Each of the three filters
        /// is sent only when it is non-null, and how News_ID shapes the selection is left to the
        /// procedure.
        /// </summary>
        public static List<Por_News> Portal_Select4LastNewsByType(long Company_ID, Nullable<long> NewsType_ID = null, Nullable<long> News_ID = null, Nullable<long> Branch_ID = null)
        {
            List<Por_News> resultList = new List<Por_News>();
            SqlConnection myConection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("Portal_Select4LastNewsByType", myConection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Company_ID", Company_ID);
            if (NewsType_ID != null)
                myCommand.Parameters.AddWithValue("@NewsType_ID", NewsType_ID);
            if (News_ID != null)
                myCommand.Parameters.AddWithValue("@News_ID", News_ID);
            if (Branch_ID != null)
                myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            myConection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();
            while (myDataReader.Read())
            {
                Por_News news = new Por_News();

                if (myDataReader["News_Date"] != DBNull.Value)
                    news.News_Date = Convert.ToDateTime(myDataReader["News_Date"]);
                if (myDataReader["News_Confirmed"] != DBNull.Value)
                    news.News_Confirmed = Convert.ToBoolean(myDataReader["News_Confirmed"]);
                if (myDataReader["News_ID"] != DBNull.Value)
                    news.News_ID = Convert.ToInt64(myDataReader["News_ID"]);
                if (myDataReader["News_Company_Ref"] != DBNull.Value)
                    news.News_Company_Ref = Convert.ToInt64(myDataReader["News_Company_Ref"]);
                if (myDataReader["News_Branch_Ref"] != DBNull.Value)
                    news.News_Branch_Ref = Convert.ToInt64(myDataReader["News_Branch_Ref"]);
                if (myDataReader["News_NewsType_Ref"] != DBNull.Value)
                    news.News_NewsType_Ref = Convert.ToInt64(myDataReader["News_NewsType_Ref"]);
                if (myDataReader["News_Order"] != DBNull.Value)
                    news.News_Order = Convert.ToInt64(myDataReader["News_Order"]);
                if (myDataReader["News_Picture"] != DBNull.Value)
                    news.News_Picture = Convert.ToString(myDataReader["News_Picture"]);
                if (myDataReader["News_OverTitle"] != DBNull.Value)
                    news.News_OverTitle = Convert.ToString(myDataReader["News_OverTitle"]);
                if (myDataReader["News_Title"] != DBNull.Value)
                    news.News_Title = Convert.ToString(myDataReader["News_Title"]);
                if (myDataReader["News_Description"] != DBNull.Value)
                    news.News_Description = Convert.ToString(myDataReader["News_Description"]);
                if (myDataReader["NewsType_Name"] != DBNull.Value)
                    news.NewsType_Name = Convert.ToString(myDataReader["NewsType_Name"]);

                resultList.Add(news);
            }
            myDataReader.Close();
            myConection.Close();
            return resultList;
        }
        /// <summary>
        /// Calls VisitPor_News for one ID and discards the affected-row count, so the caller gets
        /// no signal when the ID matches no row.
        /// </summary>
        public static void VisitPor_News(long News_ID)
        {
            SqlConnection myConection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("VisitPor_News", myConection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@News_ID", News_ID);
            myConection.Open();
            try
            {
                myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConection.Close();
            }
        }
    }
}
