/*
 * Stores and computes teacher work records through stored procedures on the DefaultConnection
 * database. InsertPay_TeacherWork copies every property of the given object except TeacherWork_ID
 * into parameters, runs the insert, and writes the procedure's return value into TeacherWork_ID of
 * that same object. CalculateTeacherWork always passes three premium detail IDs, a company and a
 * customer, and adds whichever optional filters are non-null. It returns nothing to the caller, so
 * its effect can only be seen through the database. Each call builds, opens and closes its own
 * connection, and the class keeps no static state.
 */
using System.Web;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data;
using System.Configuration;
using System;

namespace QuameTia
{
    /// <summary>
    /// TeacherWork
    /// </summary>
    public class Pay_TeacherWork
    {
        #region "Constructors"

        /// <summary>
        /// Leaves every property at its default, so an object inserted without setting fields sends
        /// zeros and nulls.
        /// </summary>
        public Pay_TeacherWork() { }

        #endregion

        #region "Methods"

        /// <summary>
        /// درج نقش معلم مدرس در کلاس
        /// </summary>
        public static void InsertPay_TeacherWork(ref Pay_TeacherWork teacherWork)
        {
            // The connection string is looked up by name on every call; if DefaultConnection is
            // absent from the configuration, the indexer yields null and reading ConnectionString
            // throws before any database work.
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertPay_TeacherWork", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@TeacherWork_Teacher_Ref", teacherWork.TeacherWork_Teacher_Ref);
            myCommand.Parameters.AddWithValue("@TeacherWork_Class_Ref", teacherWork.TeacherWork_Class_Ref);
            myCommand.Parameters.AddWithValue("@TeacherWork_PersonelPremiumDtl_Ref", teacherWork.TeacherWork_PersonelPremiumDtl_Ref);
            myCommand.Parameters.AddWithValue("@TeacherWork_SessionCount", teacherWork.TeacherWork_SessionCount);
            myCommand.Parameters.AddWithValue("@TeacherWork_PayPrice", teacherWork.TeacherWork_PayPrice);
            myCommand.Parameters.AddWithValue("@TeacherWork_Hour", teacherWork.TeacherWork_Hour);
            myCommand.Parameters.AddWithValue("@TeacherWork_Minute", teacherWork.TeacherWork_Minute);
            // The two nullable refs go in as they are; a null here leaves the parameter Value null
            // rather than DBNull.Value, which SqlClient treats as no value sent, so the
            // procedure's own default for that parameter decides.
            myCommand.Parameters.AddWithValue("@TeacherWork_Count_PersonelPremiumDtl_Ref", teacherWork.TeacherWork_Count_PersonelPremiumDtl_Ref);
            myCommand.Parameters.AddWithValue("@TeacherWork_Hour_PersonelPremiumDtl_Ref", teacherWork.TeacherWork_Hour_PersonelPremiumDtl_Ref);
			
            // The return value parameter is how the new key comes back; SqlClient fills it from
            // the procedure's RETURN only once the command has executed.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;

            myCommand.Parameters.Add(returnValue);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // Because the object is a class instance, this assignment is seen by the caller; a
            // procedure that ends without an explicit RETURN yields 0, which then becomes the ID.
            teacherWork.TeacherWork_ID = Convert.ToInt64(returnValue.Value);
            myConnection.Close();
        }
		
        /// <summary>
        /// محاسبه تمامی مقادیر مربوط به نقش حق تدریس حق الزحمه معلمین مدرس
        /// </summary>
        public static void CalculateTeacherWork(
            long WorkPersonelPremiumDtl_ID, long CountPersonelPremiumDtl_ID, long HourPersonelPremiumDtl_ID, 
            //شرایط
            long Company_ID, long Customer_ID, 
            long? Branch_ID = null, long? Department_ID = null, long? Term_ID = null, 
            DateTime? FromDate = null, DateTime? ToDate = null)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CalculateTeacherWork", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            //نقش و سهم حق التدریس معلمین
            myCommand.Parameters.AddWithValue("@WorkPersonelPremiumDtl_ID", WorkPersonelPremiumDtl_ID);
            myCommand.Parameters.AddWithValue("@CountPersonelPremiumDtl_ID", CountPersonelPremiumDtl_ID);
            myCommand.Parameters.AddWithValue("@HourPersonelPremiumDtl_ID", HourPersonelPremiumDtl_ID);
            //شرایط
            myCommand.Parameters.AddWithValue("@Company_ID", Company_ID);
            // Optional filters are added only when non-null, so an omitted filter falls back to
            // the procedure's default; stored procedure parameters bind by name, so their order
            // here does not matter.
            if (Branch_ID != null) { myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID); }
            myCommand.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            if (Department_ID != null) { myCommand.Parameters.AddWithValue("@Department_ID", Department_ID); }
            if (Term_ID != null) { myCommand.Parameters.AddWithValue("@Term_ID", Term_ID); }
            if (FromDate != null) { myCommand.Parameters.AddWithValue("@FromDate", FromDate); }
            if (ToDate != null) { myCommand.Parameters.AddWithValue("@ToDate", ToDate); }
			
			
			
            myConnection.Open();
            // The affected-row count is discarded, so a caller cannot tell from this method how
            // many rows the procedure touched.
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
        
        #endregion

        #region "Properties"
        /// <summary>
        /// شماره
        /// </summary>
        public long TeacherWork_ID { get; set; }
        /// <summary>
        /// شماره نقش حق التدریس حق الزحمه معلمین مدرس
        /// </summary>
        public long TeacherWork_Teacher_Ref { get; set; }
        /// <summary>
        /// شماره کلاس
        /// </summary>
        public long TeacherWork_Class_Ref { get; set; }
        /// <summary>
        /// شماره سهم حق التدریس حق الزحمه
        /// </summary>
        public long TeacherWork_PersonelPremiumDtl_Ref { get; set; }
		/// <summary>
        /// شماره سهم حق التدریس بر اساس تعداد
        /// </summary>
        public long? TeacherWork_Count_PersonelPremiumDtl_Ref { get; set; }
		/// <summary>
        /// شماره سهم حق التدریس بر اساس ساعت
        /// </summary>
        public long? TeacherWork_Hour_PersonelPremiumDtl_Ref { get; set; }
        /// <summary>
        /// تعداد جلسات برگزار شده
        /// </summary>
        public int TeacherWork_SessionCount { get; set; }
        /// <summary>
        /// مبلغ عملکرد
        /// </summary>
       public decimal TeacherWork_PayPrice { get; set; }
        /// <summary>
        /// ساعت برگزاری جلسات کلاس
        /// </summary>
        public int TeacherWork_Hour { get; set; }
        /// <summary>
        /// دقیقه برگزاری جلسات کلاس
        /// </summary>
        public int TeacherWork_Minute { get; set; }

        #endregion
    }
}
