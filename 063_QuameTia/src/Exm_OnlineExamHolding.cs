/*
 * Maps one scheduled holding of an online exam, a begin and end date plus an optional report time
 * and description tied to an exam key, between SQL Server stored procedures and an object. As with
 * the exam class, each static method opens its own DefaultConnection connection, runs one
 * procedure and closes it, so calls share no state. Insert and Update close the connection in a
 * finally block even when the procedure throws. The exam's name and price come along only in the
 * list read, whose rows include those columns.
 */
namespace QuameTia

{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Configuration;
    using System.Web.UI;

    /// <summary>
    /// A holding row plus two exam columns; OnlineExam_Name and OnlineExam_Price are filled only by
    /// SelectAllExm_OnlineExamHolding and are never sent to the database.
    /// </summary>
    public class Exm_OnlineExamHolding
    {
        public Exm_OnlineExamHolding() { }

        public long OnlineExamHolding_ID { get; set; }
        /// <summary>
        /// Key of the exam this holding belongs to; it is the only filter of the list read.
        /// </summary>
        public long OnlineExamHolding_OnlineExam_Ref { get; set; }
        public System.DateTime OnlineExamHolding_BeginDate { get; set; }
        public System.DateTime OnlineExamHolding_EndDate { get; set; }
        /// <summary>
        /// Nullable report time; null is stored as SQL NULL, and a DBNull column leaves it null on
        /// read.
        /// </summary>
        public System.DateTime? OnlineExamHolding_ReportDateTime { get; set; }
        public string OnlineExamHolding_Description { get; set; }
        public string OnlineExam_Name { get; set; }
        public decimal OnlineExam_Price { get; set; }

        /// <summary>
        /// Deletes one holding by key and returns ExecuteNonQuery's count, for example 1 when a row
        /// goes and 0 when the key matches nothing.
        /// </summary>
        public static int DeleteExm_OnlineExamHolding(long OnlineExamHolding_ID)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("DeleteExm_OnlineExamHolding", cn);
            cm.CommandType = CommandType.StoredProcedure;
            cm.Parameters.AddWithValue("@OnlineExamHolding_ID", OnlineExamHolding_ID);
            cn.Open();

            int rowAffected = cm.ExecuteNonQuery();
            cn.Close();

            return rowAffected;
        }

        /// <summary>
        /// Inserts the holding and stores the procedure's return value as the new
        /// OnlineExamHolding_ID on the passed object; any ID already set on it is not sent.
        /// </summary>
        public static void InsertExm_OnlineExamHolding(ref Exm_OnlineExamHolding holding)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("InsertExm_OnlineExamHolding", cn);
            cm.CommandType = CommandType.StoredProcedure;
            cm.Parameters.AddWithValue("@OnlineExamHolding_OnlineExam_Ref", holding.OnlineExamHolding_OnlineExam_Ref);
            cm.Parameters.AddWithValue("@OnlineExamHolding_BeginDate", holding.OnlineExamHolding_BeginDate);
            cm.Parameters.AddWithValue("@OnlineExamHolding_EndDate", holding.OnlineExamHolding_EndDate);
            cm.Parameters.AddWithValue("@OnlineExamHolding_ReportDateTime", (object)holding.OnlineExamHolding_ReportDateTime ?? System.DBNull.Value);
            cm.Parameters.AddWithValue("@OnlineExamHolding_Description", (object)holding.OnlineExamHolding_Description ?? System.DBNull.Value);

