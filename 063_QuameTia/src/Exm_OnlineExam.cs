/*
 * Maps an online exam record between SQL Server and an in-memory object, with one static method
 * per stored procedure: insert, update, delete, a paged filtered list, a single-row lookup and a
 * delete check. Each method reads the connection string named DefaultConnection, opens its own
 * connection, runs one stored procedure by name and closes the connection before returning, so
 * calls share no connection or state. Insert writes the database-chosen key back into the passed
 * object, and the update, lookup, delete and delete-check calls identify an exam by that key. The
 * readers copy each non-null column into the matching property and leave type defaults where a
 * column is DBNull.
 */
namespace QuameTia

{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Configuration;
    using System.Web.UI;

    /// <summary>
    /// One exam row; the property names match the column names the reader methods look up and the
    /// parameter names the writer methods send.
    /// </summary>
    public class Exm_OnlineExam
    {
        public Exm_OnlineExam() { }

        /// <summary>
        /// Key assigned by the database; it stays 0 on a new object until InsertExm_OnlineExam
        /// fills it in from the procedure's return value.
        /// </summary>
        public long OnlineExam_ID { get; set; }
        /// <summary>
        /// Owning company; it is always sent on insert and is always a filter of the paged list.
        /// </summary>
        public long OnlineExam_Company_Ref { get; set; }
        /// <summary>
        /// Branch and department are nullable; a null is stored as SQL NULL on insert, and a DBNull
        /// column leaves the property null on read.
        /// </summary>
        public long? OnlineExam_Branch_Ref { get; set; }
        public long? OnlineExam_Department_Ref { get; set; }
        public string OnlineExam_Name { get; set; }
        /// <summary>
        /// Type, HoldingType, QuestionShowType and ReportType are carried as raw byte codes;
        /// nothing in this class gives the numbers a meaning.
        /// </summary>
        public byte OnlineExam_Type { get; set; }
        public byte OnlineExam_HoldingType { get; set; }
        public bool OnlineExam_HasPenalty { get; set; }
        public decimal OnlineExam_Price { get; set; }
        public byte OnlineExam_QuestionShowType { get; set; }
        public bool OnlineExam_RandomQuestion { get; set; }
        public bool OnlineExam_RandomOption { get; set; }
        public byte OnlineExam_ReportType { get; set; }
        public bool OnlineExam_ShowParticipantsInReport { get; set; }
        public bool OnlineExam_ShowTotalRankInReport { get; set; }
        public bool OnlineExam_ShowLevelInReport { get; set; }
        public double OnlineExam_PassScore { get; set; }
        public double OnlineExam_FailScore { get; set; }
        /// <summary>
        /// Description is the only string that the writer methods turn into SQL NULL when it is
        /// null.
        /// </summary>
        public string OnlineExam_Description { get; set; }
        public bool OnlineExam_Archive { get; set; }
        public bool OnlineExam_MultiRegiteration { get; set; }

        /// <summary>
        /// Runs DeleteExm_OnlineExam for one key and returns ExecuteNonQuery's count, so the result
        /// is whatever row count the procedure reports, for example 1 when one row goes and 0 when
        /// the key matches nothing. It does not call CanDeleteOnlineExam itself; any check before
        /// deleting is up to the caller.
        /// </summary>
        public static int DeleteExm_OnlineExam(long OnlineExam_ID)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("DeleteExm_OnlineExam", cn);
            cm.CommandType = CommandType.StoredProcedure;
            cm.Parameters.AddWithValue("@OnlineExam_ID", OnlineExam_ID);
            cn.Open();

            int rowAffected = cm.ExecuteNonQuery();
            cn.Close();

            return rowAffected;
        }

