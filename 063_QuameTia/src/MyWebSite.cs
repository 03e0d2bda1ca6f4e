/*
 * Keeps the current currency unit in a static field shared across the application, reads it from a
 * company record through a stored procedure, and maps it to display labels. GetCompanyMoneyUnit
 * has to run before the label properties reflect a company, because those properties read only the
 * static field.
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
    /// Summary description for MyWebSite
    /// </summary>
    public class MyWebSite
    {
        /// <summary>
        /// Zero selects the rial label and any nonzero value selects the toman label. Because the
        /// field is static, the last successful read for any company sets it for every later
        /// caller.
        /// </summary>
        public static int MoneyUnit;

        public static string MoneyUnitText
        {
            get
            {
                if (MoneyUnit != 0) { return "تومان"; }
                else { return "ریال"; }
            }
        }
        /// <summary>
        /// Always yields the label that MoneyUnitText does not; for example, a MoneyUnit of 1 gives
        /// toman there and rial here.
        /// </summary>
        public static string MoneyUnitTextOpp
        {
            get
            {
                if (MoneyUnit != 0) { return "ریال"; }
                else { return "تومان"; }
            }
        }
        public MyWebSite() { }

        /// <summary>
        /// This starts from the static field, so on a missing row or an error it returns the previous
        /// company's unit, or 0 (rials) if none was ever read.
        /// </summary>
        public static int GetCompanyMoneyUnit(long Company_ID)
        {
            string CommandName = "SelectPub_Company";
            SqlConnection MyConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand MyCommand = new SqlCommand(CommandName, MyConnection);
            MyCommand.CommandType = CommandType.StoredProcedure;

            MyCommand.Parameters.AddWithValue("@Company_ID", Company_ID);
            int Unit = MoneyUnit;

            try
            {
                MyConnection.Open();
                SqlDataReader myReader = MyCommand.ExecuteReader();
                if (myReader.Read())
                {
                    Unit = Convert.ToInt32(myReader["Company_MoneyUnit"]);
                    MoneyUnit = Unit;
                }
                myReader.Close();

            }
            catch
            {
            }
            finally { MyConnection.Close(); }
            return Unit;
        }
    }
}
