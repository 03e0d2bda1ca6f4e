/*
 * Links teacher work records to class sessions through stored procedures on the DefaultConnection
 * database. InsertPay_TeacherWorkClassSessionRel sends the two reference IDs and stores the
 * procedure's return value in the object's TeacherWorkClassSessionRel_ID.
 * SelectAllPay_TeacherWorkClassSessionsRel reads the link rows for one class and customer,
 * optionally bounded by session begin and end dates, into a new list. Each method opens and closes
 * its own connection.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web;

namespace QuameTia
{
    /// <summary>
    /// TeacherWork
    /// </summary>
    public class Pay_TeacherWorkClassSessionRel
    {
        #region "Constructors"

        public Pay_TeacherWorkClassSessionRel() { }

        #endregion

        #region "Methods"

        /// <summary>
        /// درج رابط نقش معلم و جلسه کلاس
        /// </summary>
        public static void InsertPay_TeacherWorkClassSessionRel(ref Pay_TeacherWorkClassSessionRel relation)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertPay_TeacherWorkClassSessionRel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@TeacherWorkClassSessionRel_TeacherWork_Ref", relation.TeacherWorkClassSessionRel_TeacherWork_Ref);
            myCommand.Parameters.AddWithValue("@TeacherWorkClassSessionRel_ClassSessions_Ref", relation.TeacherWorkClassSessionRel_ClassSessions_Ref);

            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;

            myCommand.Parameters.Add(returnValue);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // The new key arrives through the RETURN_VALUE parameter, which SqlClient fills only
            // after execution, so this read must follow ExecuteNonQuery.
            relation.TeacherWorkClassSessionRel_ID = Convert.ToInt64(returnValue.Value);
            myConnection.Close();
        }

        /// <summary>
        /// لیست جلسات کلاسی که نقش حق التدریس برای آنها محاسبه شده است
        /// </summary>
        public static List<Pay_TeacherWorkClassSessionRel> SelectAllPay_TeacherWorkClassSessionsRel(
            //شرایط
            long Class_ID, long Customer_ID, DateTime? ClassSessions_BeginDate = null, DateTime? ClassSessions_EndDate = null)
        {
            // Starts empty and is returned empty when no rows match, never null.
            List<Pay_TeacherWorkClassSessionRel> alphabeticalKeysList = new List<Pay_TeacherWorkClassSessionRel>();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPay_TeacherWorkClassSessionsRel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Class_ID", Class_ID);
            myCommand.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            // Date bounds are sent only when given; when a bound is omitted, the procedure's own
            // default for that parameter sets the range for the class and customer.
            if (ClassSessions_BeginDate != null) { myCommand.Parameters.AddWithValue("@ClassSessions_BeginDate", ClassSessions_BeginDate); }
            if (ClassSessions_EndDate != null) { myCommand.Parameters.AddWithValue("@ClassSessions_EndDate", ClassSessions_EndDate); }
            myConnection.Open();

            // ExecuteReader streams rows, and the connection stays busy until the reader is closed
            // below.
            SqlDataReader myDataReader = myCommand.ExecuteReader();
            // Each row yields one new object, so the list keeps the order in which the procedure
            // returns rows.
            while (myDataReader.Read())
            {
                Pay_TeacherWorkClassSessionRel keyprog = new Pay_TeacherWorkClassSessionRel();

                // Columns holding DBNull are skipped, leaving that property at 0; a row whose ID
                // is NULL therefore looks the same as one with ID 0.
                if (myDataReader["TeacherWorkClassSessionRel_ID"] != DBNull.Value) { keyprog.TeacherWorkClassSessionRel_ID = Convert.ToInt64(myDataReader["TeacherWorkClassSessionRel_ID"]); }
                if (myDataReader["TeacherWorkClassSessionRel_TeacherWork_Ref"] != DBNull.Value) { keyprog.TeacherWorkClassSessionRel_TeacherWork_Ref = Convert.ToInt64(myDataReader["TeacherWorkClassSessionRel_TeacherWork_Ref"]); }
                if (myDataReader["TeacherWorkClassSessionRel_ClassSessions_Ref"] != DBNull.Value) { keyprog.TeacherWorkClassSessionRel_ClassSessions_Ref = Convert.ToInt64(myDataReader["TeacherWorkClassSessionRel_ClassSessions_Ref"]); }

                alphabeticalKeysList.Add(keyprog);
            }

            // The reader is closed before the connection, and both are closed only after the loop
            // has consumed every row.
            myDataReader.Close();
            myConnection.Close();

            return alphabeticalKeysList;
        }
        #endregion

        #region "Properties"
        /// <summary>
        /// شماره
        /// </summary>
        public long TeacherWorkClassSessionRel_ID { get; set; }
        /// <summary>
        /// شماره نقش حق التدریس حق الزحمه معلمین مدرس
        /// </summary>
        public long TeacherWorkClassSessionRel_TeacherWork_Ref { get; set; }
        /// <summary>
        /// شماره جلسه کلاس
        /// </summary>
        public long TeacherWorkClassSessionRel_ClassSessions_Ref { get; set; }

        #endregion
    }
}