        /// <summary>
        /// Sends every property except OnlineExam_ID to InsertExm_OnlineExam and takes the new key
        /// from the procedure's return value. The passed object is updated in place, so after the
        /// call onlineExam.OnlineExam_ID holds the key the database chose and can be used with the
        /// other methods.
        /// </summary>
        public static void InsertExm_OnlineExam(ref Exm_OnlineExam onlineExam)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("InsertExm_OnlineExam", cn);
            cm.CommandType = CommandType.StoredProcedure;
            cm.Parameters.AddWithValue("@OnlineExam_Company_Ref", onlineExam.OnlineExam_Company_Ref);
            // The cast to object lets ?? substitute DBNull.Value; ADO.NET treats a parameter whose
            // value is plain null as not supplied rather than as SQL NULL.
            cm.Parameters.AddWithValue("@OnlineExam_Branch_Ref", (object)onlineExam.OnlineExam_Branch_Ref ?? System.DBNull.Value);
            cm.Parameters.AddWithValue("@OnlineExam_Department_Ref", (object)onlineExam.OnlineExam_Department_Ref ?? System.DBNull.Value);
            cm.Parameters.AddWithValue("@OnlineExam_Name", onlineExam.OnlineExam_Name);
            cm.Parameters.AddWithValue("@OnlineExam_Type", onlineExam.OnlineExam_Type);
            cm.Parameters.AddWithValue("@OnlineExam_HoldingType", onlineExam.OnlineExam_HoldingType);
            cm.Parameters.AddWithValue("@OnlineExam_HasPenalty", onlineExam.OnlineExam_HasPenalty);
            cm.Parameters.AddWithValue("@OnlineExam_Price", onlineExam.OnlineExam_Price);
            cm.Parameters.AddWithValue("@OnlineExam_QuestionShowType", onlineExam.OnlineExam_QuestionShowType);
            cm.Parameters.AddWithValue("@OnlineExam_RandomQuestion", onlineExam.OnlineExam_RandomQuestion);
            cm.Parameters.AddWithValue("@OnlineExam_RandomOption", onlineExam.OnlineExam_RandomOption);
            cm.Parameters.AddWithValue("@OnlineExam_ReportType", onlineExam.OnlineExam_ReportType);
            cm.Parameters.AddWithValue("@OnlineExam_ShowParticipantsInReport", onlineExam.OnlineExam_ShowParticipantsInReport);
            cm.Parameters.AddWithValue("@OnlineExam_ShowTotalRankInReport", onlineExam.OnlineExam_ShowTotalRankInReport);
            cm.Parameters.AddWithValue("@OnlineExam_ShowLevelInReport", onlineExam.OnlineExam_ShowLevelInReport);
            cm.Parameters.AddWithValue("@OnlineExam_PassScore", onlineExam.OnlineExam_PassScore);
            cm.Parameters.AddWithValue("@OnlineExam_FailScore", onlineExam.OnlineExam_FailScore);
            cm.Parameters.AddWithValue("@OnlineExam_Description", (object)onlineExam.OnlineExam_Description ?? System.DBNull.Value);
            cm.Parameters.AddWithValue("@OnlineExam_Archive", onlineExam.OnlineExam_Archive);
            cm.Parameters.AddWithValue("@OnlineExam_MultiRegiteration", onlineExam.OnlineExam_MultiRegiteration);

            // A ReturnValue parameter captures the procedure's RETURN value; it has to be in the
            // collection before the command runs.
            SqlParameter prm = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            prm.Direction = System.Data.ParameterDirection.ReturnValue;
            cm.Parameters.Add(prm);
            cn.Open();
            cm.ExecuteNonQuery();
            // prm.Value is populated only once ExecuteNonQuery has finished, so this read must
            // follow the call.
            onlineExam.OnlineExam_ID = System.Convert.ToInt64(prm.Value);