            SqlParameter prm = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            prm.Direction = System.Data.ParameterDirection.ReturnValue;
            cm.Parameters.Add(prm);
            cn.Open();
            // The ID is assigned inside the try, so a failing procedure skips the assignment while
            // finally still closes the connection.
            try
            {
                cm.ExecuteNonQuery();
                holding.OnlineExamHolding_ID = System.Convert.ToInt64(prm.Value);
            }
            finally
            {
                cn.Close();
            }
        }

        /// <summary>
        /// Lists every holding of one exam with no paging; an exam with no holdings yields an empty
        /// list, not null.
        /// </summary>
        public static List<Exm_OnlineExamHolding> SelectAllExm_OnlineExamHolding(long OnlineExamHolding_OnlineExam_Ref)
        {
            List<Exm_OnlineExamHolding> lst = new List<Exm_OnlineExamHolding>();
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("SelectAllExm_OnlineExamHolding", cn);
            cm.CommandType = CommandType.StoredProcedure;
            cm.Parameters.AddWithValue("@OnlineExamHolding_OnlineExam_Ref", OnlineExamHolding_OnlineExam_Ref);
            cn.Open();

            SqlDataReader dr = cm.ExecuteReader();
            while (dr.Read())
            {
                Exm_OnlineExamHolding m = new Exm_OnlineExamHolding();

                // Begin and end dates keep DateTime.MinValue when their column is DBNull.
                if (dr["OnlineExamHolding_BeginDate"] != System.DBNull.Value)
                    m.OnlineExamHolding_BeginDate = System.Convert.ToDateTime(dr["OnlineExamHolding_BeginDate"]);

                if (dr["OnlineExamHolding_EndDate"] != System.DBNull.Value)
                    m.OnlineExamHolding_EndDate = System.Convert.ToDateTime(dr["OnlineExamHolding_EndDate"]);

                if (dr["OnlineExamHolding_ReportDateTime"] != System.DBNull.Value)
                    m.OnlineExamHolding_ReportDateTime = System.Convert.ToDateTime(dr["OnlineExamHolding_ReportDateTime"]);

                if (dr["OnlineExamHolding_ID"] != System.DBNull.Value)
                    m.OnlineExamHolding_ID = System.Convert.ToInt64(dr["OnlineExamHolding_ID"]);

                if (dr["OnlineExamHolding_OnlineExam_Ref"] != System.DBNull.Value)
                    m.OnlineExamHolding_OnlineExam_Ref = System.Convert.ToInt64(dr["OnlineExamHolding_OnlineExam_Ref"]);

                if (dr["OnlineExamHolding_Description"] != System.DBNull.Value)
                    m.OnlineExamHolding_Description = System.Convert.ToString(dr["OnlineExamHolding_Description"]);

                // The two exam columns are read only here; the single-row lookup leaves them at
                // null and 0.
                if (dr["OnlineExam_Price"] != System.DBNull.Value)
                    m.OnlineExam_Price = System.Convert.ToDecimal(dr["OnlineExam_Price"]);

                if (dr["OnlineExam_Name"] != System.DBNull.Value)
                    m.OnlineExam_Name = System.Convert.ToString(dr["OnlineExam_Name"]);

                lst.Add(m);
            }

            dr.Close();
            cn.Close();

            return lst;
        }

        /// <summary>
        /// Loads one holding by key, returning a default object with ID 0 rather than null when
        /// nothing matches; the exam name and price are not read here.
        /// </summary>
        public static Exm_OnlineExamHolding SelectExm_OnlineExamHolding(long OnlineExamHolding_ID)
        {
            Exm_OnlineExamHolding m = new Exm_OnlineExamHolding();
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("SelectExm_OnlineExamHolding", cn);
            cm.CommandType = CommandType.StoredProcedure;
            cm.Parameters.AddWithValue("@OnlineExamHolding_ID", OnlineExamHolding_ID);
            cn.Open();

            SqlDataReader dr = cm.ExecuteReader();
            if (dr.Read())
            {
                if (dr["OnlineExamHolding_BeginDate"] != System.DBNull.Value)
                    m.OnlineExamHolding_BeginDate = System.Convert.ToDateTime(dr["OnlineExamHolding_BeginDate"]);

                if (dr["OnlineExamHolding_EndDate"] != System.DBNull.Value)
                    m.OnlineExamHolding_EndDate = System.Convert.ToDateTime(dr["OnlineExamHolding_EndDate"]);

                if (dr["OnlineExamHolding_ReportDateTime"] != System.DBNull.Value)
                    m.OnlineExamHolding_ReportDateTime = System.Convert.ToDateTime(dr["OnlineExamHolding_ReportDateTime"]);

                if (dr["OnlineExamHolding_ID"] != System.DBNull.Value)
                    m.OnlineExamHolding_ID = System.Convert.ToInt64(dr["OnlineExamHolding_ID"]);

                if (dr["OnlineExamHolding_OnlineExam_Ref"] != System.DBNull.Value)
                    m.OnlineExamHolding_OnlineExam_Ref = System.Convert.ToInt64(dr["OnlineExamHolding_OnlineExam_Ref"]);

                if (dr["OnlineExamHolding_Description"] != System.DBNull.Value)
                    m.OnlineExamHolding_Description = System.Convert.ToString(dr["OnlineExamHolding_Description"]);
            }

            dr.Close();
            cn.Close();

            return m;
        }

        /// <summary>
        /// Updates dates, report time and description by key; the exam reference is not sent, so
        /// this call does not move a holding to another exam.
        /// </summary>
        public static void UpdateExm_OnlineExamHolding(Exm_OnlineExamHolding holding)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("UpdateExm_OnlineExamHolding", cn);
            cm.CommandType = CommandType.StoredProcedure;
            cm.Parameters.AddWithValue("@OnlineExamHolding_ID", holding.OnlineExamHolding_ID);
            cm.Parameters.AddWithValue("@OnlineExamHolding_BeginDate", holding.OnlineExamHolding_BeginDate);
            cm.Parameters.AddWithValue("@OnlineExamHolding_EndDate", holding.OnlineExamHolding_EndDate);
            cm.Parameters.AddWithValue("@OnlineExamHolding_ReportDateTime", (object)holding.OnlineExamHolding_ReportDateTime ?? System.DBNull.Value);
            cm.Parameters.AddWithValue("@OnlineExamHolding_Description", (object)holding.OnlineExamHolding_Description ?? System.DBNull.Value);
            cn.Open();

            try
            {
                cm.ExecuteNonQuery();
            }
            finally
            {
                cn.Close();
            }
        }

        /// <summary>
        /// Returns the first column of the procedure's first row as text, or an empty string when
        /// there is no row or the value is DBNull.
        /// </summary>
        public static string CanDeleteOnlineExamHolding(long OnlineExamHolding_ID)
        {
            string result = "";
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("CanDeleteOnlineExamHolding", cn);
            cm.CommandType = CommandType.StoredProcedure;
            cm.Parameters.AddWithValue("@OnlineExamHolding_ID", OnlineExamHolding_ID);
            cn.Open();

            SqlDataReader dr = cm.ExecuteReader();
            if (dr.Read())
            {
                result = System.Convert.ToString(dr[0]);
            }

            dr.Close();
            cn.Close();

            return result;
        }
    }
}
