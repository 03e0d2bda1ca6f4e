/*
 * Moves branch records between SQL Server stored procedures and a flat Pub_Branch object whose
 * property names match the procedures' column and parameter names. Each static method builds its
 * own SqlConnection from the DefaultConnection connection string and calls one stored procedure.
 * It opens the connection only after the parameters are set and closes it before returning, so
 * calls share no connection or state. Writes copy properties into parameters one by one. Reads
 * copy each non-NULL column into the matching property and leave the default otherwise.
 * InsertPub_Branch writes the new key back into the caller's object, where later calls such as
 * InsertBranchDefaults can use it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

namespace QuameTia
{
    /// <summary>
    /// Plain data holder plus static data-access methods. An instance has no behaviour of its own;
    /// it is filled either by the caller before a write or by one of the read methods. Some
    /// properties are set only by particular reads: City_Name and the four counts. Others are
    /// written only by particular writes, so one instance rarely has every property meaningful at
    /// once.
    /// </summary>
    public class Pub_Branch
    {
        #region Public Properties
        /// <summary>
        /// Key of the branch. InsertPub_Branch sets it from the procedure's return value, and
        /// UpdatePub_Branch uses it to pick the row to change. Reads set it from the Branch_ID
        /// column, so after SelectPub_Branch or SelectPub_BranchDefault finds no row it stays 0.
        /// Portal_BranchStatistic never sets it, so on objects from that method it is 0 whatever
        /// branch was asked for.
        /// </summary>
        public Int64 Branch_ID { get; set; }
        /// <summary>
        /// Sent as a parameter only by InsertPub_Branch; UpdatePub_Branch has no parameter for it,
        /// so changing it on an instance and calling update has no effect on the stored row.
        /// SelectAllPub_Branch and SelectAllPub_BranchCount take a separate argument of the same
        /// name rather than reading this property.
        /// </summary>
        public Int64 Branch_Company_Ref { get; set; }
        /// <summary>
        /// The three Ref properties are nullable so a NULL column stays null on read instead of
        /// turning into 0, and a null value is written as DBNull. Branch_Customer_Ref is written by
        /// InsertPub_Branch only; UpdatePub_Branch sends the province and city refs but not this
        /// one.
        /// </summary>
        public Int64? Branch_City_Ref { get; set; }
        public Int64? Branch_Province_Ref { get; set; }
        public Int64? Branch_Customer_Ref { get; set; }
        /// <summary>
        /// String properties are copied to and from the procedures as they are, with no trimming,
        /// length checks or format checks here. A NULL column leaves the property null, not empty,
        /// so callers reading text must allow for null.
        /// </summary>
        public String Branch_Code { get; set; }
        public String Branch_Name { get; set; }
        public String Branch_LName { get; set; }
        public String Branch_Phone { get; set; }
        public String Branch_Fax { get; set; }
        public String Branch_Address { get; set; }
        public String Branch_LAddress { get; set; }
        public String Branch_EMail { get; set; }
        public String Branch_PostalCode { get; set; }
        public String Branch_About { get; set; }
        public String Branch_Logo { get; set; }
        public String Branch_Manager { get; set; }
        public String Branch_PaymentLaw { get; set; }
        public String Branch_DeciplinLaw { get; set; }
        public String Branch_AttendLaw { get; set; }
        public String Branch_ScoreLaw { get; set; }
        public String Branch_WebSite { get; set; }
        /// <summary>
        /// Read with Convert.ToInt32, so a column value outside the Int32 range raises
        /// OverflowException during the read and the rest of the row is not mapped. A NULL column
        /// leaves the default 0, the same as a stored 0, so the two cannot be told apart after a
        /// read.
        /// </summary>
        public Int32 Branch_Tax { get; set; }
        public Int32 Branch_ForceTax { get; set; }
        public Int32 Branch_DueDeadline { get; set; }
        /// <summary>
        /// Decimal properties are passed to AddWithValue as decimals, which ADO.NET maps to a SQL
        /// decimal parameter. They are read back with Convert.ToDecimal, and a NULL column leaves
        /// 0m.
        /// </summary>
        public Decimal Branch_DuePenalty { get; set; }
        public Decimal Branch_Rounding { get; set; }
        /// <summary>
        /// The Sms properties come in pairs: a parameter name such as Branch_SmsUserNameParam and a
        /// value such as Branch_SmsUserName. Both halves are stored and loaded as separate columns;
        /// nothing in this class combines them into a request.
        /// </summary>
        public String Branch_SmsUrl { get; set; }
        public String Branch_SmsUserNameParam { get; set; }
        public String Branch_SmsUserName { get; set; }
        public String Branch_SmsPasswordParam { get; set; }
        public String Branch_SmsPassword { get; set; }
        public String Branch_SmsDomainParam { get; set; }
        public String Branch_SmsDomain { get; set; }
        public String Branch_SmsFromParam { get; set; }
        public String Branch_SmsFrom { get; set; }
        public String Branch_SmsToParam { get; set; }
        public String Branch_SmsTextParam { get; set; }
        public String Branch_SmsOtherParams { get; set; }
        /// <summary>
        /// Boolean properties map to bit columns. Convert.ToBoolean turns a stored 1 into true and
        /// 0 into false. A NULL column leaves false, so after a read a NULL and an explicit false
        /// look the same.
        /// </summary>
        public Boolean Branch_CheckRegistrationDebt { get; set; }
        public Boolean Branch_CheckRegistrationPrerequisite { get; set; }
        public Boolean Branch_CheckRegistrationConflict { get; set; }
        public Boolean Branch_CheckRegistrationWaitingList { get; set; }
        public String Branch_Facebook { get; set; }
        public String Branch_Twitter { get; set; }
        public String Branch_Instagram { get; set; }
        public String Branch_Telegram { get; set; }
        public String Branch_Google { get; set; }
        public String Branch_Aparat { get; set; }
        /// <summary>
        /// Latitude, Longitude and Radius are doubles, and AddWithValue sends a double as a SQL
        /// float parameter. A NULL column leaves 0.0, which is also a valid coordinate value, so a
        /// missing location cannot be detected from these properties alone.
        /// </summary>
        public Double Branch_Latitude { get; set; }
        public Double Branch_Longitude { get; set; }
        public Double Branch_Radius { get; set; }
        /// <summary>
        /// Sent by InsertPub_Branch but not by UpdatePub_Branch, so the default flag of an existing
        /// branch cannot be changed through the update method. SelectAllPub_Branch,
        /// SelectPub_Branch and SelectUser_Branches read it back.
        /// </summary>
        public Boolean Branch_IsDefault { get; set; }
        public String Branch_SkyroomUrl { get; set; }
        public String Branch_SkyroomAPI { get; set; }
        public Int32 Branch_MaxUploadSize { get; set; }
        public Boolean Branch_IncludeDiscountInTeacherWork { get; set; }
        public Boolean Branch_AdminSms { get; set; }
        public String Branch_AdminMobile { get; set; }
        public String Branch_AdminEmail { get; set; }
        /// <summary>
        /// Kept as a string; nothing here parses it as a time, so its format is whatever the caller
        /// stores and the procedures accept.
        /// </summary>
        public String Branch_AdminSmsTime { get; set; }
        public Int32 Branch_IncHolidayTeacherPayment { get; set; }
        public Int32 Branch_IncOutTeacherPayment { get; set; }
        public Boolean Branch_PersonelPaymentLocked { get; set; }
        /// <summary>
        /// These Byte properties hold only 0 to 255. AddWithValue sends a byte as a tinyint
        /// parameter. On read, Convert.ToByte throws OverflowException for a column value such as
        /// 300 or -1, which stops mapping of that row.
        /// </summary>
        public Byte Branch_PersonelPaymentStartDay { get; set; }
        public Byte Branch_MaxRegInTerm { get; set; }
        public Byte Branch_WaitingListMinPayment { get; set; }
        public Boolean Branch_AttendanceBeforSessionHeld { get; set; }
        public Boolean Branch_CheckClassSessionConflict { get; set; }
        public Boolean Branch_CheckWaitingListDebt { get; set; }
        public Boolean Branch_CheckDuplicateChequeNumber { get; set; }
        public Boolean Branch_OnlineClassPreventDebtor { get; set; }
        public String Branch_AC_ServiceURL { get; set; }
        public String Branch_AC_NetDomain { get; set; }
        public String Branch_AC_NetUser { get; set; }
        public String Branch_AC_NetPassword { get; set; }
        public String Branch_AC_ProxyDomain { get; set; }
        public String Branch_AC_ProxyPassword { get; set; }
        public String Branch_AC_ProxyUrl { get; set; }
        public String Branch_AC_ProxyUser { get; set; }
        public String Branch_AC_UserGroupID { get; set; }
        public String Branch_AC_MeetingFolderID { get; set; }
        /// <summary>
        /// Read and written like the other boolean flags. It is one of the Branch_AC_ settings,
        /// which are loaded and saved as a group by every full read and write here.
        /// </summary>
        public Boolean Branch_AC_UseLatinName { get; set; }
        public String Branch_BBB_URL { get; set; }
        public String Branch_BBB_SecKey { get; set; }
        /// <summary>
        /// Not a branch column and never written back. SelectAllPub_Branch and SelectPub_Branch
        /// fill it from a City_Name column in their result sets. SelectUser_Branches does not read
        /// it, so it stays null on objects from that method.
        /// </summary>
        public String City_Name { get; set; }
        /// <summary>
        /// The four count properties are filled only by Portal_BranchStatistic, from columns of the
        /// same names. On objects from any other method they stay 0, and no write method sends
        /// them.
        /// </summary>
        public Int64 RegisterCount { get; set; }
        public Int64 CourseCount { get; set; }
        public Int64 TeacherCount { get; set; }
        public Int64 StudentCount { get; set; }
        #endregion

        #region Procedures
        /// <summary>
        /// Deletes one branch by key and returns what ExecuteNonQuery reports. That is the row
        /// count of the procedure's statements, which can include rows in other tables if the
        /// procedure touches them. It is -1 if the procedure sets NOCOUNT ON. Callers can run
        /// CanDeleteBranch first to get its message for the same key.
        /// </summary>
        public static int DeletePub_Branch(Int64 Branch_ID)
        {
            // The connection string is looked up by name on every call. If DefaultConnection is
            // absent from the configuration, the indexer returns null and reading ConnectionString
            // throws NullReferenceException before anything reaches the database.
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeletePub_Branch", myConnection);
            // With StoredProcedure the command text is taken as a procedure name and parameters
            // are bound by name. The "@Branch_ID" spelling must therefore match the procedure's
            // parameter exactly, while the order of AddWithValue calls does not matter.
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            myConnection.Open();
            // The connection is closed right after the call and the count is handed back
            // unchanged. An exception from ExecuteNonQuery skips the Close call, leaving the
            // connection for the garbage collector.
            int affrows = myCommand.ExecuteNonQuery();
            myConnection.Close();
            return affrows;
        }

        /// <summary>
        /// Inserts a branch and assigns the new key to branch.Branch_ID through the ref argument.
        /// The caller's variable points at the same object afterwards, now carrying the key. Before
        /// calling, the caller must fill Branch_Company_Ref and whatever other properties the
        /// procedure needs. Every property except City_Name, Branch_ID and the counts is sent.
        /// </summary>
        public static void InsertPub_Branch(ref Pub_Branch branch)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertPub_Branch", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // Branch_Company_Ref is a non-nullable long, so it is always sent with a value. An
            // instance that was never assigned one sends 0.
            myCommand.Parameters.AddWithValue("@Branch_Company_Ref", branch.Branch_Company_Ref);
            // These Ref values are nullable. A null value is sent as DBNull so that the
            // parameter is supplied and the column is stored as NULL.
            myCommand.Parameters.AddWithValue("@Branch_Province_Ref", (object)branch.Branch_Province_Ref ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Branch_City_Ref", (object)branch.Branch_City_Ref ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Branch_Customer_Ref", (object)branch.Branch_Customer_Ref ?? DBNull.Value);
            // String properties are passed as they are. Unlike the nullable Ref values above, a
            // null string is not replaced by DBNull. A parameter whose Value is null counts in
            // ADO.NET as not supplied, so the procedure either uses its default for it or fails
            // because it is missing.
            myCommand.Parameters.AddWithValue("@Branch_Code", branch.Branch_Code);
            myCommand.Parameters.AddWithValue("@Branch_Name", branch.Branch_Name);
            myCommand.Parameters.AddWithValue("@Branch_LName", branch.Branch_LName);
            myCommand.Parameters.AddWithValue("@Branch_Phone", branch.Branch_Phone);
            myCommand.Parameters.AddWithValue("@Branch_Fax", branch.Branch_Fax);
            myCommand.Parameters.AddWithValue("@Branch_Address", branch.Branch_Address);
            myCommand.Parameters.AddWithValue("@Branch_LAddress", branch.Branch_LAddress);
            myCommand.Parameters.AddWithValue("@Branch_EMail", branch.Branch_EMail);
            myCommand.Parameters.AddWithValue("@Branch_PostalCode", branch.Branch_PostalCode);
            myCommand.Parameters.AddWithValue("@Branch_About", branch.Branch_About);
            myCommand.Parameters.AddWithValue("@Branch_Manager", branch.Branch_Manager);
            myCommand.Parameters.AddWithValue("@Branch_PaymentLaw", branch.Branch_PaymentLaw);
            myCommand.Parameters.AddWithValue("@Branch_DeciplinLaw", branch.Branch_DeciplinLaw);
            myCommand.Parameters.AddWithValue("@Branch_AttendLaw", branch.Branch_AttendLaw);
            myCommand.Parameters.AddWithValue("@Branch_ScoreLaw", branch.Branch_ScoreLaw);
            myCommand.Parameters.AddWithValue("@Branch_WebSite", branch.Branch_WebSite);
            myCommand.Parameters.AddWithValue("@Branch_Logo", branch.Branch_Logo);
            // Int32 values are sent as int parameters. AddWithValue infers the SQL type from the
            // CLR type of each value, so changing a property's type also changes the parameter
            // type the procedure receives.
            myCommand.Parameters.AddWithValue("@Branch_Tax", branch.Branch_Tax);
            myCommand.Parameters.AddWithValue("@Branch_ForceTax", branch.Branch_ForceTax);
            myCommand.Parameters.AddWithValue("@Branch_DueDeadline", branch.Branch_DueDeadline);
            myCommand.Parameters.AddWithValue("@Branch_DuePenalty", branch.Branch_DuePenalty);
            myCommand.Parameters.AddWithValue("@Branch_Rounding", branch.Branch_Rounding);
            myCommand.Parameters.AddWithValue("@Branch_SmsDomain", branch.Branch_SmsDomain);
            myCommand.Parameters.AddWithValue("@Branch_SmsDomainParam", branch.Branch_SmsDomainParam);
            myCommand.Parameters.AddWithValue("@Branch_SmsFrom", branch.Branch_SmsFrom);
            myCommand.Parameters.AddWithValue("@Branch_SmsFromParam", branch.Branch_SmsFromParam);
            myCommand.Parameters.AddWithValue("@Branch_SmsOtherParams", branch.Branch_SmsOtherParams);
            myCommand.Parameters.AddWithValue("@Branch_SmsPassword", branch.Branch_SmsPassword);
            myCommand.Parameters.AddWithValue("@Branch_SmsPasswordParam", branch.Branch_SmsPasswordParam);
            myCommand.Parameters.AddWithValue("@Branch_SmsTextParam", branch.Branch_SmsTextParam);
            myCommand.Parameters.AddWithValue("@Branch_SmsToParam", branch.Branch_SmsToParam);
            myCommand.Parameters.AddWithValue("@Branch_SmsUrl", branch.Branch_SmsUrl);
            myCommand.Parameters.AddWithValue("@Branch_SmsUserName", branch.Branch_SmsUserName);
            myCommand.Parameters.AddWithValue("@Branch_SmsUserNameParam", branch.Branch_SmsUserNameParam);
            // Booleans go out as bit parameters. These registration-check flags are sent in the
            // same way by UpdatePub_Branch, so changes to them survive an update.
            myCommand.Parameters.AddWithValue("@Branch_CheckRegistrationDebt", branch.Branch_CheckRegistrationDebt);
            myCommand.Parameters.AddWithValue("@Branch_CheckRegistrationPrerequisite", branch.Branch_CheckRegistrationPrerequisite);
            myCommand.Parameters.AddWithValue("@Branch_CheckRegistrationConflict", branch.Branch_CheckRegistrationConflict);
            myCommand.Parameters.AddWithValue("@Branch_CheckRegistrationWaitingList", branch.Branch_CheckRegistrationWaitingList);
            myCommand.Parameters.AddWithValue("@Branch_CheckDuplicateChequeNumber", branch.Branch_CheckDuplicateChequeNumber);
            myCommand.Parameters.AddWithValue("@Branch_Facebook", branch.Branch_Facebook);
            myCommand.Parameters.AddWithValue("@Branch_Twitter", branch.Branch_Twitter);
            myCommand.Parameters.AddWithValue("@Branch_Instagram", branch.Branch_Instagram);
            myCommand.Parameters.AddWithValue("@Branch_Telegram", branch.Branch_Telegram);
            myCommand.Parameters.AddWithValue("@Branch_Google", branch.Branch_Google);
            myCommand.Parameters.AddWithValue("@Branch_Aparat", branch.Branch_Aparat);
            myCommand.Parameters.AddWithValue("@Branch_Latitude", branch.Branch_Latitude);
            myCommand.Parameters.AddWithValue("@Branch_Longitude", branch.Branch_Longitude);
            myCommand.Parameters.AddWithValue("@Branch_Radius", branch.Branch_Radius);
            // Branch_IsDefault is set only here, at creation; UpdatePub_Branch has no matching
            // parameter.
            myCommand.Parameters.AddWithValue("@Branch_IsDefault", branch.Branch_IsDefault);
            myCommand.Parameters.AddWithValue("@Branch_SkyroomUrl", branch.Branch_SkyroomUrl);
            myCommand.Parameters.AddWithValue("@Branch_SkyroomAPI", branch.Branch_SkyroomAPI);
            myCommand.Parameters.AddWithValue("@Branch_MaxUploadSize", branch.Branch_MaxUploadSize);
            myCommand.Parameters.AddWithValue("@Branch_IncludeDiscountInTeacherWork", branch.Branch_IncludeDiscountInTeacherWork);
            myCommand.Parameters.AddWithValue("@Branch_AdminSms", branch.Branch_AdminSms);
            myCommand.Parameters.AddWithValue("@Branch_AdminMobile", branch.Branch_AdminMobile); 
            myCommand.Parameters.AddWithValue("@Branch_AdminEmail", branch.Branch_AdminEmail);
            myCommand.Parameters.AddWithValue("@Branch_AdminSmsTime", branch.Branch_AdminSmsTime);
            myCommand.Parameters.AddWithValue("@Branch_IncHolidayTeacherPayment", branch.Branch_IncHolidayTeacherPayment);
            myCommand.Parameters.AddWithValue("@Branch_IncOutTeacherPayment", branch.Branch_IncOutTeacherPayment);
            myCommand.Parameters.AddWithValue("@Branch_PersonelPaymentLocked", branch.Branch_PersonelPaymentLocked);
            // The byte settings go out as tinyint parameters, matching the 0 to 255 range that the
            // reads enforce through Convert.ToByte.
            myCommand.Parameters.AddWithValue("@Branch_PersonelPaymentStartDay", branch.Branch_PersonelPaymentStartDay);
            myCommand.Parameters.AddWithValue("@Branch_MaxRegInTerm", branch.Branch_MaxRegInTerm);
            myCommand.Parameters.AddWithValue("@Branch_WaitingListMinPayment", branch.Branch_WaitingListMinPayment);
            myCommand.Parameters.AddWithValue("@Branch_AttendanceBeforSessionHeld", branch.Branch_AttendanceBeforSessionHeld);
            myCommand.Parameters.AddWithValue("@Branch_CheckClassSessionConflict", branch.Branch_CheckClassSessionConflict);
            myCommand.Parameters.AddWithValue("@Branch_CheckWaitingListDebt", branch.Branch_CheckWaitingListDebt);
            myCommand.Parameters.AddWithValue("@Branch_OnlineClassPreventDebtor", branch.Branch_OnlineClassPreventDebtor);
            // The Branch_AC_ group, credentials included, is passed straight through as strings.
            // The same group is sent again by UpdatePub_Branch and read back by the full select
            // methods.
            myCommand.Parameters.AddWithValue("@Branch_AC_ServiceURL", branch.Branch_AC_ServiceURL);
            myCommand.Parameters.AddWithValue("@Branch_AC_NetDomain", branch.Branch_AC_NetDomain);
            myCommand.Parameters.AddWithValue("@Branch_AC_NetUser", branch.Branch_AC_NetUser);
            myCommand.Parameters.AddWithValue("@Branch_AC_NetPassword", branch.Branch_AC_NetPassword);
            myCommand.Parameters.AddWithValue("@Branch_AC_ProxyDomain", branch.Branch_AC_ProxyDomain);
            myCommand.Parameters.AddWithValue("@Branch_AC_ProxyPassword", branch.Branch_AC_ProxyPassword);
            myCommand.Parameters.AddWithValue("@Branch_AC_ProxyUrl", branch.Branch_AC_ProxyUrl);
            myCommand.Parameters.AddWithValue("@Branch_AC_ProxyUser", branch.Branch_AC_ProxyUser);
            myCommand.Parameters.AddWithValue("@Branch_AC_UserGroupID", branch.Branch_AC_UserGroupID);
            myCommand.Parameters.AddWithValue("@Branch_AC_MeetingFolderID", branch.Branch_AC_MeetingFolderID);
            myCommand.Parameters.AddWithValue("@Branch_AC_UseLatinName", branch.Branch_AC_UseLatinName);
            myCommand.Parameters.AddWithValue("@Branch_BBB_URL", branch.Branch_BBB_URL);
            myCommand.Parameters.AddWithValue("@Branch_BBB_SecKey", branch.Branch_BBB_SecKey);
            // A ReturnValue parameter receives the value of the procedure's RETURN statement, not
            // an output column or an OUTPUT parameter. It is added after the input parameters, and
            // it is declared BigInt so the value can be read as a long.
            SqlParameter returnParameter = myCommand.Parameters.Add("@RETURN_VALUE", SqlDbType.BigInt);
            returnParameter.Direction = ParameterDirection.ReturnValue;
            // The connection is opened only after every parameter is built, which keeps it open
            // just for the time the procedure runs and its return value is read.
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // The return value is only available after execution, so it is read here, after
            // ExecuteNonQuery. For example, a procedure ending with RETURN 57 leaves 57 in the
            // parameter, and branch.Branch_ID becomes 57. If the parameter held DBNull,
            // Convert.ToInt64 would throw InvalidCastException.
            branch.Branch_ID = Convert.ToInt64(returnParameter.Value);
            // The affected-row count from ExecuteNonQuery was not kept; the return parameter is
            // the only result this method passes back.
            myConnection.Close();

        }

        /// <summary>
        /// Overwrites the stored branch whose key is branch.Branch_ID with the object's values. It
        /// sends the insert's parameter set minus Branch_Company_Ref, Branch_Customer_Ref and
        /// Branch_IsDefault. Returns nothing, so a caller gets no signal whether any row matched. A
        /// common pattern is SelectPub_Branch, change properties, then this call, which carries
        /// every unchanged value back unchanged.
        /// </summary>
        public static void UpdatePub_Branch(Pub_Branch branch)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdatePub_Branch", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // The key is sent as the object holds it. An object built from a read that found no
            // row carries 0 here, and what happens then depends on the procedure.
            myCommand.Parameters.AddWithValue("@Branch_ID", branch.Branch_ID);
            // The two location refs use the same null-to-DBNull mapping as in InsertPub_Branch, so
            // clearing them on the object clears them in the database.
            myCommand.Parameters.AddWithValue("@Branch_Province_Ref", (object)branch.Branch_Province_Ref ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Branch_City_Ref", (object)branch.Branch_City_Ref ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Branch_Code", branch.Branch_Code);
            myCommand.Parameters.AddWithValue("@Branch_Name", branch.Branch_Name);
            myCommand.Parameters.AddWithValue("@Branch_LName", branch.Branch_LName);
            myCommand.Parameters.AddWithValue("@Branch_Phone", branch.Branch_Phone);
            myCommand.Parameters.AddWithValue("@Branch_Fax", branch.Branch_Fax);
            myCommand.Parameters.AddWithValue("@Branch_Address", branch.Branch_Address);
            myCommand.Parameters.AddWithValue("@Branch_LAddress", branch.Branch_LAddress);
            myCommand.Parameters.AddWithValue("@Branch_EMail", branch.Branch_EMail);
            myCommand.Parameters.AddWithValue("@Branch_PostalCode", branch.Branch_PostalCode);
            myCommand.Parameters.AddWithValue("@Branch_About", branch.Branch_About);
            myCommand.Parameters.AddWithValue("@Branch_Manager", branch.Branch_Manager);
            myCommand.Parameters.AddWithValue("@Branch_PaymentLaw", branch.Branch_PaymentLaw);
            myCommand.Parameters.AddWithValue("@Branch_DeciplinLaw", branch.Branch_DeciplinLaw);
            myCommand.Parameters.AddWithValue("@Branch_AttendLaw", branch.Branch_AttendLaw);
            myCommand.Parameters.AddWithValue("@Branch_ScoreLaw", branch.Branch_ScoreLaw);
            myCommand.Parameters.AddWithValue("@Branch_WebSite", branch.Branch_WebSite);
            myCommand.Parameters.AddWithValue("@Branch_Logo", branch.Branch_Logo);
            myCommand.Parameters.AddWithValue("@Branch_Tax", branch.Branch_Tax);
            myCommand.Parameters.AddWithValue("@Branch_ForceTax", branch.Branch_ForceTax);
            myCommand.Parameters.AddWithValue("@Branch_DueDeadline", branch.Branch_DueDeadline);
            myCommand.Parameters.AddWithValue("@Branch_DuePenalty", branch.Branch_DuePenalty);
            myCommand.Parameters.AddWithValue("@Branch_Rounding", branch.Branch_Rounding);
            myCommand.Parameters.AddWithValue("@Branch_SmsDomain", branch.Branch_SmsDomain);
            myCommand.Parameters.AddWithValue("@Branch_SmsDomainParam", branch.Branch_SmsDomainParam);
            myCommand.Parameters.AddWithValue("@Branch_SmsFrom", branch.Branch_SmsFrom);
            myCommand.Parameters.AddWithValue("@Branch_SmsFromParam", branch.Branch_SmsFromParam);
            myCommand.Parameters.AddWithValue("@Branch_SmsOtherParams", branch.Branch_SmsOtherParams);
            myCommand.Parameters.AddWithValue("@Branch_SmsPassword", branch.Branch_SmsPassword);
            myCommand.Parameters.AddWithValue("@Branch_SmsPasswordParam", branch.Branch_SmsPasswordParam);
            myCommand.Parameters.AddWithValue("@Branch_SmsTextParam", branch.Branch_SmsTextParam);
            myCommand.Parameters.AddWithValue("@Branch_SmsToParam", branch.Branch_SmsToParam);
            myCommand.Parameters.AddWithValue("@Branch_SmsUrl", branch.Branch_SmsUrl);
            myCommand.Parameters.AddWithValue("@Branch_SmsUserName", branch.Branch_SmsUserName);
            myCommand.Parameters.AddWithValue("@Branch_SmsUserNameParam", branch.Branch_SmsUserNameParam);
            myCommand.Parameters.AddWithValue("@Branch_CheckRegistrationDebt", branch.Branch_CheckRegistrationDebt);
            myCommand.Parameters.AddWithValue("@Branch_CheckRegistrationPrerequisite", branch.Branch_CheckRegistrationPrerequisite);
            myCommand.Parameters.AddWithValue("@Branch_CheckRegistrationConflict", branch.Branch_CheckRegistrationConflict);
            myCommand.Parameters.AddWithValue("@Branch_CheckRegistrationWaitingList", branch.Branch_CheckRegistrationWaitingList);
            myCommand.Parameters.AddWithValue("@Branch_CheckDuplicateChequeNumber", branch.Branch_CheckDuplicateChequeNumber);
            myCommand.Parameters.AddWithValue("@Branch_Facebook", branch.Branch_Facebook);
            myCommand.Parameters.AddWithValue("@Branch_Twitter", branch.Branch_Twitter);
            myCommand.Parameters.AddWithValue("@Branch_Instagram", branch.Branch_Instagram);
            myCommand.Parameters.AddWithValue("@Branch_Telegram", branch.Branch_Telegram);
            myCommand.Parameters.AddWithValue("@Branch_Google", branch.Branch_Google);
            myCommand.Parameters.AddWithValue("@Branch_Aparat", branch.Branch_Aparat);
            // Latitude, Longitude and Radius are followed directly by the Skyroom settings. There
            // is no Branch_IsDefault parameter in this method.
            myCommand.Parameters.AddWithValue("@Branch_Latitude", branch.Branch_Latitude);
            myCommand.Parameters.AddWithValue("@Branch_Longitude", branch.Branch_Longitude);
            myCommand.Parameters.AddWithValue("@Branch_Radius", branch.Branch_Radius);
            myCommand.Parameters.AddWithValue("@Branch_SkyroomUrl", branch.Branch_SkyroomUrl);
            myCommand.Parameters.AddWithValue("@Branch_SkyroomAPI", branch.Branch_SkyroomAPI);
            myCommand.Parameters.AddWithValue("@Branch_MaxUploadSize", branch.Branch_MaxUploadSize);
            myCommand.Parameters.AddWithValue("@Branch_IncludeDiscountInTeacherWork", branch.Branch_IncludeDiscountInTeacherWork);
            myCommand.Parameters.AddWithValue("@Branch_AdminSms", branch.Branch_AdminSms);
            myCommand.Parameters.AddWithValue("@Branch_AdminMobile", branch.Branch_AdminMobile);
            myCommand.Parameters.AddWithValue("@Branch_AdminEmail", branch.Branch_AdminEmail);
            myCommand.Parameters.AddWithValue("@Branch_AdminSmsTime", branch.Branch_AdminSmsTime);
            myCommand.Parameters.AddWithValue("@Branch_IncHolidayTeacherPayment", branch.Branch_IncHolidayTeacherPayment);
            myCommand.Parameters.AddWithValue("@Branch_IncOutTeacherPayment", branch.Branch_IncOutTeacherPayment);
            myCommand.Parameters.AddWithValue("@Branch_PersonelPaymentLocked", branch.Branch_PersonelPaymentLocked);
            myCommand.Parameters.AddWithValue("@Branch_PersonelPaymentStartDay", branch.Branch_PersonelPaymentStartDay);
            myCommand.Parameters.AddWithValue("@Branch_MaxRegInTerm", branch.Branch_MaxRegInTerm);
            myCommand.Parameters.AddWithValue("@Branch_WaitingListMinPayment", branch.Branch_WaitingListMinPayment);
            myCommand.Parameters.AddWithValue("@Branch_AttendanceBeforSessionHeld", branch.Branch_AttendanceBeforSessionHeld);
            myCommand.Parameters.AddWithValue("@Branch_CheckClassSessionConflict", branch.Branch_CheckClassSessionConflict);
            myCommand.Parameters.AddWithValue("@Branch_CheckWaitingListDebt", branch.Branch_CheckWaitingListDebt);
            myCommand.Parameters.AddWithValue("@Branch_OnlineClassPreventDebtor", branch.Branch_OnlineClassPreventDebtor);
            myCommand.Parameters.AddWithValue("@Branch_AC_ServiceURL", branch.Branch_AC_ServiceURL);
            myCommand.Parameters.AddWithValue("@Branch_AC_NetDomain", branch.Branch_AC_NetDomain);
            myCommand.Parameters.AddWithValue("@Branch_AC_NetUser", branch.Branch_AC_NetUser);
            myCommand.Parameters.AddWithValue("@Branch_AC_NetPassword", branch.Branch_AC_NetPassword);
            myCommand.Parameters.AddWithValue("@Branch_AC_ProxyDomain", branch.Branch_AC_ProxyDomain);
            myCommand.Parameters.AddWithValue("@Branch_AC_ProxyPassword", branch.Branch_AC_ProxyPassword);
            myCommand.Parameters.AddWithValue("@Branch_AC_ProxyUrl", branch.Branch_AC_ProxyUrl);
            myCommand.Parameters.AddWithValue("@Branch_AC_ProxyUser", branch.Branch_AC_ProxyUser);
            myCommand.Parameters.AddWithValue("@Branch_AC_UserGroupID", branch.Branch_AC_UserGroupID);
            myCommand.Parameters.AddWithValue("@Branch_AC_MeetingFolderID", branch.Branch_AC_MeetingFolderID);
            myCommand.Parameters.AddWithValue("@Branch_AC_UseLatinName", branch.Branch_AC_UseLatinName);
            myCommand.Parameters.AddWithValue("@Branch_BBB_URL", branch.Branch_BBB_URL);
            myCommand.Parameters.AddWithValue("@Branch_BBB_SecKey", branch.Branch_BBB_SecKey);
            myConnection.Open();
            // The row count from the update is discarded. Exceptions raised by the procedure
            // propagate to the caller, and in that case the Close call below is not reached.
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Returns one page of branches for a company, one fully mapped object per row, including
        /// City_Name. PageNo and RowCount are passed through unchanged; how they turn into a row
        /// range is decided by the procedure. SelectAllPub_BranchCount takes the same company
        /// filter, so a caller can size the pager: with a count of 45 and RowCount 20, there are
        /// three pages.
        /// </summary>
        public static List<Pub_Branch> SelectAllPub_Branch(int PageNo, int RowCount, Int64 Branch_Company_Ref)
        {
            List<Pub_Branch> result = new List<Pub_Branch>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPub_Branch", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // No range check is made on PageNo or RowCount here. Zero or negative values reach the
            // procedure as they are.
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);
            myCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            myConnection.Open();
            // The reader streams rows forward only. Each column is fetched by name, so every name
            // used below must be present in the result set; a missing name throws
            // IndexOutOfRangeException.
            SqlDataReader dr = myCommand.ExecuteReader();
            // Every row read creates a new Pub_Branch, so properties never carry over from one row
            // to the next. Rows are added in the order the procedure returns them.
            while (dr.Read())
            {
                Pub_Branch item = new Pub_Branch();
                // Each column is compared with DBNull.Value before conversion because
                // Convert.ToBoolean and the other numeric conversions throw on DBNull. For
                // example, a NULL Branch_AdminSms leaves false, while a stored 1 sets true.
                if (dr["Branch_AttendanceBeforSessionHeld"] != DBNull.Value)
                    item.Branch_AttendanceBeforSessionHeld = Convert.ToBoolean(dr["Branch_AttendanceBeforSessionHeld"]);
                if (dr["Branch_CheckClassSessionConflict"] != DBNull.Value)
                    item.Branch_CheckClassSessionConflict = Convert.ToBoolean(dr["Branch_CheckClassSessionConflict"]);
                if (dr["Branch_CheckDuplicateChequeNumber"] != DBNull.Value)
                    item.Branch_CheckDuplicateChequeNumber = Convert.ToBoolean(dr["Branch_CheckDuplicateChequeNumber"]);
                if (dr["Branch_CheckRegistrationDebt"] != DBNull.Value)
                    item.Branch_CheckRegistrationDebt = Convert.ToBoolean(dr["Branch_CheckRegistrationDebt"]);
                if (dr["Branch_CheckRegistrationPrerequisite"] != DBNull.Value)
                    item.Branch_CheckRegistrationPrerequisite = Convert.ToBoolean(dr["Branch_CheckRegistrationPrerequisite"]);
                if (dr["Branch_CheckRegistrationConflict"] != DBNull.Value)
                    item.Branch_CheckRegistrationConflict = Convert.ToBoolean(dr["Branch_CheckRegistrationConflict"]);
                if (dr["Branch_CheckRegistrationWaitingList"] != DBNull.Value)
                    item.Branch_CheckRegistrationWaitingList = Convert.ToBoolean(dr["Branch_CheckRegistrationWaitingList"]);
                if (dr["Branch_CheckWaitingListDebt"] != DBNull.Value)
                    item.Branch_CheckWaitingListDebt = Convert.ToBoolean(dr["Branch_CheckWaitingListDebt"]);
                if (dr["Branch_IncludeDiscountInTeacherWork"] != DBNull.Value)
                    item.Branch_IncludeDiscountInTeacherWork = Convert.ToBoolean(dr["Branch_IncludeDiscountInTeacherWork"]);
                if (dr["Branch_AdminSms"] != DBNull.Value)
                    item.Branch_AdminSms = Convert.ToBoolean(dr["Branch_AdminSms"]);
                if (dr["Branch_IsDefault"] != DBNull.Value)
                    item.Branch_IsDefault = Convert.ToBoolean(dr["Branch_IsDefault"]);
                if (dr["Branch_OnlineClassPreventDebtor"] != DBNull.Value)
                    item.Branch_OnlineClassPreventDebtor = Convert.ToBoolean(dr["Branch_OnlineClassPreventDebtor"]);
                if (dr["Branch_PersonelPaymentLocked"] != DBNull.Value)
                    item.Branch_PersonelPaymentLocked = Convert.ToBoolean(dr["Branch_PersonelPaymentLocked"]);
                // Byte columns go through Convert.ToByte, which throws OverflowException for
                // values outside 0 to 255. The exception ends the whole read, since nothing here
                // catches it.
                if (dr["Branch_PersonelPaymentStartDay"] != DBNull.Value)
                    item.Branch_PersonelPaymentStartDay = Convert.ToByte(dr["Branch_PersonelPaymentStartDay"]);
                if (dr["Branch_MaxRegInTerm"] != DBNull.Value)
                    item.Branch_MaxRegInTerm = Convert.ToByte(dr["Branch_MaxRegInTerm"]);
                if (dr["Branch_WaitingListMinPayment"] != DBNull.Value)
                    item.Branch_WaitingListMinPayment = Convert.ToByte(dr["Branch_WaitingListMinPayment"]);
                if (dr["Branch_MaxUploadSize"] != DBNull.Value)
                    item.Branch_MaxUploadSize = Convert.ToInt32(dr["Branch_MaxUploadSize"]);
                if (dr["Branch_IncHolidayTeacherPayment"] != DBNull.Value)
                    item.Branch_IncHolidayTeacherPayment = Convert.ToInt32(dr["Branch_IncHolidayTeacherPayment"]);
                if (dr["Branch_IncOutTeacherPayment"] != DBNull.Value)
                    item.Branch_IncOutTeacherPayment = Convert.ToInt32(dr["Branch_IncOutTeacherPayment"]);
                // The key is mapped in the middle of the column list. The order of these
                // assignments does not matter, because each one reads a single column into a
                // single property.
                if (dr["Branch_ID"] != DBNull.Value)
                    item.Branch_ID = Convert.ToInt64(dr["Branch_ID"]);
                if (dr["Branch_Company_Ref"] != DBNull.Value)
                    item.Branch_Company_Ref = Convert.ToInt64(dr["Branch_Company_Ref"]);
                // For the nullable Ref properties the DBNull check keeps null semantics. A NULL
                // province stays null instead of becoming 0, and a later UpdatePub_Branch sends it
                // back as DBNull.
                if (dr["Branch_Province_Ref"] != DBNull.Value)
                    item.Branch_Province_Ref = Convert.ToInt64(dr["Branch_Province_Ref"]);
                if (dr["Branch_City_Ref"] != DBNull.Value)
                    item.Branch_City_Ref = Convert.ToInt64(dr["Branch_City_Ref"]);
                if (dr["Branch_Customer_Ref"] != DBNull.Value)
                    item.Branch_Customer_Ref = Convert.ToInt64(dr["Branch_Customer_Ref"]);
                // For strings, the guard keeps NULL columns as null properties. Convert.ToString
                // would turn DBNull into an empty string, and the guard stops that, so null and
                // empty text stay distinct.
                if (dr["Branch_Code"] != DBNull.Value)
                    item.Branch_Code = Convert.ToString(dr["Branch_Code"]);
                if (dr["Branch_Name"] != DBNull.Value)
                    item.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                if (dr["Branch_LName"] != DBNull.Value)
                    item.Branch_LName = Convert.ToString(dr["Branch_LName"]);
                if (dr["Branch_Phone"] != DBNull.Value)
                    item.Branch_Phone = Convert.ToString(dr["Branch_Phone"]);
                if (dr["Branch_Fax"] != DBNull.Value)
                    item.Branch_Fax = Convert.ToString(dr["Branch_Fax"]);
                if (dr["Branch_Address"] != DBNull.Value)
                    item.Branch_Address = Convert.ToString(dr["Branch_Address"]);
                if (dr["Branch_DeciplinLaw"] != DBNull.Value)
                    item.Branch_DeciplinLaw = Convert.ToString(dr["Branch_DeciplinLaw"]);
                if (dr["Branch_AttendLaw"] != DBNull.Value)
                    item.Branch_AttendLaw = Convert.ToString(dr["Branch_AttendLaw"]);
                if (dr["Branch_ScoreLaw"] != DBNull.Value)
                    item.Branch_ScoreLaw = Convert.ToString(dr["Branch_ScoreLaw"]);
                if (dr["Branch_WebSite"] != DBNull.Value)
                    item.Branch_WebSite = Convert.ToString(dr["Branch_WebSite"]);
                if (dr["Branch_Logo"] != DBNull.Value)
                    item.Branch_Logo = Convert.ToString(dr["Branch_Logo"]);
                if (dr["Branch_LAddress"] != DBNull.Value)
                    item.Branch_LAddress = Convert.ToString(dr["Branch_LAddress"]);
                if (dr["Branch_EMail"] != DBNull.Value)
                    item.Branch_EMail = Convert.ToString(dr["Branch_EMail"]);
                if (dr["Branch_PostalCode"] != DBNull.Value)
                    item.Branch_PostalCode = Convert.ToString(dr["Branch_PostalCode"]);
                if (dr["Branch_About"] != DBNull.Value)
                    item.Branch_About = Convert.ToString(dr["Branch_About"]);
                if (dr["Branch_Manager"] != DBNull.Value)
                    item.Branch_Manager = Convert.ToString(dr["Branch_Manager"]);
                if (dr["Branch_PaymentLaw"] != DBNull.Value)
                    item.Branch_PaymentLaw = Convert.ToString(dr["Branch_PaymentLaw"]);
                if (dr["Branch_Tax"] != DBNull.Value)
                    item.Branch_Tax = Convert.ToInt32(dr["Branch_Tax"]);
                if (dr["Branch_ForceTax"] != DBNull.Value)
                    item.Branch_ForceTax = Convert.ToInt32(dr["Branch_ForceTax"]);
                if (dr["Branch_DueDeadline"] != DBNull.Value)
                    item.Branch_DueDeadline = Convert.ToInt32(dr["Branch_DueDeadline"]);
                // Decimal columns are converted with Convert.ToDecimal. A NULL penalty or rounding
                // value leaves 0m, indistinguishable from a stored zero.
                if (dr["Branch_DuePenalty"] != DBNull.Value)
                    item.Branch_DuePenalty = Convert.ToDecimal(dr["Branch_DuePenalty"]);
                if (dr["Branch_Rounding"] != DBNull.Value)
                    item.Branch_Rounding = Convert.ToDecimal(dr["Branch_Rounding"]);
                if (dr["Branch_SmsDomain"] != DBNull.Value)
                    item.Branch_SmsDomain = Convert.ToString(dr["Branch_SmsDomain"]);
                if (dr["Branch_SmsDomainParam"] != DBNull.Value)
                    item.Branch_SmsDomainParam = Convert.ToString(dr["Branch_SmsDomainParam"]);
                if (dr["Branch_SmsFrom"] != DBNull.Value)
                    item.Branch_SmsFrom = Convert.ToString(dr["Branch_SmsFrom"]);
                if (dr["Branch_SmsFromParam"] != DBNull.Value)
                    item.Branch_SmsFromParam = Convert.ToString(dr["Branch_SmsFromParam"]);
                if (dr["Branch_SmsOtherParams"] != DBNull.Value)
                    item.Branch_SmsOtherParams = Convert.ToString(dr["Branch_SmsOtherParams"]);
                if (dr["Branch_SmsPassword"] != DBNull.Value)
                    item.Branch_SmsPassword = Convert.ToString(dr["Branch_SmsPassword"]);
                if (dr["Branch_SmsPasswordParam"] != DBNull.Value)
                    item.Branch_SmsPasswordParam = Convert.ToString(dr["Branch_SmsPasswordParam"]);
                if (dr["Branch_SmsTextParam"] != DBNull.Value)
                    item.Branch_SmsTextParam = Convert.ToString(dr["Branch_SmsTextParam"]);
                if (dr["Branch_SmsToParam"] != DBNull.Value)
                    item.Branch_SmsToParam = Convert.ToString(dr["Branch_SmsToParam"]);
                if (dr["Branch_SmsUrl"] != DBNull.Value)
                    item.Branch_SmsUrl = Convert.ToString(dr["Branch_SmsUrl"]);
                if (dr["Branch_SmsUserName"] != DBNull.Value)
                    item.Branch_SmsUserName = Convert.ToString(dr["Branch_SmsUserName"]);
                if (dr["Branch_SmsUserNameParam"] != DBNull.Value)
                    item.Branch_SmsUserNameParam = Convert.ToString(dr["Branch_SmsUserNameParam"]);
                if (dr["Branch_Facebook"] != DBNull.Value)
                    item.Branch_Facebook = Convert.ToString(dr["Branch_Facebook"]);
                if (dr["Branch_Twitter"] != DBNull.Value)
                    item.Branch_Twitter = Convert.ToString(dr["Branch_Twitter"]);
                if (dr["Branch_Instagram"] != DBNull.Value)
                    item.Branch_Instagram = Convert.ToString(dr["Branch_Instagram"]);
                if (dr["Branch_Telegram"] != DBNull.Value)
                    item.Branch_Telegram = Convert.ToString(dr["Branch_Telegram"]);
                if (dr["Branch_Google"] != DBNull.Value)
                    item.Branch_Google = Convert.ToString(dr["Branch_Google"]);
                if (dr["Branch_Aparat"] != DBNull.Value)
                    item.Branch_Aparat = Convert.ToString(dr["Branch_Aparat"]);
                // The location columns are converted numerically and stored in the double
                // properties. NULL leaves 0.0.
                if (dr["Branch_Latitude"] != DBNull.Value)
                    item.Branch_Latitude = Convert.ToSingle(dr["Branch_Latitude"]);
                if (dr["Branch_Longitude"] != DBNull.Value)
                    item.Branch_Longitude = Convert.ToSingle(dr["Branch_Longitude"]);
                if (dr["Branch_Radius"] != DBNull.Value)
                    item.Branch_Radius = Convert.ToSingle(dr["Branch_Radius"]);
                if (dr["Branch_SkyroomUrl"] != DBNull.Value)
                    item.Branch_SkyroomUrl = Convert.ToString(dr["Branch_SkyroomUrl"]);
                if (dr["Branch_SkyroomAPI"] != DBNull.Value)
                    item.Branch_SkyroomAPI = Convert.ToString(dr["Branch_SkyroomAPI"]);
                if (dr["Branch_AdminMobile"] != DBNull.Value)
                    item.Branch_AdminMobile = Convert.ToString(dr["Branch_AdminMobile"]);
                if (dr["Branch_AdminEmail"] != DBNull.Value)
                    item.Branch_AdminEmail = Convert.ToString(dr["Branch_AdminEmail"]);
                if (dr["Branch_AdminSmsTime"] != DBNull.Value)
                    item.Branch_AdminSmsTime = Convert.ToString(dr["Branch_AdminSmsTime"]);
                // The Branch_AC_ columns are mapped one to one, the same way as the Sms columns
                // above, with Branch_AC_UseLatinName as the only boolean among them.
                if (dr["Branch_AC_ServiceURL"] != DBNull.Value)
                    item.Branch_AC_ServiceURL = Convert.ToString(dr["Branch_AC_ServiceURL"]);
                if (dr["Branch_AC_NetDomain"] != DBNull.Value)
                    item.Branch_AC_NetDomain = Convert.ToString(dr["Branch_AC_NetDomain"]);
                if (dr["Branch_AC_NetUser"] != DBNull.Value)
                    item.Branch_AC_NetUser = Convert.ToString(dr["Branch_AC_NetUser"]);
                if (dr["Branch_AC_NetPassword"] != DBNull.Value)
                    item.Branch_AC_NetPassword = Convert.ToString(dr["Branch_AC_NetPassword"]);
                if (dr["Branch_AC_ProxyDomain"] != DBNull.Value)
                    item.Branch_AC_ProxyDomain = Convert.ToString(dr["Branch_AC_ProxyDomain"]);
                if (dr["Branch_AC_ProxyPassword"] != DBNull.Value)
                    item.Branch_AC_ProxyPassword = Convert.ToString(dr["Branch_AC_ProxyPassword"]);
                if (dr["Branch_AC_ProxyUrl"] != DBNull.Value)
                    item.Branch_AC_ProxyUrl = Convert.ToString(dr["Branch_AC_ProxyUrl"]);
                if (dr["Branch_AC_ProxyUser"] != DBNull.Value)
                    item.Branch_AC_ProxyUser = Convert.ToString(dr["Branch_AC_ProxyUser"]);
                if (dr["Branch_AC_UserGroupID"] != DBNull.Value)
                    item.Branch_AC_UserGroupID = Convert.ToString(dr["Branch_AC_UserGroupID"]);
                if (dr["Branch_AC_MeetingFolderID"] != DBNull.Value)
                    item.Branch_AC_MeetingFolderID = Convert.ToString(dr["Branch_AC_MeetingFolderID"]);
                if (dr["Branch_AC_UseLatinName"] != DBNull.Value)
                    item.Branch_AC_UseLatinName = Convert.ToBoolean(dr["Branch_AC_UseLatinName"]);
                if (dr["Branch_BBB_URL"] != DBNull.Value)
                    item.Branch_BBB_URL = Convert.ToString(dr["Branch_BBB_URL"]);
                if (dr["Branch_BBB_SecKey"] != DBNull.Value)
                    item.Branch_BBB_SecKey = Convert.ToString(dr["Branch_BBB_SecKey"]);
                // City_Name is read only because this procedure returns it alongside the branch
                // columns. It is not a branch setting, and the write methods do not send it.
                if (dr["City_Name"] != DBNull.Value)
                    item.City_Name = Convert.ToString(dr["City_Name"]);
                result.Add(item);
            }
            // The reader is closed before the connection, which releases the result set first. If
            // an exception happens during the loop, neither Close call runs.
            dr.Close();
            myConnection.Close();
            // Returns an empty list, never null, when the procedure yields no rows.
            return result;
        }

        /// <summary>
        /// Loads one branch by key with the same column mapping as SelectAllPub_Branch, City_Name
        /// included. The result object exists before the query runs, so the method never returns
        /// null. When no row matches, the caller gets an object with Branch_ID 0, null strings and
        /// false flags, and it must check Branch_ID to tell that case apart.
        /// </summary>
        public static Pub_Branch SelectPub_Branch(Int64 Branch_ID)
        {
            Pub_Branch result = new Pub_Branch();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectPub_Branch", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            myConnection.Open();
            SqlDataReader dr = myCommand.ExecuteReader();
            // Only the first row is mapped. If the procedure returned more than one, the others
            // are ignored.
            if (dr.Read())
            {
                if (dr["Branch_AttendanceBeforSessionHeld"] != DBNull.Value)
                    result.Branch_AttendanceBeforSessionHeld = Convert.ToBoolean(dr["Branch_AttendanceBeforSessionHeld"]);
                if (dr["Branch_CheckClassSessionConflict"] != DBNull.Value)
                    result.Branch_CheckClassSessionConflict = Convert.ToBoolean(dr["Branch_CheckClassSessionConflict"]);
                if (dr["Branch_CheckDuplicateChequeNumber"] != DBNull.Value)
                    result.Branch_CheckDuplicateChequeNumber = Convert.ToBoolean(dr["Branch_CheckDuplicateChequeNumber"]);
                if (dr["Branch_CheckRegistrationDebt"] != DBNull.Value)
                    result.Branch_CheckRegistrationDebt = Convert.ToBoolean(dr["Branch_CheckRegistrationDebt"]);
                if (dr["Branch_CheckRegistrationPrerequisite"] != DBNull.Value)
                    result.Branch_CheckRegistrationPrerequisite = Convert.ToBoolean(dr["Branch_CheckRegistrationPrerequisite"]);
                if (dr["Branch_CheckRegistrationConflict"] != DBNull.Value)
                    result.Branch_CheckRegistrationConflict = Convert.ToBoolean(dr["Branch_CheckRegistrationConflict"]);
                if (dr["Branch_CheckRegistrationWaitingList"] != DBNull.Value)
                    result.Branch_CheckRegistrationWaitingList = Convert.ToBoolean(dr["Branch_CheckRegistrationWaitingList"]);
                if (dr["Branch_CheckWaitingListDebt"] != DBNull.Value)
                    result.Branch_CheckWaitingListDebt = Convert.ToBoolean(dr["Branch_CheckWaitingListDebt"]);
                if (dr["Branch_IncludeDiscountInTeacherWork"] != DBNull.Value)
                    result.Branch_IncludeDiscountInTeacherWork = Convert.ToBoolean(dr["Branch_IncludeDiscountInTeacherWork"]);
                if (dr["Branch_AdminSms"] != DBNull.Value)
                    result.Branch_AdminSms = Convert.ToBoolean(dr["Branch_AdminSms"]);
                if (dr["Branch_IsDefault"] != DBNull.Value)
                    result.Branch_IsDefault = Convert.ToBoolean(dr["Branch_IsDefault"]);
                if (dr["Branch_OnlineClassPreventDebtor"] != DBNull.Value)
                    result.Branch_OnlineClassPreventDebtor = Convert.ToBoolean(dr["Branch_OnlineClassPreventDebtor"]);
                if (dr["Branch_PersonelPaymentLocked"] != DBNull.Value)
                    result.Branch_PersonelPaymentLocked = Convert.ToBoolean(dr["Branch_PersonelPaymentLocked"]);
                if (dr["Branch_PersonelPaymentStartDay"] != DBNull.Value)
                    result.Branch_PersonelPaymentStartDay = Convert.ToByte(dr["Branch_PersonelPaymentStartDay"]);
                if (dr["Branch_MaxRegInTerm"] != DBNull.Value)
                    result.Branch_MaxRegInTerm = Convert.ToByte(dr["Branch_MaxRegInTerm"]);
                if (dr["Branch_WaitingListMinPayment"] != DBNull.Value)
                    result.Branch_WaitingListMinPayment = Convert.ToByte(dr["Branch_WaitingListMinPayment"]);
                if (dr["Branch_MaxUploadSize"] != DBNull.Value)
                    result.Branch_MaxUploadSize = Convert.ToInt32(dr["Branch_MaxUploadSize"]);
                if (dr["Branch_IncHolidayTeacherPayment"] != DBNull.Value)
                    result.Branch_IncHolidayTeacherPayment = Convert.ToInt32(dr["Branch_IncHolidayTeacherPayment"]);
                if (dr["Branch_IncOutTeacherPayment"] != DBNull.Value)
                    result.Branch_IncOutTeacherPayment = Convert.ToInt32(dr["Branch_IncOutTeacherPayment"]);
                if (dr["Branch_ID"] != DBNull.Value)
                    result.Branch_ID = Convert.ToInt64(dr["Branch_ID"]);
                if (dr["Branch_Company_Ref"] != DBNull.Value)
                    result.Branch_Company_Ref = Convert.ToInt64(dr["Branch_Company_Ref"]);
                if (dr["Branch_Province_Ref"] != DBNull.Value)
                    result.Branch_Province_Ref = Convert.ToInt64(dr["Branch_Province_Ref"]);
                if (dr["Branch_City_Ref"] != DBNull.Value)
                    result.Branch_City_Ref = Convert.ToInt64(dr["Branch_City_Ref"]);
                if (dr["Branch_Customer_Ref"] != DBNull.Value)
                    result.Branch_Customer_Ref = Convert.ToInt64(dr["Branch_Customer_Ref"]);
                if (dr["Branch_Code"] != DBNull.Value)
                    result.Branch_Code = Convert.ToString(dr["Branch_Code"]);
                if (dr["Branch_Name"] != DBNull.Value)
                    result.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                if (dr["Branch_LName"] != DBNull.Value)
                    result.Branch_LName = Convert.ToString(dr["Branch_LName"]);
                if (dr["Branch_Phone"] != DBNull.Value)
                    result.Branch_Phone = Convert.ToString(dr["Branch_Phone"]);
                if (dr["Branch_Fax"] != DBNull.Value)
                    result.Branch_Fax = Convert.ToString(dr["Branch_Fax"]);
                if (dr["Branch_Address"] != DBNull.Value)
                    result.Branch_Address = Convert.ToString(dr["Branch_Address"]);
                if (dr["Branch_DeciplinLaw"] != DBNull.Value)
                    result.Branch_DeciplinLaw = Convert.ToString(dr["Branch_DeciplinLaw"]);
                if (dr["Branch_AttendLaw"] != DBNull.Value)
                    result.Branch_AttendLaw = Convert.ToString(dr["Branch_AttendLaw"]);
                if (dr["Branch_ScoreLaw"] != DBNull.Value)
                    result.Branch_ScoreLaw = Convert.ToString(dr["Branch_ScoreLaw"]);
                if (dr["Branch_WebSite"] != DBNull.Value)
                    result.Branch_WebSite = Convert.ToString(dr["Branch_WebSite"]);
                if (dr["Branch_Logo"] != DBNull.Value)
                    result.Branch_Logo = Convert.ToString(dr["Branch_Logo"]);
                if (dr["Branch_LAddress"] != DBNull.Value)
                    result.Branch_LAddress = Convert.ToString(dr["Branch_LAddress"]);
                if (dr["Branch_EMail"] != DBNull.Value)
                    result.Branch_EMail = Convert.ToString(dr["Branch_EMail"]);
                if (dr["Branch_PostalCode"] != DBNull.Value)
                    result.Branch_PostalCode = Convert.ToString(dr["Branch_PostalCode"]);
                if (dr["Branch_About"] != DBNull.Value)
                    result.Branch_About = Convert.ToString(dr["Branch_About"]);
                if (dr["Branch_Manager"] != DBNull.Value)
                    result.Branch_Manager = Convert.ToString(dr["Branch_Manager"]);
                if (dr["Branch_PaymentLaw"] != DBNull.Value)
                    result.Branch_PaymentLaw = Convert.ToString(dr["Branch_PaymentLaw"]);
                if (dr["Branch_Tax"] != DBNull.Value)
                    result.Branch_Tax = Convert.ToInt32(dr["Branch_Tax"]);
                if (dr["Branch_ForceTax"] != DBNull.Value)
                    result.Branch_ForceTax = Convert.ToInt32(dr["Branch_ForceTax"]);
                if (dr["Branch_DueDeadline"] != DBNull.Value)
                    result.Branch_DueDeadline = Convert.ToInt32(dr["Branch_DueDeadline"]);
                if (dr["Branch_DuePenalty"] != DBNull.Value)
                    result.Branch_DuePenalty = Convert.ToDecimal(dr["Branch_DuePenalty"]);
                if (dr["Branch_Rounding"] != DBNull.Value)
                    result.Branch_Rounding = Convert.ToDecimal(dr["Branch_Rounding"]);
                if (dr["Branch_SmsDomain"] != DBNull.Value)
                    result.Branch_SmsDomain = Convert.ToString(dr["Branch_SmsDomain"]);
                if (dr["Branch_SmsDomainParam"] != DBNull.Value)
                    result.Branch_SmsDomainParam = Convert.ToString(dr["Branch_SmsDomainParam"]);
                if (dr["Branch_SmsFrom"] != DBNull.Value)
                    result.Branch_SmsFrom = Convert.ToString(dr["Branch_SmsFrom"]);
                if (dr["Branch_SmsFromParam"] != DBNull.Value)
                    result.Branch_SmsFromParam = Convert.ToString(dr["Branch_SmsFromParam"]);
                if (dr["Branch_SmsOtherParams"] != DBNull.Value)
                    result.Branch_SmsOtherParams = Convert.ToString(dr["Branch_SmsOtherParams"]);
                if (dr["Branch_SmsPassword"] != DBNull.Value)
                    result.Branch_SmsPassword = Convert.ToString(dr["Branch_SmsPassword"]);
                if (dr["Branch_SmsPasswordParam"] != DBNull.Value)
                    result.Branch_SmsPasswordParam = Convert.ToString(dr["Branch_SmsPasswordParam"]);
                if (dr["Branch_SmsTextParam"] != DBNull.Value)
                    result.Branch_SmsTextParam = Convert.ToString(dr["Branch_SmsTextParam"]);
                if (dr["Branch_SmsToParam"] != DBNull.Value)
                    result.Branch_SmsToParam = Convert.ToString(dr["Branch_SmsToParam"]);
                if (dr["Branch_SmsUrl"] != DBNull.Value)
                    result.Branch_SmsUrl = Convert.ToString(dr["Branch_SmsUrl"]);
                if (dr["Branch_SmsUserName"] != DBNull.Value)
                    result.Branch_SmsUserName = Convert.ToString(dr["Branch_SmsUserName"]);
                if (dr["Branch_SmsUserNameParam"] != DBNull.Value)
                    result.Branch_SmsUserNameParam = Convert.ToString(dr["Branch_SmsUserNameParam"]);
                if (dr["Branch_Facebook"] != DBNull.Value)
                    result.Branch_Facebook = Convert.ToString(dr["Branch_Facebook"]);
                if (dr["Branch_Twitter"] != DBNull.Value)
                    result.Branch_Twitter = Convert.ToString(dr["Branch_Twitter"]);
                if (dr["Branch_Instagram"] != DBNull.Value)
                    result.Branch_Instagram = Convert.ToString(dr["Branch_Instagram"]);
                if (dr["Branch_Telegram"] != DBNull.Value)
                    result.Branch_Telegram = Convert.ToString(dr["Branch_Telegram"]);
                if (dr["Branch_Google"] != DBNull.Value)
                    result.Branch_Google = Convert.ToString(dr["Branch_Google"]);
                if (dr["Branch_Aparat"] != DBNull.Value)
                    result.Branch_Aparat = Convert.ToString(dr["Branch_Aparat"]);
                if (dr["Branch_Latitude"] != DBNull.Value)
                    result.Branch_Latitude = Convert.ToSingle(dr["Branch_Latitude"]);
                if (dr["Branch_Longitude"] != DBNull.Value)
                    result.Branch_Longitude = Convert.ToSingle(dr["Branch_Longitude"]);
                if (dr["Branch_Radius"] != DBNull.Value)
                    result.Branch_Radius = Convert.ToSingle(dr["Branch_Radius"]);
                if (dr["Branch_SkyroomUrl"] != DBNull.Value)
                    result.Branch_SkyroomUrl = Convert.ToString(dr["Branch_SkyroomUrl"]);
                if (dr["Branch_SkyroomAPI"] != DBNull.Value)
                    result.Branch_SkyroomAPI = Convert.ToString(dr["Branch_SkyroomAPI"]);
                if (dr["Branch_AdminMobile"] != DBNull.Value)
                    result.Branch_AdminMobile = Convert.ToString(dr["Branch_AdminMobile"]);
                if (dr["Branch_AdminEmail"] != DBNull.Value)
                    result.Branch_AdminEmail = Convert.ToString(dr["Branch_AdminEmail"]);
                if (dr["Branch_AdminSmsTime"] != DBNull.Value)
                    result.Branch_AdminSmsTime = Convert.ToString(dr["Branch_AdminSmsTime"]);
                if (dr["Branch_AC_ServiceURL"] != DBNull.Value)
                    result.Branch_AC_ServiceURL = Convert.ToString(dr["Branch_AC_ServiceURL"]);
                if (dr["Branch_AC_NetDomain"] != DBNull.Value)
                    result.Branch_AC_NetDomain = Convert.ToString(dr["Branch_AC_NetDomain"]);
                if (dr["Branch_AC_NetUser"] != DBNull.Value)
                    result.Branch_AC_NetUser = Convert.ToString(dr["Branch_AC_NetUser"]);
                if (dr["Branch_AC_NetPassword"] != DBNull.Value)
                    result.Branch_AC_NetPassword = Convert.ToString(dr["Branch_AC_NetPassword"]);
                if (dr["Branch_AC_ProxyDomain"] != DBNull.Value)
                    result.Branch_AC_ProxyDomain = Convert.ToString(dr["Branch_AC_ProxyDomain"]);
                if (dr["Branch_AC_ProxyPassword"] != DBNull.Value)
                    result.Branch_AC_ProxyPassword = Convert.ToString(dr["Branch_AC_ProxyPassword"]);
                if (dr["Branch_AC_ProxyUrl"] != DBNull.Value)
                    result.Branch_AC_ProxyUrl = Convert.ToString(dr["Branch_AC_ProxyUrl"]);
                if (dr["Branch_AC_ProxyUser"] != DBNull.Value)
                    result.Branch_AC_ProxyUser = Convert.ToString(dr["Branch_AC_ProxyUser"]);
                if (dr["Branch_AC_UserGroupID"] != DBNull.Value)
                    result.Branch_AC_UserGroupID = Convert.ToString(dr["Branch_AC_UserGroupID"]);
                if (dr["Branch_AC_MeetingFolderID"] != DBNull.Value)
                    result.Branch_AC_MeetingFolderID = Convert.ToString(dr["Branch_AC_MeetingFolderID"]);
                if (dr["Branch_AC_UseLatinName"] != DBNull.Value)
                    result.Branch_AC_UseLatinName = Convert.ToBoolean(dr["Branch_AC_UseLatinName"]);
                if (dr["Branch_BBB_URL"] != DBNull.Value)
                    result.Branch_BBB_URL = Convert.ToString(dr["Branch_BBB_URL"]);
                if (dr["Branch_BBB_SecKey"] != DBNull.Value)
                    result.Branch_BBB_SecKey = Convert.ToString(dr["Branch_BBB_SecKey"]);
                if (dr["City_Name"] != DBNull.Value)
                    result.City_Name = Convert.ToString(dr["City_Name"]);
            }
            // Closing the reader and then the connection mirrors the list readers. The result is
            // returned after both are closed, so it holds no link to the database.
            dr.Close();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Runs the same SelectPub_Branch procedure as SelectPub_Branch but returns the raw result
        /// as a DataTable. Column names and types come straight from the procedure, with NULLs kept
        /// as DBNull and no conversion to properties. This suits data binding or column lists that
        /// change without code edits. No matching row gives a table with columns but no rows.
        /// </summary>
        public static DataTable SelectPub_BranchDT(Int64 Branch_ID)
        {
            // The table is named after the procedure; code that looks tables up by name in a
            // DataSet would use this name.
            DataTable dt = new DataTable("SelectPub_Branch");
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectPub_Branch", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            // The adapter reuses the fully prepared command, so the parameter and command type set
            // above apply to its select.
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            myConnection.Open();
            // Fill runs the command, builds the columns from the result schema and adds one
            // DataRow per result row. Because the connection was opened before Fill, the adapter
            // leaves it open, and the explicit Close that follows is what releases it.
            da.Fill(dt);
            myConnection.Close();
            return dt;
        }
        /// <summary>
        /// Returns the number of branches for a company, read from the first column of the first
        /// row. Because it takes the same company filter as SelectAllPub_Branch, it gives the total
        /// that paging calculations need. No row gives 0. A NULL value would make Convert.ToInt32
        /// throw InvalidCastException, since this read has no DBNull check.
        /// </summary>
        public static int SelectAllPub_BranchCount(Int64 Branch_Company_Ref)
        {
            int result = 0;
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPub_BranchCount", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            myConnection.Open();
            SqlDataReader dr = myCommand.ExecuteReader();
            if (dr.Read())
            {
                // The column is read by position, not by name, so the procedure's column name does
                // not matter, only that the count comes first.
                result = Convert.ToInt32(dr[0]);
            }
            dr.Close();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Returns the branches tied to a user name, fully mapped like SelectAllPub_Branch except
        /// that City_Name is not read. How the user and branches are linked is decided by the
        /// procedure.
        /// </summary>
        public static List<Pub_Branch> SelectUser_Branches(string UserName)
        {
            List<Pub_Branch> result = new List<Pub_Branch>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectUser_Branches", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // The user name goes through as a string. A null value leaves the parameter without a
            // value, which ADO.NET treats as not supplied, as with the string properties in
            // InsertPub_Branch.
            myCommand.Parameters.AddWithValue("@UserName", UserName);
            myConnection.Open();
            SqlDataReader dr = myCommand.ExecuteReader();
            while (dr.Read())
            {
                Pub_Branch item = new Pub_Branch();
                if (dr["Branch_AttendanceBeforSessionHeld"] != DBNull.Value)
                    item.Branch_AttendanceBeforSessionHeld = Convert.ToBoolean(dr["Branch_AttendanceBeforSessionHeld"]);
                if (dr["Branch_CheckClassSessionConflict"] != DBNull.Value)
                    item.Branch_CheckClassSessionConflict = Convert.ToBoolean(dr["Branch_CheckClassSessionConflict"]);
                if (dr["Branch_CheckDuplicateChequeNumber"] != DBNull.Value)
                    item.Branch_CheckDuplicateChequeNumber = Convert.ToBoolean(dr["Branch_CheckDuplicateChequeNumber"]);
                if (dr["Branch_CheckRegistrationDebt"] != DBNull.Value)
                    item.Branch_CheckRegistrationDebt = Convert.ToBoolean(dr["Branch_CheckRegistrationDebt"]);
                if (dr["Branch_CheckRegistrationPrerequisite"] != DBNull.Value)
                    item.Branch_CheckRegistrationPrerequisite = Convert.ToBoolean(dr["Branch_CheckRegistrationPrerequisite"]);
                if (dr["Branch_CheckRegistrationConflict"] != DBNull.Value)
                    item.Branch_CheckRegistrationConflict = Convert.ToBoolean(dr["Branch_CheckRegistrationConflict"]);
                if (dr["Branch_CheckRegistrationWaitingList"] != DBNull.Value)
                    item.Branch_CheckRegistrationWaitingList = Convert.ToBoolean(dr["Branch_CheckRegistrationWaitingList"]);
                if (dr["Branch_CheckWaitingListDebt"] != DBNull.Value)
                    item.Branch_CheckWaitingListDebt = Convert.ToBoolean(dr["Branch_CheckWaitingListDebt"]);
                if (dr["Branch_IncludeDiscountInTeacherWork"] != DBNull.Value)
                    item.Branch_IncludeDiscountInTeacherWork = Convert.ToBoolean(dr["Branch_IncludeDiscountInTeacherWork"]);
                if (dr["Branch_AdminSms"] != DBNull.Value)
                    item.Branch_AdminSms = Convert.ToBoolean(dr["Branch_AdminSms"]);
                if (dr["Branch_IsDefault"] != DBNull.Value)
                    item.Branch_IsDefault = Convert.ToBoolean(dr["Branch_IsDefault"]);
                if (dr["Branch_OnlineClassPreventDebtor"] != DBNull.Value)
                    item.Branch_OnlineClassPreventDebtor = Convert.ToBoolean(dr["Branch_OnlineClassPreventDebtor"]);
                if (dr["Branch_PersonelPaymentLocked"] != DBNull.Value)
                    item.Branch_PersonelPaymentLocked = Convert.ToBoolean(dr["Branch_PersonelPaymentLocked"]);
                if (dr["Branch_PersonelPaymentStartDay"] != DBNull.Value)
                    item.Branch_PersonelPaymentStartDay = Convert.ToByte(dr["Branch_PersonelPaymentStartDay"]);
                if (dr["Branch_MaxRegInTerm"] != DBNull.Value)
                    item.Branch_MaxRegInTerm = Convert.ToByte(dr["Branch_MaxRegInTerm"]);
                if (dr["Branch_WaitingListMinPayment"] != DBNull.Value)
                    item.Branch_WaitingListMinPayment = Convert.ToByte(dr["Branch_WaitingListMinPayment"]);
                if (dr["Branch_MaxUploadSize"] != DBNull.Value)
                    item.Branch_MaxUploadSize = Convert.ToInt32(dr["Branch_MaxUploadSize"]);
                if (dr["Branch_IncHolidayTeacherPayment"] != DBNull.Value)
                    item.Branch_IncHolidayTeacherPayment = Convert.ToInt32(dr["Branch_IncHolidayTeacherPayment"]);
                if (dr["Branch_IncOutTeacherPayment"] != DBNull.Value)
                    item.Branch_IncOutTeacherPayment = Convert.ToInt32(dr["Branch_IncOutTeacherPayment"]);
                if (dr["Branch_ID"] != DBNull.Value)
                    item.Branch_ID = Convert.ToInt64(dr["Branch_ID"]);
                if (dr["Branch_Company_Ref"] != DBNull.Value)
                    item.Branch_Company_Ref = Convert.ToInt64(dr["Branch_Company_Ref"]);
                if (dr["Branch_Province_Ref"] != DBNull.Value)
                    item.Branch_Province_Ref = Convert.ToInt64(dr["Branch_Province_Ref"]);
                if (dr["Branch_City_Ref"] != DBNull.Value)
                    item.Branch_City_Ref = Convert.ToInt64(dr["Branch_City_Ref"]);
                if (dr["Branch_Customer_Ref"] != DBNull.Value)
                    item.Branch_Customer_Ref = Convert.ToInt64(dr["Branch_Customer_Ref"]);
                if (dr["Branch_Code"] != DBNull.Value)
                    item.Branch_Code = Convert.ToString(dr["Branch_Code"]);
                if (dr["Branch_Name"] != DBNull.Value)
                    item.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                if (dr["Branch_LName"] != DBNull.Value)
                    item.Branch_LName = Convert.ToString(dr["Branch_LName"]);
                if (dr["Branch_Phone"] != DBNull.Value)
                    item.Branch_Phone = Convert.ToString(dr["Branch_Phone"]);
                if (dr["Branch_Fax"] != DBNull.Value)
                    item.Branch_Fax = Convert.ToString(dr["Branch_Fax"]);
                if (dr["Branch_Address"] != DBNull.Value)
                    item.Branch_Address = Convert.ToString(dr["Branch_Address"]);
                if (dr["Branch_DeciplinLaw"] != DBNull.Value)
                    item.Branch_DeciplinLaw = Convert.ToString(dr["Branch_DeciplinLaw"]);
                if (dr["Branch_AttendLaw"] != DBNull.Value)
                    item.Branch_AttendLaw = Convert.ToString(dr["Branch_AttendLaw"]);
                if (dr["Branch_ScoreLaw"] != DBNull.Value)
                    item.Branch_ScoreLaw = Convert.ToString(dr["Branch_ScoreLaw"]);
                if (dr["Branch_WebSite"] != DBNull.Value)
                    item.Branch_WebSite = Convert.ToString(dr["Branch_WebSite"]);
                if (dr["Branch_Logo"] != DBNull.Value)
                    item.Branch_Logo = Convert.ToString(dr["Branch_Logo"]);
                if (dr["Branch_LAddress"] != DBNull.Value)
                    item.Branch_LAddress = Convert.ToString(dr["Branch_LAddress"]);
                if (dr["Branch_EMail"] != DBNull.Value)
                    item.Branch_EMail = Convert.ToString(dr["Branch_EMail"]);
                if (dr["Branch_PostalCode"] != DBNull.Value)
                    item.Branch_PostalCode = Convert.ToString(dr["Branch_PostalCode"]);
                if (dr["Branch_About"] != DBNull.Value)
                    item.Branch_About = Convert.ToString(dr["Branch_About"]);
                if (dr["Branch_Manager"] != DBNull.Value)
                    item.Branch_Manager = Convert.ToString(dr["Branch_Manager"]);
                if (dr["Branch_PaymentLaw"] != DBNull.Value)
                    item.Branch_PaymentLaw = Convert.ToString(dr["Branch_PaymentLaw"]);
                if (dr["Branch_Tax"] != DBNull.Value)
                    item.Branch_Tax = Convert.ToInt32(dr["Branch_Tax"]);
                if (dr["Branch_ForceTax"] != DBNull.Value)
                    item.Branch_ForceTax = Convert.ToInt32(dr["Branch_ForceTax"]);
                if (dr["Branch_DueDeadline"] != DBNull.Value)
                    item.Branch_DueDeadline = Convert.ToInt32(dr["Branch_DueDeadline"]);
                if (dr["Branch_DuePenalty"] != DBNull.Value)
                    item.Branch_DuePenalty = Convert.ToDecimal(dr["Branch_DuePenalty"]);
                if (dr["Branch_Rounding"] != DBNull.Value)
                    item.Branch_Rounding = Convert.ToDecimal(dr["Branch_Rounding"]);
                if (dr["Branch_SmsDomain"] != DBNull.Value)
                    item.Branch_SmsDomain = Convert.ToString(dr["Branch_SmsDomain"]);
                if (dr["Branch_SmsDomainParam"] != DBNull.Value)
                    item.Branch_SmsDomainParam = Convert.ToString(dr["Branch_SmsDomainParam"]);
                if (dr["Branch_SmsFrom"] != DBNull.Value)
                    item.Branch_SmsFrom = Convert.ToString(dr["Branch_SmsFrom"]);
                if (dr["Branch_SmsFromParam"] != DBNull.Value)
                    item.Branch_SmsFromParam = Convert.ToString(dr["Branch_SmsFromParam"]);
                if (dr["Branch_SmsOtherParams"] != DBNull.Value)
                    item.Branch_SmsOtherParams = Convert.ToString(dr["Branch_SmsOtherParams"]);
                if (dr["Branch_SmsPassword"] != DBNull.Value)
                    item.Branch_SmsPassword = Convert.ToString(dr["Branch_SmsPassword"]);
                if (dr["Branch_SmsPasswordParam"] != DBNull.Value)
                    item.Branch_SmsPasswordParam = Convert.ToString(dr["Branch_SmsPasswordParam"]);
                if (dr["Branch_SmsTextParam"] != DBNull.Value)
                    item.Branch_SmsTextParam = Convert.ToString(dr["Branch_SmsTextParam"]);
                if (dr["Branch_SmsToParam"] != DBNull.Value)
                    item.Branch_SmsToParam = Convert.ToString(dr["Branch_SmsToParam"]);
                if (dr["Branch_SmsUrl"] != DBNull.Value)
                    item.Branch_SmsUrl = Convert.ToString(dr["Branch_SmsUrl"]);
                if (dr["Branch_SmsUserName"] != DBNull.Value)
                    item.Branch_SmsUserName = Convert.ToString(dr["Branch_SmsUserName"]);
                if (dr["Branch_SmsUserNameParam"] != DBNull.Value)
                    item.Branch_SmsUserNameParam = Convert.ToString(dr["Branch_SmsUserNameParam"]);
                if (dr["Branch_Facebook"] != DBNull.Value)
                    item.Branch_Facebook = Convert.ToString(dr["Branch_Facebook"]);
                if (dr["Branch_Twitter"] != DBNull.Value)
                    item.Branch_Twitter = Convert.ToString(dr["Branch_Twitter"]);
                if (dr["Branch_Instagram"] != DBNull.Value)
                    item.Branch_Instagram = Convert.ToString(dr["Branch_Instagram"]);
                if (dr["Branch_Telegram"] != DBNull.Value)
                    item.Branch_Telegram = Convert.ToString(dr["Branch_Telegram"]);
                if (dr["Branch_Google"] != DBNull.Value)
                    item.Branch_Google = Convert.ToString(dr["Branch_Google"]);
                if (dr["Branch_Aparat"] != DBNull.Value)
                    item.Branch_Aparat = Convert.ToString(dr["Branch_Aparat"]);
                if (dr["Branch_Latitude"] != DBNull.Value)
                    item.Branch_Latitude = Convert.ToSingle(dr["Branch_Latitude"]);
                if (dr["Branch_Longitude"] != DBNull.Value)
                    item.Branch_Longitude = Convert.ToSingle(dr["Branch_Longitude"]);
                if (dr["Branch_Radius"] != DBNull.Value)
                    item.Branch_Radius = Convert.ToSingle(dr["Branch_Radius"]);
                if (dr["Branch_SkyroomUrl"] != DBNull.Value)
                    item.Branch_SkyroomUrl = Convert.ToString(dr["Branch_SkyroomUrl"]);
                if (dr["Branch_SkyroomAPI"] != DBNull.Value)
                    item.Branch_SkyroomAPI = Convert.ToString(dr["Branch_SkyroomAPI"]);
                if (dr["Branch_AdminMobile"] != DBNull.Value)
                    item.Branch_AdminMobile = Convert.ToString(dr["Branch_AdminMobile"]);
                if (dr["Branch_AdminEmail"] != DBNull.Value)
                    item.Branch_AdminEmail = Convert.ToString(dr["Branch_AdminEmail"]);
                if (dr["Branch_AdminSmsTime"] != DBNull.Value)
                    item.Branch_AdminSmsTime = Convert.ToString(dr["Branch_AdminSmsTime"]);
                if (dr["Branch_AC_ServiceURL"] != DBNull.Value)
                    item.Branch_AC_ServiceURL = Convert.ToString(dr["Branch_AC_ServiceURL"]);
                if (dr["Branch_AC_NetDomain"] != DBNull.Value)
                    item.Branch_AC_NetDomain = Convert.ToString(dr["Branch_AC_NetDomain"]);
                if (dr["Branch_AC_NetUser"] != DBNull.Value)
                    item.Branch_AC_NetUser = Convert.ToString(dr["Branch_AC_NetUser"]);
                if (dr["Branch_AC_NetPassword"] != DBNull.Value)
                    item.Branch_AC_NetPassword = Convert.ToString(dr["Branch_AC_NetPassword"]);
                if (dr["Branch_AC_ProxyDomain"] != DBNull.Value)
                    item.Branch_AC_ProxyDomain = Convert.ToString(dr["Branch_AC_ProxyDomain"]);
                if (dr["Branch_AC_ProxyPassword"] != DBNull.Value)
                    item.Branch_AC_ProxyPassword = Convert.ToString(dr["Branch_AC_ProxyPassword"]);
                if (dr["Branch_AC_ProxyUrl"] != DBNull.Value)
                    item.Branch_AC_ProxyUrl = Convert.ToString(dr["Branch_AC_ProxyUrl"]);
                if (dr["Branch_AC_ProxyUser"] != DBNull.Value)
                    item.Branch_AC_ProxyUser = Convert.ToString(dr["Branch_AC_ProxyUser"]);
                if (dr["Branch_AC_UserGroupID"] != DBNull.Value)
                    item.Branch_AC_UserGroupID = Convert.ToString(dr["Branch_AC_UserGroupID"]);
                if (dr["Branch_AC_MeetingFolderID"] != DBNull.Value)
                    item.Branch_AC_MeetingFolderID = Convert.ToString(dr["Branch_AC_MeetingFolderID"]);
                if (dr["Branch_AC_UseLatinName"] != DBNull.Value)
                    item.Branch_AC_UseLatinName = Convert.ToBoolean(dr["Branch_AC_UseLatinName"]);
                if (dr["Branch_BBB_URL"] != DBNull.Value)
                    item.Branch_BBB_URL = Convert.ToString(dr["Branch_BBB_URL"]);
                if (dr["Branch_BBB_SecKey"] != DBNull.Value)
                    item.Branch_BBB_SecKey = Convert.ToString(dr["Branch_BBB_SecKey"]);
                // Each mapped branch is appended in the procedure's order. No de-duplication
                // happens here, so a branch returned twice appears twice in the list.
                result.Add(item);
            }
            dr.Close();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Lighter version of SelectUser_Branches for the same user name. Only Branch_ID and
        /// Branch_Name are read, so every other property of the returned objects keeps its default.
        /// Such objects should not be passed to UpdatePub_Branch, which would send those defaults
        /// as the branch's settings.
        /// </summary>
        public static List<Pub_Branch> SelectUser_BranchesSummary(string UserName)
        {
            List<Pub_Branch> result = new List<Pub_Branch>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectUser_BranchesSummary", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@UserName", UserName);
            myConnection.Open();
            SqlDataReader dr = myCommand.ExecuteReader();
            while (dr.Read())
            {
                Pub_Branch item = new Pub_Branch();
                // Only these two columns are looked up. The result set may carry more, and the
                // procedure must return at least these two names.
                if (dr["Branch_ID"] != DBNull.Value)
                    item.Branch_ID = Convert.ToInt64(dr["Branch_ID"]);
                if (dr["Branch_Name"] != DBNull.Value)
                    item.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                result.Add(item);
            }
            dr.Close();
            myConnection.Close();
            return result;
        }
        /// <summary>
        /// Finds a company's default branch through its own procedure, keyed by company rather than
        /// branch. Only the key, Branch_Customer_Ref, Branch_Name and Branch_LName are mapped. With
        /// no matching row the returned object has Branch_ID 0 and null names, never null itself.
        /// </summary>
        public static Pub_Branch SelectPub_BranchDefault(long Company_ID)
        {
            Pub_Branch result = new Pub_Branch();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectPub_BranchDefault", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // The parameter is named @Company_ID here, while SelectAllPub_Branch filters by
            // @Branch_Company_Ref. Each name must match its own procedure.
            myCommand.Parameters.AddWithValue("@Company_ID", Company_ID);
            myConnection.Open();
            SqlDataReader dr = myCommand.ExecuteReader();
            if (dr.Read())
            {
                if (dr["Branch_ID"] != DBNull.Value)
                    result.Branch_ID = Convert.ToInt64(dr["Branch_ID"]);
                if (dr["Branch_Customer_Ref"] != DBNull.Value)
                    result.Branch_Customer_Ref = Convert.ToInt64(dr["Branch_Customer_Ref"]);
                if (dr["Branch_Name"] != DBNull.Value)
                    result.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                 if (dr["Branch_LName"] != DBNull.Value)
                    result.Branch_LName = Convert.ToString(dr["Branch_LName"]);
            }
            dr.Close();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Lists branches for a portal customer within a company, mapping only Branch_ID,
        /// Branch_Company_Ref and Branch_Name per row. Kind is optional and narrows the query when
        /// present. With no matching rows the list is empty.
        /// </summary>
        public static List<Pub_Branch> Portal_SelectCustomerBranch(Guid Customer_UserID, Int64 Company_ID, byte? Kind = null)
        {
            List<Pub_Branch> result = new List<Pub_Branch>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("Portal_SelectCustomerBranch", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Customer_UserID", Customer_UserID);
            myCommand.Parameters.AddWithValue("@Company_ID", Company_ID);
            // When Kind is null the @Kind parameter is left out entirely rather than sent as
            // DBNull, so the procedure's own default for @Kind applies. For example, calling with
            // Kind 2 adds @Kind = 2, while omitting it sends only the user and company parameters.
            if (Kind.HasValue)
                myCommand.Parameters.AddWithValue("@Kind", Kind);
            myConnection.Open();
            SqlDataReader dr = myCommand.ExecuteReader();
            while (dr.Read())
            {
                Pub_Branch item = new Pub_Branch();
                if (dr["Branch_ID"] != DBNull.Value)
                    item.Branch_ID = Convert.ToInt64(dr["Branch_ID"]);
                if (dr["Branch_Company_Ref"] != DBNull.Value)
                    item.Branch_Company_Ref = Convert.ToInt64(dr["Branch_Company_Ref"]);                
                if (dr["Branch_Name"] != DBNull.Value)
                    item.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                result.Add(item);
            }
            dr.Close();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Asks the database whether a branch can be deleted and returns the first column of the
        /// first row as text. No row gives an empty string. A NULL column also gives an empty
        /// string, because Convert.ToString turns DBNull into String.Empty, so the caller cannot
        /// tell those two cases apart. The meaning of the text is set by the procedure.
        /// </summary>
        public static string CanDeleteBranch(long Branch_ID)
        {
            string result = "";
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeleteBranch", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            myConnection.Open();
            SqlDataReader dr = myCommand.ExecuteReader();
            if (dr.Read())
                result = Convert.ToString(dr[0]);
            dr.Close();
            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Runs a procedure that takes a branch key and a user key and returns the row count
        /// ExecuteNonQuery reports, -1 under NOCOUNT. The branch key can be the one
        /// InsertPub_Branch just wrote into Branch_ID. Nothing here checks that the branch exists
        /// first.
        /// </summary>
        public static int InsertBranchDefaults(Int64 Branch_ID, Int64 User_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertBranchDefaults", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            myCommand.Parameters.AddWithValue("@User_ID", User_ID);
            myConnection.Open();
            int affrows = myCommand.ExecuteNonQuery();
            myConnection.Close();
            return affrows;

        }

        /// <summary>
        /// Returns one object whose only meaningful properties are RegisterCount, CourseCount,
        /// TeacherCount and StudentCount for the given branch. Branch_ID is not set from the
        /// result, so it stays 0, and every other branch property keeps its default. If the
        /// procedure returns no row, all four counts are 0.
        /// </summary>
        public static Pub_Branch Portal_BranchStatistic(long Branch_ID)
        {
            Pub_Branch result = new Pub_Branch();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("Portal_BranchStatistic", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            myConnection.Open();
            SqlDataReader dr = myCommand.ExecuteReader();
            if (dr.Read())
            {
                // Each count is read as Int64 with a DBNull guard, so a NULL count, such as an
                // aggregate over no rows, leaves 0 instead of throwing.
                if (dr["RegisterCount"] != DBNull.Value)
                    result.RegisterCount = Convert.ToInt64(dr["RegisterCount"]);
                if (dr["CourseCount"] != DBNull.Value)
                    result.CourseCount = Convert.ToInt64(dr["CourseCount"]);
                if (dr["TeacherCount"] != DBNull.Value)
                    result.TeacherCount = Convert.ToInt64(dr["TeacherCount"]);
                if (dr["StudentCount"] != DBNull.Value)
                    result.StudentCount = Convert.ToInt64(dr["StudentCount"]);
            }
            dr.Close();
            myConnection.Close();
            return result;
        }

        #endregion
    }
}
