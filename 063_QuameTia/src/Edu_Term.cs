/*
 * Maps rows of a terms table to Edu_Term objects and wraps the stored procedures that create,
 * read, update, delete, reorder and mark terms current. Every static method builds its own
 * SqlConnection from the "DefaultConnection" connection string and calls a stored procedure with
 * the same name as the method. It opens the connection just before executing and closes it before
 * returning. No state is shared between calls apart from that configuration entry. The four list
 * and single-row readers copy the same columns into a fresh Edu_Term, skipping any that are
 * DBNull.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
namespace QuameTia
{
    /// <summary>
    /// One instance holds one term row; the readers fill it, and the insert and update methods send
    /// it to the database.
    /// </summary>
    public class Edu_Term
    {
        #region Properties

        /// <summary>
        /// Stays 0 on a new object until InsertEdu_Term writes the generated ID back or a reader
        /// fills it from the row.
        /// </summary>
        public long Term_ID { get; set; }

        public long Term_Company_Ref { get; set; }

        /// <summary>
        /// Stays null when the row's column is DBNull, because the readers skip assignment in that
        /// case.
        /// </summary>
        public Nullable<long> Term_Branch_Ref { get; set; }

        public Nullable<long> Term_Department_Ref { get; set; }

        public string Term_Name { get; set; }

        public string Term_LName { get; set; }

        /// <summary>
        /// Only the readers set this. Insert and update never send it, so the order changes only
        /// through IncreaseEdu_TermOrder and DecreaseEdu_TermOrder.
        /// </summary>
        public int Term_Order { get; set; }

        public bool Term_IsCurrent { get; set; }

        public bool Term_Closed { get; set; }

        public Nullable<DateTime> Term_BeginDate { get; set; }

        public Nullable<DateTime> Term_EndDate { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the ExecuteNonQuery count of affected rows, which ADO.NET reports as -1 when the
        /// procedure suppresses row counts. This method does no check of its own; CanDeleteTerm
        /// calls a separate procedure whose string result a caller can look at first.
        /// </summary>
        public static int DeleteEdu_Term(long Term_ID)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteEdu_Term", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Term_ID", Term_ID);
          
            cnn.Open();
            int result = cmd.ExecuteNonQuery();
            cnn.Close();
            return result;
        }

        /// <summary>
        /// Only the term's ID is passed, so the procedure has to find the term's neighbours and new
        /// position itself. The returned count follows the same rules as DeleteEdu_Term.
        /// </summary>
        public static int DecreaseEdu_TermOrder(long Term_ID)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DecreaseEdu_TermOrder", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Term_ID", Term_ID);
            
            cnn.Open();
            int result = cmd.ExecuteNonQuery();
            cnn.Close();
            return result;
        }

        public static int IncreaseEdu_TermOrder(long Term_ID)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("IncreaseEdu_TermOrder", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Term_ID", Term_ID);
            
            cnn.Open();
            int result = cmd.ExecuteNonQuery();
            cnn.Close();
            return result;
        }




        /// <summary>
        /// Only the ID is sent, so Term_IsCurrent on Edu_Term objects already in memory is not
        /// updated; reload them to see the new state.
        /// </summary>
        public static int SetCurrentTerm(long Term_ID)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SetCurrentTerm", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Term_ID", Term_ID);
            cnn.Open();
            int result = cmd.ExecuteNonQuery();
            cnn.Close();
            return result;            
        } 

        /// <summary>
        /// Sends every descriptive field except Term_ID and Term_Order, then writes the procedure's
        /// RETURN value into term.Term_ID as the new row's key.
        /// </summary>
        public static void InsertEdu_Term(ref Edu_Term term)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertEdu_Term", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Term_Company_Ref", term.Term_Company_Ref);
            cmd.Parameters.AddWithValue("@Term_Branch_Ref", term.Term_Branch_Ref);
            cmd.Parameters.AddWithValue("@Term_Department_Ref", term.Term_Department_Ref);
            cmd.Parameters.AddWithValue("@Term_Name", term.Term_Name);
            cmd.Parameters.AddWithValue("@Term_LName", term.Term_LName);
            cmd.Parameters.AddWithValue("@Term_IsCurrent", term.Term_IsCurrent);
            cmd.Parameters.AddWithValue("@Term_Closed", term.Term_Closed);
            cmd.Parameters.AddWithValue("@Term_BeginDate", term.Term_BeginDate);
            cmd.Parameters.AddWithValue("@Term_EndDate", term.Term_EndDate);
            // This parameter catches the procedure's RETURN value rather than a result set, which
            // is why ExecuteNonQuery is enough here.
            SqlParameter RetSp = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            RetSp.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(RetSp);
            cnn.Open();
            cmd.ExecuteNonQuery();
            // A return-value parameter is populated only after the command has run, so this
            // assignment must come after ExecuteNonQuery. If the procedure returns nothing, the
            // value converts to 0.
            term.Term_ID = Convert.ToInt64(RetSp.Value);
            cnn.Close();
        }

        /// <summary>
        /// Company, branch, department and order are not sent, so this call cannot change them;
        /// only the name fields, flags and dates are rewritten for the row matching Term_ID.
        /// </summary>
        public static void UpdateEdu_Term(Edu_Term term)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_Term", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Term_ID", term.Term_ID);
            cmd.Parameters.AddWithValue("@Term_Name", term.Term_Name);
            cmd.Parameters.AddWithValue("@Term_LName", term.Term_LName);
            cmd.Parameters.AddWithValue("@Term_IsCurrent", term.Term_IsCurrent);
            cmd.Parameters.AddWithValue("@Term_Closed", term.Term_Closed);
            cmd.Parameters.AddWithValue("@Term_BeginDate", term.Term_BeginDate);
            cmd.Parameters.AddWithValue("@Term_EndDate", term.Term_EndDate);
            cnn.Open();
            cmd.ExecuteNonQuery();
            cnn.Close();
        }

        /// <summary>
        /// PageNo and RowCount are passed straight to the procedure, which does the paging. The
        /// rows come back in the procedure's order, and an empty page gives an empty list, never
        /// null.
        /// </summary>
        public static List<Edu_Term> SelectAllEdu_Term(int PageNo, int RowCount, long Term_Company_Ref, long? Term_Branch_Ref = null)
        {
            List<Edu_Term> terms = new List<Edu_Term>();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllEdu_Term", cnn);
            cmd.CommandType = CommandType.StoredProcedure;           
            cmd.Parameters.AddWithValue("@Term_Company_Ref", Term_Company_Ref);
            // The branch parameter is added only when a value is given, so a null argument leaves
            // the procedure's own default in effect instead of sending NULL.
            if (Term_Branch_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Term_Branch_Ref", Term_Branch_Ref);
            }           
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            cnn.Open();
            // Columns are looked up by name, so the result set must contain every column read
            // below; a missing one makes the reader's indexer throw.
            SqlDataReader odr = cmd.ExecuteReader();
            while (odr.Read())
            {
                Edu_Term term = new Edu_Term();
                // Each column is assigned only when it isn't DBNull, so a null value leaves the
                // property at its default (0, false or null).
                if (odr["Term_Order"] != DBNull.Value) term.Term_Order = Convert.ToInt32(odr["Term_Order"]);
                if (odr["Term_BeginDate"] != DBNull.Value) term.Term_BeginDate = Convert.ToDateTime(odr["Term_BeginDate"]);
                if (odr["Term_EndDate"] != DBNull.Value) term.Term_EndDate = Convert.ToDateTime(odr["Term_EndDate"]);
                if (odr["Term_IsCurrent"] != DBNull.Value) term.Term_IsCurrent = Convert.ToBoolean(odr["Term_IsCurrent"]);
                if (odr["Term_Closed"] != DBNull.Value) term.Term_Closed = Convert.ToBoolean(odr["Term_Closed"]);
                if (odr["Term_ID"] != DBNull.Value) term.Term_ID = Convert.ToInt64(odr["Term_ID"]);
                if (odr["Term_Company_Ref"] != DBNull.Value) term.Term_Company_Ref = Convert.ToInt64(odr["Term_Company_Ref"]);
                if (odr["Term_Branch_Ref"] != DBNull.Value) term.Term_Branch_Ref = Convert.ToInt64(odr["Term_Branch_Ref"]);
                if (odr["Term_Department_Ref"] != DBNull.Value) term.Term_Department_Ref = Convert.ToInt64(odr["Term_Department_Ref"]);
                if (odr["Term_Name"] != DBNull.Value) term.Term_Name = Convert.ToString(odr["Term_Name"]);
                if (odr["Term_LName"] != DBNull.Value) term.Term_LName = Convert.ToString(odr["Term_LName"]);
                terms.Add(term);
            }
            odr.Close();
            cnn.Close();
            return terms;
        }

        /// <summary>
        /// Takes the same company and optional branch filter as SelectAllEdu_Term, so its count can
        /// size that paging: 45 rows with RowCount 10 gives 5 pages.
        /// </summary>
        public static int SelectAllEdu_TermCount(long Term_Company_Ref, long? Term_Branch_Ref = null)
        {
            int cnt = 0;
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllEdu_TermCount", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Term_Company_Ref", Term_Company_Ref);
            if (Term_Branch_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Term_Branch_Ref", Term_Branch_Ref);
            }           
            cnn.Open();
            SqlDataReader odr = cmd.ExecuteReader();
            // Reads only the first column of the first row; when the procedure returns no row, the
            // count stays 0.
            if (odr.Read())
            {
                cnt = Convert.ToInt32(odr[0]);
            }
            odr.Close();
            cnn.Close();
            return cnt;
        }

        /// <summary>
        /// Never returns null. When no row matches, the caller gets a blank Edu_Term with Term_ID 0
        /// and null names, so test Term_ID to detect a missing term.
        /// </summary>
        public static Edu_Term SelectEdu_Term(long Term_ID)
        {
            Edu_Term term = new Edu_Term();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectEdu_Term", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Term_ID", Term_ID);
            
            cnn.Open();
            SqlDataReader odr = cmd.ExecuteReader();
            if (odr.Read())
            {
                if (odr["Term_Order"] != DBNull.Value) term.Term_Order = Convert.ToInt32(odr["Term_Order"]);
                if (odr["Term_BeginDate"] != DBNull.Value) term.Term_BeginDate = Convert.ToDateTime(odr["Term_BeginDate"]);
                if (odr["Term_EndDate"] != DBNull.Value) term.Term_EndDate = Convert.ToDateTime(odr["Term_EndDate"]);
                if (odr["Term_IsCurrent"] != DBNull.Value) term.Term_IsCurrent = Convert.ToBoolean(odr["Term_IsCurrent"]);
                if (odr["Term_Closed"] != DBNull.Value) term.Term_Closed = Convert.ToBoolean(odr["Term_Closed"]);
                if (odr["Term_ID"] != DBNull.Value) term.Term_ID = Convert.ToInt64(odr["Term_ID"]);
                if (odr["Term_Company_Ref"] != DBNull.Value) term.Term_Company_Ref = Convert.ToInt64(odr["Term_Company_Ref"]);
                if (odr["Term_Branch_Ref"] != DBNull.Value) term.Term_Branch_Ref = Convert.ToInt64(odr["Term_Branch_Ref"]);
                if (odr["Term_Department_Ref"] != DBNull.Value) term.Term_Department_Ref = Convert.ToInt64(odr["Term_Department_Ref"]);
                if (odr["Term_Name"] != DBNull.Value) term.Term_Name = Convert.ToString(odr["Term_Name"]);
                if (odr["Term_LName"] != DBNull.Value) term.Term_LName = Convert.ToString(odr["Term_LName"]);
            }
            odr.Close();
            cnn.Close();
            return term;
        }

        /// <summary>
        /// Returns the first column of the first row as a string. It returns an empty string when
        /// there is no row, and Convert.ToString turns DBNull into an empty string as well.
        /// </summary>
        public static string CanDeleteTerm(long Term_ID)
        {
            string result = "";
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CanDeleteTerm", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Term_ID", Term_ID);
            cnn.Open();
            SqlDataReader odr = cmd.ExecuteReader();
            if (odr.Read())
            {
                result = Convert.ToString(odr[0]);
            }
            odr.Close();
            cnn.Close();
            return result;
        }




        /// <summary>
        /// Company and department are always sent; branch and the closed flag are sent only when
        /// given, so null means the procedure's default rather than a filter on NULL.
        /// </summary>
        public static List<Edu_Term> SelectAllDepartmentTerms(long Company_ID, long Department_ID, long? Branch_ID = null, bool? Term_Closed = null)
        {
            List<Edu_Term> records = new List<Edu_Term>();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllDepartmentTerms", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Company_ID", Company_ID);
            cmd.Parameters.AddWithValue("@Department_ID", Department_ID);
            if(Branch_ID != null)
            {
                cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            }
            // A bool? is used so that false can be sent as a real filter value, apart from null,
            // which omits the parameter.
            if(Term_Closed != null)
            {
                cmd.Parameters.AddWithValue("@Term_Closed", Term_Closed);
            }
            cnn.Open();
            SqlDataReader odr = cmd.ExecuteReader();
            while (odr.Read())
            {
                Edu_Term record = new Edu_Term();
                if (odr["Term_Order"] != DBNull.Value) record.Term_Order = Convert.ToInt32(odr["Term_Order"]);
                if (odr["Term_BeginDate"] != DBNull.Value) record.Term_BeginDate = Convert.ToDateTime(odr["Term_BeginDate"]);
                if (odr["Term_EndDate"] != DBNull.Value) record.Term_EndDate = Convert.ToDateTime(odr["Term_EndDate"]);
                if (odr["Term_IsCurrent"] != DBNull.Value) record.Term_IsCurrent = Convert.ToBoolean(odr["Term_IsCurrent"]);
                if (odr["Term_Closed"] != DBNull.Value) record.Term_Closed = Convert.ToBoolean(odr["Term_Closed"]);
                if (odr["Term_ID"] != DBNull.Value) record.Term_ID = Convert.ToInt64(odr["Term_ID"]);
                if (odr["Term_Company_Ref"] != DBNull.Value) record.Term_Company_Ref = Convert.ToInt64(odr["Term_Company_Ref"]);
                if (odr["Term_Branch_Ref"] != DBNull.Value) record.Term_Branch_Ref = Convert.ToInt64(odr["Term_Branch_Ref"]);
                if (odr["Term_Department_Ref"] != DBNull.Value) record.Term_Department_Ref = Convert.ToInt64(odr["Term_Department_Ref"]);
                if (odr["Term_Name"] != DBNull.Value) record.Term_Name = Convert.ToString(odr["Term_Name"]);
                if (odr["Term_LName"] != DBNull.Value) record.Term_LName = Convert.ToString(odr["Term_LName"]);
                records.Add(record);
            }
            odr.Close();
            cnn.Close();
            return records;
        }

        /// <summary>
        /// isOnline is passed through as an int with no check of its range. Branch and department
        /// are optional filters added only when not null.
        /// </summary>
        public static List<Edu_Term> SelectAllTeacherTerm(long Customer_ID, int isOnline, long? Branch_ID = null, long? Department_ID = null)
        {
            List<Edu_Term> records = new List<Edu_Term>();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllTeacherTerm", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            cmd.Parameters.AddWithValue("@isOnline", isOnline);
            if (Branch_ID != null)
            {
                cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            }
            if (Department_ID != null)
            {
                cmd.Parameters.AddWithValue("@Department_ID", Department_ID);
            }
            
            cnn.Open();
            SqlDataReader odr = cmd.ExecuteReader();
            while (odr.Read())
            {
                Edu_Term record = new Edu_Term();
                // This mapping never reads Term_Department_Ref, so the terms in this list always
                // have a null department even if the row has one.
                if (odr["Term_Order"] != DBNull.Value) record.Term_Order = Convert.ToInt32(odr["Term_Order"]);
                if (odr["Term_BeginDate"] != DBNull.Value) record.Term_BeginDate = Convert.ToDateTime(odr["Term_BeginDate"]);
                if (odr["Term_EndDate"] != DBNull.Value) record.Term_EndDate = Convert.ToDateTime(odr["Term_EndDate"]);
                if (odr["Term_IsCurrent"] != DBNull.Value) record.Term_IsCurrent = Convert.ToBoolean(odr["Term_IsCurrent"]);
                if (odr["Term_Closed"] != DBNull.Value) record.Term_Closed = Convert.ToBoolean(odr["Term_Closed"]);
                if (odr["Term_ID"] != DBNull.Value) record.Term_ID = Convert.ToInt64(odr["Term_ID"]);
                if (odr["Term_Company_Ref"] != DBNull.Value) record.Term_Company_Ref = Convert.ToInt64(odr["Term_Company_Ref"]);
                if (odr["Term_Branch_Ref"] != DBNull.Value) record.Term_Branch_Ref = Convert.ToInt64(odr["Term_Branch_Ref"]);
                if (odr["Term_Name"] != DBNull.Value) record.Term_Name = Convert.ToString(odr["Term_Name"]);
                if (odr["Term_LName"] != DBNull.Value) record.Term_LName = Convert.ToString(odr["Term_LName"]);
                records.Add(record);
            }
            odr.Close();
            cnn.Close();
            return records;
        }



        #endregion
    }
}
