/*
 * Adds items to a basket and queries it through stored procedures, and each static method opens
 * its own connection from DefaultConnection. A basket is identified by a guest GUID or a customer
 * reference. Each line records the item, its source table name and optional term, department and
 * branch references. Every method catches all exceptions and returns its default of false or 0
 * instead of throwing.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Net.Mail;
using System.Net.Configuration;
using System.Web.Configuration;


namespace QuameTia
{
    public class Registrations
    {

        public Registrations()
        {
        }

        /// <summary>
        /// Passes every argument as a procedure parameter and returns true only when the call
        /// reports at least one affected row. For example, one inserted line gives 1 and true,
        /// while 0 rows, or -1 when the procedure turns row counts off, gives false.
        /// </summary>
        public static bool InsertBasket(Guid? Guest_ID, long? Customer_ID, long ItemID, long? Term_ID, long? Department_ID, long? Branch_ID, decimal Salary, decimal SessionSalary, int SessionCount, string TableName, bool OK)
        {
            bool result = false;
            SqlConnection oConn = new SqlConnection(WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand oComm = new SqlCommand("Portal_InsertBasket", oConn);
            oComm.CommandType = CommandType.StoredProcedure;

            oComm.Parameters.AddWithValue("@Basket_GuestID", Guest_ID);
            oComm.Parameters.AddWithValue("@Basket_Customer_Ref", Customer_ID);
            oComm.Parameters.AddWithValue("@BasketDtl_TableName", TableName);
            oComm.Parameters.AddWithValue("@BasketDtl_ItemID", ItemID);
            oComm.Parameters.AddWithValue("@BasketDtl_Term_Ref", Term_ID);
            oComm.Parameters.AddWithValue("@BasketDtl_Department_Ref", Department_ID);
            oComm.Parameters.AddWithValue("@BasketDtl_Branch_Ref", Branch_ID);
            oComm.Parameters.AddWithValue("@BasketDtl_Salary", Salary);
            oComm.Parameters.AddWithValue("@BasketDtl_SessionSalary", SessionSalary);
            oComm.Parameters.AddWithValue("@BasketDtl_SessionCount", SessionCount);
            oComm.Parameters.AddWithValue("@BasketDtl_Ok", OK);


            // Any exception on open or execute is swallowed and leaves the result false; the
            // finally block closes the connection in both cases.
            try
            {
                oConn.Open();
                if (oComm.ExecuteNonQuery() > 0)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                oConn.Close();
            }
            return result;
        }
        /// <summary>
        /// Reports whether a matching basket line exists by reading the BasketCount column of the
        /// first row. For example, a count of 2 gives true, while 0 or no row at all gives false.
        /// </summary>
        public static bool IsExistsBasket(Guid? Guest_ID, long? Customer_ID, long ItemID, string TableName, long? Branch_ID = null)
        {
            bool result = false;
            SqlConnection oConn = new SqlConnection(WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand oComm = new SqlCommand("Portal_IsExistsBasket", oConn);
            oComm.CommandType = CommandType.StoredProcedure;

            oComm.Parameters.AddWithValue("@Basket_GuestID", Guest_ID);
            oComm.Parameters.AddWithValue("@Basket_Customer_Ref", Customer_ID);
            // A null branch leaves @Branch_ID off the call entirely, so the procedure's own
            // handling of a missing branch applies.
            if (Branch_ID != null)
            {
                oComm.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            }
            oComm.Parameters.AddWithValue("@ItemID", ItemID);
            oComm.Parameters.AddWithValue("@TableName", TableName);

            try
            {
                oConn.Open();
                SqlDataReader oReader = oComm.ExecuteReader();

                if (oReader.Read())
                {
                    result = (Convert.ToInt32(oReader["BasketCount"]) > 0);
                }
            }
            catch
            {
            }
            finally
            {
                oConn.Close();
            }
            return result;
        }
        /// <summary>
        /// Returns the first column of the first row as the number of class lines in the basket for
        /// the given branch. It returns 0 when there is no row or the call fails.
        /// </summary>
        public static int SelectBasketClassCount(Guid? Guset_ID, long? Customer_ID, long Branch_ID)
        {
            int result = 0;
            string strProcName="Portal_SelectBasketClassesCount";
            
            SqlConnection oConn = new SqlConnection(WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand oComm = new SqlCommand(strProcName, oConn);
            oComm.CommandType = CommandType.StoredProcedure;

            oComm.Parameters.AddWithValue("@Basket_GuestID", Guset_ID);
            oComm.Parameters.AddWithValue("@Basket_Customer_Ref", Customer_ID);
            oComm.Parameters.AddWithValue("@Branch_ID", Branch_ID);

            try
            {
                oConn.Open();
                SqlDataReader oReader = oComm.ExecuteReader();

                if (oReader.Read())
                {
                    result = Convert.ToInt32(oReader[0]);
                }
            }
            catch
            {
            }
            finally
            {
                oConn.Close();
            }
            return result;
        }

    }
}
