/*
 * Reads and writes registration settings in SQL Server through stored procedures whose names match
 * the methods. Each static method builds its own connection from the "DefaultConnection"
 * connection string, binds the object's properties to same-named parameters, runs a single
 * procedure and closes the connection once the call returns. Insert and update send the same set
 * of flags and dates. Insert also sends the branch ref and gets the new ID back from the
 * procedure's return value, while update sends RegSetting_ID as the key instead of the branch.
 * SelectAllPor_RegSetting goes the other way, turning every row for one branch into a new object,
 * and delete needs only the ID.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;

namespace QuameTia
{
    /// <summary>
    /// Each instance holds the values of one settings row, and each property carries the name of
    /// both its procedure parameter and its result column, so a rename has to happen in all three
    /// places.
    /// </summary>
    public class Por_RegSetting
    {
        /// <summary>
        /// Stays 0 until InsertPor_RegSetting writes the server's return value here or
        /// SelectAllPor_RegSetting reads the column. UpdatePor_RegSetting uses it as the row key.
        /// </summary>
        public long RegSetting_ID { get; set; }
        /// <summary>
        /// Sent by insert and used as the filter in SelectAllPor_RegSetting, but
        /// UpdatePor_RegSetting never sends it, so an update cannot move a setting to another
        /// branch.
        /// </summary>
        public long RegSetting_Branch_Ref { get; set; }
        /// <summary>
        /// Sent as it is by insert and update. If a caller never sets it, it holds
        /// DateTime.MinValue, which is earlier than the range of the SQL datetime type that
        /// AddWithValue infers for a DateTime, so both dates need real values before a write.
        /// </summary>
        public DateTime RegSetting_BeginDate { get; set; }
        public DateTime RegSetting_EndDate { get; set; }
        /// <summary>
        /// For all non-nullable flags, a NULL column in SelectAllPor_RegSetting is skipped and the
        /// property keeps its default of false.
        /// </summary>
        public bool RegSetting_CheckPassStatus { get; set; }
        public bool RegSetting_CheckOneRegister { get; set; }
        public bool RegSetting_CheckCoursePrerequisite { get; set; }
        /// <summary>
        /// This is the only nullable flag. The insert and update calls send a null here as DBNull,
        /// so the column is stored as NULL.
        /// </summary>
        public bool? RegSetting_CheckCourseOrder { get; set; }
        public bool RegSetting_CheckClassProperty { get; set; }
        public bool RegSetting_CheckSex { get; set; }
        public bool RegSetting_ActiveStdDiscount { get; set; }
        public bool RegSetting_ManualPayment { get; set; }
        public bool RegSetting_ForcedBuyStuff { get; set; }
        /// <summary>
        /// The lower-case "s" also appears in the parameter name and the result column name, so the
        /// three spellings must stay identical.
        /// </summary>
        public bool Regsetting_FileUpload { get; set; }
        public bool RegSetting_SendPicture { get; set; }
        public bool RegSetting_PreventDebtorRegister { get; set; }
        public bool RegSetting_PreventDebtorReportCard { get; set; }
        public bool RegSetting_TaxRegistration { get; set; }
        public bool RegSetting_ForceTaxRegistration { get; set; }
        public bool RegSetting_TaxStuff { get; set; }
        public bool RegSetting_StudentOK { get; set; }
         public bool RegSetting_GuestOK { get; set; }

        /// <summary>
        /// Returns the row count that ExecuteNonQuery reports for the procedure, passed through
        /// unchanged.
        /// </summary>
        public static int DeletePor_RegSetting(long RegSetting_ID)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeletePor_RegSetting", sqlConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@RegSetting_ID", RegSetting_ID);

            // The connection is opened only after the command is fully built and is closed
            // directly after execution, so it stays open only for the procedure call.
            sqlConnection.Open();
            int num = myCommand.ExecuteNonQuery();
            sqlConnection.Close();
            return num;
        }

        /// <summary>
        /// Only the object's RegSetting_ID is changed, and the reference itself is never
        /// reassigned. Because Por_RegSetting is a class, the new ID would reach the caller even
        /// without ref, but the caller must still pass an assignable variable.
        /// </summary>
        public static void InsertPor_RegSetting(ref Por_RegSetting setting)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertPor_RegSetting", sqlConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            // Insert sends the branch ref and leaves out RegSetting_ID, because the server
            // supplies the ID.
            myCommand.Parameters.AddWithValue("@RegSetting_Branch_Ref", setting.RegSetting_Branch_Ref);
            myCommand.Parameters.AddWithValue("@RegSetting_BeginDate", setting.RegSetting_BeginDate);
            myCommand.Parameters.AddWithValue("@RegSetting_EndDate", setting.RegSetting_EndDate);
            myCommand.Parameters.AddWithValue("@RegSetting_CheckPassStatus", setting.RegSetting_CheckPassStatus);
            myCommand.Parameters.AddWithValue("@RegSetting_CheckOneRegister", setting.RegSetting_CheckOneRegister);
            myCommand.Parameters.AddWithValue("@RegSetting_CheckCoursePrerequisite", setting.RegSetting_CheckCoursePrerequisite);
            // The cast to object is needed because bool? and DBNull have no common type for the ??
            // operator. With the cast, a null flag becomes DBNull.Value and true or false go
            // through boxed.
            myCommand.Parameters.AddWithValue("@RegSetting_CheckCourseOrder", (object)setting.RegSetting_CheckCourseOrder ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@RegSetting_CheckClassProperty", setting.RegSetting_CheckClassProperty);
            myCommand.Parameters.AddWithValue("@RegSetting_CheckSex", setting.RegSetting_CheckSex);
            myCommand.Parameters.AddWithValue("@RegSetting_ActiveStdDiscount", setting.RegSetting_ActiveStdDiscount);
            myCommand.Parameters.AddWithValue("@RegSetting_ManualPayment", setting.RegSetting_ManualPayment);
            myCommand.Parameters.AddWithValue("@RegSetting_ForcedBuyStuff", setting.RegSetting_ForcedBuyStuff);
            myCommand.Parameters.AddWithValue("@Regsetting_FileUpload", setting.Regsetting_FileUpload);
            myCommand.Parameters.AddWithValue("@RegSetting_SendPicture", setting.RegSetting_SendPicture);
            myCommand.Parameters.AddWithValue("@RegSetting_PreventDebtorRegister", setting.RegSetting_PreventDebtorRegister);
            myCommand.Parameters.AddWithValue("@RegSetting_PreventDebtorReportCard", setting.RegSetting_PreventDebtorReportCard);
            myCommand.Parameters.AddWithValue("@RegSetting_TaxRegistration", setting.RegSetting_TaxRegistration);
            myCommand.Parameters.AddWithValue("@RegSetting_ForceTaxRegistration", setting.RegSetting_ForceTaxRegistration);
            myCommand.Parameters.AddWithValue("@RegSetting_TaxStuff", setting.RegSetting_TaxStuff);
            myCommand.Parameters.AddWithValue("@RegSetting_StudentOK", setting.RegSetting_StudentOK);
            myCommand.Parameters.AddWithValue("@RegSetting_GuestOK", setting.RegSetting_GuestOK);
            
           

            // Adding a ReturnValue-direction parameter is how SqlClient exposes the procedure's
            // RETURN status. Its Value is filled in only after ExecuteNonQuery finishes, which is
            // why the read comes after execution.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(returnValue);

            sqlConnection.Open();
            myCommand.ExecuteNonQuery();
            // The return value becomes the object's ID. For example, if the procedure returns 42,
            // setting.RegSetting_ID becomes 42 and the caller's object carries it from then on.
            setting.RegSetting_ID = Convert.ToInt64(returnValue.Value);
            sqlConnection.Close();
        }

        /// <summary>
        /// Overwrites the dates and every flag of the row whose ID is RegSetting_ID with the
        /// object's current values. It returns nothing, so the caller gets no count of matched
        /// rows.
        /// </summary>
        public static void UpdatePor_RegSetting(Por_RegSetting setting)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdatePor_RegSetting", sqlConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@RegSetting_ID", setting.RegSetting_ID);
            myCommand.Parameters.AddWithValue("@RegSetting_BeginDate", setting.RegSetting_BeginDate);
            myCommand.Parameters.AddWithValue("@RegSetting_EndDate", setting.RegSetting_EndDate);
            myCommand.Parameters.AddWithValue("@RegSetting_CheckPassStatus", setting.RegSetting_CheckPassStatus);
            myCommand.Parameters.AddWithValue("@RegSetting_CheckOneRegister", setting.RegSetting_CheckOneRegister);
            myCommand.Parameters.AddWithValue("@RegSetting_CheckCoursePrerequisite", setting.RegSetting_CheckCoursePrerequisite);
            // Same null-to-DBNull mapping as in insert, so clearing this flag on an update stores
            // NULL.
            myCommand.Parameters.AddWithValue("@RegSetting_CheckCourseOrder", (object)setting.RegSetting_CheckCourseOrder ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@RegSetting_CheckClassProperty", setting.RegSetting_CheckClassProperty);
            myCommand.Parameters.AddWithValue("@RegSetting_CheckSex", setting.RegSetting_CheckSex);
            myCommand.Parameters.AddWithValue("@RegSetting_ActiveStdDiscount", setting.RegSetting_ActiveStdDiscount);
            myCommand.Parameters.AddWithValue("@RegSetting_ManualPayment", setting.RegSetting_ManualPayment);
            myCommand.Parameters.AddWithValue("@RegSetting_ForcedBuyStuff", setting.RegSetting_ForcedBuyStuff);
            myCommand.Parameters.AddWithValue("@Regsetting_FileUpload", setting.Regsetting_FileUpload);
            myCommand.Parameters.AddWithValue("@RegSetting_SendPicture", setting.RegSetting_SendPicture);
            myCommand.Parameters.AddWithValue("@RegSetting_PreventDebtorRegister", setting.RegSetting_PreventDebtorRegister);
            myCommand.Parameters.AddWithValue("@RegSetting_PreventDebtorReportCard", setting.RegSetting_PreventDebtorReportCard);
            myCommand.Parameters.AddWithValue("@RegSetting_TaxRegistration", setting.RegSetting_TaxRegistration);
            myCommand.Parameters.AddWithValue("@RegSetting_ForceTaxRegistration", setting.RegSetting_ForceTaxRegistration);
            myCommand.Parameters.AddWithValue("@RegSetting_TaxStuff", setting.RegSetting_TaxStuff);
            myCommand.Parameters.AddWithValue("@RegSetting_StudentOK", setting.RegSetting_StudentOK);
            myCommand.Parameters.AddWithValue("@RegSetting_GuestOK", setting.RegSetting_GuestOK);

            sqlConnection.Open();
            myCommand.ExecuteNonQuery();
            sqlConnection.Close();
        }

        /// <summary>
        /// Returns every settings row for one branch. Columns are looked up by name, so the
        /// procedure's result must include each column read below, or the reader's name indexer
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static List<Por_RegSetting> SelectAllPor_RegSetting(long RegSetting_Branch_Ref)
        {
            List<Por_RegSetting> _List = new List<Por_RegSetting>();
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPor_RegSetting", sqlConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

 
            myCommand.Parameters.AddWithValue("@RegSetting_Branch_Ref", RegSetting_Branch_Ref);

            sqlConnection.Open();
            // The open reader keeps the connection busy until it is closed after the loop.
            SqlDataReader reader = myCommand.ExecuteReader();
            while (reader.Read())
            {
                // A fresh object per row, so a NULL column leaves that property at its default
                // instead of the value from the previous row.
                Por_RegSetting setting = new Por_RegSetting();

                if (reader["RegSetting_BeginDate"] != DBNull.Value)
                {
                    setting.RegSetting_BeginDate = Convert.ToDateTime(reader["RegSetting_BeginDate"]);
                }
                if (reader["RegSetting_EndDate"] != DBNull.Value)
                {
                    setting.RegSetting_EndDate = Convert.ToDateTime(reader["RegSetting_EndDate"]);
                }
                if (reader["RegSetting_CheckPassStatus"] != DBNull.Value)
                {
                    setting.RegSetting_CheckPassStatus = Convert.ToBoolean(reader["RegSetting_CheckPassStatus"]);
                }
                if (reader["RegSetting_CheckOneRegister"] != DBNull.Value)
                {
                    setting.RegSetting_CheckOneRegister = Convert.ToBoolean(reader["RegSetting_CheckOneRegister"]);
                }
                if (reader["RegSetting_CheckCoursePrerequisite"] != DBNull.Value)
                {
                    setting.RegSetting_CheckCoursePrerequisite = Convert.ToBoolean(reader["RegSetting_CheckCoursePrerequisite"]);
                }
                // Unlike the other flags, a NULL here leaves the property null rather than false,
                // so a NULL written by insert or update reads back as NULL.
                if (reader["RegSetting_CheckCourseOrder"] != DBNull.Value)
                {
                    setting.RegSetting_CheckCourseOrder = Convert.ToBoolean(reader["RegSetting_CheckCourseOrder"]);
                }
                if (reader["RegSetting_CheckClassProperty"] != DBNull.Value)
                {
                    setting.RegSetting_CheckClassProperty = Convert.ToBoolean(reader["RegSetting_CheckClassProperty"]);
                }
                if (reader["RegSetting_CheckSex"] != DBNull.Value)
                {
                    setting.RegSetting_CheckSex = Convert.ToBoolean(reader["RegSetting_CheckSex"]);
                }
                if (reader["RegSetting_PreventDebtorReportCard"] != DBNull.Value)
                {
                    setting.RegSetting_PreventDebtorReportCard = Convert.ToBoolean(reader["RegSetting_PreventDebtorReportCard"]);
                }
                if (reader["RegSetting_ActiveStdDiscount"] != DBNull.Value)
                {
                    setting.RegSetting_ActiveStdDiscount = Convert.ToBoolean(reader["RegSetting_ActiveStdDiscount"]);
                }
                if (reader["RegSetting_ManualPayment"] != DBNull.Value)
                {
                    setting.RegSetting_ManualPayment = Convert.ToBoolean(reader["RegSetting_ManualPayment"]);
                }
                if (reader["RegSetting_ForcedBuyStuff"] != DBNull.Value)
                {
                    setting.RegSetting_ForcedBuyStuff = Convert.ToBoolean(reader["RegSetting_ForcedBuyStuff"]);
                }
                if (reader["Regsetting_FileUpload"] != DBNull.Value)
                {
                    setting.Regsetting_FileUpload = Convert.ToBoolean(reader["Regsetting_FileUpload"]);
                }
                if (reader["RegSetting_SendPicture"] != DBNull.Value)
                {
                    setting.RegSetting_SendPicture = Convert.ToBoolean(reader["RegSetting_SendPicture"]);
                }
                if (reader["RegSetting_PreventDebtorRegister"] != DBNull.Value)
                {
                    setting.RegSetting_PreventDebtorRegister = Convert.ToBoolean(reader["RegSetting_PreventDebtorRegister"]);
                }
                if (reader["RegSetting_TaxRegistration"] != DBNull.Value)
                {
                    setting.RegSetting_TaxRegistration = Convert.ToBoolean(reader["RegSetting_TaxRegistration"]);
                }
                if (reader["RegSetting_ForceTaxRegistration"] != DBNull.Value)
                {
                    setting.RegSetting_ForceTaxRegistration = Convert.ToBoolean(reader["RegSetting_ForceTaxRegistration"]);
                }
                if (reader["RegSetting_TaxStuff"] != DBNull.Value)
                {
                    setting.RegSetting_TaxStuff = Convert.ToBoolean(reader["RegSetting_TaxStuff"]);
                }
                if (reader["RegSetting_StudentOK"] != DBNull.Value)
                {
                    setting.RegSetting_StudentOK = Convert.ToBoolean(reader["RegSetting_StudentOK"]);
                }
                if (reader["RegSetting_GuestOK"] != DBNull.Value)
                {
                    setting.RegSetting_GuestOK = Convert.ToBoolean(reader["RegSetting_GuestOK"]);
                }


                // Columns are read by name, so the order of these reads does not depend on the
                // column order in the result.
                if (reader["RegSetting_ID"] != DBNull.Value)
                {
                    setting.RegSetting_ID = Convert.ToInt64(reader["RegSetting_ID"]);
                }
                if (reader["RegSetting_Branch_Ref"] != DBNull.Value)
                {
                    setting.RegSetting_Branch_Ref = Convert.ToInt64(reader["RegSetting_Branch_Ref"]);
                }

                

                _List.Add(setting);
            }
            // The reader is closed before the connection, because it still holds the connection.
            reader.Close();
            sqlConnection.Close();

            // When the branch has no rows, the method returns an empty list rather than null.
            return _List;
        }
    }
}
