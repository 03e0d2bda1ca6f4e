/*
 * Loads the full list of news types, each with ID and name, through one stored procedure that
 * takes no parameters. A NULL name stays null, and an empty table gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    public class Por_NewsType
    {
        #region Properties
        public long NewsType_ID { get; set; }
        public string NewsType_Name { get; set; }
        #endregion

        public static List<Por_NewsType> SelectAllPor_NewsType()
        {
            List<Por_NewsType> resultList = new List<Por_NewsType>();
            SqlConnection myConection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPor_NewsType", myConection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myConection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();
            while (myDataReader.Read())
            {
                // Each row becomes a new object, and the list keeps the procedure's row order.
                Por_NewsType newsType = new Por_NewsType();

                if (myDataReader["NewsType_ID"] != DBNull.Value)
                    newsType.NewsType_ID = Convert.ToInt64(myDataReader["NewsType_ID"]);
                if (myDataReader["NewsType_Name"] != DBNull.Value)
                    newsType.NewsType_Name = Convert.ToString(myDataReader["NewsType_Name"]);
                resultList.Add(newsType);
            }
            myDataReader.Close();
            myConection.Close();
            return resultList;
        }
    }
}
