/*
 * Provides helpers for student exams. One reads an exam status for a registration from the
 * SelectExamCondition procedure. Two others turn a one-letter status into an HTML icon snippet,
 * one with Persian labels and one with English. Both icon methods use the codes P, F and C and
 * fall back to a question-mark icon for anything else.
 */
using System.Web;
using System.Data.SqlClient;
using System.Web.Configuration;
using System.Data;

namespace QuameTia
{
    /// <summary>
    /// حوزه مربوط به امور 
    /// </summary>
    public class Students
    {
        public Students()
        {
        }

        /// <summary>
        /// دریافت وضعیت امتحان
        /// </summary>
        public static string GetExamStatus(long Registration_ID, long Exam_ID)
        {
            // The dash is returned when the procedure yields no row or when a database error is
            // caught.
            string result = "-";

            SqlConnection oConn = new SqlConnection(WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand oComm = new SqlCommand("SelectExamCondition", oConn);
            oComm.CommandType = CommandType.StoredProcedure;

            oComm.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            oComm.Parameters.AddWithValue("@Exam_ID", Exam_ID);

            try
            {
                oConn.Open();
                SqlDataReader oReader = oComm.ExecuteReader();
                if (oReader.Read())
                {
                    // The first column is taken as text, so a database NULL becomes an empty
                    // string rather than the dash.
                    result = oReader[0].ToString();
                }
                oReader.Close();
            }
            catch { }
            finally
            {
                oConn.Close();
            }
            return result;
        }

        /// <summary>
        /// نمایش وضعیت قبولی
        /// </summary>
        public static string GetPassStatusFaIcon(string status, string extClass)
        {
            // Matching is exact and case-sensitive, so "p", an empty string or null all keep this
            // unknown icon. extClass is appended to the icon's class list unchanged.
            string result = "<i class=\"fa fa-question text-info " + extClass + "\" title=\"نا معلوم\"></i> نامعلوم";
            switch (status)
            {
                case "P":
                    result = "<i class=\"fa fa-check text-success " + extClass + "\" title=\"قبول\"></i> قبول";
                    break;
                case "F":
                    result = "<i class=\"fa fa-close text-danger " + extClass + "\" title=\"مردود\"></i> مردود";
                    break;
                case "C":
                    result = "<i class=\"fa fa-exclamation-circle text-warning " + extClass + "\" title=\"مشروط\"></i> مشروط";
                    break;
            }
            return result;
        }

        /// <summary>
        /// نمایش وضعیت قبولی - برای انگلیسی
        /// </summary>
        public static string GetPassStatusFaIconEn(string status, string extClass)
        {
            // Uses the same mapping as the Persian version. For example, status "F" with extClass
            // "fa-lg" yields an icon with classes fa fa-close text-danger fa-lg, titled Failed.
            string result = "<i class=\"fa fa-question text-info " + extClass + "\" title=\"Unknown\"></i> Unknown";
            switch (status)
            {
                case "P":
                    result = "<i class=\"fa fa-check text-success " + extClass + "\" title=\"Pass\"></i> Pass";
                    break;
                case "F":
                    result = "<i class=\"fa fa-close text-danger " + extClass + "\" title=\"Failed\"></i> Failed";
                    break;
                case "C":
                    result = "<i class=\"fa fa-exclamation-circle text-warning " + extClass + "\" title=\"Condition\"></i> Condition";
                    break;
            }
            return result;
        }
    }
}
