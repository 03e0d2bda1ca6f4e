/*
 * Moves company records between SQL Server stored procedures and a flat set of company settings,
 * contact details, social links and portal statistics. Each static method creates its own
 * connection from the DefaultConnection entry, runs one named procedure, and copies columns by
 * name into new Pub_Company instances, field by field. It then closes the reader and connection
 * before returning. The methods keep nothing in static fields, so calls share no state and can be
 * made in any order. Readers skip DBNull columns, so a NULL leaves a property at its type default;
 * the single-row readers return a blank instance rather than null when no row comes back.
 * UpdatePub_Company goes the other way, turning an instance's properties into procedure
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Configuration;
namespace QuameTia
{
    /// <summary>
    /// An instance is a plain data holder, filled by one of the static readers below or built by a
    /// caller for UpdatePub_Company. Its value-type properties cannot hold null, so once read, a
    /// NULL column and a stored zero or false look the same.
    /// </summary>
    public class Pub_Company
    {



        public Int64 Company_ID { get; set; }
        /// <summary>
        /// The string properties stay null, not empty, when their column is NULL or when no row was
        /// read. UpdatePub_Company turns that null back into DBNull for the fields it sends.
        /// </summary>
        public string Company_Name { get; set; }
        public string Company_LName { get; set; }
        public string Company_Code { get; set; }
        public string Company_Phone { get; set; }
        public string Company_Fax { get; set; }
        public string Company_EconomicCode { get; set; }
        public string Company_EMail { get; set; }
        public string Company_Address { get; set; }
        public string Company_LAddress { get; set; }
        public string Company_WebSite { get; set; }
        /// <summary>
        /// Province and city references are the only nullable numeric properties. A NULL column
        /// leaves them null, and UpdatePub_Company sends null back as DBNull, so an unset reference
        /// survives a read-then-update round trip unchanged.
        /// </summary>
        public Int64? Company_Province_Ref { get; set; }
        public Int64? Company_City_Ref { get; set; }
        public string Company_About { get; set; }
        public string Company_Manager { get; set; }
        public string Company_Picture { get; set; }
        public string Company_Facebook { get; set; }
        public string Company_Twitter { get; set; }
        public string Company_Instagram { get; set; }
        public string Company_Telegram { get; set; }
        public string Company_Google { get; set; }
        public string Company_Aparat { get; set; }
        /// <summary>
        /// When the coordinate columns are NULL these stay 0, and UpdatePub_Company then writes 0
        /// rather than NULL. A read followed by an update can therefore replace a missing
        /// coordinate with 0.
        /// </summary>
        public double Company_Latitude { get; set; }
        public double Company_Longitude { get; set; }
        public byte Company_MoneyUnit { get; set; }    // 0:Toman, 1:Rial
public double Company_MaxRegDiscountPercent { get; set; }    // Maximum percent of past debt, when students registers for new courses
public byte Company_MaxRegDiscountCount { get; set; }    // Maximum number of past ended courses, to use when students registers for new courses
/// <summary>
/// This property holds the char default '\0' when the column is NULL. It is read through
/// Convert.ToChar, so a string column value must be exactly one character long or the read throws
/// FormatException.
/// </summary>
public char Company_AssetSeparator { get; set; }
        public byte Company_PasswordType { get; set; }
        public string Company_DefaultPassword { get; set; }
        /// <summary>
        /// Both flags default to false when their column is NULL. The full-row readers read them,
        /// but UpdatePub_Company does not pass them, so changing them on an instance has no effect
        /// through that call.
        /// </summary>
        public bool Company_AttachmentFileNecessary { get; set; }
        public bool Company_AttendanceAllStudentsInSession { get; set; }
        /// <summary>
        /// Nothing here limits this value to 100. The byte type allows 0 to 255, and a column value
        /// outside that range makes Convert.ToByte throw OverflowException during any full-row
        /// read.
        /// </summary>
        public byte Company_TeacherPaymentPercent { get; set; }
        /// <summary>
        /// The full-row readers read this through Convert.ToInt32; UpdatePub_Company does not send
        /// it.
        /// </summary>
        public Int32 Company_CustomerNo { get; set; }
        /// <summary>
        /// The three signature strings and the public key are read by every full-row reader but are
        /// not among UpdatePub_Company's parameters.
        /// </summary>
        public string Company_SignatureH { get; set; }
        public string Company_SignatureB { get; set; }
        public string Company_SignatureM { get; set; }
        public string Company_PublicKey { get; set; }
        /// <summary>
        /// Only Portal_CompanyStatistic fills these four counts, and every other reader leaves them
        /// 0. In the other direction, Portal_CompanyStatistic leaves every company property at its
        /// default.
        /// </summary>
        public Int64 BranchCount { get; set; }
        public Int64 CourseCount { get; set; }
        public Int64 TeacherCount { get; set; }
        public Int64 StudentCount { get; set; }

        /// <summary>
        /// Runs the SelectPub_Company procedure for one id and maps the first row onto a new
        /// instance. If no row comes back, the caller gets that instance with Company_ID 0, null
        /// strings and zero numbers, never null. Every column named below must exist in the result
        /// set, because the reader's string indexer throws IndexOutOfRangeException for a name it
        /// does not have.
        /// </summary>
        public static Pub_Company SelectPub_Company(Int64 Company_ID)
        {
            Pub_Company pub_Company = new Pub_Company();
            // The connection string is looked up by name on each call. If the DefaultConnection
            // entry is missing, the indexer returns null and reading ConnectionString throws
            // NullReferenceException before any database work starts.
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("SelectPub_Company", conn);
            // With StoredProcedure the command text is treated as a procedure name. AddWithValue
            // infers the parameter type from the Int64 argument, which maps to bigint.
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@Company_ID", Company_ID);
            // The connection has to be open before ExecuteReader. While the reader stays open,
            // this connection cannot run another command.
            conn.Open();
            SqlDataReader reader = comm.ExecuteReader();
            // This is an if, not a loop: if the procedure returns several rows for one id, only
            // the first is mapped and the rest are dropped when the reader closes.
            if (reader.Read())
            {
                // Each column is compared with DBNull.Value before conversion because
                // Convert.ToBoolean, ToByte, ToInt64 and the others throw InvalidCastException
                // when given DBNull.
                if (reader["Company_AttachmentFileNecessary"] != DBNull.Value)
                { pub_Company.Company_AttachmentFileNecessary = System.Convert.ToBoolean(reader["Company_AttachmentFileNecessary"]); }
                if (reader["Company_AttendanceAllStudentsInSession"] != DBNull.Value)
                { pub_Company.Company_AttendanceAllStudentsInSession = System.Convert.ToBoolean(reader["Company_AttendanceAllStudentsInSession"]); }
                // Convert.ToByte throws OverflowException for a numeric column value below 0 or
                // above 255. For example, a stored 300 fails the whole read instead of being
                // truncated.
                if (reader["Company_TeacherPaymentPercent"] != DBNull.Value)
                { pub_Company.Company_TeacherPaymentPercent = System.Convert.ToByte(reader["Company_TeacherPaymentPercent"]); }
                if (reader["Company_MoneyUnit"] != DBNull.Value)
                { pub_Company.Company_MoneyUnit = System.Convert.ToByte(reader["Company_MoneyUnit"]); }
                if (reader["Company_ID"] != DBNull.Value)
                { pub_Company.Company_ID = System.Convert.ToInt64(reader["Company_ID"]); }
                // Only a non-NULL column assigns the nullable reference. Otherwise it keeps the
                // null it started with, which UpdatePub_Company later sends back as DBNull.
                if (reader["Company_Province_Ref"] != DBNull.Value)
                { pub_Company.Company_Province_Ref = System.Convert.ToInt64(reader["Company_Province_Ref"]); }
                if (reader["Company_City_Ref"] != DBNull.Value)
                { pub_Company.Company_City_Ref = System.Convert.ToInt64(reader["Company_City_Ref"]); }
                // For strings, the DBNull check keeps the property null. Without it,
                // Convert.ToString would turn DBNull into an empty string.
                if (reader["Company_Name"] != DBNull.Value)
                { pub_Company.Company_Name = System.Convert.ToString(reader["Company_Name"]); }
                if (reader["Company_LName"] != DBNull.Value)
                { pub_Company.Company_LName = System.Convert.ToString(reader["Company_LName"]); }
                if (reader["Company_Code"] != DBNull.Value)
                { pub_Company.Company_Code = System.Convert.ToString(reader["Company_Code"]); }
                if (reader["Company_Phone"] != DBNull.Value)
                { pub_Company.Company_Phone = System.Convert.ToString(reader["Company_Phone"]); }
                if (reader["Company_Fax"] != DBNull.Value)
                { pub_Company.Company_Fax = System.Convert.ToString(reader["Company_Fax"]); }
                if (reader["Company_EconomicCode"] != DBNull.Value)
                { pub_Company.Company_EconomicCode = System.Convert.ToString(reader["Company_EconomicCode"]); }
                if (reader["Company_Picture"] != DBNull.Value)
                { pub_Company.Company_Picture = System.Convert.ToString(reader["Company_Picture"]); }
                if (reader["Company_EMail"] != DBNull.Value)
                { pub_Company.Company_EMail = System.Convert.ToString(reader["Company_EMail"]); }
                if (reader["Company_Address"] != DBNull.Value)
                { pub_Company.Company_Address = System.Convert.ToString(reader["Company_Address"]); }
                if (reader["Company_LAddress"] != DBNull.Value)
                { pub_Company.Company_LAddress = System.Convert.ToString(reader["Company_LAddress"]); }
                if (reader["Company_WebSite"] != DBNull.Value)
                { pub_Company.Company_WebSite = System.Convert.ToString(reader["Company_WebSite"]); }
                if (reader["Company_About"] != DBNull.Value)
                { pub_Company.Company_About = System.Convert.ToString(reader["Company_About"]); }
                if (reader["Company_Manager"] != DBNull.Value)
                { pub_Company.Company_Manager = System.Convert.ToString(reader["Company_Manager"]); }
                if (reader["Company_Facebook"] != DBNull.Value)
                { pub_Company.Company_Facebook = System.Convert.ToString(reader["Company_Facebook"]); }
                if (reader["Company_Twitter"] != DBNull.Value)
                { pub_Company.Company_Twitter = System.Convert.ToString(reader["Company_Twitter"]); }
                if (reader["Company_Instagram"] != DBNull.Value)
                { pub_Company.Company_Instagram = System.Convert.ToString(reader["Company_Instagram"]); }
                if (reader["Company_Telegram"] != DBNull.Value)
                { pub_Company.Company_Telegram = System.Convert.ToString(reader["Company_Telegram"]); }
                if (reader["Company_Google"] != DBNull.Value)
                { pub_Company.Company_Google = System.Convert.ToString(reader["Company_Google"]); }
                if (reader["Company_Aparat"] != DBNull.Value)
                { pub_Company.Company_Aparat = System.Convert.ToString(reader["Company_Aparat"]); }
                if (reader["Company_Latitude"] != DBNull.Value)
                { pub_Company.Company_Latitude = System.Convert.ToSingle(reader["Company_Latitude"]); }
                if (reader["Company_Longitude"] != DBNull.Value)
                { pub_Company.Company_Longitude = System.Convert.ToSingle(reader["Company_Longitude"]); }
                if (reader["Company_MaxRegDiscountPercent"] != DBNull.Value)
                { pub_Company.Company_MaxRegDiscountPercent = System.Convert.ToDouble(reader["Company_MaxRegDiscountPercent"]); }
                if (reader["Company_MaxRegDiscountCount"] != DBNull.Value)
                { pub_Company.Company_MaxRegDiscountCount = System.Convert.ToByte(reader["Company_MaxRegDiscountCount"]); }
                // Convert.ToChar on a numeric column treats the number as a character code. On a
                // string it requires exactly one character, so "ab" or an empty string throws
                // FormatException.
                if (reader["Company_AssetSeparator"] != DBNull.Value)
                { pub_Company.Company_AssetSeparator = System.Convert.ToChar(reader["Company_AssetSeparator"]); }
                if (reader["Company_PasswordType"] != DBNull.Value)
                { pub_Company.Company_PasswordType = System.Convert.ToByte(reader["Company_PasswordType"]); }
                if (reader["Company_DefaultPassword"] != DBNull.Value)
                { pub_Company.Company_DefaultPassword = System.Convert.ToString(reader["Company_DefaultPassword"]); }
                // Convert.ToInt32 throws OverflowException if the column holds a value beyond the
                // Int32 range, for example a bigint above 2147483647.
                if (reader["Company_CustomerNo"] != DBNull.Value)
                { pub_Company.Company_CustomerNo = System.Convert.ToInt32(reader["Company_CustomerNo"]); }
                if (reader["Company_SignatureH"] != DBNull.Value)
                { pub_Company.Company_SignatureH = System.Convert.ToString(reader["Company_SignatureH"]); }
                if (reader["Company_SignatureB"] != DBNull.Value)
                { pub_Company.Company_SignatureB = System.Convert.ToString(reader["Company_SignatureB"]); }
                if (reader["Company_SignatureM"] != DBNull.Value)
                { pub_Company.Company_SignatureM = System.Convert.ToString(reader["Company_SignatureM"]); }
                if (reader["Company_PublicKey"] != DBNull.Value)
                { pub_Company.Company_PublicKey = System.Convert.ToString(reader["Company_PublicKey"]); }
            }
            // The returned instance keeps no reference to the reader or the connection, so it
            // stays usable after both are closed here.
            reader.Close();
            conn.Close();
            return pub_Company;
        }
        /// <summary>
        /// Runs the same SelectPub_Company procedure but returns the raw result in a DataTable
        /// named after it. Unlike SelectPub_Company, it keeps every row and every column the
        /// procedure returns, and NULL cells stay DBNull.Value instead of being converted. An id
        /// with no match yields a table with zero rows.
        /// </summary>
        public static DataTable SelectPub_CompanyDT(Int64 Company_ID)
        {
            DataTable _dataTable = new DataTable("SelectPub_Company");
            SqlConnection _conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand _comm = new SqlCommand("SelectPub_Company", _conn);
            _comm.CommandType = CommandType.StoredProcedure;
            _comm.Parameters.AddWithValue("@Company_ID", Company_ID);
            // The adapter wraps the already-configured command, so the Fill below runs the same
            // procedure with the same @Company_ID parameter.
            SqlDataAdapter _adapter = new SqlDataAdapter(_comm);
            // Fill opens and closes a closed connection by itself. Because the connection is
            // opened here first, Fill leaves it open, which is why the explicit Close follows.
            _conn.Open();
            _adapter.Fill(_dataTable);
            _conn.Close();
            return _dataTable;
        }
        /// <summary>
        /// Sends one instance's properties to the UpdatePub_Company procedure, identified by
        /// Company_ID. The return value of ExecuteNonQuery is discarded, so the method gives the
        /// caller no sign of whether any row matched. Only the parameters listed below are passed:
        /// CustomerNo, the signatures, the public key and the two boolean flags are not sent.
        /// </summary>
        public static void UpdatePub_Company(Pub_Company company)
        {


            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand comm = new SqlCommand("UpdatePub_Company", conn);
            comm.CommandType = CommandType.StoredProcedure;
            // The target row comes from the instance's own Company_ID. An instance built with new
            // Pub_Company() and never read carries 0 here.
            comm.Parameters.AddWithValue("@Company_ID", company.Company_ID);
            // A null string is sent as DBNull, so the procedure receives SQL NULL for every empty
            // text field below.
            comm.Parameters.AddWithValue("@Company_Name", (object)company.Company_Name ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_LName", (object)company.Company_LName ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_Code", (object)company.Company_Code ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_Phone", (object)company.Company_Phone ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_Fax", (object)company.Company_Fax ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_EconomicCode", (object)company.Company_EconomicCode ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_EMail", (object)company.Company_EMail ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_Address", (object)company.Company_Address ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_LAddress", (object)company.Company_LAddress ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_WebSite", (object)company.Company_WebSite ?? DBNull.Value);
            // A null Int64? is sent as DBNull in the same way, so clearing a province or city
            // arrives as SQL NULL.
            comm.Parameters.AddWithValue("@Company_Province_Ref", (object)company.Company_Province_Ref ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_City_Ref", (object)company.Company_City_Ref ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_About", (object)company.Company_About ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_Manager", (object)company.Company_Manager ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_Picture", (object)company.Company_Picture ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_Facebook", (object)company.Company_Facebook ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_Twitter", (object)company.Company_Twitter ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_Instagram", (object)company.Company_Instagram ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_Telegram", (object)company.Company_Telegram ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_Google", (object)company.Company_Google ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_Aparat", (object)company.Company_Aparat ?? DBNull.Value);
            // Value-type properties are passed as they are, with no DBNull mapping. A latitude,
            // money unit, discount count or percent that was NULL when read, and therefore 0 in
            // the instance, arrives at the procedure as 0.
            comm.Parameters.AddWithValue("@Company_Latitude", company.Company_Latitude);
            comm.Parameters.AddWithValue("@Company_Longitude", company.Company_Longitude);
            comm.Parameters.AddWithValue("@Company_MoneyUnit", company.Company_MoneyUnit);
            comm.Parameters.AddWithValue("@Company_MaxRegDiscountPercent", company.Company_MaxRegDiscountPercent);
            comm.Parameters.AddWithValue("@Company_MaxRegDiscountCount", company.Company_MaxRegDiscountCount);
            // The separator goes out as a char value. If it was NULL when read, that value is
            // '\0', not NULL.
            comm.Parameters.AddWithValue("@Company_AssetSeparator", company.Company_AssetSeparator);
            comm.Parameters.AddWithValue("@Company_PasswordType", company.Company_PasswordType);
            comm.Parameters.AddWithValue("@Company_DefaultPassword", (object)company.Company_DefaultPassword ?? DBNull.Value);
            comm.Parameters.AddWithValue("@Company_TeacherPaymentPercent", company.Company_TeacherPaymentPercent);

            // The connection opens only after every parameter is in place, so a failure while
            // building parameters never opens one.
            conn.Open();
            comm.ExecuteNonQuery();
            conn.Close();


        }
        /// <summary>
        /// Runs SelectAllPub_Company without parameters and builds one instance per returned row,
        /// in the order the procedure gives them. No rows gives an empty list, not null. The
        /// columns are mapped in a different order from SelectPub_Company, which has no effect,
        /// since each is looked up by name.
        /// </summary>
        public static List<Pub_Company> SelectAllPub_Company()
        {
            List<Pub_Company> _companyL = new List<Pub_Company>();
            SqlConnection _conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand _comm = new SqlCommand("SelectAllPub_Company", _conn);
            _comm.CommandType = CommandType.StoredProcedure;
            _conn.Open();
            SqlDataReader _dataReader = _comm.ExecuteReader();
            // The loop runs until Read returns false, so every row is mapped. A new instance is
            // created per row, so values from one row can never carry into the next.
            while (_dataReader.Read())
            {
                Pub_Company _company = new Pub_Company();
                // As in the single-row readers, a NULL column leaves that row's property at its
                // default: false, 0, '\0' or null.
                if (_dataReader["Company_AttachmentFileNecessary"] != DBNull.Value)
                { _company.Company_AttachmentFileNecessary = System.Convert.ToBoolean(_dataReader["Company_AttachmentFileNecessary"]); }
                if (_dataReader["Company_AttendanceAllStudentsInSession"] != DBNull.Value)
                { _company.Company_AttendanceAllStudentsInSession = System.Convert.ToBoolean(_dataReader["Company_AttendanceAllStudentsInSession"]); }
                if (_dataReader["Company_TeacherPaymentPercent"] != DBNull.Value)
                { _company.Company_TeacherPaymentPercent = System.Convert.ToByte(_dataReader["Company_TeacherPaymentPercent"]); }
                if (_dataReader["Company_MoneyUnit"] != DBNull.Value)
                { _company.Company_MoneyUnit = System.Convert.ToByte(_dataReader["Company_MoneyUnit"]); }
                if (_dataReader["Company_PasswordType"] != DBNull.Value)
                { _company.Company_PasswordType = System.Convert.ToByte(_dataReader["Company_PasswordType"]); }
                if (_dataReader["Company_AssetSeparator"] != DBNull.Value)
                { _company.Company_AssetSeparator = System.Convert.ToChar(_dataReader["Company_AssetSeparator"]); }
                if (_dataReader["Company_MaxRegDiscountCount"] != DBNull.Value)
                { _company.Company_MaxRegDiscountCount = System.Convert.ToByte(_dataReader["Company_MaxRegDiscountCount"]); }
                if (_dataReader["Company_MaxRegDiscountPercent"] != DBNull.Value)
                { _company.Company_MaxRegDiscountPercent = System.Convert.ToDouble(_dataReader["Company_MaxRegDiscountPercent"]); }
                // Each row must return values in range for the conversions used. One CustomerNo
                // too large for Int32, or one out-of-range byte column, throws and stops the whole
                // list.
                if (_dataReader["Company_CustomerNo"] != DBNull.Value)
                { _company.Company_CustomerNo = System.Convert.ToInt32(_dataReader["Company_CustomerNo"]); }
                if (_dataReader["Company_Latitude"] != DBNull.Value)
                { _company.Company_Latitude = System.Convert.ToSingle(_dataReader["Company_Latitude"]); }
                if (_dataReader["Company_Longitude"] != DBNull.Value)
                { _company.Company_Longitude = System.Convert.ToSingle(_dataReader["Company_Longitude"]); }
                if (_dataReader["Company_ID"] != DBNull.Value)
                { _company.Company_ID = System.Convert.ToInt64(_dataReader["Company_ID"]); }
                if (_dataReader["Company_Province_Ref"] != DBNull.Value)
                { _company.Company_Province_Ref = System.Convert.ToInt64(_dataReader["Company_Province_Ref"]); }
                if (_dataReader["Company_City_Ref"] != DBNull.Value)
                { _company.Company_City_Ref = System.Convert.ToInt64(_dataReader["Company_City_Ref"]); }
                if (_dataReader["Company_Name"] != DBNull.Value)
                { _company.Company_Name = System.Convert.ToString(_dataReader["Company_Name"]); }
                if (_dataReader["Company_LName"] != DBNull.Value)
                { _company.Company_LName = System.Convert.ToString(_dataReader["Company_LName"]); }
                if (_dataReader["Company_Code"] != DBNull.Value)
                { _company.Company_Code = System.Convert.ToString(_dataReader["Company_Code"]); }
                if (_dataReader["Company_Phone"] != DBNull.Value)
                { _company.Company_Phone = System.Convert.ToString(_dataReader["Company_Phone"]); }
                if (_dataReader["Company_Fax"] != DBNull.Value)
                { _company.Company_Fax = System.Convert.ToString(_dataReader["Company_Fax"]); }
                if (_dataReader["Company_EconomicCode"] != DBNull.Value)
                { _company.Company_EconomicCode = System.Convert.ToString(_dataReader["Company_EconomicCode"]); }
                if (_dataReader["Company_Aparat"] != DBNull.Value)
                { _company.Company_Aparat = System.Convert.ToString(_dataReader["Company_Aparat"]); }
                if (_dataReader["Company_PublicKey"] != DBNull.Value)
                { _company.Company_PublicKey = System.Convert.ToString(_dataReader["Company_PublicKey"]); }
                if (_dataReader["Company_SignatureH"] != DBNull.Value)
                { _company.Company_SignatureH = System.Convert.ToString(_dataReader["Company_SignatureH"]); }
                if (_dataReader["Company_SignatureB"] != DBNull.Value)
                { _company.Company_SignatureB = System.Convert.ToString(_dataReader["Company_SignatureB"]); }
                if (_dataReader["Company_SignatureM"] != DBNull.Value)
                { _company.Company_SignatureM = System.Convert.ToString(_dataReader["Company_SignatureM"]); }
                if (_dataReader["Company_Picture"] != DBNull.Value)
                { _company.Company_Picture = System.Convert.ToString(_dataReader["Company_Picture"]); }
                if (_dataReader["Company_Facebook"] != DBNull.Value)
                { _company.Company_Facebook = System.Convert.ToString(_dataReader["Company_Facebook"]); }
                if (_dataReader["Company_Twitter"] != DBNull.Value)
                { _company.Company_Twitter = System.Convert.ToString(_dataReader["Company_Twitter"]); }
                if (_dataReader["Company_Instagram"] != DBNull.Value)
                { _company.Company_Instagram = System.Convert.ToString(_dataReader["Company_Instagram"]); }
                if (_dataReader["Company_Telegram"] != DBNull.Value)
                { _company.Company_Telegram = System.Convert.ToString(_dataReader["Company_Telegram"]); }
                if (_dataReader["Company_Google"] != DBNull.Value)
                { _company.Company_Google = System.Convert.ToString(_dataReader["Company_Google"]); }
                if (_dataReader["Company_EMail"] != DBNull.Value)
                { _company.Company_EMail = System.Convert.ToString(_dataReader["Company_EMail"]); }
                if (_dataReader["Company_Address"] != DBNull.Value)
                { _company.Company_Address = System.Convert.ToString(_dataReader["Company_Address"]); }
                if (_dataReader["Company_LAddress"] != DBNull.Value)
                { _company.Company_LAddress = System.Convert.ToString(_dataReader["Company_LAddress"]); }
                if (_dataReader["Company_WebSite"] != DBNull.Value)
                { _company.Company_WebSite = System.Convert.ToString(_dataReader["Company_WebSite"]); }
                if (_dataReader["Company_About"] != DBNull.Value)
                { _company.Company_About = System.Convert.ToString(_dataReader["Company_About"]); }
                if (_dataReader["Company_Manager"] != DBNull.Value)
                { _company.Company_Manager = System.Convert.ToString(_dataReader["Company_Manager"]); }
                if (_dataReader["Company_DefaultPassword"] != DBNull.Value)
                { _company.Company_DefaultPassword = System.Convert.ToString(_dataReader["Company_DefaultPassword"]); }
                // The instance is added only after all of its columns are mapped. The list is not
                // sorted or de-duplicated here.
                _companyL.Add(_company);
            }
            // Rows already mapped exist only in the local list, so nothing is returned unless the
            // loop finishes.
            _dataReader.Close();
            _conn.Close();
            return _companyL;
        }
        /// <summary>
        /// Runs the SelectUser_Company procedure, optionally filtered by user name, and maps the
        /// first row the way SelectPub_Company does. No row gives a blank instance with Company_ID
        /// 0.
        /// </summary>
        public static Pub_Company SelectUser_Company(string UserName = null)
        {
            Pub_Company pub_Company = new Pub_Company();
            SqlConnection _conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand _comm = new SqlCommand("SelectUser_Company", _conn);
            _comm.CommandType = CommandType.StoredProcedure;
            // Only null leaves @UserName out of the call entirely. An empty string "" is not null,
            // so it is sent as a parameter with that empty value.
            if (UserName != null)
                _comm.Parameters.AddWithValue("@UserName", UserName);
            _conn.Open();
            SqlDataReader reader = _comm.ExecuteReader();
            // Only the first row is used. If the procedure returns one row per matching company,
            // every company after the first is ignored.
            if (reader.Read())
            {
                if (reader["Company_AttachmentFileNecessary"] != DBNull.Value)
                { pub_Company.Company_AttachmentFileNecessary = System.Convert.ToBoolean(reader["Company_AttachmentFileNecessary"]); }
                if (reader["Company_AttendanceAllStudentsInSession"] != DBNull.Value)
                { pub_Company.Company_AttendanceAllStudentsInSession = System.Convert.ToBoolean(reader["Company_AttendanceAllStudentsInSession"]); }
                if (reader["Company_TeacherPaymentPercent"] != DBNull.Value)
                { pub_Company.Company_TeacherPaymentPercent = System.Convert.ToByte(reader["Company_TeacherPaymentPercent"]); }
                if (reader["Company_MoneyUnit"] != DBNull.Value)
                { pub_Company.Company_MoneyUnit = System.Convert.ToByte(reader["Company_MoneyUnit"]); }
                // The columns here are the full set mapped by SelectPub_Company, so this
                // procedure's result must carry all of them or the indexer throws.
                if (reader["Company_PasswordType"] != DBNull.Value)
                { pub_Company.Company_PasswordType = System.Convert.ToByte(reader["Company_PasswordType"]); }
                if (reader["Company_AssetSeparator"] != DBNull.Value)
                { pub_Company.Company_AssetSeparator = System.Convert.ToChar(reader["Company_AssetSeparator"]); }
                if (reader["Company_MaxRegDiscountCount"] != DBNull.Value)
                { pub_Company.Company_MaxRegDiscountCount = System.Convert.ToByte(reader["Company_MaxRegDiscountCount"]); }
                if (reader["Company_MaxRegDiscountPercent"] != DBNull.Value)
                { pub_Company.Company_MaxRegDiscountPercent = System.Convert.ToDouble(reader["Company_MaxRegDiscountPercent"]); }
                if (reader["Company_ID"] != DBNull.Value)
                { pub_Company.Company_ID = System.Convert.ToInt64(reader["Company_ID"]); }
                if (reader["Company_Province_Ref"] != DBNull.Value)
                { pub_Company.Company_Province_Ref = System.Convert.ToInt64(reader["Company_Province_Ref"]); }
                if (reader["Company_City_Ref"] != DBNull.Value)
                { pub_Company.Company_City_Ref = System.Convert.ToInt64(reader["Company_City_Ref"]); }
                if (reader["Company_Name"] != DBNull.Value)
                { pub_Company.Company_Name = System.Convert.ToString(reader["Company_Name"]); }
                if (reader["Company_LName"] != DBNull.Value)
                { pub_Company.Company_LName = System.Convert.ToString(reader["Company_LName"]); }
                if (reader["Company_Code"] != DBNull.Value)
                { pub_Company.Company_Code = System.Convert.ToString(reader["Company_Code"]); }
                if (reader["Company_Phone"] != DBNull.Value)
                { pub_Company.Company_Phone = System.Convert.ToString(reader["Company_Phone"]); }
                if (reader["Company_Fax"] != DBNull.Value)
                { pub_Company.Company_Fax = System.Convert.ToString(reader["Company_Fax"]); }
                if (reader["Company_EconomicCode"] != DBNull.Value)
                { pub_Company.Company_EconomicCode = System.Convert.ToString(reader["Company_EconomicCode"]); }
                if (reader["Company_Picture"] != DBNull.Value)
                { pub_Company.Company_Picture = System.Convert.ToString(reader["Company_Picture"]); }
                if (reader["Company_EMail"] != DBNull.Value)
                { pub_Company.Company_EMail = System.Convert.ToString(reader["Company_EMail"]); }
                if (reader["Company_Address"] != DBNull.Value)
                { pub_Company.Company_Address = System.Convert.ToString(reader["Company_Address"]); }
                if (reader["Company_LAddress"] != DBNull.Value)
                { pub_Company.Company_LAddress = System.Convert.ToString(reader["Company_LAddress"]); }
                if (reader["Company_WebSite"] != DBNull.Value)
                { pub_Company.Company_WebSite = System.Convert.ToString(reader["Company_WebSite"]); }
                if (reader["Company_About"] != DBNull.Value)
                { pub_Company.Company_About = System.Convert.ToString(reader["Company_About"]); }
                if (reader["Company_Manager"] != DBNull.Value)
                { pub_Company.Company_Manager = System.Convert.ToString(reader["Company_Manager"]); }
                if (reader["Company_Facebook"] != DBNull.Value)
                { pub_Company.Company_Facebook = System.Convert.ToString(reader["Company_Facebook"]); }
                if (reader["Company_Twitter"] != DBNull.Value)
                { pub_Company.Company_Twitter = System.Convert.ToString(reader["Company_Twitter"]); }
                if (reader["Company_Instagram"] != DBNull.Value)
                { pub_Company.Company_Instagram = System.Convert.ToString(reader["Company_Instagram"]); }
                if (reader["Company_Telegram"] != DBNull.Value)
                { pub_Company.Company_Telegram = System.Convert.ToString(reader["Company_Telegram"]); }
                if (reader["Company_Google"] != DBNull.Value)
                { pub_Company.Company_Google = System.Convert.ToString(reader["Company_Google"]); }
                if (reader["Company_Aparat"] != DBNull.Value)
                { pub_Company.Company_Aparat = System.Convert.ToString(reader["Company_Aparat"]); }
                if (reader["Company_Latitude"] != DBNull.Value)
                { pub_Company.Company_Latitude = System.Convert.ToSingle(reader["Company_Latitude"]); }
                if (reader["Company_Longitude"] != DBNull.Value)
                { pub_Company.Company_Longitude = System.Convert.ToSingle(reader["Company_Longitude"]); }
                if (reader["Company_DefaultPassword"] != DBNull.Value)
                { pub_Company.Company_DefaultPassword = System.Convert.ToString(reader["Company_DefaultPassword"]); }
                if (reader["Company_CustomerNo"] != DBNull.Value)
                { pub_Company.Company_CustomerNo = System.Convert.ToInt32(reader["Company_CustomerNo"]); }
                if (reader["Company_SignatureH"] != DBNull.Value)
                { pub_Company.Company_SignatureH = System.Convert.ToString(reader["Company_SignatureH"]); }
                if (reader["Company_SignatureB"] != DBNull.Value)
                { pub_Company.Company_SignatureB = System.Convert.ToString(reader["Company_SignatureB"]); }
                if (reader["Company_SignatureM"] != DBNull.Value)
                { pub_Company.Company_SignatureM = System.Convert.ToString(reader["Company_SignatureM"]); }
                if (reader["Company_PublicKey"] != DBNull.Value)
                { pub_Company.Company_PublicKey = System.Convert.ToString(reader["Company_PublicKey"]); }
            }
            // The reader is closed before the connection, and the instance returned holds plain
            // values only.
            reader.Close();
            _conn.Close();
            return pub_Company;
        }

        //این استور پروسیجر، لیست شرکت های که مشتری به آنها دسترسی دارد را باز می گرداند
        public static List<Pub_Company> Portal_SelectCustomerCompany(Guid Customer_UserID)
        {
            // Maps only Company_ID and Company_Name for each row returned for the given customer
            // id. All other properties stay at their defaults. Passing one of these instances to
            // UpdatePub_Company would therefore send nulls and zeros for every other field.
            List<Pub_Company> _companyL = new List<Pub_Company>();
            SqlConnection _conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand _comm = new SqlCommand("Portal_SelectCustomerCompany", _conn);
            _comm.CommandType = CommandType.StoredProcedure;
            // The Guid argument is sent with a type inferred by AddWithValue, which maps Guid to
            // uniqueidentifier.
            _comm.Parameters.AddWithValue("@Customer_UserID", Customer_UserID);
            _conn.Open();
            SqlDataReader _dataReader = _comm.ExecuteReader();
            // One new instance per row, and an empty list when the customer has no rows.
            while (_dataReader.Read())
            {
                Pub_Company _company = new Pub_Company();
                // Only these two columns need to exist in this procedure's result. Any other
                // columns it returns are ignored.
                if (_dataReader["Company_ID"] != DBNull.Value)
                { _company.Company_ID = System.Convert.ToInt64(_dataReader["Company_ID"]); }
                if (_dataReader["Company_Name"] != DBNull.Value)
                { _company.Company_Name = System.Convert.ToString(_dataReader["Company_Name"]); }
                // The list keeps the procedure's row order.
                _companyL.Add(_company);
            }
            _dataReader.Close();
            _conn.Close();
            return _companyL;
        }

        //این استور پروسیجر، اطلاعات شرکت فعلی  را باز می گرداند
        public static Pub_Company Portal_GetCompany()
        {
            // Runs Portal_GetCompany with no parameters, so which company row comes back is
            // decided entirely inside the procedure. It maps the same full column set as
            // SelectPub_Company, first row only. With no row, the caller gets a blank instance
            // with Company_ID 0.
            Pub_Company pub_Company = new Pub_Company();
            SqlConnection _conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand _comm = new SqlCommand("Portal_GetCompany", _conn);
            // No parameters are added before execution. Adding one here would also require the
            // procedure to accept it.
            _comm.CommandType = CommandType.StoredProcedure;

            _conn.Open();
            SqlDataReader reader = _comm.ExecuteReader();
            // Any extra rows beyond the first are dropped when the reader closes.
            if (reader.Read())
            {
                if (reader["Company_AttachmentFileNecessary"] != DBNull.Value)
                { pub_Company.Company_AttachmentFileNecessary = System.Convert.ToBoolean(reader["Company_AttachmentFileNecessary"]); }
                if (reader["Company_AttendanceAllStudentsInSession"] != DBNull.Value)
                { pub_Company.Company_AttendanceAllStudentsInSession = System.Convert.ToBoolean(reader["Company_AttendanceAllStudentsInSession"]); }
                if (reader["Company_TeacherPaymentPercent"] != DBNull.Value)
                { pub_Company.Company_TeacherPaymentPercent = System.Convert.ToByte(reader["Company_TeacherPaymentPercent"]); }
                if (reader["Company_MoneyUnit"] != DBNull.Value)
                { pub_Company.Company_MoneyUnit = System.Convert.ToByte(reader["Company_MoneyUnit"]); }
                if (reader["Company_PasswordType"] != DBNull.Value)
                { pub_Company.Company_PasswordType = System.Convert.ToByte(reader["Company_PasswordType"]); }
                if (reader["Company_AssetSeparator"] != DBNull.Value)
                { pub_Company.Company_AssetSeparator = System.Convert.ToChar(reader["Company_AssetSeparator"]); }
                if (reader["Company_MaxRegDiscountCount"] != DBNull.Value)
                { pub_Company.Company_MaxRegDiscountCount = System.Convert.ToByte(reader["Company_MaxRegDiscountCount"]); }
                if (reader["Company_MaxRegDiscountPercent"] != DBNull.Value)
                { pub_Company.Company_MaxRegDiscountPercent = System.Convert.ToDouble(reader["Company_MaxRegDiscountPercent"]); }
                // CustomerNo is read through Convert.ToInt32 as in the other full readers, so the
                // same overflow rule applies.
                if (reader["Company_CustomerNo"] != DBNull.Value)
                { pub_Company.Company_CustomerNo = System.Convert.ToInt32(reader["Company_CustomerNo"]); }
                if (reader["Company_Latitude"] != DBNull.Value)
                { pub_Company.Company_Latitude = System.Convert.ToSingle(reader["Company_Latitude"]); }
                if (reader["Company_Longitude"] != DBNull.Value)
                { pub_Company.Company_Longitude = System.Convert.ToSingle(reader["Company_Longitude"]); }
                if (reader["Company_ID"] != DBNull.Value)
                { pub_Company.Company_ID = System.Convert.ToInt64(reader["Company_ID"]); }
                if (reader["Company_Province_Ref"] != DBNull.Value)
                { pub_Company.Company_Province_Ref = System.Convert.ToInt64(reader["Company_Province_Ref"]); }
                if (reader["Company_City_Ref"] != DBNull.Value)
                { pub_Company.Company_City_Ref = System.Convert.ToInt64(reader["Company_City_Ref"]); }
                if (reader["Company_Name"] != DBNull.Value)
                { pub_Company.Company_Name = System.Convert.ToString(reader["Company_Name"]); }
                if (reader["Company_LName"] != DBNull.Value)
                { pub_Company.Company_LName = System.Convert.ToString(reader["Company_LName"]); }
                if (reader["Company_Code"] != DBNull.Value)
                { pub_Company.Company_Code = System.Convert.ToString(reader["Company_Code"]); }
                if (reader["Company_Phone"] != DBNull.Value)
                { pub_Company.Company_Phone = System.Convert.ToString(reader["Company_Phone"]); }
                if (reader["Company_Fax"] != DBNull.Value)
                { pub_Company.Company_Fax = System.Convert.ToString(reader["Company_Fax"]); }
                if (reader["Company_EconomicCode"] != DBNull.Value)
                { pub_Company.Company_EconomicCode = System.Convert.ToString(reader["Company_EconomicCode"]); }
                if (reader["Company_Aparat"] != DBNull.Value)
                { pub_Company.Company_Aparat = System.Convert.ToString(reader["Company_Aparat"]); }
                if (reader["Company_PublicKey"] != DBNull.Value)
                { pub_Company.Company_PublicKey = System.Convert.ToString(reader["Company_PublicKey"]); }
                if (reader["Company_SignatureH"] != DBNull.Value)
                { pub_Company.Company_SignatureH = System.Convert.ToString(reader["Company_SignatureH"]); }
                if (reader["Company_SignatureB"] != DBNull.Value)
                { pub_Company.Company_SignatureB = System.Convert.ToString(reader["Company_SignatureB"]); }
                if (reader["Company_SignatureM"] != DBNull.Value)
                { pub_Company.Company_SignatureM = System.Convert.ToString(reader["Company_SignatureM"]); }
                if (reader["Company_Picture"] != DBNull.Value)
                { pub_Company.Company_Picture = System.Convert.ToString(reader["Company_Picture"]); }
                if (reader["Company_Facebook"] != DBNull.Value)
                { pub_Company.Company_Facebook = System.Convert.ToString(reader["Company_Facebook"]); }
                if (reader["Company_Twitter"] != DBNull.Value)
                { pub_Company.Company_Twitter = System.Convert.ToString(reader["Company_Twitter"]); }
                if (reader["Company_Instagram"] != DBNull.Value)
                { pub_Company.Company_Instagram = System.Convert.ToString(reader["Company_Instagram"]); }
                if (reader["Company_Telegram"] != DBNull.Value)
                { pub_Company.Company_Telegram = System.Convert.ToString(reader["Company_Telegram"]); }
                if (reader["Company_Google"] != DBNull.Value)
                { pub_Company.Company_Google = System.Convert.ToString(reader["Company_Google"]); }
                if (reader["Company_EMail"] != DBNull.Value)
                { pub_Company.Company_EMail = System.Convert.ToString(reader["Company_EMail"]); }
                if (reader["Company_Address"] != DBNull.Value)
                { pub_Company.Company_Address = System.Convert.ToString(reader["Company_Address"]); }
                if (reader["Company_LAddress"] != DBNull.Value)
                { pub_Company.Company_LAddress = System.Convert.ToString(reader["Company_LAddress"]); }
                if (reader["Company_WebSite"] != DBNull.Value)
                { pub_Company.Company_WebSite = System.Convert.ToString(reader["Company_WebSite"]); }
                if (reader["Company_About"] != DBNull.Value)
                { pub_Company.Company_About = System.Convert.ToString(reader["Company_About"]); }
                if (reader["Company_Manager"] != DBNull.Value)
                { pub_Company.Company_Manager = System.Convert.ToString(reader["Company_Manager"]); }
                if (reader["Company_DefaultPassword"] != DBNull.Value)
                { pub_Company.Company_DefaultPassword = System.Convert.ToString(reader["Company_DefaultPassword"]); }
            }
            // Closing the reader first, then the connection, matches the order used by every
            // reader in this class.
            reader.Close();
            _conn.Close();
            return pub_Company;
        }
        //این استور پروسیجر، آمار شعب، دوره ها، اساتید  و دانشجویان یک شرکت را بر می گرداند
        public static Pub_Company Portal_CompanyStatistic(Int64 Company_ID, Int64? Branch_ID = null)
        {
            // Returns an instance carrying only the four counts from the first row of
            // Portal_CompanyStatistic. The passed Company_ID is not copied into the result, whose
            // Company_ID stays 0 along with every other company property.
            Pub_Company pub_Company = new Pub_Company();
            SqlConnection _conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand _comm = new SqlCommand("Portal_CompanyStatistic", _conn);
            _comm.CommandType = CommandType.StoredProcedure;
            _comm.Parameters.AddWithValue("@Company_ID", Company_ID);
            // A null Branch_ID leaves @Branch_ID out of the call rather than sending DBNull. For
            // example, Portal_CompanyStatistic(5) sends only @Company_ID = 5, while
            // Portal_CompanyStatistic(5, 2) sends both, with the branch boxed as an Int64.
            if (Branch_ID != null)
                _comm.Parameters.AddWithValue("@Branch_ID", Branch_ID);

            _conn.Open();
            SqlDataReader reader = _comm.ExecuteReader();
            // If the procedure returns no row, all four counts stay 0, which looks the same as a
            // company with nothing counted.
            if (reader.Read())
            {
                // Each count is read through Convert.ToInt64, so int and bigint columns both
                // convert. A NULL count is left at 0.
                if (reader["BranchCount"] != DBNull.Value)
                { pub_Company.BranchCount = System.Convert.ToInt64(reader["BranchCount"]); }
                if (reader["CourseCount"] != DBNull.Value)
                { pub_Company.CourseCount = System.Convert.ToInt64(reader["CourseCount"]); }
                if (reader["TeacherCount"] != DBNull.Value)
                { pub_Company.TeacherCount = System.Convert.ToInt64(reader["TeacherCount"]); }
                if (reader["StudentCount"] != DBNull.Value)
                { pub_Company.StudentCount = System.Convert.ToInt64(reader["StudentCount"]); }
            }
            // The counts are plain Int64 values on the returned instance, so closing the reader
            // and the connection here does not affect them.
            reader.Close();
            _conn.Close();
            return pub_Company;
        }
    }
}
