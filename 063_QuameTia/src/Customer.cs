/*
 * Holds one customer record and reads customer data from SQL Server through stored procedures
 * named after each method, using the DefaultConnection connection string. SelectAllCustomerCount
 * and SelectAllCustomer take the same company reference and the same optional filters, and each
 * adds a parameter only for a filter the caller supplies, so a count and a page of rows can be
 * requested with matching criteria. SelectAllCustomer maps every result row onto a new Customer,
 * skips DBNull columns, and reports the overall total through its ref argument. CanDeleteCustomer
 * returns the first value its procedure yields, as text. Every method opens its own connection and
 * closes it before returning.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;

namespace QuameTia
{
    /// <summary>
    /// Flat record whose property names match result-set column names one to one, so the readers
    /// below can copy each column by name into the property of the same name.
    /// </summary>
    public class Customer
    {

        /// <summary>
        /// Set by parsing the column's string form, so a value that Guid.Parse rejects throws
        /// FormatException and stops the whole read.
        /// </summary>
        public Guid Customer_UserID { get; set; }

        /// <summary>
        /// Non-nullable, so a DBNull Customer_Sex column leaves 0 here, and a caller cannot tell
        /// that apart from a stored 0; Customer_MarriageType and Customer_CompanyType behave the
        /// same way.
        /// </summary>
        public byte Customer_Sex { get; set; }

        public byte Customer_MarriageType { get; set; }

        /// <summary>
        /// Nullable, unlike the byte fields around it, so a DBNull column leaves it null instead of
        /// 0.
        /// </summary>
        public byte? Customer_Education_Status { get; set; }

        public byte Customer_CompanyType { get; set; }

        public DateTime? Customer_BirthDay { get; set; }

        /// <summary>
        /// Non-nullable, so a DBNull Customer_RegDate column leaves default(DateTime), while the
        /// nullable birth and marriage dates stay null.
        /// </summary>
        public DateTime Customer_RegDate { get; set; }

        public DateTime? Customer_MarriageDate { get; set; }

        /// <summary>
        /// Filled through Convert.ToString, so it arrives as text whatever the column's SQL type
        /// is, and numeric values are formatted with the current culture.
        /// </summary>
        public string Customer_Average { get; set; }

        public bool Customer_IsCompany { get; set; }

        /// <summary>
        /// Int64 key read from the Customer_ID column; it is 0 when that column is DBNull.
        /// </summary>
        public Int64 Customer_ID { get; set; }

        /// <summary>
        /// The only non-nullable reference, so a DBNull column gives 0 here, while the nullable
        /// references that follow stay null.
        /// </summary>
        public Int64 Customer_Company_Ref { get; set; }

        public Int64? Customer_Country_Ref { get; set; }

        public Int64? Customer_Religion_Ref { get; set; }

        public Int64? Customer_Job_Ref { get; set; }

        public Int64? Customer_Diploma_Ref { get; set; }

        public Int64? Customer_Province_Ref { get; set; }

        public Int64? Customer_City_Ref { get; set; }

        public Int64? Customer_Education_Ref { get; set; }

        public string Customer_FName { get; set; }

        public string Customer_LName { get; set; }

        public string Customer_LFName { get; set; }

        public string Customer_LLName { get; set; }

        public string Customer_Father { get; set; }

        public string Customer_Description { get; set; }

        public string Customer_Picture { get; set; }

        public string Customer_Barcode { get; set; }

        public string Customer_JobDeanery { get; set; }

        public string Customer_JobHistory { get; set; }

        public string Customer_JobPhone { get; set; }

        public string Customer_JobEmail { get; set; }

        public string Customer_JobAddress { get; set; }

        public string Customer_DiplomaYear { get; set; }

        public string Customer_University { get; set; }

        public string Customer_Address { get; set; }

        public string Customer_Email { get; set; }

        public string Customer_JobPlaceName { get; set; }

        public string Customer_JobPlaceType { get; set; }

        public string Customer_JobUnit { get; set; }

        public string Customer_Shsh { get; set; }

        public string Customer_SerialSh { get; set; }

        public string Customer_NCode { get; set; }

        public string Customer_BirthLocation { get; set; }

        public string Customer_ExportFrom { get; set; }

        public string Customer_PostalCode { get; set; }

        public string Customer_RFID { get; set; }

        public string Customer_Bank { get; set; }

        public string Customer_AccountNo { get; set; }

        public string Customer_CardNo { get; set; }

        public string Customer_Sheba { get; set; }

        public bool Customer_IsTeacher { get; set; }

        public bool Customer_Active { get; set; }

        public string Customer_InsuranceNo { get; set; }

        /// <summary>
        /// Held in a byte, so Convert.ToByte throws OverflowException for a stored value below 0 or
        /// above 255.
        /// </summary>
        public byte Customer_Children { get; set; }

        /// <summary>
        /// Company_Name, Company_LName, Job_Name, Education_Name and Diploma_Name are read by
        /// SelectAllCustomer from the same result row as the customer columns.
        /// </summary>
        public string Company_Name { get; set; }
        public string Company_LName { get; set; }
        public string Searchable { get; set; }
        public string Job_Name { get; set; }
        public string Education_Name { get; set; }
        public string Diploma_Name { get; set; }
        public string Customer_Password { get; set; }

        public static int SelectAllCustomerCount(long Customer_Company_Ref, string Keyword = null, bool? Customer_Active = null, byte? Customer_MarriageType = null, byte? Customer_Sex = null, bool? Customer_IsTeacher = null, string Customer_RFID = null, long ? CustomerOrgLevelRel_OrgLevel_Ref = null)
        {
            // Stays 0 when the procedure returns no row.
            Int32 Count = 0;
            SqlConnection Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Command = new SqlCommand("SelectAllCustomerCount", Connection);
            Command.CommandType = CommandType.StoredProcedure;

            Command.Parameters.AddWithValue("@Customer_Company_Ref", Customer_Company_Ref);
            // Only a null reference leaves the parameter out; any non-null string is sent as
            // given.
            if (Keyword != null)
            {
                Command.Parameters.AddWithValue("@Keyword", Keyword);
            }

            // HasValue is true here, so the boxed nullable carries a plain bool into the
            // parameter.
            if (Customer_Active.HasValue)
            {
                Command.Parameters.AddWithValue("@Customer_Active", Customer_Active);
            }

            if (Customer_MarriageType.HasValue)
            {
                Command.Parameters.AddWithValue("@Customer_MarriageType", Customer_MarriageType);
            }

            if (Customer_Sex.HasValue)
            {
                Command.Parameters.AddWithValue("@Customer_Sex", Customer_Sex);
            }

            if (Customer_IsTeacher.HasValue)
            {
                Command.Parameters.AddWithValue("@Customer_IsTeacher", Customer_IsTeacher);
            }
            if (Customer_RFID != null)
            {
                Command.Parameters.AddWithValue("@Customer_RFID", Customer_RFID);
            }

            if (CustomerOrgLevelRel_OrgLevel_Ref.HasValue)
            {
                Command.Parameters.AddWithValue("@CustomerOrgLevelRel_OrgLevel_Ref", CustomerOrgLevelRel_OrgLevel_Ref);
            }
            // The connection opens only once the command is fully built, so it is held just for
            // the query itself.
            Connection.Open();

            SqlDataReader DataReader = Command.ExecuteReader();
            // Only the first column of the first row is read, and further rows or columns are
            // ignored; Convert.ToInt32 throws if that value is DBNull.
            if (DataReader.Read())
            {
                Count = Convert.ToInt32(DataReader[0]);
            }

            // The reader is closed before the connection because the reader still uses the
            // connection while it is open.
            DataReader.Close();
            Connection.Close();
            return Count;
        }

        public static List<Customer> SelectAllCustomer(int PageNo, int RowCount, ref int TotalCount, long Customer_Company_Ref, string Keyword = null, bool? Customer_Active = null, byte? Customer_MarriageType = null, byte? Customer_Sex = null, bool? Customer_IsTeacher = null, string OrderColumn = null, string Customer_RFID = null, long?  CustomerOrgLevelRel_OrgLevel_Ref =  null)
        {
            List<Customer> Customers = new List<Customer>();
            SqlConnection Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Command = new SqlCommand("SelectAllCustomer", Connection);
            Command.CommandType = CommandType.StoredProcedure;
            Command.Parameters.AddWithValue("@Customer_Company_Ref", Customer_Company_Ref);
            if (Keyword != null)
            {
                Command.Parameters.AddWithValue("@Keyword", Keyword);
            }

            if (Customer_Active.HasValue)
            {
                Command.Parameters.AddWithValue("@Customer_Active", Customer_Active);
            }

            if (Customer_MarriageType.HasValue)
            {
                Command.Parameters.AddWithValue("@Customer_MarriageType", Customer_MarriageType);
            }

            if (Customer_Sex.HasValue)
            {
                Command.Parameters.AddWithValue("@Customer_Sex", Customer_Sex);
            }

            if (Customer_IsTeacher.HasValue)
            {
                Command.Parameters.AddWithValue("@Customer_IsTeacher", Customer_IsTeacher);
            }

            // Sent as a plain parameter value; the procedure decides which sort it selects.
            if (OrderColumn != null)
            {
                Command.Parameters.AddWithValue("@OrderColumn", OrderColumn);
            }
            if (Customer_RFID != null)
            {
                Command.Parameters.AddWithValue("@Customer_RFID", Customer_RFID);
            }
            if (CustomerOrgLevelRel_OrgLevel_Ref.HasValue)
            {
                Command.Parameters.AddWithValue("@CustomerOrgLevelRel_OrgLevel_Ref", CustomerOrgLevelRel_OrgLevel_Ref);
            }
            // The paging values are sent on every call, unlike the optional filters above.
            Command.Parameters.AddWithValue("@PageNo", PageNo);
            Command.Parameters.AddWithValue("@RowCount", RowCount);
            Connection.Open();
            SqlDataReader dataReader = Command.ExecuteReader();
            // Builds one Customer per result row, in the order the procedure returns them.
            while (dataReader.Read())
            {
                Customer UC = new Customer();
                // Every column below is read by name, so the result set must contain each of these
                // columns even when its value is DBNull; a column that is absent makes the indexer
                // throw IndexOutOfRangeException.
                if (dataReader["Customer_UserID"] != DBNull.Value)
                {
                    UC.Customer_UserID = Guid.Parse(dataReader["Customer_UserID"].ToString());
                }

                // Each block copies a column only when it is not DBNull, so a null column leaves
                // the property at its type's default: 0 or false for non-nullable values, null for
                // nullable values and strings.
                if (dataReader["Customer_Sex"] != DBNull.Value)
                {
                    UC.Customer_Sex = System.Convert.ToByte(dataReader["Customer_Sex"]);
                }

                if (dataReader["Customer_MarriageType"] != DBNull.Value)
                {
                    UC.Customer_MarriageType = System.Convert.ToByte(dataReader["Customer_MarriageType"]);
                }

                // Customer_Education_Status is nullable, so DBNull keeps it null, whereas the
                // non-nullable byte fields above would read 0.
                if (dataReader["Customer_Education_Status"] != DBNull.Value)
                {
                    UC.Customer_Education_Status = System.Convert.ToByte(dataReader["Customer_Education_Status"]);
                }

                if (dataReader["Customer_CompanyType"] != DBNull.Value)
                {
                    UC.Customer_CompanyType = System.Convert.ToByte(dataReader["Customer_CompanyType"]);
                }

                if (dataReader["Customer_BirthDay"] != DBNull.Value)
                {
                    UC.Customer_BirthDay = System.Convert.ToDateTime(dataReader["Customer_BirthDay"]);
                }

                // Customer_RegDate is not nullable, so a DBNull value leaves default(DateTime).
                if (dataReader["Customer_RegDate"] != DBNull.Value)
                {
                    UC.Customer_RegDate = System.Convert.ToDateTime(dataReader["Customer_RegDate"]);
                }

                if (dataReader["Customer_MarriageDate"] != DBNull.Value)
                {
                    UC.Customer_MarriageDate = System.Convert.ToDateTime(dataReader["Customer_MarriageDate"]);
                }

                // Convert.ToString turns any column type into text; the current culture formats
                // numeric columns.
                if (dataReader["Customer_Average"] != DBNull.Value)
                {
                    UC.Customer_Average = System.Convert.ToString(dataReader["Customer_Average"]);
                }

                // Convert.ToBoolean takes a bit column directly and maps a nonzero numeric column
                // to true.
                if (dataReader["Customer_IsCompany"] != DBNull.Value)
                {
                    UC.Customer_IsCompany = System.Convert.ToBoolean(dataReader["Customer_IsCompany"]);
                }

                if (dataReader["Customer_IsTeacher"] != DBNull.Value)
                {
                    UC.Customer_IsTeacher = System.Convert.ToBoolean(dataReader["Customer_IsTeacher"]);
                }

                if (dataReader["Customer_Active"] != DBNull.Value)
                {
                    UC.Customer_Active = System.Convert.ToBoolean(dataReader["Customer_Active"]);
                }

                if (dataReader["Customer_ID"] != DBNull.Value)
                {
                    UC.Customer_ID = System.Convert.ToInt64(dataReader["Customer_ID"]);
                }

                // Customer_Company_Ref is the only non-nullable reference, so DBNull gives 0 here,
                // while the nullable references below stay null.
                if (dataReader["Customer_Company_Ref"] != DBNull.Value)
                {
                    UC.Customer_Company_Ref = System.Convert.ToInt64(dataReader["Customer_Company_Ref"]);
                }

                if (dataReader["Customer_Country_Ref"] != DBNull.Value)
                {
                    UC.Customer_Country_Ref = System.Convert.ToInt64(dataReader["Customer_Country_Ref"]);
                }

                if (dataReader["Customer_Religion_Ref"] != DBNull.Value)
                {
                    UC.Customer_Religion_Ref = System.Convert.ToInt64(dataReader["Customer_Religion_Ref"]);
                }

                if (dataReader["Customer_Job_Ref"] != DBNull.Value)
                {
                    UC.Customer_Job_Ref = System.Convert.ToInt64(dataReader["Customer_Job_Ref"]);
                }

                if (dataReader["Customer_Diploma_Ref"] != DBNull.Value)
                {
                    UC.Customer_Diploma_Ref = System.Convert.ToInt64(dataReader["Customer_Diploma_Ref"]);
                }

                if (dataReader["Customer_Province_Ref"] != DBNull.Value)
                {
                    UC.Customer_Province_Ref = System.Convert.ToInt64(dataReader["Customer_Province_Ref"]);
                }

                if (dataReader["Customer_City_Ref"] != DBNull.Value)
                {
                    UC.Customer_City_Ref = System.Convert.ToInt64(dataReader["Customer_City_Ref"]);
                }

                if (dataReader["Customer_Education_Ref"] != DBNull.Value)
                {
                    UC.Customer_Education_Ref = System.Convert.ToInt64(dataReader["Customer_Education_Ref"]);
                }

                if (dataReader["Customer_FName"] != DBNull.Value)
                {
                    UC.Customer_FName = System.Convert.ToString(dataReader["Customer_FName"]);
                }

                if (dataReader["Customer_LName"] != DBNull.Value)
                {
                    UC.Customer_LName = System.Convert.ToString(dataReader["Customer_LName"]);
                }

                if (dataReader["Customer_LFName"] != DBNull.Value)
                {
                    UC.Customer_LFName = System.Convert.ToString(dataReader["Customer_LFName"]);
                }

                if (dataReader["Customer_LLName"] != DBNull.Value)
                {
                    UC.Customer_LLName = System.Convert.ToString(dataReader["Customer_LLName"]);
                }

                if (dataReader["Customer_Father"] != DBNull.Value)
                {
                    UC.Customer_Father = System.Convert.ToString(dataReader["Customer_Father"]);
                }

                if (dataReader["Customer_Description"] != DBNull.Value)
                {
                    UC.Customer_Description = System.Convert.ToString(dataReader["Customer_Description"]);
                }

                if (dataReader["Customer_Picture"] != DBNull.Value)
                {
                    UC.Customer_Picture = System.Convert.ToString(dataReader["Customer_Picture"]);
                }
                // Customer_RFID sits between Picture and Barcode; the order of these blocks makes
                // no difference because each column is looked up by name.
                if (dataReader["Customer_RFID"] != DBNull.Value)
                {
                    UC.Customer_RFID = System.Convert.ToString(dataReader["Customer_RFID"]);
                }

                if (dataReader["Customer_Barcode"] != DBNull.Value)
                {
                    UC.Customer_Barcode = System.Convert.ToString(dataReader["Customer_Barcode"]);
                }

                if (dataReader["Customer_JobDeanery"] != DBNull.Value)
                {
                    UC.Customer_JobDeanery = System.Convert.ToString(dataReader["Customer_JobDeanery"]);
                }

                if (dataReader["Customer_JobHistory"] != DBNull.Value)
                {
                    UC.Customer_JobHistory = System.Convert.ToString(dataReader["Customer_JobHistory"]);
                }

                if (dataReader["Customer_JobPhone"] != DBNull.Value)
                {
                    UC.Customer_JobPhone = System.Convert.ToString(dataReader["Customer_JobPhone"]);
                }

                if (dataReader["Customer_JobEmail"] != DBNull.Value)
                {
                    UC.Customer_JobEmail = System.Convert.ToString(dataReader["Customer_JobEmail"]);
                }

                if (dataReader["Customer_JobAddress"] != DBNull.Value)
                {
                    UC.Customer_JobAddress = System.Convert.ToString(dataReader["Customer_JobAddress"]);
                }

                if (dataReader["Customer_DiplomaYear"] != DBNull.Value)
                {
                    UC.Customer_DiplomaYear = System.Convert.ToString(dataReader["Customer_DiplomaYear"]);
                }

                if (dataReader["Customer_University"] != DBNull.Value)
                {
                    UC.Customer_University = System.Convert.ToString(dataReader["Customer_University"]);
                }

                if (dataReader["Customer_Address"] != DBNull.Value)
                {
                    UC.Customer_Address = System.Convert.ToString(dataReader["Customer_Address"]);
                }

                if (dataReader["Customer_Email"] != DBNull.Value)
                {
                    UC.Customer_Email = System.Convert.ToString(dataReader["Customer_Email"]);
                }

                if (dataReader["Customer_JobPlaceName"] != DBNull.Value)
                {
                    UC.Customer_JobPlaceName = System.Convert.ToString(dataReader["Customer_JobPlaceName"]);
                }

                if (dataReader["Customer_JobPlaceType"] != DBNull.Value)
                {
                    UC.Customer_JobPlaceType = System.Convert.ToString(dataReader["Customer_JobPlaceType"]);
                }

                if (dataReader["Customer_JobUnit"] != DBNull.Value)
                {
                    UC.Customer_JobUnit = System.Convert.ToString(dataReader["Customer_JobUnit"]);
                }

                if (dataReader["Customer_Shsh"] != DBNull.Value)
                {
                    UC.Customer_Shsh = System.Convert.ToString(dataReader["Customer_Shsh"]);
                }

                if (dataReader["Customer_SerialSh"] != DBNull.Value)
                {
                    UC.Customer_SerialSh = System.Convert.ToString(dataReader["Customer_SerialSh"]);
                }

                if (dataReader["Customer_NCode"] != DBNull.Value)
                {
                    UC.Customer_NCode = System.Convert.ToString(dataReader["Customer_NCode"]);
                }

                if (dataReader["Customer_BirthLocation"] != DBNull.Value)
                {
                    UC.Customer_BirthLocation = System.Convert.ToString(dataReader["Customer_BirthLocation"]);
                }

                if (dataReader["Customer_ExportFrom"] != DBNull.Value)
                {
                    UC.Customer_ExportFrom = System.Convert.ToString(dataReader["Customer_ExportFrom"]);
                }

                if (dataReader["Customer_PostalCode"] != DBNull.Value)
                {
                    UC.Customer_PostalCode = System.Convert.ToString(dataReader["Customer_PostalCode"]);
                }

                if (dataReader["Customer_Bank"] != DBNull.Value)
                {
                    UC.Customer_Bank = System.Convert.ToString(dataReader["Customer_Bank"]);
                }

                if (dataReader["Customer_AccountNo"] != DBNull.Value)
                {
                    UC.Customer_AccountNo = System.Convert.ToString(dataReader["Customer_AccountNo"]);
                }

                if (dataReader["Customer_CardNo"] != DBNull.Value)
                {
                    UC.Customer_CardNo = System.Convert.ToString(dataReader["Customer_CardNo"]);
                }

                if (dataReader["Customer_Sheba"] != DBNull.Value)
                {
                    UC.Customer_Sheba = System.Convert.ToString(dataReader["Customer_Sheba"]);
                }

                if (dataReader["Customer_InsuranceNo"] != DBNull.Value)
                {
                    UC.Customer_InsuranceNo = System.Convert.ToString(dataReader["Customer_InsuranceNo"]);
                }

                // Convert.ToByte throws OverflowException when Customer_Children is outside 0 to
                // 255, and that ends the whole read.
                if (dataReader["Customer_Children"] != DBNull.Value)
                {
                    UC.Customer_Children = System.Convert.ToByte(dataReader["Customer_Children"]);
                }
                // The name columns come from the same row as the customer columns, so the
                // procedure must return them as well.
                if (dataReader["Job_Name"] != DBNull.Value)
                {
                    UC.Job_Name = System.Convert.ToString(dataReader["Job_Name"]);
                }

                if (dataReader["Diploma_Name"] != DBNull.Value)
                {
                    UC.Diploma_Name = System.Convert.ToString(dataReader["Diploma_Name"]);
                }

                if (dataReader["Education_Name"] != DBNull.Value)
                {
                    UC.Education_Name = System.Convert.ToString(dataReader["Education_Name"]);
                }

                if (dataReader["Company_Name"] != DBNull.Value)
                {
                    UC.Company_Name = System.Convert.ToString(dataReader["Company_Name"]);
                }

                if (dataReader["Company_LName"] != DBNull.Value)
                {
                    UC.Company_LName = System.Convert.ToString(dataReader["Company_LName"]);
                }
                UC.Customer_Password = "";
                MembershipUser myObject = Membership.GetUser(UC.Customer_UserID);
                if (myObject != null)
                {
                    if (myObject.IsLockedOut)
                    {
                        myObject.UnlockUser();
                    }
                    UC.Customer_Password = myObject.GetPassword();

                }

                // TotalCount is overwritten by every row that carries it, so when rows differ the
                // last row's value wins. If no row is read, TotalCount keeps the value the caller
                // passed in.
                if (dataReader["TotalCount"] != DBNull.Value)
                {
                    TotalCount = System.Convert.ToInt32(dataReader["TotalCount"]);
                }

                Customers.Add(UC);
            }
            dataReader.Close();
            Connection.Close();

            // A total of zero empties the list even when rows were read. Example: three rows with
            // TotalCount 0 give an empty list; three rows with TotalCount 40 give three customers
            // and TotalCount 40. Rows whose TotalCount is DBNull throughout, with the caller
            // passing 0, also end up empty.
            if (TotalCount == 0)
            {
                Customers.Clear();
            }

            return Customers;
        }

        /// <summary>
        /// Runs CanDeleteCustomer for one customer and returns the first column of the first row as
        /// text; the procedure gives the text its meaning. When no row comes back, the initial
        /// Message value is returned.
        /// </summary>
        public static string CanDeleteCustomer(long Customer_ID)
        {
            string Message = "";
            SqlConnection Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Command = new SqlCommand("CanDeleteCustomer", Connection);
            Command.CommandType = CommandType.StoredProcedure;

            Command.Parameters.AddWithValue("@Customer_ID", Customer_ID);

            Connection.Open();

            SqlDataReader DataReader = Command.ExecuteReader();
            // Only the first row's first column is read, and extra rows or columns are ignored.
            if (DataReader.Read())
            {
                Message = System.Convert.ToString(DataReader[0]);
            }

            DataReader.Close();
            Connection.Close();
            return Message;
        }
    }
}
