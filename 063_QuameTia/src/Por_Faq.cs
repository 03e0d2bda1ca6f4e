/*
 * Holds one FAQ entry and reads and writes it through stored procedures named after its static
 * methods; each call opens and closes its own connection from the DefaultConnection string. Every
 * database step sits in try/finally, so the reader and the connection are closed even when the
 * procedure throws. Insert returns the new key through the procedure's return value, and Update
 * rewrites a fixed subset of columns by ID. The count and the paged list calls take the same
 * company, branch and confirmed filters.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    public class Por_Faq
    {
        /// <summary>
        /// 0 until InsertPor_Faq writes back the new key. Update, Delete and SelectPor_Faq locate
        /// the row by it.
        /// </summary>
        public long Faq_ID { get; set; }

        public long Faq_Company_Ref { get; set; }

        public long? Faq_Branch_Ref { get; set; }

        public string Faq_Question { get; set; }

        public string Faq_Answer { get; set; }

        public bool Faq_Confirmed { get; set; }

        public DateTime Faq_Date { get; set; }

        /// <summary>
        /// Insert writes it and both select methods read it back, but UpdatePor_Faq does not send
        /// it, so this class cannot change it after insert.
        /// </summary>
        public string Faq_FullName { get; set; }

        public string Faq_Email { get; set; }

        /// <summary>
        /// Returns ExecuteNonQuery's count, so 0 means no row had that ID. The finally block closes
        /// the connection whether or not the call throws.
        /// </summary>
        public static int DeletePor_Faq(long Faq_ID)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePor_Faq", sqlConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Faq_ID", Faq_ID);

            // Declared outside try so it can be returned after finally. The return is reached only
            // when the try block completed and assigned it.
            int rowAffected;
            try
            {
                sqlConnection.Open();
                rowAffected = cmd.ExecuteNonQuery();
            }
            finally
            {
                sqlConnection.Close();
            }
            return rowAffected;
        }

        /// <summary>
        /// Sends every property except Faq_ID, then copies the procedure's return value into
        /// faq.Faq_ID, so the caller's object holds the new key once the call returns.
        /// </summary>
        public static void InsertPor_Faq(ref Por_Faq faq)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPor_Faq", sqlConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Faq_Company_Ref", faq.Faq_Company_Ref);
            cmd.Parameters.AddWithValue("@Faq_Branch_Ref", faq.Faq_Branch_Ref);
            cmd.Parameters.AddWithValue("@Faq_Question", faq.Faq_Question);
            cmd.Parameters.AddWithValue("@Faq_Answer", faq.Faq_Answer);
            cmd.Parameters.AddWithValue("@Faq_Confirmed", faq.Faq_Confirmed);
            cmd.Parameters.AddWithValue("@Faq_Date", faq.Faq_Date);
            cmd.Parameters.AddWithValue("@Faq_FullName", faq.Faq_FullName);
            cmd.Parameters.AddWithValue("@Faq_Email", faq.Faq_Email);
            SqlParameter id = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            id.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(id);

            try
            {
                sqlConnection.Open();

                cmd.ExecuteNonQuery();
                // Read inside try and after ExecuteNonQuery, because the return value is filled in
                // only once the command has finished.
                faq.Faq_ID = Convert.ToInt64(id.Value);
            }
            finally
            {
                sqlConnection.Close();
            }
        }

        /// <summary>
        /// Rewrites question, answer, confirmed flag, date and email for the row with Faq_ID.
        /// Company, branch and full name are not sent, so they stay as stored.
        /// </summary>
        public static void UpdatePor_Faq(Por_Faq faq)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePor_Faq", sqlConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Faq_ID", faq.Faq_ID);
            cmd.Parameters.AddWithValue("@Faq_Question", faq.Faq_Question);
            cmd.Parameters.AddWithValue("@Faq_Answer", faq.Faq_Answer);
            cmd.Parameters.AddWithValue("@Faq_Confirmed", faq.Faq_Confirmed);
            cmd.Parameters.AddWithValue("@Faq_Date", faq.Faq_Date);
            cmd.Parameters.AddWithValue("@Faq_Email", faq.Faq_Email);
            try
            {
                sqlConnection.Open();

                cmd.ExecuteNonQuery();
            }
            finally
            {
                sqlConnection.Close();
            }
        }

        /// <summary>
        /// Counts rows under the same filters as SelectAllPor_Faq so page totals match. A null
        /// branch or confirmed filter is not sent, which leaves that choice to the procedure's
        /// handling of an absent argument.
        /// </summary>
        public static int SelectAllPor_FaqCount(
            long Faq_Company_Ref, long? Faq_Branch_Ref = null, bool? Faq_Confirmed = null)
        {
            int count = 0;
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPor_FaqCount", sqlConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Faq_Company_Ref", Faq_Company_Ref);
            if (Faq_Branch_Ref != null) { cmd.Parameters.AddWithValue("@Faq_Branch_Ref", Faq_Branch_Ref); };
            if (Faq_Confirmed != null) { cmd.Parameters.AddWithValue("@Faq_Confirmed", Faq_Confirmed); };
            // Kept null until ExecuteReader succeeds, so that if Open or ExecuteReader throws, the
            // finally block can tell there is no reader to close.
            SqlDataReader dr = null;
            try
            {
                sqlConnection.Open();

                dr = cmd.ExecuteReader();
                // When there is no row, count stays 0.
                if (dr.Read())
                    count = Convert.ToInt32(dr[0]);
            }
            finally
            {
                // The reader is closed first, then the connection it was reading from.
                if (dr != null) dr.Close();
                sqlConnection.Close();
            }

            return count;
        }

        /// <summary>
        /// The procedure does the paging from PageNo and RowCount; this method only maps the
        /// returned rows, and an empty result gives an empty list.
        /// </summary>
        public static List<Por_Faq> SelectAllPor_Faq(int PageNo, int RowCount,
            long Faq_Company_Ref, long? Faq_Branch_Ref = null, bool? Faq_Confirmed = null)
        {
            List<Por_Faq> myList = new List<Por_Faq>();

            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPor_Faq", sqlConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Faq_Company_Ref", Faq_Company_Ref);
            if (Faq_Branch_Ref != null) { cmd.Parameters.AddWithValue("@Faq_Branch_Ref", Faq_Branch_Ref); };
            if (Faq_Confirmed != null) { cmd.Parameters.AddWithValue("@Faq_Confirmed", Faq_Confirmed); };
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            SqlDataReader dr = null;
            try
            {
                sqlConnection.Open();

                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    Por_Faq tempObject = new Por_Faq();
                    // DBNull columns leave defaults: Faq_Date at DateTime.MinValue, Faq_Confirmed
                    // false and Faq_Branch_Ref null. Faq_Company_Ref is never read here, so list
                    // items carry 0 for it.
                    if (dr["Faq_Date"] != System.DBNull.Value) { tempObject.Faq_Date = Convert.ToDateTime(dr["Faq_Date"]); };
                    if (dr["Faq_Confirmed"] != System.DBNull.Value) { tempObject.Faq_Confirmed = Convert.ToBoolean(dr["Faq_Confirmed"]); };
                    if (dr["Faq_ID"] != System.DBNull.Value) { tempObject.Faq_ID = Convert.ToInt64(dr["Faq_ID"]); };
                    if (dr["Faq_Branch_Ref"] != System.DBNull.Value) { tempObject.Faq_Branch_Ref = Convert.ToInt64(dr["Faq_Branch_Ref"]); };
                    if (dr["Faq_Question"] != System.DBNull.Value) { tempObject.Faq_Question = Convert.ToString(dr["Faq_Question"]); };
                    if (dr["Faq_Answer"] != System.DBNull.Value) { tempObject.Faq_Answer = Convert.ToString(dr["Faq_Answer"]); };
                    if (dr["Faq_FullName"] != System.DBNull.Value) { tempObject.Faq_FullName = Convert.ToString(dr["Faq_FullName"]); };
                    if (dr["Faq_Email"] != System.DBNull.Value) { tempObject.Faq_Email = Convert.ToString(dr["Faq_Email"]); };

                    myList.Add(tempObject);
                }
            }
            finally
            {
                if (dr != null) dr.Close();
                sqlConnection.Close();
            }

            return myList;
        }

        /// <summary>
        /// When nothing matches, this returns an empty Por_Faq with Faq_ID 0 rather than null. Only
        /// the first row is read.
        /// </summary>
        public static Por_Faq SelectPor_Faq(long Faq_ID)
        {
            Por_Faq myObject = new Por_Faq();
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectPor_Faq", sqlConnection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Faq_ID", Faq_ID);
            SqlDataReader dr = null;
            try
            {
                sqlConnection.Open();

                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    if (dr["Faq_Date"] != System.DBNull.Value) { myObject.Faq_Date = Convert.ToDateTime(dr["Faq_Date"]); };
                    if (dr["Faq_Confirmed"] != System.DBNull.Value) { myObject.Faq_Confirmed = Convert.ToBoolean(dr["Faq_Confirmed"]); };
                    if (dr["Faq_ID"] != System.DBNull.Value) { myObject.Faq_ID = Convert.ToInt64(dr["Faq_ID"]); };
                    // Unlike the list method, this one reads Faq_Company_Ref, so a single fetched
                    // entry keeps its company.
                    if (dr["Faq_Company_Ref"] != System.DBNull.Value) { myObject.Faq_Company_Ref = Convert.ToInt64(dr["Faq_Company_Ref"]); };
                    if (dr["Faq_Branch_Ref"] != System.DBNull.Value) { myObject.Faq_Branch_Ref = Convert.ToInt64(dr["Faq_Branch_Ref"]); };
                    if (dr["Faq_Question"] != System.DBNull.Value) { myObject.Faq_Question = Convert.ToString(dr["Faq_Question"]); };
                    if (dr["Faq_Answer"] != System.DBNull.Value) { myObject.Faq_Answer = Convert.ToString(dr["Faq_Answer"]); };
                    if (dr["Faq_FullName"] != System.DBNull.Value) { myObject.Faq_FullName = Convert.ToString(dr["Faq_FullName"]); };
                    if (dr["Faq_Email"] != System.DBNull.Value) { myObject.Faq_Email = Convert.ToString(dr["Faq_Email"]); };
                }
            }
            finally
            {
                if (dr != null) dr.Close();
                sqlConnection.Close();
            }

            return myObject;
        }
    }
}
