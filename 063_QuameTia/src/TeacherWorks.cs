/*
 * Loads the teacher work records for one class and customer, each joined with its premium detail
 * and premium type columns, and builds a report table of teacher works for one premium. Both
 * static methods open a fresh connection from the DefaultConnection connection string, run a
 * stored procedure and close the connection before returning. The list loader copies each column
 * into a flat TeacherWorks object one by one and skips NULLs. The report loader hands the whole
 * result set to a DataTable without shaping it.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    /// <summary>
    /// Plain data holder with no behaviour of its own. A property whose column is NULL keeps its
    /// default (0 or null), so for the non-nullable properties a stored 0 and a missing value look
    /// the same.
    /// </summary>
    public class TeacherWorks
    {
        public Int64 TeacherWork_ID { get; set; }
        public Int64 TeacherWork_Teacher_Ref { get; set; }
        public Int64 TeacherWork_Class_Ref { get; set; }
        public Int64 TeacherWork_PersonelPremiumDtl_Ref { get; set; }
        /// <summary>
        /// Nullable, so a NULL column leaves null here rather than 0, which lets a caller tell a
        /// missing reference from an ID of 0.
        /// </summary>
        public Nullable<Int64> TeacherWork_Count_PersonelPremiumDtl_Ref { get; set; }
        public Nullable<Int64> TeacherWork_Hour_PersonelPremiumDtl_Ref { get; set; }
        public Int64 TeacherWork_SessionCount { get; set; }
        public decimal TeacherWork_PayPrice { get; set; }
        public int TeacherWork_Hour { get; set; }
        public int TeacherWork_Minute { get; set; }

        public Int64 PersonelPremiumDtl_ID { get; set; }
        public Int64 PersonelPremiumDtl_PersonelPremium_Ref { get; set; }
        public Int64 PersonelPremiumDtl_Customer_Ref { get; set; }
        public Nullable<DateTime> PersonelPremiumDtl_FromDate { get; set; }
        public Nullable<DateTime> PersonelPremiumDtl_ToDate { get; set; }
        /// <summary>
        /// Kept as the column's string form, with no time parsing, so any format the database
        /// returns is passed through unchanged.
        /// </summary>
        public string PersonelPremiumDtl_BeginTime { get; set; }
        public string PersonelPremiumDtl_EndTime { get; set; }
        public int PersonelPremiumDtl_Day { get; set; }
        public int PersonelPremiumDtl_Hour { get; set; }
        public int PersonelPremiumDtl_Minute { get; set; }
        public decimal PersonelPremiumDtl_Price { get; set; }

        public string PersonelPremium_Name { get; set; }
        public int PremiumType_Operation { get; set; }
        public string PremiumType_Name { get; set; }

        /// <summary>
        /// Returns one object per row of SelectAllTeacherWorks, in the order the procedure yields
        /// them. An empty result gives an empty list, not null.
        /// </summary>
        public static List<TeacherWorks> SelectAllTeacherWorks(Int64 Class_ID, Int64 Customer_ID)
        {
            List<TeacherWorks> TeacherWorksList = new List<TeacherWorks>();
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            sqlCon.Open();
            TeacherWorks Package;
            SqlCommand sqlCmd = new SqlCommand("SelectAllTeacherWorks", sqlCon);
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@Class_ID", Class_ID);
            sqlCmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);

            // The reader runs on the connection opened above, so it must be closed before that
            // connection, as done after the loop.
            SqlDataReader dr = sqlCmd.ExecuteReader();

            while (dr.Read())
            {
                Package = new TeacherWorks();
                // The column must convert to a byte (0 to 255) or Convert throws
                // OverflowException. The byte then widens to the int property, so 45 stays 45.
                if (dr["TeacherWork_Minute"] != DBNull.Value) { Package.TeacherWork_Minute = Convert.ToByte(dr["TeacherWork_Minute"]); };
                if (dr["TeacherWork_Hour"] != DBNull.Value) { Package.TeacherWork_Hour = Convert.ToInt32(dr["TeacherWork_Hour"]); };
                if (dr["PersonelPremiumDtl_Day"] != DBNull.Value) { Package.PersonelPremiumDtl_Day = Convert.ToInt32(dr["PersonelPremiumDtl_Day"]); };
                if (dr["PersonelPremiumDtl_Hour"] != DBNull.Value) { Package.PersonelPremiumDtl_Hour = Convert.ToInt32(dr["PersonelPremiumDtl_Hour"]); };
                if (dr["PersonelPremiumDtl_Minute"] != DBNull.Value) { Package.PersonelPremiumDtl_Minute = Convert.ToInt32(dr["PersonelPremiumDtl_Minute"]); };
                if (dr["PremiumType_Operation"] != DBNull.Value) { Package.PremiumType_Operation = Convert.ToInt32(dr["PremiumType_Operation"]); };
                if (dr["TeacherWork_PayPrice"] != DBNull.Value) { Package.TeacherWork_PayPrice = Convert.ToDecimal(dr["TeacherWork_PayPrice"]); };
                if (dr["PersonelPremiumDtl_Price"] != DBNull.Value) { Package.PersonelPremiumDtl_Price = Convert.ToDecimal(dr["PersonelPremiumDtl_Price"]); };
                // Assigned only when present, so a NULL FromDate or ToDate leaves the nullable
                // property null instead of DateTime.MinValue.
                if (dr["PersonelPremiumDtl_FromDate"] != DBNull.Value) { Package.PersonelPremiumDtl_FromDate = Convert.ToDateTime(dr["PersonelPremiumDtl_FromDate"]); };
                if (dr["PersonelPremiumDtl_ToDate"] != DBNull.Value) { Package.PersonelPremiumDtl_ToDate = Convert.ToDateTime(dr["PersonelPremiumDtl_ToDate"]); };
                // Every column is looked up by name, so each named column must be in the result
                // set even when its value is NULL. A missing column makes the reader's indexer
                // throw IndexOutOfRangeException.
                if (dr["TeacherWork_ID"] != DBNull.Value) { Package.TeacherWork_ID = Convert.ToInt64(dr["TeacherWork_ID"]); };
                if (dr["TeacherWork_Teacher_Ref"] != DBNull.Value) { Package.TeacherWork_Teacher_Ref = Convert.ToInt64(dr["TeacherWork_Teacher_Ref"]); };
                if (dr["TeacherWork_Class_Ref"] != DBNull.Value) { Package.TeacherWork_Class_Ref = Convert.ToInt64(dr["TeacherWork_Class_Ref"]); };
                if (dr["TeacherWork_PersonelPremiumDtl_Ref"] != DBNull.Value) { Package.TeacherWork_PersonelPremiumDtl_Ref = Convert.ToInt64(dr["TeacherWork_PersonelPremiumDtl_Ref"]); };
                if (dr["TeacherWork_SessionCount"] != DBNull.Value) { Package.TeacherWork_SessionCount = Convert.ToInt64(dr["TeacherWork_SessionCount"]); };
                if (dr["TeacherWork_Count_PersonelPremiumDtl_Ref"] != DBNull.Value) { Package.TeacherWork_Count_PersonelPremiumDtl_Ref = Convert.ToInt64(dr["TeacherWork_Count_PersonelPremiumDtl_Ref"]); };
                if (dr["TeacherWork_Hour_PersonelPremiumDtl_Ref"] != DBNull.Value) { Package.TeacherWork_Hour_PersonelPremiumDtl_Ref = Convert.ToInt64(dr["TeacherWork_Hour_PersonelPremiumDtl_Ref"]); };
                if (dr["PersonelPremiumDtl_ID"] != DBNull.Value) { Package.PersonelPremiumDtl_ID = Convert.ToInt64(dr["PersonelPremiumDtl_ID"]); };
                if (dr["PersonelPremiumDtl_PersonelPremium_Ref"] != DBNull.Value) { Package.PersonelPremiumDtl_PersonelPremium_Ref = Convert.ToInt64(dr["PersonelPremiumDtl_PersonelPremium_Ref"]); };
                if (dr["PersonelPremiumDtl_Customer_Ref"] != DBNull.Value) { Package.PersonelPremiumDtl_Customer_Ref = Convert.ToInt64(dr["PersonelPremiumDtl_Customer_Ref"]); };
                if (dr["PersonelPremiumDtl_BeginTime"] != DBNull.Value) { Package.PersonelPremiumDtl_BeginTime = Convert.ToString(dr["PersonelPremiumDtl_BeginTime"]); };
                if (dr["PersonelPremiumDtl_EndTime"] != DBNull.Value) { Package.PersonelPremiumDtl_EndTime = Convert.ToString(dr["PersonelPremiumDtl_EndTime"]); };
                if (dr["PersonelPremium_Name"] != DBNull.Value) { Package.PersonelPremium_Name = Convert.ToString(dr["PersonelPremium_Name"]); };
                if (dr["PremiumType_Name"] != DBNull.Value) { Package.PremiumType_Name = Convert.ToString(dr["PremiumType_Name"]); };
                TeacherWorksList.Add(Package);
            }
            dr.Close();
            sqlCon.Close();
            return TeacherWorksList;
        }

        /// <summary>
        /// Returns a DataTable named after the procedure, holding whatever columns the report
        /// returns, so its shape follows the procedure and not the properties of this class.
        /// </summary>
        public static DataTable SelectAllTeacherWorksReportDT(Int64 PersonelPremium_ID, Nullable<Int64> Customer_ID = null)
        {
            DataTable PackageDt = new DataTable("SelectAllTeacherWorksReport");
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCmd = new SqlCommand("SelectAllTeacherWorksReport", sqlCon);
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@PersonelPremium_ID", PersonelPremium_ID);
            // A null Customer_ID is not sent at all, so the call only succeeds if the procedure
            // declares a default for @Customer_ID.
            if (Customer_ID != null) { sqlCmd.Parameters.AddWithValue("@Customer_ID", Customer_ID); }
            SqlDataAdapter da = new SqlDataAdapter(sqlCmd);
            sqlCon.Open();
            // Fill leaves an already open connection open, so the explicit Close after it is what
            // releases the connection.
            da.Fill(PackageDt);
            sqlCon.Close();
            return PackageDt;
        }
    }
}
