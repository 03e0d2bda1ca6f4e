/*
 * Looks up a user's company, branch and customer context through stored procedures on the
 * DefaultConnection string. Each method opens its own connection and passes the user ID, plus a
 * company ID for the branch and customer lookups. It then reads one named column from the first
 * row and parses it. In every method 0 stands both for no row and for any failure, so callers
 * cannot tell the two apart from the return value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI.WebControls;

namespace QuameTia
{

    public class users
    {

        /// <summary>
        /// Returns the connection string itself, the same value as ConnStr.
        /// </summary>
        public static string ProviderName
        {
            get { return WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString; }
        }
        
        /// <summary>
        /// Connection string used by every lookup below.
        /// </summary>
        public static string ConnStr
        {
            get { return WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString; }
        }

        /// <summary>
        /// Returns CompanyCount from the first row, passed through ToString and int.Parse. A
        /// database NULL therefore becomes an empty string, fails to parse, and the catch turns it
        /// into 0.
        /// </summary>
        public static int getUserCompanyCount(string UserID)
        {
            int result = 0;
            SqlConnection oConn = new SqlConnection(ConnStr);
            SqlCommand oComm = new SqlCommand("Portal_GetUserCompanyCount", oConn);
            oComm.CommandType = CommandType.StoredProcedure;

            oComm.Parameters.AddWithValue("@UserID", UserID);

            try
            {
                oConn.Open();
                SqlDataReader oReader = oComm.ExecuteReader();

                if (oReader.Read())
                {
                    result = int.Parse(oReader["CompanyCount"].ToString());
                }
                oReader.Close();
            }
            catch
            {
                result = 0;
            }
            finally
            {
                oConn.Close();
            }
            return result;
        }
        /// <summary>
        /// Counts the user's branches within the given company, read from the BranchCount column.
        /// </summary>
        public static int getUserBranchCount(string UserID, long CompanyID)
        {
            int result = 0;
            SqlConnection oConn = new SqlConnection(ConnStr);
            SqlCommand oComm = new SqlCommand("Portal_GetUserBranchCount", oConn);
            oComm.CommandType = CommandType.StoredProcedure;

            oComm.Parameters.AddWithValue("@UserID", UserID);
            oComm.Parameters.AddWithValue("@Company_ID", CompanyID);

            try
            {
                oConn.Open();
                SqlDataReader oReader = oComm.ExecuteReader();

                if (oReader.Read())
                {
                    result = int.Parse(oReader["BranchCount"].ToString());
                }
                oReader.Close();
            }
            catch (Exception )
            {
                result = 0;
            }
            finally
            {
                oConn.Close();
            }
            return result;
        }
        /// <summary>
        /// Reads Customer_Company_Ref as the user's company ID; when the procedure returns several
        /// rows, only the first is used.
        /// </summary>
        public static long getUserCompanyID(string UserID)
        {
            long result = 0;
            SqlConnection oConn = new SqlConnection(ConnStr);
            SqlCommand oComm = new SqlCommand("Portal_GetUserCompanyID", oConn);
            oComm.CommandType = CommandType.StoredProcedure;

            oComm.Parameters.AddWithValue("@UserID", UserID);

            try
            {
                oConn.Open();
                SqlDataReader oReader = oComm.ExecuteReader();

                if (oReader.Read())
                {
                    result = long.Parse(oReader["Customer_Company_Ref"].ToString());
                }
                oReader.Close();
            }
            catch
            {
                result = 0;
            }
            finally
            {
                oConn.Close();
            }
            return result;
        }
        /// <summary>
        /// Reads Branch_ID for the user within CompanyID using long.Parse. A value outside the long
        /// range, or non-numeric text, is caught and gives 0.
        /// </summary>
        public static long getUserBranchID(string UserID, long CompanyID)
        {
            long result = 0;
            SqlConnection oConn = new SqlConnection(ConnStr);
            SqlCommand oComm = new SqlCommand("Portal_GetUserBranchID", oConn);
            oComm.CommandType = CommandType.StoredProcedure;

            oComm.Parameters.AddWithValue("@UserID", UserID);
            oComm.Parameters.AddWithValue("@Company_ID", CompanyID);

            try
            {
                oConn.Open();
                SqlDataReader oReader = oComm.ExecuteReader();

                if (oReader.Read())
                {
                    result = long.Parse(oReader["Branch_ID"].ToString());
                }
                oReader.Close();
            }
            catch
            {
                result = 0;
            }
            finally
            {
                oConn.Close();
            }
            return result;
        }
        /// <summary>
        /// Follows the same pattern keyed on user and company and returns the Customer_ID column.
        /// It returns 0 when no customer row is found or the call fails.
        /// </summary>
        public static long getUserCustomerID(string UserID, long CompanyID)
        {
            long result = 0;
            SqlConnection oConn = new SqlConnection(ConnStr);
            SqlCommand oComm = new SqlCommand("Portal_GetUserCustomerID", oConn);
            oComm.CommandType = CommandType.StoredProcedure;

            oComm.Parameters.AddWithValue("@UserID", UserID);
            oComm.Parameters.AddWithValue("@Company_ID", CompanyID);

            try
            {
                oConn.Open();
                SqlDataReader oReader = oComm.ExecuteReader();

                if (oReader.Read())
                {
                    result = long.Parse(oReader["Customer_ID"].ToString());
                }
                oReader.Close();
            }
            catch
            {
                result = 0;
            }
            finally
            {
                oConn.Close();
            }
            return result;
        }
    }
}
