/*
 * Reads and writes certificate issue records in SQL Server through named stored procedures, using
 * the connection string registered as "DefaultConnection" in the application configuration. Every
 * static method builds its own connection and command, opens the connection just before it
 * executes, and closes it after the result is read, so calls share no connection or other state.
 * Insert sends a new record and writes the procedure's return value back into the caller's object
 * as its ID; update, delete and the single-record selects then use that ID as the key. The list
 * and single-record selects copy joined columns into this class's properties, while the DataTable
 * variants return the raw result set for the optional filters they pass through.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;

namespace QuameTia
{
    /// <summary>
    /// Serves both as the record shape that the reader-based selects fill and as the holder of the
    /// static data calls; instances hold no connection and are plain property bags. Properties past
    /// the certificate issue columns are only ever filled by reads, and insert and update never
    /// send them.
    /// </summary>
    public class Edu_CertificateIssue
    {
        /// <summary>
        /// Key of the record, set by InsertEdu_CertificateIssue from the procedure's return value
        /// and sent as the key by update, delete and the single-record selects. It stays 0 on an
        /// object whose select found no row.
        /// </summary>
        public long CertificateIssue_ID { get; set; }
        /// <summary>
        /// Sent on insert but not on update, so changing it on an existing object and then calling
        /// update does not pass the new value to the database.
        /// </summary>
        public long CertificateIssue_Company_Ref { get; set; }
        /// <summary>
        /// Nullable branch reference, sent as-is on insert; reads leave it null when the column is
        /// DBNull.
        /// </summary>
        public long? CertificateIssue_Branch_Ref { get; set; }
        public long CertificateIssue_Customer_Ref { get; set; }
        /// <summary>
        /// Registration and free exam detail references are both nullable, and the list select can
        /// filter on either through its optional Registration_ID and FreeExamDtl_ID arguments.
        /// </summary>
        public long? CertificateIssue_Registration_Ref { get; set; }
        public long? CertificateIssue_FreeExamDtl_Ref { get; set; }
        /// <summary>
        /// Update sends this reference together with the ID, so an existing issue can be pointed at
        /// a different certificate.
        /// </summary>
        public long CertificateIssue_Certificate_Ref { get; set; }
        /// <summary>
        /// Not nullable, so a read whose column is DBNull leaves DateTime.MinValue in place. Insert
        /// and update both send it.
        /// </summary>
        public DateTime CertificateIssue_Date { get; set; }
        /// <summary>
        /// SelectAllEdu_CertificateIssueByNumber searches on this value within one company, and
        /// SelectCertificateMaxNumber returns a per-company value as a string that callers can use
        /// when they choose a number.
        /// </summary>
        public string CertificateIssue_Number { get; set; }
        /// <summary>
        /// Nullable, so reads leave it null when the column is DBNull, and insert and update pass a
        /// null through as given.
        /// </summary>
        public DateTime? CertificateIssue_DeliveryDate { get; set; }
        public string CertificateIssue_Description { get; set; }
        /// <summary>
        /// Only update sends this field, insert does not, so a new record gets its PDF file value
        /// through a later update call on the same object.
        /// </summary>
        public string CertificateIssue_PDFFile { get; set; }
        /// <summary>
        /// Joined certificate, report, course, class and customer values start here. The
        /// reader-based selects fill them from result-set columns, and they are never written back.
        /// </summary>
        public string Certificate_Name { get; set; }
        public string Certificate_LName { get; set; }
        /// <summary>
        /// Stays 0 when the column is DBNull, because a decimal has no null state here.
        /// </summary>
        public decimal Certificate_Price { get; set; }
        /// <summary>
        /// Filled by all three reader-based selects and never sent by insert or update.
        /// </summary>
        public long Certificate_Report_Ref { get; set; }
        public string Report_Name { get; set; }
        public string Report_LName { get; set; }
        public string Report_File { get; set; }
        public string Report_Language { get; set; }
        /// <summary>
        /// Non-nullable int, so a DBNull column leaves 0 and callers cannot tell a missing duration
        /// from a zero one.
        /// </summary>
        public int Course_Duration { get; set; }

        public string Class_Title { get; set; }
        public string Class_Property { get; set; }
        /// <summary>
        /// Like Course_Duration, a DBNull column leaves 0 here.
        /// </summary>
        public int Class_Duration { get; set; }
        /// <summary>
        /// Class begin and end dates are nullable and filled only by SelectAllEdu_CertificateIssue
        /// and SelectEdu_CertificateIssue.
        /// </summary>
        public DateTime? Class_BeginDate { get; set; }
        public DateTime? Class_EndDate { get; set; }
        /// <summary>
        /// Nullable, unlike the two durations above, so a missing value stays null rather than 0.
        /// </summary>
        public int? ClassSessionHeldHours { get; set; }

        /// <summary>
        /// Nullable, and all three reader-based selects fill it.
        /// </summary>
        public DateTime? Customer_BirthDay { get; set; }
        /// <summary>
        /// Only SelectAllEdu_CertificateIssue and SelectEdu_CertificateIssue fill this; the
        /// by-number select reads no score column, so it stays 0 on those objects.
        /// </summary>
        public double Final_Score { get; set; }
        /// <summary>
        /// All three reader-based selects read the customer name fields below, each guarded against
        /// DBNull.
        /// </summary>
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_LFName { get; set; }
        public string Customer_LLName { get; set; }
        public string Customer_NCode { get; set; }
        public string Customer_Father { get; set; }
        /// <summary>
        /// SelectAll and the single select read the course, exam and class fields, but the
        /// by-number select does not, so those stay null or at their default on its results.
        /// </summary>
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public string Course_LicenseNo { get; set; }
        /// <summary>
        /// Nullable license date that stays null when the column is DBNull.
        /// </summary>
        public DateTime? Course_LicenseDate { get; set; }
        public string Exam_Name { get; set; }
        public string Exam_LName { get; set; }
        public string FreeExam_Name { get; set; }
        public string Customer_Shsh { get; set; }
        public string Customer_Picture { get; set; }
        public string Customer_ExportFrom { get; set; }
        public string Customer_BirthLocation { get; set; }
        public string CustomerBranchRel_Code { get; set; }

        /// <summary>
        /// Deletes by key and returns the count that ExecuteNonQuery reports, which depends on how
        /// the procedure reports affected rows. For example, a procedure that removes one row with
        /// row counting on yields 1.
        /// </summary>
        public static int DeleteEdu_CertificateIssue(long CertificateIssue_ID)
        {
            // Looks up "DefaultConnection" in ConfigurationManager.ConnectionStrings. If the entry
            // is missing, the indexer returns null and reading ConnectionString throws
            // NullReferenceException before any database work starts.
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteEdu_CertificateIssue", conn);
            // StoredProcedure makes the command text the procedure name, and each parameter binds
            // by its @ name rather than by position.
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CertificateIssue_ID", CertificateIssue_ID);

            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();

            return i;
        }

        /// <summary>
        /// Inserts the record and stores the new key in issue.CertificateIssue_ID, so the same
        /// object can go straight to update or the selects afterward. It sends only the references,
        /// date, number, delivery date and description; the PDF file and the joined fields are
        /// ignored.
        /// </summary>
        public static void InsertEdu_CertificateIssue(ref Edu_CertificateIssue issue)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertEdu_CertificateIssue", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CertificateIssue_Company_Ref", issue.CertificateIssue_Company_Ref);
            cmd.Parameters.AddWithValue("@CertificateIssue_Branch_Ref", issue.CertificateIssue_Branch_Ref);
            cmd.Parameters.AddWithValue("@CertificateIssue_Customer_Ref", issue.CertificateIssue_Customer_Ref);
            cmd.Parameters.AddWithValue("@CertificateIssue_Registration_Ref", issue.CertificateIssue_Registration_Ref);
            cmd.Parameters.AddWithValue("@CertificateIssue_FreeExamDtl_Ref", issue.CertificateIssue_FreeExamDtl_Ref);
            cmd.Parameters.AddWithValue("@CertificateIssue_Certificate_Ref", issue.CertificateIssue_Certificate_Ref);
            cmd.Parameters.AddWithValue("@CertificateIssue_Date", issue.CertificateIssue_Date);
            cmd.Parameters.AddWithValue("@CertificateIssue_Number", issue.CertificateIssue_Number);
            cmd.Parameters.AddWithValue("@CertificateIssue_DeliveryDate", issue.CertificateIssue_DeliveryDate);
            cmd.Parameters.AddWithValue("@CertificateIssue_Description", issue.CertificateIssue_Description);

            // The procedure's RETURN value comes back through a parameter whose direction is
            // ReturnValue. The parameter must be on the command before execution, and its Value is
            // filled only once ExecuteNonQuery has completed.
            SqlParameter ret_value = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            ret_value.Direction = ParameterDirection.ReturnValue;

            cmd.Parameters.Add(ret_value);
            conn.Open();
            cmd.ExecuteNonQuery();
            // For example, if the procedure returns 57, the caller's object now has
            // CertificateIssue_ID 57 and can be passed to UpdateEdu_CertificateIssue without
            // reloading.
            issue.CertificateIssue_ID = Convert.ToInt64(ret_value.Value);
            conn.Close();

        }

        /// <summary>
        /// Updates by key, sending the certificate reference, date, number, delivery date,
        /// description and PDF file. The company, branch, customer, registration and free exam
        /// references are not sent, so this call never passes changes to them. It returns nothing,
        /// so callers cannot tell whether a row matched the ID.
        /// </summary>
        public static void UpdateEdu_CertificateIssue(Edu_CertificateIssue issue)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_CertificateIssue", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            // The ID must come from an earlier insert or select; the 0 left on an object from a
            // select that found nothing is still sent as it is.
            cmd.Parameters.AddWithValue("@CertificateIssue_ID", issue.CertificateIssue_ID);
            cmd.Parameters.AddWithValue("@CertificateIssue_Certificate_Ref", issue.CertificateIssue_Certificate_Ref);
            cmd.Parameters.AddWithValue("@CertificateIssue_Date", issue.CertificateIssue_Date);
            cmd.Parameters.AddWithValue("@CertificateIssue_Number", issue.CertificateIssue_Number);
            cmd.Parameters.AddWithValue("@CertificateIssue_DeliveryDate", issue.CertificateIssue_DeliveryDate);
            cmd.Parameters.AddWithValue("@CertificateIssue_Description", issue.CertificateIssue_Description);
            cmd.Parameters.AddWithValue("@CertificateIssue_PDFFile", issue.CertificateIssue_PDFFile);
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();

        }

        /// <summary>
        /// Lists issues for one customer in one company, narrowed by branch, registration or free
        /// exam detail only when those are supplied.
        /// </summary>
        public static List<Edu_CertificateIssue> SelectAllEdu_CertificateIssue(long Customer_ID, long Company_ID, long? Branch_ID = null, long? Registration_ID = null, long? FreeExamDtl_ID = null)
        {
            List<Edu_CertificateIssue> issues = new List<Edu_CertificateIssue>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllEdu_CertificateIssue", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            cmd.Parameters.AddWithValue("@Company_ID", Company_ID);
            // Each optional filter is added only when it is non-null, so an omitted one is left
            // out of the call and the procedure's own parameter default applies. For example, (12,
            // 3) sends only @Customer_ID and @Company_ID, while (12, 3, Registration_ID: 40) also
            // sends @Registration_ID = 40.
            if (Branch_ID != null)
            {
                cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            }
            if (Registration_ID != null)
            {
                cmd.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            }
            if (FreeExamDtl_ID != null)
            {
                cmd.Parameters.AddWithValue("@FreeExamDtl_ID", FreeExamDtl_ID);
            }
            conn.Open();
            // Each row read becomes a new object; a result with no rows gives an empty list, not
            // null.
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                Edu_CertificateIssue issue = new Edu_CertificateIssue();
                // Every column is checked against DBNull before conversion so Convert does not
                // throw. A null column leaves the property at its default: null for strings and
                // nullable types, 0 or DateTime.MinValue otherwise. Indexing by a column name the
                // result set lacks throws IndexOutOfRangeException, so the procedure must return
                // every column named here.
                if (dr["Class_BeginDate"] != DBNull.Value)
                    issue.Class_BeginDate = Convert.ToDateTime(dr["Class_BeginDate"]);
                if (dr["Class_EndDate"] != DBNull.Value)
                    issue.Class_EndDate = Convert.ToDateTime(dr["Class_EndDate"]);
                if (dr["Course_Duration"] != DBNull.Value)
                    issue.Course_Duration = Convert.ToInt32(dr["Course_Duration"]);
                if (dr["Class_Duration"] != DBNull.Value)
                    issue.Class_Duration = Convert.ToInt32(dr["Class_Duration"]);
                if (dr["ClassSessionHeldHours"] != DBNull.Value)
                    issue.ClassSessionHeldHours = Convert.ToInt32(dr["ClassSessionHeldHours"]);
                if (dr["Certificate_Price"] != DBNull.Value)
                    issue.Certificate_Price = Convert.ToDecimal(dr["Certificate_Price"]);
                // The issue date is non-nullable, so a DBNull here leaves DateTime.MinValue rather
                // than null.
                if (dr["CertificateIssue_Date"] != DBNull.Value)
                    issue.CertificateIssue_Date = Convert.ToDateTime(dr["CertificateIssue_Date"]);
                if (dr["CertificateIssue_DeliveryDate"] != DBNull.Value)
                    issue.CertificateIssue_DeliveryDate = Convert.ToDateTime(dr["CertificateIssue_DeliveryDate"]);
                if (dr["Customer_BirthDay"] != DBNull.Value)
                    issue.Customer_BirthDay = Convert.ToDateTime(dr["Customer_BirthDay"]);
                if (dr["Final_Score"] != DBNull.Value)
                    issue.Final_Score = Convert.ToSingle(dr["Final_Score"]);
                // The key is read like any other column; a row whose ID is DBNull would give an
                // object with ID 0.
                if (dr["CertificateIssue_ID"] != DBNull.Value)
                    issue.CertificateIssue_ID = Convert.ToInt64(dr["CertificateIssue_ID"]);
                if (dr["CertificateIssue_Company_Ref"] != DBNull.Value)
                    issue.CertificateIssue_Company_Ref = Convert.ToInt64(dr["CertificateIssue_Company_Ref"]);
                if (dr["CertificateIssue_Branch_Ref"] != DBNull.Value)
                    issue.CertificateIssue_Branch_Ref = Convert.ToInt64(dr["CertificateIssue_Branch_Ref"]);
                if (dr["CertificateIssue_Customer_Ref"] != DBNull.Value)
                    issue.CertificateIssue_Customer_Ref = Convert.ToInt64(dr["CertificateIssue_Customer_Ref"]);
                if (dr["CertificateIssue_Registration_Ref"] != DBNull.Value)
                    issue.CertificateIssue_Registration_Ref = Convert.ToInt64(dr["CertificateIssue_Registration_Ref"]);
                if (dr["CertificateIssue_FreeExamDtl_Ref"] != DBNull.Value)
                    issue.CertificateIssue_FreeExamDtl_Ref = Convert.ToInt64(dr["CertificateIssue_FreeExamDtl_Ref"]);
                if (dr["CertificateIssue_Certificate_Ref"] != DBNull.Value)
                    issue.CertificateIssue_Certificate_Ref = Convert.ToInt64(dr["CertificateIssue_Certificate_Ref"]);
                if (dr["Certificate_Report_Ref"] != DBNull.Value)
                    issue.Certificate_Report_Ref = Convert.ToInt64(dr["Certificate_Report_Ref"]);
                if (dr["CertificateIssue_Number"] != DBNull.Value)
                    issue.CertificateIssue_Number = Convert.ToString(dr["CertificateIssue_Number"]);
                if (dr["CertificateIssue_Description"] != DBNull.Value)
                    issue.CertificateIssue_Description = Convert.ToString(dr["CertificateIssue_Description"]);
                if (dr["CertificateIssue_PDFFile"] != DBNull.Value)
                    issue.CertificateIssue_PDFFile = Convert.ToString(dr["CertificateIssue_PDFFile"]);
                if (dr["Certificate_Name"] != DBNull.Value)
                    issue.Certificate_Name = Convert.ToString(dr["Certificate_Name"]);
                if (dr["Certificate_LName"] != DBNull.Value)
                    issue.Certificate_LName = Convert.ToString(dr["Certificate_LName"]);
                if (dr["Report_Name"] != DBNull.Value)
                    issue.Report_Name = Convert.ToString(dr["Report_Name"]);
                if (dr["Report_LName"] != DBNull.Value)
                    issue.Report_LName = Convert.ToString(dr["Report_LName"]);
                if (dr["Report_File"] != DBNull.Value)
                    issue.Report_File = Convert.ToString(dr["Report_File"]);
                if (dr["Report_Language"] != DBNull.Value)
                    issue.Report_Language = Convert.ToString(dr["Report_Language"]);
                if (dr["Exam_Name"] != DBNull.Value)
                    issue.Exam_Name = Convert.ToString(dr["Exam_Name"]);
                if (dr["Exam_LName"] != DBNull.Value)
                    issue.Exam_LName = Convert.ToString(dr["Exam_LName"]);
                if (dr["FreeExam_Name"] != DBNull.Value)
                    issue.FreeExam_Name = Convert.ToString(dr["FreeExam_Name"]);
                if (dr["Customer_Shsh"] != DBNull.Value)
                    issue.Customer_Shsh = Convert.ToString(dr["Customer_Shsh"]);
                if (dr["Customer_Picture"] != DBNull.Value)
                    issue.Customer_Picture = Convert.ToString(dr["Customer_Picture"]);
                if (dr["Customer_ExportFrom"] != DBNull.Value)
                    issue.Customer_ExportFrom = Convert.ToString(dr["Customer_ExportFrom"]);
                if (dr["Customer_BirthLocation"] != DBNull.Value)
                    issue.Customer_BirthLocation = Convert.ToString(dr["Customer_BirthLocation"]);
                if (dr["Class_Title"] != DBNull.Value)
                    issue.Class_Title = Convert.ToString(dr["Class_Title"]);
                if (dr["Class_Property"] != DBNull.Value)
                    issue.Class_Property = Convert.ToString(dr["Class_Property"]);
                if (dr["Course_Name"] != DBNull.Value)
                    issue.Course_Name = Convert.ToString(dr["Course_Name"]);
                if (dr["Course_LName"] != DBNull.Value)
                    issue.Course_LName = Convert.ToString(dr["Course_LName"]);
                if (dr["Course_LicenseNo"] != DBNull.Value)
                    issue.Course_LicenseNo = Convert.ToString(dr["Course_LicenseNo"]);
                // This is the only column in this group converted to a date; the surrounding
                // course fields are strings.
                if (dr["Course_LicenseDate"] != DBNull.Value)
                    issue.Course_LicenseDate = Convert.ToDateTime(dr["Course_LicenseDate"]);

                // The customer name and identity columns follow, filled by the same DBNull-guarded
                // pattern.
                if (dr["Customer_FName"] != DBNull.Value)
                    issue.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                if (dr["Customer_LName"] != DBNull.Value)
                    issue.Customer_LName = Convert.ToString(dr["Customer_LName"]);
                if (dr["Customer_LFName"] != DBNull.Value)
                    issue.Customer_LFName = Convert.ToString(dr["Customer_LFName"]);
                if (dr["Customer_LLName"] != DBNull.Value)
                    issue.Customer_LLName = Convert.ToString(dr["Customer_LLName"]);
                if (dr["Customer_NCode"] != DBNull.Value)
                    issue.Customer_NCode = Convert.ToString(dr["Customer_NCode"]);
                if (dr["Customer_Father"] != DBNull.Value)
                    issue.Customer_Father = Convert.ToString(dr["Customer_Father"]);

                // The object is added only after all its columns are copied, so the list never
                // holds a half-filled entry from this loop.
                issues.Add(issue);
            }
            // The reader is closed before the connection that it reads from, and the list is
            // returned after both are closed.
            dr.Close();
            conn.Close();
            return issues;
        }

        /// <summary>
        /// Finds issues with a given number within one company and returns a list, because nothing
        /// here limits the lookup to one match. It reads a smaller set of columns than SelectAll,
        /// with no class, course, exam or score columns, so those properties keep their defaults on
        /// these objects.
        /// </summary>
        public static List<Edu_CertificateIssue> SelectAllEdu_CertificateIssueByNumber(long Company_ID, string CertificateIssue_Number)
        {
            List<Edu_CertificateIssue> issues = new List<Edu_CertificateIssue>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllEdu_CertificateIssueByNumber", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Company_ID", Company_ID);
            // The number is passed as a string, and how it is compared is up to the procedure.
            cmd.Parameters.AddWithValue("@CertificateIssue_Number", CertificateIssue_Number);

            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                // Same DBNull-guarded mapping as the list select. Any column added here must also
                // come back from SelectAllEdu_CertificateIssueByNumber, or the indexer throws.
                Edu_CertificateIssue issue = new Edu_CertificateIssue();
                if (dr["Certificate_Price"] != DBNull.Value)
                    issue.Certificate_Price = Convert.ToDecimal(dr["Certificate_Price"]);
                if (dr["CertificateIssue_Date"] != DBNull.Value)
                    issue.CertificateIssue_Date = Convert.ToDateTime(dr["CertificateIssue_Date"]);
                if (dr["CertificateIssue_DeliveryDate"] != DBNull.Value)
                    issue.CertificateIssue_DeliveryDate = Convert.ToDateTime(dr["CertificateIssue_DeliveryDate"]);
                if (dr["Customer_BirthDay"] != DBNull.Value)
                    issue.Customer_BirthDay = Convert.ToDateTime(dr["Customer_BirthDay"]);
                if (dr["CertificateIssue_ID"] != DBNull.Value)
                    issue.CertificateIssue_ID = Convert.ToInt64(dr["CertificateIssue_ID"]);
                if (dr["CertificateIssue_Company_Ref"] != DBNull.Value)
                    issue.CertificateIssue_Company_Ref = Convert.ToInt64(dr["CertificateIssue_Company_Ref"]);
                if (dr["CertificateIssue_Branch_Ref"] != DBNull.Value)
                    issue.CertificateIssue_Branch_Ref = Convert.ToInt64(dr["CertificateIssue_Branch_Ref"]);
                if (dr["CertificateIssue_Customer_Ref"] != DBNull.Value)
                    issue.CertificateIssue_Customer_Ref = Convert.ToInt64(dr["CertificateIssue_Customer_Ref"]);
                if (dr["CertificateIssue_Registration_Ref"] != DBNull.Value)
                    issue.CertificateIssue_Registration_Ref = Convert.ToInt64(dr["CertificateIssue_Registration_Ref"]);
                if (dr["CertificateIssue_FreeExamDtl_Ref"] != DBNull.Value)
                    issue.CertificateIssue_FreeExamDtl_Ref = Convert.ToInt64(dr["CertificateIssue_FreeExamDtl_Ref"]);
                if (dr["CertificateIssue_Certificate_Ref"] != DBNull.Value)
                    issue.CertificateIssue_Certificate_Ref = Convert.ToInt64(dr["CertificateIssue_Certificate_Ref"]);
                if (dr["Certificate_Report_Ref"] != DBNull.Value)
                    issue.Certificate_Report_Ref = Convert.ToInt64(dr["Certificate_Report_Ref"]);
                if (dr["CertificateIssue_Number"] != DBNull.Value)
                    issue.CertificateIssue_Number = Convert.ToString(dr["CertificateIssue_Number"]);
                if (dr["CertificateIssue_Description"] != DBNull.Value)
                    issue.CertificateIssue_Description = Convert.ToString(dr["CertificateIssue_Description"]);
                if (dr["CertificateIssue_PDFFile"] != DBNull.Value)
                    issue.CertificateIssue_PDFFile = Convert.ToString(dr["CertificateIssue_PDFFile"]);
                if (dr["Certificate_Name"] != DBNull.Value)
                    issue.Certificate_Name = Convert.ToString(dr["Certificate_Name"]);
                if (dr["Certificate_LName"] != DBNull.Value)
                    issue.Certificate_LName = Convert.ToString(dr["Certificate_LName"]);
                if (dr["Report_Name"] != DBNull.Value)
                    issue.Report_Name = Convert.ToString(dr["Report_Name"]);
                if (dr["Report_LName"] != DBNull.Value)
                    issue.Report_LName = Convert.ToString(dr["Report_LName"]);

                // The customer detail columns here come in a different order from the other
                // selects; order does not matter because each is looked up by name.
                if (dr["Customer_Father"] != DBNull.Value)
                    issue.Customer_Father = Convert.ToString(dr["Customer_Father"]);
                if (dr["Customer_Shsh"] != DBNull.Value)
                    issue.Customer_Shsh = Convert.ToString(dr["Customer_Shsh"]);
                if (dr["Customer_Picture"] != DBNull.Value)
                    issue.Customer_Picture = Convert.ToString(dr["Customer_Picture"]);
                if (dr["Customer_ExportFrom"] != DBNull.Value)
                    issue.Customer_ExportFrom = Convert.ToString(dr["Customer_ExportFrom"]);
                if (dr["Customer_BirthLocation"] != DBNull.Value)
                    issue.Customer_BirthLocation = Convert.ToString(dr["Customer_BirthLocation"]);

                if (dr["Report_File"] != DBNull.Value)
                    issue.Report_File = Convert.ToString(dr["Report_File"]);
                if (dr["Report_Language"] != DBNull.Value)
                    issue.Report_Language = Convert.ToString(dr["Report_Language"]);

                // The customer name columns close the mapping before the object is added to the
                // list.
                if (dr["Customer_FName"] != DBNull.Value)
                    issue.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                if (dr["Customer_LName"] != DBNull.Value)
                    issue.Customer_LName = Convert.ToString(dr["Customer_LName"]);
                if (dr["Customer_LFName"] != DBNull.Value)
                    issue.Customer_LFName = Convert.ToString(dr["Customer_LFName"]);
                if (dr["Customer_LLName"] != DBNull.Value)
                    issue.Customer_LLName = Convert.ToString(dr["Customer_LLName"]);
                if (dr["Customer_NCode"] != DBNull.Value)
                    issue.Customer_NCode = Convert.ToString(dr["Customer_NCode"]);
                issues.Add(issue);
            }
            dr.Close();
            conn.Close();
            return issues;
        }

        /// <summary>
        /// Loads one issue by key and always returns an object. If no row comes back, the result is
        /// a new empty instance with ID 0, so callers should test CertificateIssue_ID rather than
        /// test for null.
        /// </summary>
        public static Edu_CertificateIssue SelectEdu_CertificateIssue(long CertificateIssue_ID)
        {
            Edu_CertificateIssue issue = new Edu_CertificateIssue();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectEdu_CertificateIssue", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CertificateIssue_ID", CertificateIssue_ID);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // Only the first row is read; any further rows the procedure returns are ignored.
            if (dr.Read())
            {
                // The column set and the DBNull handling match SelectAllEdu_CertificateIssue, so
                // an object from either has the same fields filled.
                if (dr["Class_BeginDate"] != DBNull.Value)
                    issue.Class_BeginDate = Convert.ToDateTime(dr["Class_BeginDate"]);
                if (dr["Class_EndDate"] != DBNull.Value)
                    issue.Class_EndDate = Convert.ToDateTime(dr["Class_EndDate"]);
                if (dr["Course_Duration"] != DBNull.Value)
                    issue.Course_Duration = Convert.ToInt32(dr["Course_Duration"]);
                if (dr["Class_Duration"] != DBNull.Value)
                    issue.Class_Duration = Convert.ToInt32(dr["Class_Duration"]);
                if (dr["ClassSessionHeldHours"] != DBNull.Value)
                    issue.ClassSessionHeldHours = Convert.ToInt32(dr["ClassSessionHeldHours"]);
                if (dr["Certificate_Price"] != DBNull.Value)
                    issue.Certificate_Price = Convert.ToDecimal(dr["Certificate_Price"]);
                if (dr["CertificateIssue_Date"] != DBNull.Value)
                    issue.CertificateIssue_Date = Convert.ToDateTime(dr["CertificateIssue_Date"]);
                if (dr["CertificateIssue_DeliveryDate"] != DBNull.Value)
                    issue.CertificateIssue_DeliveryDate = Convert.ToDateTime(dr["CertificateIssue_DeliveryDate"]);
                if (dr["Customer_BirthDay"] != DBNull.Value)
                    issue.Customer_BirthDay = Convert.ToDateTime(dr["Customer_BirthDay"]);
                if (dr["Final_Score"] != DBNull.Value)
                    issue.Final_Score = Convert.ToSingle(dr["Final_Score"]);
                if (dr["CertificateIssue_ID"] != DBNull.Value)
                    issue.CertificateIssue_ID = Convert.ToInt64(dr["CertificateIssue_ID"]);
                if (dr["CertificateIssue_Company_Ref"] != DBNull.Value)
                    issue.CertificateIssue_Company_Ref = Convert.ToInt64(dr["CertificateIssue_Company_Ref"]);
                if (dr["CertificateIssue_Branch_Ref"] != DBNull.Value)
                    issue.CertificateIssue_Branch_Ref = Convert.ToInt64(dr["CertificateIssue_Branch_Ref"]);
                if (dr["CertificateIssue_Customer_Ref"] != DBNull.Value)
                    issue.CertificateIssue_Customer_Ref = Convert.ToInt64(dr["CertificateIssue_Customer_Ref"]);
                if (dr["CertificateIssue_Registration_Ref"] != DBNull.Value)
                    issue.CertificateIssue_Registration_Ref = Convert.ToInt64(dr["CertificateIssue_Registration_Ref"]);
                if (dr["CertificateIssue_FreeExamDtl_Ref"] != DBNull.Value)
                    issue.CertificateIssue_FreeExamDtl_Ref = Convert.ToInt64(dr["CertificateIssue_FreeExamDtl_Ref"]);
                if (dr["CertificateIssue_Certificate_Ref"] != DBNull.Value)
                    issue.CertificateIssue_Certificate_Ref = Convert.ToInt64(dr["CertificateIssue_Certificate_Ref"]);
                if (dr["Certificate_Report_Ref"] != DBNull.Value)
                    issue.Certificate_Report_Ref = Convert.ToInt64(dr["Certificate_Report_Ref"]);
                if (dr["CertificateIssue_Number"] != DBNull.Value)
                    issue.CertificateIssue_Number = Convert.ToString(dr["CertificateIssue_Number"]);
                if (dr["CertificateIssue_Description"] != DBNull.Value)
                    issue.CertificateIssue_Description = Convert.ToString(dr["CertificateIssue_Description"]);
                if (dr["CertificateIssue_PDFFile"] != DBNull.Value)
                    issue.CertificateIssue_PDFFile = Convert.ToString(dr["CertificateIssue_PDFFile"]);
                if (dr["Certificate_Name"] != DBNull.Value)
                    issue.Certificate_Name = Convert.ToString(dr["Certificate_Name"]);
                if (dr["Certificate_LName"] != DBNull.Value)
                    issue.Certificate_LName = Convert.ToString(dr["Certificate_LName"]);
                if (dr["Report_Name"] != DBNull.Value)
                    issue.Report_Name = Convert.ToString(dr["Report_Name"]);
                if (dr["Report_LName"] != DBNull.Value)
                    issue.Report_LName = Convert.ToString(dr["Report_LName"]);
                if (dr["Report_File"] != DBNull.Value)
                    issue.Report_File = Convert.ToString(dr["Report_File"]);
                if (dr["Report_Language"] != DBNull.Value)
                    issue.Report_Language = Convert.ToString(dr["Report_Language"]);
                if (dr["Exam_Name"] != DBNull.Value)
                    issue.Exam_Name = Convert.ToString(dr["Exam_Name"]);
                if (dr["Exam_LName"] != DBNull.Value)
                    issue.Exam_LName = Convert.ToString(dr["Exam_LName"]);
                if (dr["FreeExam_Name"] != DBNull.Value)
                    issue.FreeExam_Name = Convert.ToString(dr["FreeExam_Name"]);
                if (dr["Customer_Shsh"] != DBNull.Value)
                    issue.Customer_Shsh = Convert.ToString(dr["Customer_Shsh"]);
                if (dr["Customer_Picture"] != DBNull.Value)
                    issue.Customer_Picture = Convert.ToString(dr["Customer_Picture"]);
                if (dr["Customer_ExportFrom"] != DBNull.Value)
                    issue.Customer_ExportFrom = Convert.ToString(dr["Customer_ExportFrom"]);
                if (dr["Customer_BirthLocation"] != DBNull.Value)
                    issue.Customer_BirthLocation = Convert.ToString(dr["Customer_BirthLocation"]);
                if (dr["Class_Title"] != DBNull.Value)
                    issue.Class_Title = Convert.ToString(dr["Class_Title"]);
                if (dr["Class_Property"] != DBNull.Value)
                    issue.Class_Property = Convert.ToString(dr["Class_Property"]);
                if (dr["Course_Name"] != DBNull.Value)
                    issue.Course_Name = Convert.ToString(dr["Course_Name"]);
                if (dr["Course_LName"] != DBNull.Value)
                    issue.Course_LName = Convert.ToString(dr["Course_LName"]);
                if (dr["Course_LicenseNo"] != DBNull.Value)
                    issue.Course_LicenseNo = Convert.ToString(dr["Course_LicenseNo"]);
                if (dr["Course_LicenseDate"] != DBNull.Value)
                    issue.Course_LicenseDate = Convert.ToDateTime(dr["Course_LicenseDate"]);

                if (dr["Customer_FName"] != DBNull.Value)
                    issue.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                if (dr["Customer_LName"] != DBNull.Value)
                    issue.Customer_LName = Convert.ToString(dr["Customer_LName"]);
                if (dr["Customer_LFName"] != DBNull.Value)
                    issue.Customer_LFName = Convert.ToString(dr["Customer_LFName"]);
                if (dr["Customer_LLName"] != DBNull.Value)
                    issue.Customer_LLName = Convert.ToString(dr["Customer_LLName"]);
                if (dr["Customer_NCode"] != DBNull.Value)
                    issue.Customer_NCode = Convert.ToString(dr["Customer_NCode"]);
                if (dr["Customer_Father"] != DBNull.Value)
                    issue.Customer_Father = Convert.ToString(dr["Customer_Father"]);
            }
            // The reader closes before the connection, and the object is returned whether it was
            // filled or left empty.
            dr.Close();
            conn.Close();
            return issue;

        }

        /// <summary>
        /// Runs the same procedure as SelectEdu_CertificateIssue but returns the rows as a
        /// DataTable, with every column the procedure produces, including ones this class has no
        /// property for. No DBNull mapping happens, so DBNull stays in the cells, and no rows give
        /// an empty table.
        /// </summary>
        public static DataTable SelectEdu_CertificateIssueDT(long CertificateIssue_ID)
        {
            DataTable dt = new DataTable("SelectEdu_CertificateIssue");
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectEdu_CertificateIssue", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CertificateIssue_ID", CertificateIssue_ID);
            // The adapter uses the command's connection. Because Fill leaves a connection in the
            // state it found it, the explicit Open below means the following Close is what closes
            // it.
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            conn.Open();
            da.Fill(dt);
            conn.Close();
            return dt;
        }

        /// <summary>
        /// Returns the first column of the first row that the procedure yields, converted to a
        /// string, or "0" when the procedure returns no row. For example, a row holding 250 gives
        /// "250", and callers do their own parsing.
        /// </summary>
        public static string SelectCertificateMaxNumber(long Company_ID)
        {
            string Number = "0";
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectCertificateMaxNumber", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Company_ID", Company_ID);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                // Reads by ordinal 0, so the name of the procedure's column does not matter, only
                // its position.
                Number = Convert.ToString(dr[0]);
            }
            dr.Close();
            conn.Close();
            return Number;
        }

        /// <summary>
        /// Lists registrations for one certificate and company as a DataTable, narrowed by up to
        /// eleven optional filters. Each filter is sent only when it is given, so any filter left
        /// unset falls to the procedure's default for that parameter.
        /// </summary>
        public static DataTable SelectAllEdu_CertificateIssueRegistrationDT(long Certificate_ID, long Branch_Company_Ref, long? Class_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Course_CourseGroup_Ref = null, long? Class_Course_Ref = null, long? Registration_Class_Ref = null, long? Class_ClassType_Ref = null, long? Registration_Student_Ref = null, long? Class_Teacher_Ref = null, long? Registration_Exam_Ref = null, char? Registration_Condition = null)
        {
            DataTable dt = new DataTable("SelectEdu_CertificateIssue");
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllEdu_CertificateIssueRegistration", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Certificate_ID", Certificate_ID);
            cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            // A null check on each nullable argument keeps that parameter off the command
            // entirely, rather than sending it with a null value.
            if (Class_Branch_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            }
            if (Class_Department_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            }
            if (Class_Term_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            }
            if (Course_CourseGroup_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            }
            if (Class_Course_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Registration_Class_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            }
            if (Class_ClassType_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            }
            if (Registration_Student_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            }
            if (Class_Teacher_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            }
            if (Registration_Exam_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Registration_Exam_Ref", Registration_Exam_Ref);
            }
            // The char is sent as a one-character string, so 'A' becomes "A", and the parameter
            // type comes from a string rather than from a char.
            if (Registration_Condition != null)
            {
                cmd.Parameters.AddWithValue("@Registration_Condition", Registration_Condition.Value.ToString());
            }
            // As in SelectEdu_CertificateIssueDT, Fill runs on the already open connection, and
            // Close ends it after the table is filled.
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            conn.Open();
            da.Fill(dt);
            conn.Close();
            return dt;
        }

        /// <summary>
        /// Lists free exam entries for one certificate and company as a DataTable, with optional
        /// filters for organisation, exam, customer, two date ranges and a score range. Each bound
        /// of a range is sent on its own, so supplying only FreeExamDtl_ScoreFrom = 12.5 sends that
        /// lower bound alone and leaves the upper end to the procedure.
        /// </summary>
        public static DataTable SelectAllEdu_CertificateIssueFreeExamDT(long Certificate_ID, long Branch_Company_Ref, long? FreeExam_Branch_Ref = null, long? FreeExam_Department_Ref = null, long? FreeExam_Term_Ref = null, long? FreeExam_Exam_Ref = null, long? FreeExamDtl_Customer_Ref = null, DateTime? FreeExam_DateFrom = null, DateTime? FreeExam_DateTo = null, DateTime? FreeExamDtl_DateFrom = null, DateTime? FreeExamDtl_DateTo = null, double? FreeExamDtl_ScoreFrom = null, double? FreeExamDtl_ScoreTo = null)
        {
            DataTable dt = new DataTable("SelectEdu_CertificateIssue");
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllEdu_CertificateIssueFreeExam", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Certificate_ID", Certificate_ID);
            cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            // The five reference filters follow the same rule: a parameter is added only when its
            // argument is non-null.
            if (FreeExam_Branch_Ref != null)
            {
                cmd.Parameters.AddWithValue("@FreeExam_Branch_Ref", FreeExam_Branch_Ref);
            }
            if (FreeExam_Department_Ref != null)
            {
                cmd.Parameters.AddWithValue("@FreeExam_Department_Ref", FreeExam_Department_Ref);
            }
            if (FreeExam_Term_Ref != null)
            {
                cmd.Parameters.AddWithValue("@FreeExam_Term_Ref", FreeExam_Term_Ref);
            }
            if (FreeExam_Exam_Ref != null)
            {
                cmd.Parameters.AddWithValue("@FreeExam_Exam_Ref", FreeExam_Exam_Ref);
            }
            if (FreeExamDtl_Customer_Ref != null)
            {
                cmd.Parameters.AddWithValue("@FreeExamDtl_Customer_Ref", FreeExamDtl_Customer_Ref);
            }
            // The date range bounds pass through as DateTime values; what the procedure does with
            // the time part of a bound is up to it.
            if (FreeExam_DateFrom != null)
            {
                cmd.Parameters.AddWithValue("@FreeExam_DateFrom", FreeExam_DateFrom);
            }
            if (FreeExam_DateTo != null)
            {
                cmd.Parameters.AddWithValue("@FreeExam_DateTo", FreeExam_DateTo);
            }
            if (FreeExamDtl_DateFrom != null)
            {
                cmd.Parameters.AddWithValue("@FreeExamDtl_DateFrom", FreeExamDtl_DateFrom);
            }
            if (FreeExamDtl_DateTo != null)
            {
                cmd.Parameters.AddWithValue("@FreeExamDtl_DateTo", FreeExamDtl_DateTo);
            }
            // Score bounds go through as doubles, added only when set, like every other filter in
            // this method.
            if (FreeExamDtl_ScoreFrom != null)
            {
                cmd.Parameters.AddWithValue("@FreeExamDtl_ScoreFrom", FreeExamDtl_ScoreFrom);
            }
            if (FreeExamDtl_ScoreTo != null)
            {
                cmd.Parameters.AddWithValue("@FreeExamDtl_ScoreTo", FreeExamDtl_ScoreTo);
            }
            // The table comes back with whatever columns SelectAllEdu_CertificateIssueFreeExam
            // returns, and DBNull cells are left as they are.
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            conn.Open();
            da.Fill(dt);
            conn.Close();
            return dt;
        }

    }
}
