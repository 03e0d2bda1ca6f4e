/*
 * Stores a customer's education-history records in SQL Server through stored procedures named
 * after each action, with one static method per action and instance properties that carry one row.
 * Every method opens its own connection from the DefaultConnection string, runs one procedure and
 * closes that connection, so calls share no connection or state. Dates are held as text. The
 * writes pass 10-character date strings through GlobalFunctions.ConvertPersianDate. The reads turn
 * stored dates back into text with GlobalFunctions.PersianDate. Insert puts the new ID on the
 * object, and Update, Delete and the single-row read take that ID as their key.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Pub_EducationHistory
    {
        public Int64 EducationHistory_ID { get; set; }
        /// <summary>
        /// Customer key. Insert sends it and SelectAll filters by it, but Update does not send it,
        /// so Update cannot move a record to another customer.
        /// </summary>
        public Int64 EducationHistory_Customer_Ref { get; set; }
        public string EducationHistory_Course { get; set; }
        public string EducationHistory_University { get; set; }
        public string EducationHistory_Teacher { get; set; }
        /// <summary>
        /// Date held as text. Insert and Update send it only when its length is exactly 10. The
        /// reads fill it from the stored date or, when that is null, with an empty string.
        /// </summary>
        public string EducationHistory_BeginDate { get; set; }
        /// <summary>
        /// Follows the same rules as the begin date, but is tested on its own: a length other than
        /// 10 leaves only the end date out of a write.
        /// </summary>
        public string EducationHistory_EndDate { get; set; }
        public string EducationHistory_Score { get; set; }
        public string EducationHistory_Diploma { get; set; }
        public string EducationHistory_Duration { get; set; }
        public bool isNew { get; set; }

        /// <summary>
        /// Returns the count ExecuteNonQuery reports for the procedure. That count depends on the
        /// procedure's row-count setting: it is -1 when counting is turned off, rather than the
        /// number of deleted rows.
        /// </summary>
        public static int DeletePub_EducationHistory(Int64 EducationHistory_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("DeletePub_EducationHistory", conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@EducationHistory_ID", EducationHistory_ID);
            conn.Open();

            int rowsAffected = Cmd.ExecuteNonQuery();
            conn.Close();
            return rowsAffected;
        }

        /// <summary>
        /// Sends every field except the ID and then writes the ID the procedure returns onto the
        /// passed object, so the caller reads it from there after the call. Both date strings must
        /// be non-null, because their Length is read before anything is sent.
        /// </summary>
        public static void InsertPub_EducationHistory(ref Pub_EducationHistory history)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("InsertPub_EducationHistory", conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@EducationHistory_Customer_Ref", history.EducationHistory_Customer_Ref);
            Cmd.Parameters.AddWithValue("@EducationHistory_Course", history.EducationHistory_Course);
            Cmd.Parameters.AddWithValue("@EducationHistory_University", history.EducationHistory_University);
            Cmd.Parameters.AddWithValue("@EducationHistory_Teacher", history.EducationHistory_Teacher);
            // Only a 10-character string is converted and sent. An empty string (length 0), or any
            // other length such as 8, adds no @EducationHistory_BeginDate parameter at all, so
            // what gets stored then depends on how the procedure treats a missing parameter.
            if (history.EducationHistory_BeginDate.Length == 10)
            {
                Cmd.Parameters.AddWithValue("@EducationHistory_BeginDate", GlobalFunctions.ConvertPersianDate(history.EducationHistory_BeginDate));
            }
            // This is the same length test for the end date, applied independently, so a record
            // can go out with a begin date and no end date, or the reverse.
            if (history.EducationHistory_EndDate.Length == 10)
            {
                Cmd.Parameters.AddWithValue("@EducationHistory_EndDate", GlobalFunctions.ConvertPersianDate(history.EducationHistory_EndDate));
            }
            Cmd.Parameters.AddWithValue("@EducationHistory_Score", history.EducationHistory_Score);
            Cmd.Parameters.AddWithValue("@EducationHistory_Diploma", history.EducationHistory_Diploma);
            Cmd.Parameters.AddWithValue("@EducationHistory_Duration", history.EducationHistory_Duration);            
            // The procedure's RETURN statement yields an int, so the ID that can come back through
            // this parameter stays within int range even though the parameter is declared BigInt.
            SqlParameter retVal = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            retVal.Direction = ParameterDirection.ReturnValue;
            Cmd.Parameters.Add(retVal);
            conn.Open();

            Cmd.ExecuteNonQuery();
            // This line is read only after ExecuteNonQuery, because a return-value parameter is
            // filled when the procedure finishes. A DBNull here makes Convert.ToInt64 throw
            // instead of yielding 0.
            history.EducationHistory_ID = Convert.ToInt64(retVal.Value);
            conn.Close();
        }

        /// <summary>
        /// Keyed by EducationHistory_ID and sends every editable field except the customer
        /// reference. Dates follow Insert's 10-character rule, so a date cleared to an empty string
        /// is left out of the call rather than sent as null.
        /// </summary>
        public static void UpdatePub_EducationHistory(Pub_EducationHistory history)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("UpdatePub_EducationHistory", conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@EducationHistory_ID", history.EducationHistory_ID);
            Cmd.Parameters.AddWithValue("@EducationHistory_Course", history.EducationHistory_Course);
            Cmd.Parameters.AddWithValue("@EducationHistory_University", history.EducationHistory_University);
            Cmd.Parameters.AddWithValue("@EducationHistory_Teacher", history.EducationHistory_Teacher);
            // Same rule as in Insert: a null date string throws here before the connection is
            // opened.
            if (history.EducationHistory_BeginDate.Length == 10)
            {
                Cmd.Parameters.AddWithValue("@EducationHistory_BeginDate", GlobalFunctions.ConvertPersianDate(history.EducationHistory_BeginDate));
            }
            if (history.EducationHistory_EndDate.Length == 10)
            {
                Cmd.Parameters.AddWithValue("@EducationHistory_EndDate", GlobalFunctions.ConvertPersianDate(history.EducationHistory_EndDate));
            }
            Cmd.Parameters.AddWithValue("@EducationHistory_Score", history.EducationHistory_Score);
            Cmd.Parameters.AddWithValue("@EducationHistory_Diploma", history.EducationHistory_Diploma);
            Cmd.Parameters.AddWithValue("@EducationHistory_Duration", history.EducationHistory_Duration);    
            conn.Open();

            Cmd.ExecuteNonQuery();
            conn.Close();
        }

        /// <summary>
        /// Builds one object per row the procedure returns for the customer, in reader order. A
        /// customer with no rows gives an empty list, not null.
        /// </summary>
        public static List<Pub_EducationHistory> SelectAllPub_EducationHistory(Int64 EducationHistory_Customer_Ref)
        {
            List<Pub_EducationHistory> Objs = new List<Pub_EducationHistory>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand Cmd = new SqlCommand("SelectAllPub_EducationHistory", conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@EducationHistory_Customer_Ref", EducationHistory_Customer_Ref);
            conn.Open();
            SqlDataReader rdr = Cmd.ExecuteReader();
            while (rdr.Read())
            {
                Pub_EducationHistory history = new Pub_EducationHistory();
                // The dates start as empty strings, so a null stored date reads as "" rather than
                // null. The other string fields stay null when their column is null.
                history.EducationHistory_BeginDate = "";
                history.EducationHistory_EndDate = "";
                // Columns are looked up by name, so their order in the result set does not matter.
                // Each named column must still be present, or the reader indexer throws
                // IndexOutOfRangeException.
                if (rdr["EducationHistory_BeginDate"] != DBNull.Value)
                { 
                    // The stored value goes through Convert.ToDateTime and then
                    // GlobalFunctions.PersianDate, giving the text form that the date properties
                    // hold.
                    history.EducationHistory_BeginDate = GlobalFunctions.PersianDate(Convert.ToDateTime(rdr["EducationHistory_BeginDate"]));
                }
                if (rdr["EducationHistory_EndDate"] != DBNull.Value)
                {
                    history.EducationHistory_EndDate = GlobalFunctions.PersianDate(Convert.ToDateTime(rdr["EducationHistory_EndDate"]));
                }
                // Numeric fields keep their default of 0 when the column is null, so an ID of 0
                // can come from a null column as well as from an object never read.
                if (rdr["EducationHistory_ID"] != DBNull.Value)
                {
                    history.EducationHistory_ID = Convert.ToInt64(rdr["EducationHistory_ID"]);
                }
                if (rdr["EducationHistory_Customer_Ref"] != DBNull.Value)
                {
                    history.EducationHistory_Customer_Ref = Convert.ToInt64(rdr["EducationHistory_Customer_Ref"]);
                }
                if (rdr["EducationHistory_Course"] != DBNull.Value)
                {
                    history.EducationHistory_Course = Convert.ToString(rdr["EducationHistory_Course"]);
                }
                if (rdr["EducationHistory_University"] != DBNull.Value)
                {
                    history.EducationHistory_University = Convert.ToString(rdr["EducationHistory_University"]);
                }
                if (rdr["EducationHistory_Teacher"] != DBNull.Value)
                {
                    history.EducationHistory_Teacher = Convert.ToString(rdr["EducationHistory_Teacher"]);
                }
                if (rdr["EducationHistory_Score"] != DBNull.Value)
                {
                    history.EducationHistory_Score = Convert.ToString(rdr["EducationHistory_Score"]);
                }
                if (rdr["EducationHistory_Diploma"] != DBNull.Value)
                {
                    history.EducationHistory_Diploma = Convert.ToString(rdr["EducationHistory_Diploma"]);
                }
                if (rdr["EducationHistory_Duration"] != DBNull.Value)
                {
                    history.EducationHistory_Duration = Convert.ToString(rdr["EducationHistory_Duration"]);
                }
                Objs.Add(history);
            }
            // The reader is closed before its connection. The returned list holds every row only
            // because the loop above ran until Read returned false.
            rdr.Close();
            conn.Close();
            return Objs;
        }

        /// <summary>
        /// If no row matches, an empty object comes back with ID 0 rather than null. A found row's
        /// null dates read as empty strings, as in the list read.
        /// </summary>
        public static Pub_EducationHistory SelectPub_EducationHistory(Int64 EducationHistory_ID)
        {
            Pub_EducationHistory history = new Pub_EducationHistory();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectPub_EducationHistory", conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@EducationHistory_ID", EducationHistory_ID);
            conn.Open();
            SqlDataReader rdr = Cmd.ExecuteReader();
            // Only the first row is read, and any further rows the procedure returns are ignored.
            if (rdr.Read())
            {
                // The dates are set to empty only inside this branch. When no row matches, the
                // returned object keeps null dates as well as ID 0.
                history.EducationHistory_BeginDate = "";
                history.EducationHistory_EndDate = "";
                // Same name-based lookups as the list read, so the two reads fill an object the
                // same way for the same row.
                if (rdr["EducationHistory_BeginDate"] != DBNull.Value)
                {
                    history.EducationHistory_BeginDate = GlobalFunctions.PersianDate(Convert.ToDateTime(rdr["EducationHistory_BeginDate"]));
                }
                if (rdr["EducationHistory_EndDate"] != DBNull.Value)
                {
                    history.EducationHistory_EndDate = GlobalFunctions.PersianDate(Convert.ToDateTime(rdr["EducationHistory_EndDate"]));
                }
                if (rdr["EducationHistory_ID"] != DBNull.Value)
                {
                    history.EducationHistory_ID = Convert.ToInt64(rdr["EducationHistory_ID"]);
                }
                if (rdr["EducationHistory_Customer_Ref"] != DBNull.Value)
                {
                    history.EducationHistory_Customer_Ref = Convert.ToInt64(rdr["EducationHistory_Customer_Ref"]);
                }
                if (rdr["EducationHistory_Course"] != DBNull.Value)
                {
                    history.EducationHistory_Course = Convert.ToString(rdr["EducationHistory_Course"]);
                }
                if (rdr["EducationHistory_University"] != DBNull.Value)
                {
                    history.EducationHistory_University = Convert.ToString(rdr["EducationHistory_University"]);
                }
                if (rdr["EducationHistory_Teacher"] != DBNull.Value)
                {
                    history.EducationHistory_Teacher = Convert.ToString(rdr["EducationHistory_Teacher"]);
                }
                if (rdr["EducationHistory_Score"] != DBNull.Value)
                {
                    history.EducationHistory_Score = Convert.ToString(rdr["EducationHistory_Score"]);
                }
                if (rdr["EducationHistory_Diploma"] != DBNull.Value)
                {
                    history.EducationHistory_Diploma = Convert.ToString(rdr["EducationHistory_Diploma"]);
                }
                if (rdr["EducationHistory_Duration"] != DBNull.Value)
                {
                    history.EducationHistory_Duration = Convert.ToString(rdr["EducationHistory_Duration"]);
                }
            }
            rdr.Close();
            conn.Close();
            return history;
        }
    }
}
