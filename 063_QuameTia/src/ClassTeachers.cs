/*
 * Maps class-to-teacher relation rows from two stored procedures into ClassTeachers objects. Each
 * call opens its own connection from DefaultConnection, sends one class reference and returns a
 * new list. SelectAllClassTeachers fills every property, including the customer's user GUID.
 * CheckClassTeacherConflict reads only the class reference and the two name fields and leaves the
 * rest at their defaults. Columns are read by name, so each procedure must return the columns its
 * method reads.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// The same shape serves both queries, so whether a field was actually loaded depends on which
    /// method produced the object.
    /// </summary>
    public class ClassTeachers
    {

        #region properties

        public long ClassTeacherRel_ID { get; set; }
        public long ClassTeacherRel_Class_Ref { get; set; }
        public long ClassTeacherRel_Teacher_Ref { get; set; }
        public decimal ClassTeacherRel_Payment { get; set; }
        public int ClassTeacherRel_PaymentType { get; set; }
        /// <summary>
        /// Defaults to false when the column is null, the same as a stored false.
        /// </summary>
        public bool ClassTeacherRel_MainTeacher { get; set; }
        public string Customer_NCode { get; set; }
        public string Customer_Picture { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_LFName { get; set; }
        public string Customer_LLName { get; set; }
        /// <summary>
        /// Guid is a value type, so a null Customer_UserID column leaves the default value here
        /// rather than null.
        /// </summary>
        public Guid Customer_UserID { get; set; }

        #endregion

        #region procedure call

        /// <summary>
        /// The class reference is always sent as a bigint. The result holds one entry per returned
        /// row, in reader order, and is empty when none come back.
        /// </summary>
        public static List<ClassTeachers> SelectAllClassTeachers(long ClassTeacherRel_Class_Ref)
        {
            List<ClassTeachers> list = new List<ClassTeachers>();
            SqlConnection sqlConnection_MyConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand_SelectCommand = new SqlCommand("SelectAllClassTeachers", sqlConnection_MyConnection);
            sqlCommand_SelectCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand_SelectCommand.Parameters.AddWithValue("@ClassTeacherRel_Class_Ref", ClassTeacherRel_Class_Ref);
            // Opened just before ExecuteReader and kept open while the loop pulls rows.
            sqlConnection_MyConnection.Open();
            SqlDataReader sqlDataReader = sqlCommand_SelectCommand.ExecuteReader();
            while (sqlDataReader.Read())
            {
                ClassTeachers classTeachers = new ClassTeachers();
                // The same DBNull guard appears on every column, since Convert throws
                // InvalidCastException on DBNull.Value.
                if (sqlDataReader["ClassTeacherRel_MainTeacher"] != DBNull.Value)
                {
                    classTeachers.ClassTeacherRel_MainTeacher = Convert.ToBoolean(sqlDataReader["ClassTeacherRel_MainTeacher"]);
                }
                if (sqlDataReader["ClassTeacherRel_Payment"] != DBNull.Value)
                {
                    classTeachers.ClassTeacherRel_Payment = Convert.ToDecimal(sqlDataReader["ClassTeacherRel_Payment"]);
                }
                if (sqlDataReader["ClassTeacherRel_PaymentType"] != DBNull.Value)
                {
                    classTeachers.ClassTeacherRel_PaymentType = Convert.ToInt32(sqlDataReader["ClassTeacherRel_PaymentType"]);
                }
                if (sqlDataReader["ClassTeacherRel_ID"] != DBNull.Value)
                {
                    classTeachers.ClassTeacherRel_ID = Convert.ToInt64(sqlDataReader["ClassTeacherRel_ID"]);
                }
                if (sqlDataReader["ClassTeacherRel_Class_Ref"] != DBNull.Value)
                {
                    classTeachers.ClassTeacherRel_Class_Ref = Convert.ToInt64(sqlDataReader["ClassTeacherRel_Class_Ref"]);
                }
                if (sqlDataReader["ClassTeacherRel_Teacher_Ref"] != DBNull.Value)
                {
                    classTeachers.ClassTeacherRel_Teacher_Ref = Convert.ToInt64(sqlDataReader["ClassTeacherRel_Teacher_Ref"]);
                }
                if (sqlDataReader["Customer_NCode"] != DBNull.Value)
                {
                    classTeachers.Customer_NCode = Convert.ToString(sqlDataReader["Customer_NCode"]);
                }
                if (sqlDataReader["Customer_Picture"] != DBNull.Value)
                {
                    classTeachers.Customer_Picture = Convert.ToString(sqlDataReader["Customer_Picture"]);
                }
                if (sqlDataReader["Customer_FName"] != DBNull.Value)
                {
                    classTeachers.Customer_FName = Convert.ToString(sqlDataReader["Customer_FName"]);
                }
                if (sqlDataReader["Customer_LName"] != DBNull.Value)
                {
                    classTeachers.Customer_LName = Convert.ToString(sqlDataReader["Customer_LName"]);
                }
                if (sqlDataReader["Customer_LFName"] != DBNull.Value)
                {
                    classTeachers.Customer_LFName = Convert.ToString(sqlDataReader["Customer_LFName"]);
                }
                if (sqlDataReader["Customer_LLName"] != DBNull.Value)
                {
                    classTeachers.Customer_LLName = Convert.ToString(sqlDataReader["Customer_LLName"]);
                }
                if (sqlDataReader["Customer_UserID"] != DBNull.Value)
                {
                    // The value goes through ToString and is parsed back. This works for a
                    // uniqueidentifier column and for text holding a GUID in a standard format.
                    // Any other text throws FormatException and stops the whole read.
                    classTeachers.Customer_UserID = Guid.Parse(sqlDataReader["Customer_UserID"].ToString());
                }

                list.Add(classTeachers);
            }
            // The reader is closed first, then the connection, which returns it to the connection
            // pool when pooling is enabled.
            sqlDataReader.Close();
            sqlConnection_MyConnection.Close();
            return list;
        }

        /// <summary>
        /// Only ClassTeacherRel_Class_Ref, Customer_FName and Customer_LName are filled. IDs,
        /// payment, payment type, MainTeacher and UserID stay at their defaults. An empty list
        /// means the procedure returned no rows for this class reference.
        /// </summary>
        public static List<ClassTeachers> CheckClassTeacherConflict(long ClassTeacherRel_Class_Ref)
        {
            List<ClassTeachers> list = new List<ClassTeachers>();
            SqlConnection sqlConnection_MyConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand_SelectCommand = new SqlCommand("CheckClassTeacherConflict", sqlConnection_MyConnection);
            sqlCommand_SelectCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand_SelectCommand.Parameters.AddWithValue("@ClassTeacherRel_Class_Ref", ClassTeacherRel_Class_Ref);
            sqlConnection_MyConnection.Open();
            SqlDataReader sqlDataReader = sqlCommand_SelectCommand.ExecuteReader();
            while (sqlDataReader.Read())
            {
                ClassTeachers classTeachers = new ClassTeachers();
                // Only these three columns are read, so the procedure's result set may leave out
                // the rest without error.
                if (sqlDataReader["ClassTeacherRel_Class_Ref"] != DBNull.Value)
                {
                    classTeachers.ClassTeacherRel_Class_Ref = Convert.ToInt64(sqlDataReader["ClassTeacherRel_Class_Ref"]);
                }
                if (sqlDataReader["Customer_FName"] != DBNull.Value)
                {
                    classTeachers.Customer_FName = Convert.ToString(sqlDataReader["Customer_FName"]);
                }
                if (sqlDataReader["Customer_LName"] != DBNull.Value)
                {
                    classTeachers.Customer_LName = Convert.ToString(sqlDataReader["Customer_LName"]);
                }

                // One object is added per returned row, so the count of the list equals the number
                // of rows the procedure produced.
                list.Add(classTeachers);
            }
            sqlDataReader.Close();
            sqlConnection_MyConnection.Close();
            return list;
        }

        #endregion
    }
}
