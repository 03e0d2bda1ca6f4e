/*
 * Reads teacher-to-session relation rows from the SelectAllClassSessionTeachers stored procedure.
 * Each row becomes a flat object that joins the relation with customer name and picture columns.
 * Either filter may be given, both, or neither, and only the supplied ones become procedure
 * parameters. The read runs inside try/finally, so the reader and connection are closed even when
 * a row fails to convert or a column is missing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// Each instance mirrors one result row. Null columns leave value properties at their defaults
    /// and string properties null.
    /// </summary>
    public class ClassSessionTeachers
    {

        #region properties

        public long ClassSessionTeacherRel_ID { get; set; }
        public long ClassSessionTeacherRel_ClassSessions_Ref { get; set; }
        public long ClassSessionTeacherRel_Teacher_Ref { get; set; }
        /// <summary>
        /// The two flags are read separately, so a row can have MainTeacher and Substitute both
        /// true or both false. Nothing in this class reconciles them.
        /// </summary>
        public bool ClassSessionTeacherRel_MainTeacher { get; set; }
        public bool ClassSessionTeacherRel_Substitute { get; set; }
        /// <summary>
        /// ToDecimal keeps the stored amount exact, and a null payment leaves 0m.
        /// </summary>
        public decimal ClassSessionTeacherRel_Payment { get; set; }
        public int ClassSessions_No { get; set; }
        public int ClassTeacherRel_PaymentType { get; set; }
        public string Customer_NCode { get; set; }
        public string Customer_Picture { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_LFName { get; set; }
        public string Customer_LLName { get; set; }

        #endregion

        #region  procedure call

        public static List<ClassSessionTeachers> SelectAllClassSessionTeachers(long? ClassSessionTeacherRel_ClassSessions_Ref = null, long? ClassSessions_Class_Ref = null)
        {
            List<ClassSessionTeachers> list = new List<ClassSessionTeachers>();
            SqlConnection sqlConnection_MyConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand_SelectCommand = new SqlCommand("SelectAllClassSessionTeachers", sqlConnection_MyConnection);
            sqlCommand_SelectCommand.CommandType = CommandType.StoredProcedure;
            if (ClassSessionTeacherRel_ClassSessions_Ref != null)
            {
                sqlCommand_SelectCommand.Parameters.AddWithValue("@ClassSessionTeacherRel_ClassSessions_Ref", ClassSessionTeacherRel_ClassSessions_Ref);
            }
            if (ClassSessions_Class_Ref != null)
            {
                sqlCommand_SelectCommand.Parameters.AddWithValue("@ClassSessions_Class_Ref", ClassSessions_Class_Ref);
            }

            // Set to null before the try, so the finally block can tell whether ExecuteReader
            // returned a reader. If Open or ExecuteReader throws, only the connection is closed.
            SqlDataReader sqlDataReader = null;
            try
            {
            sqlConnection_MyConnection.Open();
            // Any missing column in the result set makes the indexer throw; the reader and
            // connection are still closed by the finally block.
            sqlDataReader = sqlCommand_SelectCommand.ExecuteReader();
            while (sqlDataReader.Read())
            {
                ClassSessionTeachers classSessionTeachers = new ClassSessionTeachers();
                // Flags, keys, the payment, ClassSessions_No and the PaymentType integer come
                // first, then the customer text fields. Each is guarded against DBNull, because
                // Convert would throw InvalidCastException on it.
                if (sqlDataReader["ClassSessionTeacherRel_MainTeacher"] != DBNull.Value)
                {
                    classSessionTeachers.ClassSessionTeacherRel_MainTeacher = Convert.ToBoolean(sqlDataReader["ClassSessionTeacherRel_MainTeacher"]);
                }
                if (sqlDataReader["ClassSessionTeacherRel_Substitute"] != DBNull.Value)
                {
                    classSessionTeachers.ClassSessionTeacherRel_Substitute = Convert.ToBoolean(sqlDataReader["ClassSessionTeacherRel_Substitute"]);
                }
                if (sqlDataReader["ClassSessionTeacherRel_ID"] != DBNull.Value)
                {
                    classSessionTeachers.ClassSessionTeacherRel_ID = Convert.ToInt64(sqlDataReader["ClassSessionTeacherRel_ID"]);
                }
                if (sqlDataReader["ClassSessionTeacherRel_ClassSessions_Ref"] != DBNull.Value)
                {
                    classSessionTeachers.ClassSessionTeacherRel_ClassSessions_Ref = Convert.ToInt64(sqlDataReader["ClassSessionTeacherRel_ClassSessions_Ref"]);
                }
                if (sqlDataReader["ClassSessionTeacherRel_Teacher_Ref"] != DBNull.Value)
                {
                    classSessionTeachers.ClassSessionTeacherRel_Teacher_Ref = Convert.ToInt64(sqlDataReader["ClassSessionTeacherRel_Teacher_Ref"]);
                }
                if (sqlDataReader["ClassSessionTeacherRel_Payment"] != DBNull.Value)
                {
                    classSessionTeachers.ClassSessionTeacherRel_Payment = Convert.ToDecimal(sqlDataReader["ClassSessionTeacherRel_Payment"]);
                }
                if (sqlDataReader["ClassSessions_No"] != DBNull.Value)
                {
                    classSessionTeachers.ClassSessions_No = Convert.ToInt32(sqlDataReader["ClassSessions_No"]);
                }
                if (sqlDataReader["ClassTeacherRel_PaymentType"] != DBNull.Value)
                {
                    classSessionTeachers.ClassTeacherRel_PaymentType = Convert.ToInt32(sqlDataReader["ClassTeacherRel_PaymentType"]);
                }
                if (sqlDataReader["Customer_NCode"] != DBNull.Value)
                {
                    classSessionTeachers.Customer_NCode = Convert.ToString(sqlDataReader["Customer_NCode"]);
                }
                if (sqlDataReader["Customer_Picture"] != DBNull.Value)
                {
                    classSessionTeachers.Customer_Picture = Convert.ToString(sqlDataReader["Customer_Picture"]);
                }
                if (sqlDataReader["Customer_FName"] != DBNull.Value)
                {
                    classSessionTeachers.Customer_FName = Convert.ToString(sqlDataReader["Customer_FName"]);
                }
                if (sqlDataReader["Customer_LName"] != DBNull.Value)
                {
                    classSessionTeachers.Customer_LName = Convert.ToString(sqlDataReader["Customer_LName"]);
                }
                if (sqlDataReader["Customer_LFName"] != DBNull.Value)
                {
                    classSessionTeachers.Customer_LFName = Convert.ToString(sqlDataReader["Customer_LFName"]);
                }
                if (sqlDataReader["Customer_LLName"] != DBNull.Value)
                {
                    classSessionTeachers.Customer_LLName = Convert.ToString(sqlDataReader["Customer_LLName"]);
                }

                // Rows are added in reader order. If an exception is thrown part-way, the partial
                // list is dropped, because the return below is never reached.
                list.Add(classSessionTeachers);
            }
            }
            finally
            {
                if (sqlDataReader != null)
                {
                    sqlDataReader.Close();
                }
                // SqlConnection.Close does nothing harmful on a connection that never opened, so
                // it can run even when Open itself failed.
                sqlConnection_MyConnection.Close();
            }
            // Reached only when the whole result set was read. An empty list means the procedure
            // returned no rows for the given filters.
            return list;
        }
        #endregion
    }
}
