/*
 * Loads news category summaries for one company, optionally narrowed to one branch, by running the
 * Portal_GetNewsCategoryList stored procedure. Each returned row is mapped into a NewsCategory
 * holding a count, type reference, color, icon and name. The static method creates its own
 * connection on each call, and the properties are plain data holders filled by that method.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    public class NewsCategory
    {
        public int CatCount { get; set; }
        public Int64 News_NewsType_Ref { get; set; }
        public string Color { get; set; }
        public string Icon { get; set; }
        public string CatName { get; set; }

        public static List<NewsCategory> Portal_GetNewsCategoryList(Int64 Company_ID, Int64? Branch_ID = null)
        {
            List<NewsCategory> resultList = new List<NewsCategory>();

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand dcmd = new SqlCommand("Portal_GetNewsCategoryList", con);
            dcmd.CommandType = CommandType.StoredProcedure;

            dcmd.Parameters.AddWithValue("@Company_ID", Company_ID);
            // When Branch_ID is null, @Branch_ID is left out entirely rather than sent as NULL, so
            // the procedure receives only @Company_ID.
            if (Branch_ID != null)
                dcmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);

            con.Open();

            SqlDataReader dreader = dcmd.ExecuteReader();

            while (dreader.Read())
            {
                NewsCategory item = new NewsCategory();
                // Each named column must exist in the result set or the indexer throws. A NULL
                // column only leaves the property at its default; for example, a NULL CatCount
                // gives 0.
                if (dreader["CatCount"] != DBNull.Value)
                    item.CatCount = Convert.ToInt32(dreader["CatCount"]);
                if (dreader["News_NewsType_Ref"] != DBNull.Value)
                    item.News_NewsType_Ref = Convert.ToInt64(dreader["News_NewsType_Ref"]);
                if (dreader["Color"] != DBNull.Value)
                    item.Color = Convert.ToString(dreader["Color"]);
                if (dreader["icon"] != DBNull.Value)
                    item.Icon = Convert.ToString(dreader["icon"]);
                if (dreader["CatName"] != DBNull.Value)
                    item.CatName = Convert.ToString(dreader["CatName"]);

                resultList.Add(item);
            }
            
            dreader.Close();

            con.Close();

            return resultList;
        }
    }
}
