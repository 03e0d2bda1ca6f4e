/*
 * Holds one basket line as read from the database, and counts the basket items for a guest or a
 * customer in a branch through a stored procedure. The count method opens its own connection from
 * the DefaultConnection string on each call and closes it in finally, so nothing needs to be set
 * up before calling it.
 */
using System;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    /// <summary>
    /// Summary description for Basket
    /// </summary>
    public class Basket
    {
        public long Basket_ID { get; set; }
        public long? Item_ID { get; set; }
        public long? Term_ID { get; set; }
        public string Item_Name { get; set; }
        public string Term_Name { get; set; }
        public decimal Item_Salary { get; set; }
        public decimal Item_ForceSalary { get; set; }
        public decimal? Item_Discount { get; set; }
        public DateTime Basket_Date { get; set; }
        public string Item_Type { get; set; }
        public string Item_TypeName { get; set; }

        /// <summary>
        /// The count is taken from the first column of the first result row. When the procedure
        /// returns no row, or when opening, executing or converting throws, the empty catch leaves
        /// Count at 0. A result of 0 therefore covers both an empty basket and a failed query.
        /// </summary>
        public static int SelectAllBasketItemsCount(Guid? Guset_ID, long? Customer_ID, long Branch_ID, bool Ok)
        {

            int Count = 0;

            string CommandName = "Portal_SelectAllBasketItemsCount";
            SqlConnection myConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand(CommandName, myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Basket_GuestID", Guset_ID);
            myCommand.Parameters.AddWithValue("@Basket_Customer_Ref", Customer_ID);
            myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            myCommand.Parameters.AddWithValue("@Ok", Ok);
            try
            {
                myConnection.Open();
                SqlDataReader myReader = myCommand.ExecuteReader();
                if (myReader.Read())
                {
                    Count = Convert.ToInt32(myReader[0]);
                }

            }
            catch { }
            finally
            {
                myConnection.Close();
            }
            return Count;
        }

    }
}
