/*
 * Keeps per-branch wait settings (a date range and a set of yes/no flags) in SQL Server through
 * stored procedures. Por_WaitSetting serves both as the row object and as the static data-access
 * class. Each method opens its own connection from "DefaultConnection" and closes it before
 * returning. InsertPor_WaitSetting writes the new key back into the caller's object, and
 * UpdatePor_WaitSetting locates rows by that key. SelectAllPor_WaitSetting returns every setting
 * for one branch, and its NULL columns fall back to default values.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Collections.Generic;

namespace QuameTia
{
    /// <summary>
    /// One instance corresponds to one wait-setting row; there is no single-row select, so
    /// instances come from SelectAllPor_WaitSetting or are built by the caller before an insert.
    /// </summary>
    public class Por_WaitSetting
    {
        #region Properties
        /// <summary>
        /// Remains 0 until an insert stores the procedure's return value or a select reads the
        /// column.
        /// </summary>
        public long WaitSetting_ID { get; set; }
        public long WaitSetting_Branch_Ref { get; set; }
        /// <summary>
        /// Both dates are non-nullable, so an unset or NULL-read date is DateTime.MinValue.
        /// </summary>
        public DateTime WaitSetting_BeginDate { get; set; }
        public DateTime WaitSetting_EndDate { get; set; }
        public bool WaitSetting_ManualPayment { get; set; }
        public bool WaitSetting_FileUpload { get; set; }
        public bool WaitSetting_SendPicture { get; set; }
        public bool WaitSetting_PreventDebtor { get; set; }
        public bool WaitSetting_StudentOK { get; set; }
        public bool WaitSetting_GuestOK { get; set; }
        public bool WaitSetting_TaxStuff { get; set; }
        #endregion

        #region Functions
        /// <summary>
        /// Deletes by key alone and returns the rows-affected count from ExecuteNonQuery, which is
        /// -1 if the procedure suppresses counts.
        /// </summary>
        public static int DeletePor_WaitSetting(long WaitSetting_ID)
        {
            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("DeletePor_WaitSetting", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@WaitSetting_ID", WaitSetting_ID);

            myConnection.Open();
            int retValue = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return retValue;
        }
        /// <summary>
        /// Sends the branch, both dates and all seven flags, but not the ID; the procedure's RETURN
        /// value becomes setting.WaitSetting_ID after execution.
        /// </summary>
        public static void InsertPor_WaitSetting( ref Por_WaitSetting setting)
        {
            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("InsertPor_WaitSetting", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@WaitSetting_Branch_Ref", setting.WaitSetting_Branch_Ref);
            // AddWithValue infers SQL datetime for a DateTime, and that type starts at 1753, so a
            // date left at DateTime.MinValue makes the command fail when it executes.
            myCommand.Parameters.AddWithValue("@WaitSetting_BeginDate", setting.WaitSetting_BeginDate);
            myCommand.Parameters.AddWithValue("@WaitSetting_EndDate", setting.WaitSetting_EndDate);
            myCommand.Parameters.AddWithValue("@WaitSetting_ManualPayment", setting.WaitSetting_ManualPayment);
            myCommand.Parameters.AddWithValue("@WaitSetting_FileUpload", setting.WaitSetting_FileUpload);
            myCommand.Parameters.AddWithValue("@WaitSetting_SendPicture", setting.WaitSetting_SendPicture);
            myCommand.Parameters.AddWithValue("@WaitSetting_PreventDebtor", setting.WaitSetting_PreventDebtor);
            myCommand.Parameters.AddWithValue("@WaitSetting_StudentOK", setting.WaitSetting_StudentOK);
            myCommand.Parameters.AddWithValue("@WaitSetting_GuestOK", setting.WaitSetting_GuestOK);
            myCommand.Parameters.AddWithValue("@WaitSetting_TaxStuff", setting.WaitSetting_TaxStuff);

            // The ReturnValue parameter receives the procedure's RETURN value and is read only
            // after ExecuteNonQuery has completed.
            System.Data.SqlClient.SqlParameter outputIdParam = new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt) { Direction = System.Data.ParameterDirection.ReturnValue };
            myCommand.Parameters.Add(outputIdParam);

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // Convert.ToInt64 turns a return value of 7 into 7L; a DBNull value would throw
            // instead of producing 0.
            setting.WaitSetting_ID = Convert.ToInt64(outputIdParam.Value);
            myConnection.Close();
        }
        /// <summary>
        /// The branch reference is not sent, so an update cannot move a setting to another branch;
        /// the row is matched by WaitSetting_ID, and the dates and flags are overwritten.
        /// </summary>
        public static void UpdatePor_WaitSetting(Por_WaitSetting setting)
        {
            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("UpdatePor_WaitSetting", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@WaitSetting_ID", setting.WaitSetting_ID);
            myCommand.Parameters.AddWithValue("@WaitSetting_BeginDate", setting.WaitSetting_BeginDate);
            myCommand.Parameters.AddWithValue("@WaitSetting_EndDate", setting.WaitSetting_EndDate);
            myCommand.Parameters.AddWithValue("@WaitSetting_ManualPayment", setting.WaitSetting_ManualPayment);
            myCommand.Parameters.AddWithValue("@WaitSetting_FileUpload", setting.WaitSetting_FileUpload);
            myCommand.Parameters.AddWithValue("@WaitSetting_SendPicture", setting.WaitSetting_SendPicture);
            myCommand.Parameters.AddWithValue("@WaitSetting_PreventDebtor", setting.WaitSetting_PreventDebtor);
            myCommand.Parameters.AddWithValue("@WaitSetting_StudentOK", setting.WaitSetting_StudentOK);
            myCommand.Parameters.AddWithValue("@WaitSetting_GuestOK", setting.WaitSetting_GuestOK);
            myCommand.Parameters.AddWithValue("@WaitSetting_TaxStuff", setting.WaitSetting_TaxStuff);

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
        /// <summary>
        /// Returns every setting row the procedure yields for the given branch, in the procedure's
        /// order; the list is empty, not null, when there are no rows.
        /// </summary>
        public static List<Por_WaitSetting> SelectAllPor_WaitSetting(long WaitSetting_Branch_Ref)
        {
            List<Por_WaitSetting> retList = new List<Por_WaitSetting>();

            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("SelectAllPor_WaitSetting", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@WaitSetting_Branch_Ref", WaitSetting_Branch_Ref);
            myConnection.Open();
            System.Data.SqlClient.SqlDataReader myReader = myCommand.ExecuteReader();
            // Each row becomes a fresh instance, so values from one row never leak into the next.
            while (myReader.Read())
            {
                Por_WaitSetting newPor_WaitSetting = new Por_WaitSetting();
                // A NULL date column leaves DateTime.MinValue, and a NULL flag leaves false, so a
                // caller cannot tell NULL apart from those defaults.
                if (myReader["WaitSetting_BeginDate"] != DBNull.Value)
                    newPor_WaitSetting.WaitSetting_BeginDate = Convert.ToDateTime(myReader["WaitSetting_BeginDate"]);
                if (myReader["WaitSetting_EndDate"] != DBNull.Value)
                    newPor_WaitSetting.WaitSetting_EndDate = Convert.ToDateTime(myReader["WaitSetting_EndDate"]);
                if (myReader["WaitSetting_ManualPayment"] != DBNull.Value)
                    newPor_WaitSetting.WaitSetting_ManualPayment = Convert.ToBoolean(myReader["WaitSetting_ManualPayment"]);
                if (myReader["WaitSetting_FileUpload"] != DBNull.Value)
                    newPor_WaitSetting.WaitSetting_FileUpload = Convert.ToBoolean(myReader["WaitSetting_FileUpload"]);
                if (myReader["WaitSetting_SendPicture"] != DBNull.Value)
                    newPor_WaitSetting.WaitSetting_SendPicture = Convert.ToBoolean(myReader["WaitSetting_SendPicture"]);
                if (myReader["WaitSetting_PreventDebtor"] != DBNull.Value)
                    newPor_WaitSetting.WaitSetting_PreventDebtor = Convert.ToBoolean(myReader["WaitSetting_PreventDebtor"]);
                if (myReader["WaitSetting_StudentOK"] != DBNull.Value)
                    newPor_WaitSetting.WaitSetting_StudentOK = Convert.ToBoolean(myReader["WaitSetting_StudentOK"]);
                if (myReader["WaitSetting_GuestOK"] != DBNull.Value)
                    newPor_WaitSetting.WaitSetting_GuestOK = Convert.ToBoolean(myReader["WaitSetting_GuestOK"]);
                if (myReader["WaitSetting_TaxStuff"] != DBNull.Value)
                    newPor_WaitSetting.WaitSetting_TaxStuff = Convert.ToBoolean(myReader["WaitSetting_TaxStuff"]);
                // The key and branch are read after the other columns; the order of these checks
                // does not change the result because each one sets a separate property.
                if (myReader["WaitSetting_ID"] != DBNull.Value)
                    newPor_WaitSetting.WaitSetting_ID = Convert.ToInt64(myReader["WaitSetting_ID"]);
                if (myReader["WaitSetting_Branch_Ref"] != DBNull.Value)
                    newPor_WaitSetting.WaitSetting_Branch_Ref = Convert.ToInt64(myReader["WaitSetting_Branch_Ref"]);
                retList.Add(newPor_WaitSetting);
            }
            myReader.Close();
            myConnection.Close();

            return retList;
        }
        #endregion

    }
}