            cn.Close();
        }

        /// <summary>
        /// Returns one page of exams for a company and department, optionally narrowed by branch,
        /// archive flag and keyword, and reports the full match count through TotalCount. PageNo
        /// and RowCount go straight to the procedure, which does the paging and counting; this
        /// method only maps the rows it gets back.
        /// </summary>
        public static List<Exm_OnlineExam> SelectAllExm_OnlineExam(int PageNo, int RowCount, ref int TotalCount, long OnlineExam_Company_Ref, long OnlineExam_Department_Ref, long? OnlineExam_Branch_Ref = null, bool? OnlineExam_Archive = null, string Keyword = null)
        
        
        {
            List<Exm_OnlineExam> lst = new List<Exm_OnlineExam>();
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("SelectAllExm_OnlineExam", cn);
            cm.CommandType = CommandType.StoredProcedure;
            cm.Parameters.AddWithValue("@OnlineExam_Company_Ref", OnlineExam_Company_Ref);
            cm.Parameters.AddWithValue("@OnlineExam_Department_Ref", OnlineExam_Department_Ref);
            // Branch, Archive and Keyword are added only when given, leaving the procedure to
            // handle their absence, while Company and Department are always sent.
            if (OnlineExam_Branch_Ref != null)
                cm.Parameters.AddWithValue("@OnlineExam_Branch_Ref", OnlineExam_Branch_Ref);
            if (OnlineExam_Archive != null)
                cm.Parameters.AddWithValue("@OnlineExam_Archive", OnlineExam_Archive);
            if (Keyword != null)
                cm.Parameters.AddWithValue("@Keyword", Keyword);
            cm.Parameters.AddWithValue("@PageNo", PageNo);
            cm.Parameters.AddWithValue("@RowCount", RowCount);
            cn.Open();

            // Each row becomes a new object; a DBNull column is skipped, so that property keeps
            // its type default (0, false or null).
            SqlDataReader dr = cm.ExecuteReader();
            while (dr.Read())
            {
                Exm_OnlineExam m = new Exm_OnlineExam();

                if (dr["OnlineExam_Type"] != System.DBNull.Value)
                    m.OnlineExam_Type = System.Convert.ToByte(dr["OnlineExam_Type"]);

                if (dr["OnlineExam_HoldingType"] != System.DBNull.Value)
                    m.OnlineExam_HoldingType = System.Convert.ToByte(dr["OnlineExam_HoldingType"]);

                if (dr["OnlineExam_QuestionShowType"] != System.DBNull.Value)
                    m.OnlineExam_QuestionShowType = System.Convert.ToByte(dr["OnlineExam_QuestionShowType"]);

                if (dr["OnlineExam_ReportType"] != System.DBNull.Value)
                    m.OnlineExam_ReportType = System.Convert.ToByte(dr["OnlineExam_ReportType"]);

                if (dr["OnlineExam_Price"] != System.DBNull.Value)
                    m.OnlineExam_Price = System.Convert.ToDecimal(dr["OnlineExam_Price"]);

                // PassScore and FailScore pass through Convert.ToSingle before landing in the
                // double properties, so they carry single precision.
                if (dr["OnlineExam_PassScore"] != System.DBNull.Value)
                    m.OnlineExam_PassScore = System.Convert.ToSingle(dr["OnlineExam_PassScore"]);

                if (dr["OnlineExam_FailScore"] != System.DBNull.Value)
                    m.OnlineExam_FailScore = System.Convert.ToSingle(dr["OnlineExam_FailScore"]);

                if (dr["OnlineExam_HasPenalty"] != System.DBNull.Value)
                    m.OnlineExam_HasPenalty = System.Convert.ToBoolean(dr["OnlineExam_HasPenalty"]);

                if (dr["OnlineExam_RandomQuestion"] != System.DBNull.Value)
                    m.OnlineExam_RandomQuestion = System.Convert.ToBoolean(dr["OnlineExam_RandomQuestion"]);

                if (dr["OnlineExam_RandomOption"] != System.DBNull.Value)
                    m.OnlineExam_RandomOption = System.Convert.ToBoolean(dr["OnlineExam_RandomOption"]);

                if (dr["OnlineExam_ShowParticipantsInReport"] != System.DBNull.Value)
                    m.OnlineExam_ShowParticipantsInReport = System.Convert.ToBoolean(dr["OnlineExam_ShowParticipantsInReport"]);

                if (dr["OnlineExam_ShowTotalRankInReport"] != System.DBNull.Value)
                    m.OnlineExam_ShowTotalRankInReport = System.Convert.ToBoolean(dr["OnlineExam_ShowTotalRankInReport"]);

                if (dr["OnlineExam_ShowLevelInReport"] != System.DBNull.Value)
                    m.OnlineExam_ShowLevelInReport = System.Convert.ToBoolean(dr["OnlineExam_ShowLevelInReport"]);

                if (dr["OnlineExam_Archive"] != System.DBNull.Value)
                    m.OnlineExam_Archive = System.Convert.ToBoolean(dr["OnlineExam_Archive"]);

                if (dr["OnlineExam_MultiRegiteration"] != System.DBNull.Value)
                    m.OnlineExam_MultiRegiteration = System.Convert.ToBoolean(dr["OnlineExam_MultiRegiteration"]);

                if (dr["OnlineExam_ID"] != System.DBNull.Value)
                    m.OnlineExam_ID = System.Convert.ToInt64(dr["OnlineExam_ID"]);

                if (dr["OnlineExam_Company_Ref"] != System.DBNull.Value)
                    m.OnlineExam_Company_Ref = System.Convert.ToInt64(dr["OnlineExam_Company_Ref"]);

                if (dr["OnlineExam_Branch_Ref"] != System.DBNull.Value)
                    m.OnlineExam_Branch_Ref = System.Convert.ToInt64(dr["OnlineExam_Branch_Ref"]);

                if (dr["OnlineExam_Department_Ref"] != System.DBNull.Value)
                    m.OnlineExam_Department_Ref = System.Convert.ToInt64(dr["OnlineExam_Department_Ref"]);

                if (dr["OnlineExam_Name"] != System.DBNull.Value)
                    m.OnlineExam_Name = System.Convert.ToString(dr["OnlineExam_Name"]);

                if (dr["OnlineExam_Description"] != System.DBNull.Value)
                    m.OnlineExam_Description = System.Convert.ToString(dr["OnlineExam_Description"]);

                // TotalCount is read on every row and overwritten each time, so the last non-null
                // value wins; with no rows the caller's value is left unchanged. Example: a page
                // of 10 rows, each carrying TotalCount 37, leaves TotalCount at 37 and the list at
                // 10 items.
                if (dr["TotalCount"] != System.DBNull.Value)
                    TotalCount = System.Convert.ToInt32(dr["TotalCount"]);

                lst.Add(m);
            }

            dr.Close();
            cn.Close();

            // A zero total empties whatever was read. Example: the caller passes 0 and two rows
            // come back with TotalCount null, so TotalCount stays 0 and the two rows are dropped.
            if (TotalCount == 0)
                lst.Clear();

            return lst;
        }
        /// <summary>
        /// Loads one exam by key and never returns null: when no row matches, the fresh object
        /// comes back with all defaults, so OnlineExam_ID is 0 and callers can test that. Only the
        /// first row is read if the procedure returns more.
        /// </summary>
        public static Exm_OnlineExam SelectExm_OnlineExam(long OnlineExam_ID)
        {
            Exm_OnlineExam m = new Exm_OnlineExam();
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("SelectExm_OnlineExam", cn);
            cm.CommandType = CommandType.StoredProcedure;
            cm.Parameters.AddWithValue("@OnlineExam_ID", OnlineExam_ID);
            cn.Open();

            SqlDataReader dr = cm.ExecuteReader();
            if (dr.Read())
            {
                if (dr["OnlineExam_Type"] != System.DBNull.Value)
                    m.OnlineExam_Type = System.Convert.ToByte(dr["OnlineExam_Type"]);

                if (dr["OnlineExam_HoldingType"] != System.DBNull.Value)
                    m.OnlineExam_HoldingType = System.Convert.ToByte(dr["OnlineExam_HoldingType"]);

                if (dr["OnlineExam_QuestionShowType"] != System.DBNull.Value)
                    m.OnlineExam_QuestionShowType = System.Convert.ToByte(dr["OnlineExam_QuestionShowType"]);

                if (dr["OnlineExam_ReportType"] != System.DBNull.Value)
                    m.OnlineExam_ReportType = System.Convert.ToByte(dr["OnlineExam_ReportType"]);

                if (dr["OnlineExam_Price"] != System.DBNull.Value)
                    m.OnlineExam_Price = System.Convert.ToDecimal(dr["OnlineExam_Price"]);

                if (dr["OnlineExam_PassScore"] != System.DBNull.Value)
                    m.OnlineExam_PassScore = System.Convert.ToSingle(dr["OnlineExam_PassScore"]);

                if (dr["OnlineExam_FailScore"] != System.DBNull.Value)
                    m.OnlineExam_FailScore = System.Convert.ToSingle(dr["OnlineExam_FailScore"]);

                if (dr["OnlineExam_HasPenalty"] != System.DBNull.Value)
                    m.OnlineExam_HasPenalty = System.Convert.ToBoolean(dr["OnlineExam_HasPenalty"]);

                if (dr["OnlineExam_RandomQuestion"] != System.DBNull.Value)
                    m.OnlineExam_RandomQuestion = System.Convert.ToBoolean(dr["OnlineExam_RandomQuestion"]);

                if (dr["OnlineExam_RandomOption"] != System.DBNull.Value)
                    m.OnlineExam_RandomOption = System.Convert.ToBoolean(dr["OnlineExam_RandomOption"]);

                if (dr["OnlineExam_ShowParticipantsInReport"] != System.DBNull.Value)
                    m.OnlineExam_ShowParticipantsInReport = System.Convert.ToBoolean(dr["OnlineExam_ShowParticipantsInReport"]);

                if (dr["OnlineExam_ShowTotalRankInReport"] != System.DBNull.Value)
                    m.OnlineExam_ShowTotalRankInReport = System.Convert.ToBoolean(dr["OnlineExam_ShowTotalRankInReport"]);

                if (dr["OnlineExam_ShowLevelInReport"] != System.DBNull.Value)
                    m.OnlineExam_ShowLevelInReport = System.Convert.ToBoolean(dr["OnlineExam_ShowLevelInReport"]);

                if (dr["OnlineExam_Archive"] != System.DBNull.Value)
                    m.OnlineExam_Archive = System.Convert.ToBoolean(dr["OnlineExam_Archive"]);

                if (dr["OnlineExam_MultiRegiteration"] != System.DBNull.Value)
                    m.OnlineExam_MultiRegiteration = System.Convert.ToBoolean(dr["OnlineExam_MultiRegiteration"]);

                if (dr["OnlineExam_ID"] != System.DBNull.Value)
                    m.OnlineExam_ID = System.Convert.ToInt64(dr["OnlineExam_ID"]);

                if (dr["OnlineExam_Company_Ref"] != System.DBNull.Value)
                    m.OnlineExam_Company_Ref = System.Convert.ToInt64(dr["OnlineExam_Company_Ref"]);

                if (dr["OnlineExam_Branch_Ref"] != System.DBNull.Value)
                    m.OnlineExam_Branch_Ref = System.Convert.ToInt64(dr["OnlineExam_Branch_Ref"]);

                if (dr["OnlineExam_Department_Ref"] != System.DBNull.Value)
                    m.OnlineExam_Department_Ref = System.Convert.ToInt64(dr["OnlineExam_Department_Ref"]);

                if (dr["OnlineExam_Name"] != System.DBNull.Value)
                    m.OnlineExam_Name = System.Convert.ToString(dr["OnlineExam_Name"]);

                if (dr["OnlineExam_Description"] != System.DBNull.Value)
                    m.OnlineExam_Description = System.Convert.ToString(dr["OnlineExam_Description"]);
            }

            dr.Close();
            cn.Close();

            return m;
        }
        /// <summary>
        /// Sends the editable fields to UpdateExm_OnlineExam, keyed by OnlineExam_ID. The company,
        /// branch and department references are not passed, so this call does not send them, and
        /// the affected row count is discarded.
        /// </summary>
        public static void UpdateExm_OnlineExam(Exm_OnlineExam onlineExam)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("UpdateExm_OnlineExam", cn);
            cm.CommandType = CommandType.StoredProcedure;
            cm.Parameters.AddWithValue("@OnlineExam_ID", onlineExam.OnlineExam_ID);
            cm.Parameters.AddWithValue("@OnlineExam_Name", onlineExam.OnlineExam_Name);
            cm.Parameters.AddWithValue("@OnlineExam_Type", onlineExam.OnlineExam_Type);
            cm.Parameters.AddWithValue("@OnlineExam_HoldingType", onlineExam.OnlineExam_HoldingType);
            cm.Parameters.AddWithValue("@OnlineExam_HasPenalty", onlineExam.OnlineExam_HasPenalty);
            cm.Parameters.AddWithValue("@OnlineExam_Price", onlineExam.OnlineExam_Price);
            cm.Parameters.AddWithValue("@OnlineExam_QuestionShowType", onlineExam.OnlineExam_QuestionShowType);
            cm.Parameters.AddWithValue("@OnlineExam_RandomQuestion", onlineExam.OnlineExam_RandomQuestion);
            cm.Parameters.AddWithValue("@OnlineExam_RandomOption", onlineExam.OnlineExam_RandomOption);
            cm.Parameters.AddWithValue("@OnlineExam_ReportType", onlineExam.OnlineExam_ReportType);
            cm.Parameters.AddWithValue("@OnlineExam_ShowParticipantsInReport", onlineExam.OnlineExam_ShowParticipantsInReport);
            cm.Parameters.AddWithValue("@OnlineExam_ShowTotalRankInReport", onlineExam.OnlineExam_ShowTotalRankInReport);
            cm.Parameters.AddWithValue("@OnlineExam_ShowLevelInReport", onlineExam.OnlineExam_ShowLevelInReport);
            cm.Parameters.AddWithValue("@OnlineExam_PassScore", onlineExam.OnlineExam_PassScore);
            cm.Parameters.AddWithValue("@OnlineExam_FailScore", onlineExam.OnlineExam_FailScore);
            // Same DBNull substitution as on insert, so clearing Description stores SQL NULL.
            cm.Parameters.AddWithValue("@OnlineExam_Description", (object)onlineExam.OnlineExam_Description ?? System.DBNull.Value);
            cm.Parameters.AddWithValue("@OnlineExam_Archive", onlineExam.OnlineExam_Archive);
            cm.Parameters.AddWithValue("@OnlineExam_MultiRegiteration", onlineExam.OnlineExam_MultiRegiteration);
            cn.Open();

            cm.ExecuteNonQuery();
            cn.Close();
        }

        /// <summary>
        /// Runs CanDeleteOnlineExam and returns the first column of its first row as text; what the
        /// string means is decided by the procedure. With no row the result stays empty, and a
        /// DBNull value also becomes an empty string through Convert.ToString.
        /// </summary>
        public static string CanDeleteOnlineExam(long OnlineExam_ID)
        {
            string result = "";
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("CanDeleteOnlineExam", cn);
            cm.CommandType = CommandType.StoredProcedure;
            cm.Parameters.AddWithValue("@OnlineExam_ID", OnlineExam_ID);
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
