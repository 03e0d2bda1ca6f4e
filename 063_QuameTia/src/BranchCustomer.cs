/*
 * Reads customers linked to branches from SQL Server stored procedures and turns the rows into
 * BranchCustomer objects, DataTables, counts or single answers. Each static method builds its own
 * connection from the DefaultConnection connection string and calls the stored procedure of the
 * same name. It always sends the required arguments, and sends each optional filter only when the
 * caller gave a non-null value, then reads the result and closes the reader and the connection.
 * The paged list readers report the overall row count through a ref TotalCount, and each pairs
 * with a Count or DT method that takes the same filters. Several readers also look up each row's
 * Customer_UserID in ASP.NET Membership to fill Customer_Password, and they unlock locked-out
 * accounts along the way.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.ApplicationServices;
using System.Data.SqlClient;
using System.Data;

using QuameTia;

namespace QuameTia
{
    /// <summary>
    /// Carrier for one result row, plus the static readers that produce it. Instances have no
    /// behaviour of their own. Every property is a plain auto-property, and the readers set one
    /// only when its column is not DBNull, so an unset property keeps the CLR default for its type:
    /// null, 0, false, Guid.Empty or DateTime.MinValue. The readers fill different subsets of
    /// properties, so which ones hold data depends on the method that created the object.
    /// </summary>
    public class BranchCustomer
    {

        #region Properties

        /// <summary>
        /// Stays 0 when the row gives no value. A caller also sees 0 from
        /// SelectBranchCustomerByCode when no row matches, because that method then returns a new,
        /// unfilled object instead of null.
        /// </summary>
        public long Customer_ID { get; set; }
        /// <summary>
        /// This property is not nullable, so a null Customer_Company_Ref column leaves it at 0. The
        /// readers never assign null to value-type properties; they simply skip the assignment.
        /// </summary>
        public long Customer_Company_Ref { get; set; }
        /// <summary>
        /// The Ref properties declared as Nullable&lt;long&gt; keep null for a null column. Plain
        /// long or byte properties such as Customer_Company_Ref or Customer_Sex keep 0 instead, so
        /// for those, callers cannot tell a stored 0 from a missing value.
        /// </summary>
        public Nullable<long> Customer_Country_Ref { get; set; }
        public Nullable<long> Customer_Religion_Ref { get; set; }
        public Nullable<long> Customer_Province_Ref { get; set; }
        public Nullable<long> Customer_City_Ref { get; set; }
        public Nullable<long> Customer_Education_Ref { get; set; }
        public Nullable<long> Customer_Job_Ref { get; set; }
        public Nullable<long> Customer_Diploma_Ref { get; set; }
        /// <summary>
        /// String properties are assigned through Convert.ToString only when the column is not
        /// DBNull. A null column therefore leaves the property null, not an empty string, and code
        /// that concatenates, trims or compares these values must allow for null.
        /// </summary>
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_LFName { get; set; }
        public string Customer_LLName { get; set; }
        public string Customer_Father { get; set; }
        public string Customer_Shsh { get; set; }
        public string Customer_SerialSh { get; set; }
        /// <summary>
        /// SelectBranchCustomerByNCode sends this value as its lookup key and returns every
        /// matching row as a list rather than a single object.
        /// </summary>
        public string Customer_NCode { get; set; }
        /// <summary>
        /// Nullable, so a customer with no stored birthday keeps null here.
        /// SelectTodayBranchCustomerBirthday takes the date to match as a separate DateTime
        /// argument and leaves the comparison to its procedure.
        /// </summary>
        public Nullable<DateTime> Customer_BirthDay { get; set; }
        public string Customer_BirthLocation { get; set; }
        public string Customer_ExportFrom { get; set; }
        /// <summary>
        /// Filled with Convert.ToByte, which throws OverflowException when the stored value lies
        /// outside 0 to 255, for example 300 or -1. The same holds for Customer_MarriageType,
        /// Customer_CompanyType, CustomerBranchRel_Kind and Customer_Children. A null column leaves
        /// 0.
        /// </summary>
        public byte Customer_Sex { get; set; }
        public string Customer_PostalCode { get; set; }
        public string Customer_Address { get; set; }
        public byte Customer_MarriageType { get; set; }
        public string Customer_Email { get; set; }
        /// <summary>
        /// Not nullable, so a null Customer_RegDate column leaves DateTime.MinValue here rather
        /// than null. Code that formats or compares this date sees that minimum value for customers
        /// whose row carried no registration date.
        /// </summary>
        public DateTime Customer_RegDate { get; set; }
        /// <summary>
        /// The key used to find the membership account. It is parsed from the column's string form
        /// with Guid.Parse. A null column leaves Guid.Empty, and the readers that fill
        /// Customer_Password still pass that Guid.Empty to Membership.GetUser.
        /// </summary>
        public Guid Customer_UserID { get; set; }
        public Boolean Customer_IsCompany { get; set; }
        public Boolean Customer_Active { get; set; }
        /// <summary>
        /// SelectAllBranchCustomer also accepts this value as an optional filter and sends it only
        /// when it is not null.
        /// </summary>
        public string Customer_RFID { get; set; }
        public string Customer_JobPlaceName { get; set; }
        public string Customer_JobPlaceType { get; set; }
        public string Customer_JobUnit { get; set; }
        public string Customer_JobDeanery { get; set; }
        public string Customer_JobHistory { get; set; }
        public string Customer_JobPhone { get; set; }
        public string Customer_JobEmail { get; set; }
        public string Customer_JobAddress { get; set; }
        /// <summary>
        /// A nullable byte, so unlike Customer_Sex, a null column stays null. The report methods
        /// accept a matching optional Customer_Education_Status filter, which they send as tinyint.
        /// </summary>
        public Nullable<byte> Customer_Education_Status { get; set; }
        public string Customer_DiplomaYear { get; set; }
        public string Customer_University { get; set; }
        /// <summary>
        /// No column feeds this property. SelectAllBranchCustomer, SelectBranchCustomer,
        /// SelectBranchCustomerByNCode and SelectBranchCustomerByCode first set it to an empty
        /// string. They then overwrite it with MembershipUser.GetPassword() when Membership.GetUser
        /// finds an account. The other readers never touch it, so it stays null there.
        /// </summary>
        public string Customer_Password { get; set; }
        /// <summary>
        /// Held as text. The readers copy it with Convert.ToString, which formats non-string values
        /// with the current culture. If the column is numeric, a stored 17.5 could come back as
        /// "17,5" under a culture that uses a decimal comma. The report filters also take it as a
        /// string.
        /// </summary>
        public string Customer_Average { get; set; }
        public string Customer_Description { get; set; }
        public Nullable<DateTime> Customer_MarriageDate { get; set; }
        public string Customer_Picture { get; set; }
        public string Customer_Barcode { get; set; }
        public string Customer_Bank { get; set; }
        public string Customer_AccountNo { get; set; }
        public string Customer_CardNo { get; set; }
        public string Customer_Sheba { get; set; }
        public byte Customer_CompanyType { get; set; }
        public Boolean Customer_IsTeacher { get; set; }
        public string Customer_InsuranceNo { get; set; }
        /// <summary>
        /// A count read with Convert.ToByte. It is 0 both for a stored 0 and for a null column.
        /// </summary>
        public byte Customer_Children { get; set; }
        public string Customer_Phone { get; set; }
        /// <summary>
        /// Among the readers here, only SelectAllBranchCustomerReport assigns this property, so
        /// objects from the other methods leave it null.
        /// </summary>
        public string Customer_Mobile { get; set; }


        /// <summary>
        /// From here on, the properties hold values joined onto the customer row: the owning
        /// company and branch names, the customer-to-branch relation row (CustomerBranchRel_*), its
        /// customer group, and display names of related rows. The same per-row mapping fills these
        /// and the customer columns above, from one result row.
        /// </summary>
        public string Company_Name { get; set; }
        public string Company_LName { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }
        /// <summary>
        /// The relation-level code. SelectBranchCustomerByCode looks up a customer by this value
        /// together with the branch and the relation kind. The report methods accept it as an
        /// optional filter, sent as nvarchar text.
        /// </summary>
        public string CustomerBranchRel_Code { get; set; }
        /// <summary>
        /// A long, read with Convert.ToInt64 and left at 0 when the column is null.
        /// </summary>
        public long CustomerBranchRel_AccCode { get; set; }
        /// <summary>
        /// The primary key of the relation row. CanDeleteBranchCustomer takes this value as its
        /// only argument.
        /// </summary>
        public long CustomerBranchRel_ID { get; set; }
        public long CustomerBranchRel_Customer_Ref { get; set; }
        public long CustomerBranchRel_Branch_Ref { get; set; }
        public long CustomerBranchRel_CustomerGroup_Ref { get; set; }
        public Nullable<long> CustomerBranchRel_Reagent_Ref { get; set; }
        public Nullable<long> CustomerBranchRel_Visitor_Ref { get; set; }
        public Nullable<long> CustomerBranchRel_MarketingType_Ref { get; set; }
        public Nullable<long> CustomerBranchRel_Organization_Ref { get; set; }
        /// <summary>
        /// The relation kind, as a byte. Most methods take it as Nullable&lt;byte&gt;, but
        /// SelectAllBranchCustomer takes it as a string and passes the text through, so any
        /// conversion to the procedure's parameter type happens on the SQL Server side.
        /// </summary>
        public byte CustomerBranchRel_Kind { get; set; }
        public Boolean CustomerBranchRel_Ok { get; set; }
        public Boolean CustomerBranchRel_FromWeb { get; set; }
        /// <summary>
        /// Filled from the CustomerGroup_ID column, separately from
        /// CustomerBranchRel_CustomerGroup_Ref. Both are plain longs that stay 0 when their column
        /// is null, and each reader sets them independently.
        /// </summary>
        public long CustomerGroup_ID { get; set; }
        /// <summary>
        /// Nullable, so a group with no parent keeps null rather than 0.
        /// </summary>
        public Nullable<long> CustomerGroup_Parent_Ref { get; set; }
        public string CustomerGroup_Name { get; set; }
        /// <summary>
        /// Only SelectAllBranchCustomer, SelectBranchCustomer, SelectBranchCustomerByNCode and
        /// SelectBranchCustomerByCode assign the Reagent, Visitor, MarketingType, Job, Diploma and
        /// Education name properties. The report, teacher and birthday readers leave them null.
        /// </summary>
        public string Reagent_FName { get; set; }
        public string Reagent_LName { get; set; }
        public string Visitor_FName { get; set; }
        public string Visitor_LName { get; set; }
        public string MarketingType_Name { get; set; }
        public string Job_Name { get; set; }
        public string Education_Name { get; set; }
        public string Diploma_Name { get; set; }

        #endregion


        #region GET


        /// <summary>
        /// Returns one page of a company's branch customers, optionally narrowed by branch, keyword
        /// and the other filters, and writes the overall match count into TotalCount.
        /// Customer_Company_Ref, Keyword, IncludeOrgLevelType, PageNo and RowCount are always sent.
        /// Every other argument reaches the procedure only when it is not null, so a null argument
        /// means no filter. Each returned object also carries Customer_Password taken from
        /// Membership.
        /// </summary>
        public static List<BranchCustomer> SelectAllBranchCustomer(int PageNo, int RowCount, ref int TotalCount, long Customer_Company_Ref,
            Nullable<long> CustomerBranchRel_Branch_Ref = null, string Keyword = "", Nullable<Boolean> CustomerBranchRel_Ok = null, string CustomerBranchRel_Kind = null,
            Nullable<byte> OrgLevel_Type = null, Nullable<Boolean> Customer_IsCompany = null, Nullable<long> CustomerGroup_ID = null, Nullable<Boolean> Customer_Active = null,
            Nullable<long> Customer_Education_Ref = null, Nullable<long> CustomerBranchRel_MarketingType_Ref = null, Nullable<byte> Customer_MarriageType = null, Nullable<byte> Customer_Sex = null,
            string OrderColumn = null, string Customer_RFID = null, Nullable<long> Statement_EmployType_Ref = null, bool IncludeOrgLevelType = true)
        {
            // Collects one object per row read. It stays empty if the procedure returns no rows,
            // and it is emptied again at the end when the captured TotalCount is 0.
            List<BranchCustomer> BranchCustomerList = new List<BranchCustomer>();
            // Looks up the DefaultConnection entry on every call. If the entry is missing from
            // configuration, the indexer returns null and reading ConnectionString throws
            // NullReferenceException before any query runs.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // The command text is a stored procedure name, not SQL. Setting
            // CommandType.StoredProcedure is what makes ADO.NET call it as a procedure.
            SqlCommand com = new SqlCommand("SelectAllBranchCustomer", con);
            com.CommandType = CommandType.StoredProcedure;
            // Sent unconditionally, so the default "" reaches the procedure as a parameter instead
            // of being left out. Whatever the procedure does with that text is decided on the SQL
            // side.
            com.Parameters.AddWithValue("@Keyword", Keyword);
            com.Parameters.AddWithValue("@Customer_Company_Ref", Customer_Company_Ref);
            // Each optional filter follows the same rule. A null argument adds no parameter at
            // all, so the procedure falls back on the default it declares for that parameter.
            // AddWithValue boxes a non-null Nullable<T> as its underlying value, so branch 42 goes
            // as bigint 42.
            if (CustomerBranchRel_Branch_Ref != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Branch_Ref", CustomerBranchRel_Branch_Ref);
            // Passed as a plain value, so the procedure chooses the ordering from this text. The
            // C# side does not compare it with any column names before sending it.
            if (OrderColumn != null)
                com.Parameters.AddWithValue("@OrderColumn", OrderColumn);
            if (CustomerBranchRel_Ok != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Ok", CustomerBranchRel_Ok);
            // Here the relation kind is a string, unlike the byte the other methods use, and
            // AddWithValue sends it as nvarchar text.
            if (CustomerBranchRel_Kind != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Kind", CustomerBranchRel_Kind);
            // OrgLevel_Type and IncludeOrgLevelType are separate. The first is an optional filter
            // value sent only when given. The second is always sent, as true when the caller omits
            // it.
            if (OrgLevel_Type != null)
                com.Parameters.AddWithValue("@OrgLevel_Type", OrgLevel_Type);
            // Customer_IsCompany is a Nullable<bool> filter. Null skips it, while false is a real
            // filter value and is sent, unlike the non-nullable bool property on the object, which
            // cannot express "no value".
            if (Customer_IsCompany != null)
                com.Parameters.AddWithValue("@Customer_IsCompany", Customer_IsCompany);
            if (CustomerGroup_ID != null)
                com.Parameters.AddWithValue("@CustomerGroup_ID", CustomerGroup_ID);
            // Customer_Active works the same three ways: null leaves it out, and true and false
            // are both sent as bit values.
            if (Customer_Active != null)
                com.Parameters.AddWithValue("@Customer_Active", Customer_Active);
            if (Customer_Education_Ref != null)
                com.Parameters.AddWithValue("@Customer_Education_Ref", Customer_Education_Ref);
            if (CustomerBranchRel_MarketingType_Ref != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_MarketingType_Ref", CustomerBranchRel_MarketingType_Ref);
            // Marriage type and sex are byte filters. A value such as 2 goes as tinyint 2, because
            // AddWithValue infers the SQL type from the boxed byte.
            if (Customer_MarriageType != null)
                com.Parameters.AddWithValue("@Customer_MarriageType", Customer_MarriageType);
            if (Customer_Sex != null)
                com.Parameters.AddWithValue("@Customer_Sex", Customer_Sex);
            // Customer_RFID lets a caller find customers by that stored value within the same
            // paged call, alongside any of the other filters.
            if (Customer_RFID != null)
                com.Parameters.AddWithValue("@Customer_RFID", Customer_RFID);
            if (Statement_EmployType_Ref != null)
                com.Parameters.AddWithValue("@Statement_EmployType_Ref", Statement_EmployType_Ref);
            com.Parameters.AddWithValue("@IncludeOrgLevelType", IncludeOrgLevelType);
            // PageNo and RowCount go to the procedure unchanged, with no paging or bounds check on
            // the C# side. For example, PageNo 3 with RowCount 20 is sent as exactly those two
            // numbers.
            com.Parameters.AddWithValue("@PageNo", PageNo);
            com.Parameters.AddWithValue("@RowCount", RowCount);
            // The connection opens only after all parameters are in place. It stays open until the
            // reader and connection are closed after the loop, which includes the time spent on
            // the Membership calls for each row.
            con.Open();
            // A forward-only reader that fetches columns by name. The result set must contain
            // every column named in the loop, or the indexer throws IndexOutOfRangeException on
            // the first row.
            SqlDataReader myReader = com.ExecuteReader();
            // One iteration per returned row. The per-row work is the column mapping, then the
            // Membership lookup, then the TotalCount capture, in that order.
            while (myReader.Read())
            {
                BranchCustomer newBranchCustomer = new BranchCustomer();
                // Goes through the column's string form. A uniqueidentifier value prints in a
                // format Guid.Parse accepts, while a text column holding anything other than a
                // Guid string makes Guid.Parse throw FormatException.
                if (myReader["Customer_UserID"] != DBNull.Value) { newBranchCustomer.Customer_UserID = Guid.Parse(myReader["Customer_UserID"].ToString()); }
                // Each mapping line follows one pattern: test the column against DBNull.Value and
                // convert only when a value is present. This keeps DBNull away from the typed
                // converters, since Convert.ToByte(DBNull.Value) would throw InvalidCastException.
                if (myReader["Customer_Sex"] != DBNull.Value) { newBranchCustomer.Customer_Sex = Convert.ToByte(myReader["Customer_Sex"]); }
                if (myReader["Customer_MarriageType"] != DBNull.Value) { newBranchCustomer.Customer_MarriageType = Convert.ToByte(myReader["Customer_MarriageType"]); }
                if (myReader["CustomerBranchRel_Kind"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Kind = Convert.ToByte(myReader["CustomerBranchRel_Kind"]); }
                if (myReader["Customer_Education_Status"] != DBNull.Value) { newBranchCustomer.Customer_Education_Status = Convert.ToByte(myReader["Customer_Education_Status"]); }
                if (myReader["Customer_CompanyType"] != DBNull.Value) { newBranchCustomer.Customer_CompanyType = Convert.ToByte(myReader["Customer_CompanyType"]); }
                // Convert.ToInt64 accepts any numeric column type whose value fits in a long, so
                // an int column and a bigint column both work here.
                if (myReader["CustomerBranchRel_AccCode"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_AccCode = Convert.ToInt64(myReader["CustomerBranchRel_AccCode"]); }
                // Assigning a DateTime to the Nullable<DateTime> property gives it a value. When
                // the column is null, the assignment is skipped and the property stays null.
                if (myReader["Customer_BirthDay"] != DBNull.Value) { newBranchCustomer.Customer_BirthDay = Convert.ToDateTime(myReader["Customer_BirthDay"]); }
                if (myReader["Customer_RegDate"] != DBNull.Value) { newBranchCustomer.Customer_RegDate = Convert.ToDateTime(myReader["Customer_RegDate"]); }
                if (myReader["Customer_MarriageDate"] != DBNull.Value) { newBranchCustomer.Customer_MarriageDate = Convert.ToDateTime(myReader["Customer_MarriageDate"]); }
                if (myReader["Customer_Average"] != DBNull.Value) { newBranchCustomer.Customer_Average = Convert.ToString(myReader["Customer_Average"]); }
                // Boolean columns go through Convert.ToBoolean. A null column leaves false, so
                // false on these properties can mean either a stored false or no value.
                if (myReader["Customer_IsCompany"] != DBNull.Value) { newBranchCustomer.Customer_IsCompany = Convert.ToBoolean(myReader["Customer_IsCompany"]); }
                if (myReader["Customer_IsTeacher"] != DBNull.Value) { newBranchCustomer.Customer_IsTeacher = Convert.ToBoolean(myReader["Customer_IsTeacher"]); }
                if (myReader["Customer_Active"] != DBNull.Value) { newBranchCustomer.Customer_Active = Convert.ToBoolean(myReader["Customer_Active"]); }
                // CustomerBranchRel_Ok and CustomerBranchRel_FromWeb describe the relation row,
                // not the customer, yet they come from the same result row as the customer
                // columns.
                if (myReader["CustomerBranchRel_Ok"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Ok = Convert.ToBoolean(myReader["CustomerBranchRel_Ok"]); }
                if (myReader["CustomerBranchRel_FromWeb"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_FromWeb = Convert.ToBoolean(myReader["CustomerBranchRel_FromWeb"]); }
                // The assignment order has no effect on the result, since each line reads a
                // different column of the same current row and writes a different property.
                if (myReader["Customer_ID"] != DBNull.Value) { newBranchCustomer.Customer_ID = Convert.ToInt64(myReader["Customer_ID"]); }
                if (myReader["Customer_Company_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Company_Ref = Convert.ToInt64(myReader["Customer_Company_Ref"]); }
                // Each nullable Ref receives a long when its column has a value. Convert.ToInt64
                // on an int column widens it, so int 17 becomes 17L.
                if (myReader["Customer_Country_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Country_Ref = Convert.ToInt64(myReader["Customer_Country_Ref"]); }
                if (myReader["Customer_Religion_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Religion_Ref = Convert.ToInt64(myReader["Customer_Religion_Ref"]); }
                if (myReader["Customer_Job_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Job_Ref = Convert.ToInt64(myReader["Customer_Job_Ref"]); }
                if (myReader["Customer_Diploma_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Diploma_Ref = Convert.ToInt64(myReader["Customer_Diploma_Ref"]); }
                if (myReader["Customer_Province_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Province_Ref = Convert.ToInt64(myReader["Customer_Province_Ref"]); }
                if (myReader["Customer_City_Ref"] != DBNull.Value) { newBranchCustomer.Customer_City_Ref = Convert.ToInt64(myReader["Customer_City_Ref"]); }
                if (myReader["Customer_Education_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Education_Ref = Convert.ToInt64(myReader["Customer_Education_Ref"]); }
                // The relation code is copied as text, so a stored value keeps its exact
                // characters, including any leading zeros.
                if (myReader["CustomerBranchRel_Code"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Code = Convert.ToString(myReader["CustomerBranchRel_Code"]); }
                if (myReader["Customer_FName"] != DBNull.Value) { newBranchCustomer.Customer_FName = Convert.ToString(myReader["Customer_FName"]); }
                if (myReader["Customer_LName"] != DBNull.Value) { newBranchCustomer.Customer_LName = Convert.ToString(myReader["Customer_LName"]); }
                if (myReader["Customer_LFName"] != DBNull.Value) { newBranchCustomer.Customer_LFName = Convert.ToString(myReader["Customer_LFName"]); }
                if (myReader["Customer_LLName"] != DBNull.Value) { newBranchCustomer.Customer_LLName = Convert.ToString(myReader["Customer_LLName"]); }
                if (myReader["Customer_Father"] != DBNull.Value) { newBranchCustomer.Customer_Father = Convert.ToString(myReader["Customer_Father"]); }
                if (myReader["Customer_Description"] != DBNull.Value) { newBranchCustomer.Customer_Description = Convert.ToString(myReader["Customer_Description"]); }
                if (myReader["Customer_Picture"] != DBNull.Value) { newBranchCustomer.Customer_Picture = Convert.ToString(myReader["Customer_Picture"]); }
                if (myReader["Customer_Barcode"] != DBNull.Value) { newBranchCustomer.Customer_Barcode = Convert.ToString(myReader["Customer_Barcode"]); }
                if (myReader["Customer_JobDeanery"] != DBNull.Value) { newBranchCustomer.Customer_JobDeanery = Convert.ToString(myReader["Customer_JobDeanery"]); }
                if (myReader["Customer_JobHistory"] != DBNull.Value) { newBranchCustomer.Customer_JobHistory = Convert.ToString(myReader["Customer_JobHistory"]); }
                if (myReader["Customer_JobEmail"] != DBNull.Value) { newBranchCustomer.Customer_JobEmail = Convert.ToString(myReader["Customer_JobEmail"]); }
                if (myReader["Customer_JobPhone"] != DBNull.Value) { newBranchCustomer.Customer_JobPhone = Convert.ToString(myReader["Customer_JobPhone"]); }
                if (myReader["Customer_JobAddress"] != DBNull.Value) { newBranchCustomer.Customer_JobAddress = Convert.ToString(myReader["Customer_JobAddress"]); }
                if (myReader["Customer_DiplomaYear"] != DBNull.Value) { newBranchCustomer.Customer_DiplomaYear = Convert.ToString(myReader["Customer_DiplomaYear"]); }
                if (myReader["Customer_University"] != DBNull.Value) { newBranchCustomer.Customer_University = Convert.ToString(myReader["Customer_University"]); }
                if (myReader["Customer_Address"] != DBNull.Value) { newBranchCustomer.Customer_Address = Convert.ToString(myReader["Customer_Address"]); }
                if (myReader["Customer_Email"] != DBNull.Value) { newBranchCustomer.Customer_Email = Convert.ToString(myReader["Customer_Email"]); }
                if (myReader["Customer_RFID"] != DBNull.Value) { newBranchCustomer.Customer_RFID = Convert.ToString(myReader["Customer_RFID"]); }
                if (myReader["Customer_JobPlaceName"] != DBNull.Value) { newBranchCustomer.Customer_JobPlaceName = Convert.ToString(myReader["Customer_JobPlaceName"]); }
                if (myReader["Customer_JobPlaceType"] != DBNull.Value) { newBranchCustomer.Customer_JobPlaceType = Convert.ToString(myReader["Customer_JobPlaceType"]); }
                if (myReader["Customer_JobUnit"] != DBNull.Value) { newBranchCustomer.Customer_JobUnit = Convert.ToString(myReader["Customer_JobUnit"]); }
                if (myReader["Customer_Shsh"] != DBNull.Value) { newBranchCustomer.Customer_Shsh = Convert.ToString(myReader["Customer_Shsh"]); }
                if (myReader["Customer_SerialSh"] != DBNull.Value) { newBranchCustomer.Customer_SerialSh = Convert.ToString(myReader["Customer_SerialSh"]); }
                // NCode is read with Convert.ToString. If it is stored as text, any leading zeros
                // or separators in the stored value reach the property as they are.
                if (myReader["Customer_NCode"] != DBNull.Value) { newBranchCustomer.Customer_NCode = Convert.ToString(myReader["Customer_NCode"]); }
                if (myReader["Customer_BirthLocation"] != DBNull.Value) { newBranchCustomer.Customer_BirthLocation = Convert.ToString(myReader["Customer_BirthLocation"]); }
                if (myReader["Customer_ExportFrom"] != DBNull.Value) { newBranchCustomer.Customer_ExportFrom = Convert.ToString(myReader["Customer_ExportFrom"]); }
                if (myReader["Customer_PostalCode"] != DBNull.Value) { newBranchCustomer.Customer_PostalCode = Convert.ToString(myReader["Customer_PostalCode"]); }
                if (myReader["Customer_Bank"] != DBNull.Value) { newBranchCustomer.Customer_Bank = Convert.ToString(myReader["Customer_Bank"]); }
                if (myReader["Customer_AccountNo"] != DBNull.Value) { newBranchCustomer.Customer_AccountNo = Convert.ToString(myReader["Customer_AccountNo"]); }
                if (myReader["Customer_CardNo"] != DBNull.Value) { newBranchCustomer.Customer_CardNo = Convert.ToString(myReader["Customer_CardNo"]); }
                if (myReader["Customer_Sheba"] != DBNull.Value) { newBranchCustomer.Customer_Sheba = Convert.ToString(myReader["Customer_Sheba"]); }
                if (myReader["Customer_InsuranceNo"] != DBNull.Value) { newBranchCustomer.Customer_InsuranceNo = Convert.ToString(myReader["Customer_InsuranceNo"]); }
                if (myReader["Customer_Children"] != DBNull.Value) { newBranchCustomer.Customer_Children = Convert.ToByte(myReader["Customer_Children"]); }
                // Group columns come from the group attached to the relation row. CustomerGroup_ID
                // is read here and CustomerBranchRel_CustomerGroup_Ref further down, each from its
                // own column.
                if (myReader["CustomerGroup_Name"] != DBNull.Value) { newBranchCustomer.CustomerGroup_Name = Convert.ToString(myReader["CustomerGroup_Name"]); }
                if (myReader["CustomerGroup_ID"] != DBNull.Value) { newBranchCustomer.CustomerGroup_ID = Convert.ToInt64(myReader["CustomerGroup_ID"]); }
                if (myReader["CustomerGroup_Parent_Ref"] != DBNull.Value) { newBranchCustomer.CustomerGroup_Parent_Ref = Convert.ToInt64(myReader["CustomerGroup_Parent_Ref"]); }
                // The relation row's own key and its Customer and Branch references are read as
                // plain longs, and each stays 0 when its column is null.
                if (myReader["CustomerBranchRel_ID"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_ID = Convert.ToInt64(myReader["CustomerBranchRel_ID"]); }
                if (myReader["CustomerBranchRel_Customer_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Customer_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Customer_Ref"]); }
                if (myReader["CustomerBranchRel_Branch_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Branch_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Branch_Ref"]); }
                if (myReader["CustomerBranchRel_CustomerGroup_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_CustomerGroup_Ref = Convert.ToInt64(myReader["CustomerBranchRel_CustomerGroup_Ref"]); }
                if (myReader["CustomerBranchRel_Organization_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Organization_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Organization_Ref"]); }
                // The reagent, visitor, marketing type and organization references are nullable,
                // so a relation without them keeps null on the object.
                if (myReader["CustomerBranchRel_Reagent_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Reagent_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Reagent_Ref"]); }
                if (myReader["CustomerBranchRel_Visitor_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Visitor_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Visitor_Ref"]); }
                if (myReader["CustomerBranchRel_MarketingType_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_MarketingType_Ref = Convert.ToInt64(myReader["CustomerBranchRel_MarketingType_Ref"]); }
                // Company and branch names arrive as extra columns on the same row, so showing
                // them needs no separate lookup.
                if (myReader["Company_Name"] != DBNull.Value) { newBranchCustomer.Company_Name = Convert.ToString(myReader["Company_Name"]); }
                if (myReader["Company_LName"] != DBNull.Value) { newBranchCustomer.Company_LName = Convert.ToString(myReader["Company_LName"]); }
                if (myReader["Branch_Name"] != DBNull.Value) { newBranchCustomer.Branch_Name = Convert.ToString(myReader["Branch_Name"]); }
                if (myReader["Branch_LName"] != DBNull.Value) { newBranchCustomer.Branch_LName = Convert.ToString(myReader["Branch_LName"]); }
                // This reader requires the Reagent, Visitor, MarketingType, Job, Diploma and
                // Education name columns in its result set. The report readers do not read them.
                if (myReader["Reagent_FName"] != DBNull.Value) { newBranchCustomer.Reagent_FName = Convert.ToString(myReader["Reagent_FName"]); }
                if (myReader["Reagent_LName"] != DBNull.Value) { newBranchCustomer.Reagent_LName = Convert.ToString(myReader["Reagent_LName"]); }
                if (myReader["Visitor_FName"] != DBNull.Value) { newBranchCustomer.Visitor_FName = Convert.ToString(myReader["Visitor_FName"]); }
                if (myReader["Visitor_LName"] != DBNull.Value) { newBranchCustomer.Visitor_LName = Convert.ToString(myReader["Visitor_LName"]); }
                // Lookup names such as MarketingType_Name, Job_Name, Diploma_Name and
                // Education_Name give the text for the Ref ids read above, without a second query.
                if (myReader["MarketingType_Name"] != DBNull.Value) { newBranchCustomer.MarketingType_Name = Convert.ToString(myReader["MarketingType_Name"]); }
                if (myReader["Job_Name"] != DBNull.Value) { newBranchCustomer.Job_Name = Convert.ToString(myReader["Job_Name"]); }
                if (myReader["Diploma_Name"] != DBNull.Value) { newBranchCustomer.Diploma_Name = Convert.ToString(myReader["Diploma_Name"]); }
                if (myReader["Education_Name"] != DBNull.Value) { newBranchCustomer.Education_Name = Convert.ToString(myReader["Education_Name"]); }


                // Every object starts with an empty password, so rows without a membership account
                // end up with an empty string rather than null.
                newBranchCustomer.Customer_Password = "";
                // One Membership lookup per row: a page of 50 rows makes 50 GetUser calls through
                // the configured provider, in addition to the single procedure call.
                MembershipUser User = Membership.GetUser(newBranchCustomer.Customer_UserID);
                // A null result means the provider returned no account for this key, and the
                // password then stays empty.
                if (User != null)
                {
                    // A locked-out account is unlocked before its password is read, because the
                    // standard SQL membership provider's GetPassword refuses locked-out users. The
                    // unlock is a lasting change to that account, made just by listing it.
                    if (User.IsLockedOut)
                    {
                        User.UnlockUser();
                    }
                    // GetPassword() without an answer succeeds only when the provider allows
                    // password retrieval and does not require a password question and answer.
                    // Otherwise it throws, and the exception leaves this method before the list is
                    // returned.
                    newBranchCustomer.Customer_Password = User.GetPassword();
                }
                // Every row may carry the overall count, and the value from the last row with a
                // non-null TotalCount wins. When no row is read, TotalCount keeps whatever value
                // the caller passed in by ref.
                if (myReader["TotalCount"] != DBNull.Value)
                    TotalCount = Convert.ToInt32(myReader["TotalCount"]);
                BranchCustomerList.Add(newBranchCustomer);
            }
            // The reader is closed before the connection, after every row and its Membership
            // lookup have been processed.
            myReader.Close();
            con.Close();
            // Empties the list when the captured count is 0. For example, if two rows come back
            // with TotalCount 0, both objects are discarded and an empty list is returned. If they
            // carried 5, both would be kept and TotalCount would be 5.
            if (TotalCount == 0)
                BranchCustomerList.Clear();
            return BranchCustomerList;
        }



        /// <summary>
        /// Calls SelectAllBranchCustomerReportCount with the filter set of
        /// SelectAllBranchCustomerReport, except Branch_Company_Ref and paging, and returns the
        /// single number in the first column of the first row. CustomerBranchRel_Branch_Ref is
        /// required. Every other argument is optional and sent only when not null. No objects are
        /// built and no Membership call is made.
        /// </summary>
        public static int SelectAllBranchCustomerReportCount(long CustomerBranchRel_Branch_Ref,
            Nullable<byte> CustomerBranchRel_Kind = null, Nullable<long> CustomerGroup_ID = null, Nullable<long> CustomerBranchRel_Reagent_Ref = null, Nullable<long> CustomerBranchRel_Visitor_Ref = null,
            Nullable<long> CustomerBranchRel_Organization_Ref = null, string CustomerBranchRel_Code = null, Nullable<long> CustomerBranchRel_MarketingType_Ref = null,
            string Customer_FName = null, string Customer_LName = null, Nullable<DateTime> Customer_BirthDayFrom = null, Nullable<DateTime> Customer_BirthDayTo = null,
            Nullable<byte> Customer_Sex = null, Nullable<byte> Customer_MarriageType = null, string Customer_Description = null, string Customer_Address = null,
            Nullable<long> Customer_Country_Ref = null, Nullable<long> Customer_Religion_Ref = null, Nullable<long> Customer_Province_Ref = null, Nullable<long> Customer_City_Ref = null,
            Nullable<DateTime> Customer_RegDateFrom = null, Nullable<DateTime> Customer_RegDateTo = null, Nullable<byte> Customer_Education_Status = null, Nullable<long> Customer_Diploma_Ref = null,
            Nullable<long> Customer_Education_Ref = null, string Customer_University = null, string Customer_DiplomaYear = null,
            string Customer_Average = null, Nullable<long> Customer_Job_Ref = null, string Customer_JobPlaceName = null, string Customer_JobPlaceType = null, string Customer_JobUnit = null, string Customer_JobDeanery = null,
            string Customer_JobHistory = null, string Customer_JobEmail = null, string Customer_JobAddress = null, Nullable<Boolean> Customer_Active = null,
            Nullable<long> CustomerTagRel_Tag_Ref = null, Nullable<long> Class_Department_Ref = null, Nullable<long> Class_Term_Ref = null, Nullable<bool> Student_HasClass = null
            )
        {
            // Stays 0 when the procedure returns no row, so 0 covers both "no matches" and "no
            // result row".
            int TotalCount = 0;
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllBranchCustomerReportCount", con);
            com.CommandType = CommandType.StoredProcedure;
            // The branch is sent unconditionally, so the count always concerns one branch. A value
            // of 0 is sent as 0, not left out.
            com.Parameters.AddWithValue("@CustomerBranchRel_Branch_Ref", CustomerBranchRel_Branch_Ref);
            if (CustomerBranchRel_Kind != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Kind", CustomerBranchRel_Kind);
            if (CustomerGroup_ID != null)
                com.Parameters.AddWithValue("@CustomerGroup_ID", CustomerGroup_ID);
            if (CustomerBranchRel_Reagent_Ref != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Reagent_Ref", CustomerBranchRel_Reagent_Ref);
            if (CustomerBranchRel_Visitor_Ref != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Visitor_Ref", CustomerBranchRel_Visitor_Ref);
            if (CustomerBranchRel_Organization_Ref != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Organization_Ref", CustomerBranchRel_Organization_Ref);
            if (CustomerBranchRel_Code != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Code", CustomerBranchRel_Code);
            if (CustomerBranchRel_MarketingType_Ref != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_MarketingType_Ref", CustomerBranchRel_MarketingType_Ref);
            // Name filters are plain strings sent unchanged; any partial or exact matching is up
            // to the procedure. An empty string is still sent, since only null is skipped.
            if (Customer_FName != null)
                com.Parameters.AddWithValue("@Customer_FName", Customer_FName);
            if (Customer_LName != null)
                com.Parameters.AddWithValue("@Customer_LName", Customer_LName);
            // The birthday bounds are independent. Giving only Customer_BirthDayFrom sends just
            // the lower bound, and the procedure decides how an open end is treated.
            if (Customer_BirthDayFrom != null)
                com.Parameters.AddWithValue("@Customer_BirthDayFrom", Customer_BirthDayFrom);
            if (Customer_BirthDayTo != null)
                com.Parameters.AddWithValue("@Customer_BirthDayTo", Customer_BirthDayTo);
            if (Customer_Sex != null)
                com.Parameters.AddWithValue("@Customer_Sex", Customer_Sex);
            if (Customer_MarriageType != null)
                com.Parameters.AddWithValue("@Customer_MarriageType", Customer_MarriageType);
            if (Customer_Description != null)
                com.Parameters.AddWithValue("@Customer_Description", Customer_Description);
            if (Customer_Address != null)
                com.Parameters.AddWithValue("@Customer_Address", Customer_Address);
            // The location and religion Refs are long ids, sent as bigint when given and left out
            // when null.
            if (Customer_Country_Ref != null)
                com.Parameters.AddWithValue("@Customer_Country_Ref", Customer_Country_Ref);
            if (Customer_Religion_Ref != null)
                com.Parameters.AddWithValue("@Customer_Religion_Ref", Customer_Religion_Ref);
            if (Customer_Province_Ref != null)
                com.Parameters.AddWithValue("@Customer_Province_Ref", Customer_Province_Ref);
            if (Customer_City_Ref != null)
                com.Parameters.AddWithValue("@Customer_City_Ref", Customer_City_Ref);
            // The registration date bounds work the same way as the birthday bounds: each end is
            // sent on its own and only when not null.
            if (Customer_RegDateFrom != null)
                com.Parameters.AddWithValue("@Customer_RegDateFrom", Customer_RegDateFrom);
            if (Customer_RegDateTo != null)
                com.Parameters.AddWithValue("@Customer_RegDateTo", Customer_RegDateTo);
            // Education status is a byte filter sent as tinyint. A value of 0 is sent; only null
            // is skipped.
            if (Customer_Education_Status != null)
                com.Parameters.AddWithValue("@Customer_Education_Status", Customer_Education_Status);
            if (Customer_Diploma_Ref != null)
                com.Parameters.AddWithValue("@Customer_Diploma_Ref", Customer_Diploma_Ref);
            if (Customer_Education_Ref != null)
                com.Parameters.AddWithValue("@Customer_Education_Ref", Customer_Education_Ref);
            if (Customer_University != null)
                com.Parameters.AddWithValue("@Customer_University", Customer_University);
            if (Customer_DiplomaYear != null)
                com.Parameters.AddWithValue("@Customer_DiplomaYear", Customer_DiplomaYear);

            // Average is filtered as a string, matching the string property, so no numeric
            // comparison happens in C#.
            if (Customer_Average != null)
                com.Parameters.AddWithValue("@Customer_Average", Customer_Average);
            if (Customer_Job_Ref != null)
                com.Parameters.AddWithValue("@Customer_Job_Ref", Customer_Job_Ref);
            if (Customer_JobPlaceName != null)
                com.Parameters.AddWithValue("@Customer_JobPlaceName", Customer_JobPlaceName);
            if (Customer_JobPlaceType != null)
                com.Parameters.AddWithValue("@Customer_JobPlaceType", Customer_JobPlaceType);
            if (Customer_JobUnit != null)
                com.Parameters.AddWithValue("@Customer_JobUnit", Customer_JobUnit);
            if (Customer_JobDeanery != null)
                com.Parameters.AddWithValue("@Customer_JobDeanery", Customer_JobDeanery);
            if (Customer_JobHistory != null)
                com.Parameters.AddWithValue("@Customer_JobHistory", Customer_JobHistory);
            if (Customer_JobEmail != null)
                com.Parameters.AddWithValue("@Customer_JobEmail", Customer_JobEmail);
            if (Customer_JobAddress != null)
                com.Parameters.AddWithValue("@Customer_JobAddress", Customer_JobAddress);
            if (Customer_Active != null)
                com.Parameters.AddWithValue("@Customer_Active", Customer_Active);
            // The tag, department, term and has-class filters go beyond the customer row. They are
            // passed like the rest, and the procedure decides which tables they touch.
            if (CustomerTagRel_Tag_Ref != null)
                com.Parameters.AddWithValue("@CustomerTagRel_Tag_Ref", CustomerTagRel_Tag_Ref);
            if (Class_Department_Ref != null)
                com.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            if (Class_Term_Ref != null)
                com.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            if (Student_HasClass != null)
                com.Parameters.AddWithValue("@Student_HasClass", Student_HasClass);
            // Opened only after the parameter list is complete. The reader and connection are
            // closed before returning.
            con.Open();
            SqlDataReader myReader = com.ExecuteReader();
            // Only the first row is read; any further rows or result sets are ignored.
            if (myReader.Read())
            {
                // Convert.ToInt32 accepts int or bigint counts. It throws OverflowException for a
                // count above 2,147,483,647 and InvalidCastException when the column is DBNull.
                TotalCount = Convert.ToInt32(myReader[0]);
            }
            myReader.Close();
            con.Close();
            return TotalCount;
        }



        /// <summary>
        /// Returns one page of the branch report, using the count method's filters plus an optional
        /// Branch_Company_Ref, and writes the overall count into TotalCount. Unlike
        /// SelectAllBranchCustomer, it makes no Membership calls, so Customer_Password stays null.
        /// It fills Customer_Mobile but not the reagent, visitor or lookup names.
        /// </summary>
        public static List<BranchCustomer> SelectAllBranchCustomerReport(int PageNo, int RowCount, ref int TotalCount, long CustomerBranchRel_Branch_Ref,
            Nullable<byte> CustomerBranchRel_Kind = null, Nullable<long> CustomerGroup_ID = null, Nullable<long> CustomerBranchRel_Reagent_Ref = null, Nullable<long> CustomerBranchRel_Visitor_Ref = null,
            Nullable<long> CustomerBranchRel_Organization_Ref = null, string CustomerBranchRel_Code = null, Nullable<long> CustomerBranchRel_MarketingType_Ref = null,
            string Customer_FName = null, string Customer_LName = null, Nullable<DateTime> Customer_BirthDayFrom = null, Nullable<DateTime> Customer_BirthDayTo = null,
            Nullable<byte> Customer_Sex = null, Nullable<byte> Customer_MarriageType = null, string Customer_Description = null, string Customer_Address = null,
            Nullable<long> Customer_Country_Ref = null, Nullable<long> Customer_Religion_Ref = null, Nullable<long> Customer_Province_Ref = null, Nullable<long> Customer_City_Ref = null,
            Nullable<DateTime> Customer_RegDateFrom = null, Nullable<DateTime> Customer_RegDateTo = null, Nullable<byte> Customer_Education_Status = null, Nullable<long> Customer_Diploma_Ref = null,
            Nullable<long> Customer_Education_Ref = null, string Customer_University = null, string Customer_DiplomaYear = null,
            string Customer_Average = null, Nullable<long> Customer_Job_Ref = null, string Customer_JobPlaceName = null, string Customer_JobPlaceType = null, string Customer_JobUnit = null,
            string Customer_JobDeanery = null, string Customer_JobHistory = null, string Customer_JobEmail = null, string Customer_JobAddress = null, Nullable<Boolean> Customer_Active = null,
            Nullable<long> CustomerTagRel_Tag_Ref = null, Nullable<long> Class_Department_Ref = null, Nullable<long> Class_Term_Ref = null, Nullable<bool> Student_HasClass = null, Nullable<long> Branch_Company_Ref = null
            )
        {
            List<BranchCustomer> BranchCustomerList = new List<BranchCustomer>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllBranchCustomerReport", con);
            com.CommandType = CommandType.StoredProcedure;
            // The branch is mandatory here, as in the count method. The optional parameter block
            // that follows matches the count method's block name for name, so a caller can send
            // the same filters to both.
            com.Parameters.AddWithValue("@CustomerBranchRel_Branch_Ref", CustomerBranchRel_Branch_Ref);
            if (CustomerBranchRel_Kind != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Kind", CustomerBranchRel_Kind);
            if (CustomerGroup_ID != null)
                com.Parameters.AddWithValue("@CustomerGroup_ID", CustomerGroup_ID);
            if (CustomerBranchRel_Reagent_Ref != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Reagent_Ref", CustomerBranchRel_Reagent_Ref);
            if (CustomerBranchRel_Visitor_Ref != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Visitor_Ref", CustomerBranchRel_Visitor_Ref);
            if (CustomerBranchRel_Organization_Ref != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Organization_Ref", CustomerBranchRel_Organization_Ref);
            if (CustomerBranchRel_Code != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Code", CustomerBranchRel_Code);
            if (CustomerBranchRel_MarketingType_Ref != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_MarketingType_Ref", CustomerBranchRel_MarketingType_Ref);
            if (Customer_FName != null)
                com.Parameters.AddWithValue("@Customer_FName", Customer_FName);
            if (Customer_LName != null)
                com.Parameters.AddWithValue("@Customer_LName", Customer_LName);
            if (Customer_BirthDayFrom != null)
                com.Parameters.AddWithValue("@Customer_BirthDayFrom", Customer_BirthDayFrom);
            if (Customer_BirthDayTo != null)
                com.Parameters.AddWithValue("@Customer_BirthDayTo", Customer_BirthDayTo);
            if (Customer_Sex != null)
                com.Parameters.AddWithValue("@Customer_Sex", Customer_Sex);
            if (Customer_MarriageType != null)
                com.Parameters.AddWithValue("@Customer_MarriageType", Customer_MarriageType);
            if (Customer_Description != null)
                com.Parameters.AddWithValue("@Customer_Description", Customer_Description);
            if (Customer_Address != null)
                com.Parameters.AddWithValue("@Customer_Address", Customer_Address);
            if (Customer_Country_Ref != null)
                com.Parameters.AddWithValue("@Customer_Country_Ref", Customer_Country_Ref);
            if (Customer_Religion_Ref != null)
                com.Parameters.AddWithValue("@Customer_Religion_Ref", Customer_Religion_Ref);
            if (Customer_Province_Ref != null)
                com.Parameters.AddWithValue("@Customer_Province_Ref", Customer_Province_Ref);
            if (Customer_City_Ref != null)
                com.Parameters.AddWithValue("@Customer_City_Ref", Customer_City_Ref);
            if (Customer_RegDateFrom != null)
                com.Parameters.AddWithValue("@Customer_RegDateFrom", Customer_RegDateFrom);
            if (Customer_RegDateTo != null)
                com.Parameters.AddWithValue("@Customer_RegDateTo", Customer_RegDateTo);
            if (Customer_Education_Status != null)
                com.Parameters.AddWithValue("@Customer_Education_Status", Customer_Education_Status);
            if (Customer_Diploma_Ref != null)
                com.Parameters.AddWithValue("@Customer_Diploma_Ref", Customer_Diploma_Ref);
            if (Customer_Education_Ref != null)
                com.Parameters.AddWithValue("@Customer_Education_Ref", Customer_Education_Ref);
            if (Customer_University != null)
                com.Parameters.AddWithValue("@Customer_University", Customer_University);
            if (Customer_DiplomaYear != null)
                com.Parameters.AddWithValue("@Customer_DiplomaYear", Customer_DiplomaYear);
            if (Customer_Average != null)
                com.Parameters.AddWithValue("@Customer_Average", Customer_Average);
            if (Customer_Job_Ref != null)
                com.Parameters.AddWithValue("@Customer_Job_Ref", Customer_Job_Ref);
            if (Customer_JobPlaceName != null)
                com.Parameters.AddWithValue("@Customer_JobPlaceName", Customer_JobPlaceName);
            if (Customer_JobPlaceType != null)
                com.Parameters.AddWithValue("@Customer_JobPlaceType", Customer_JobPlaceType);
            if (Customer_JobUnit != null)
                com.Parameters.AddWithValue("@Customer_JobUnit", Customer_JobUnit);
            if (Customer_JobDeanery != null)
                com.Parameters.AddWithValue("@Customer_JobDeanery", Customer_JobDeanery);
            if (Customer_JobHistory != null)
                com.Parameters.AddWithValue("@Customer_JobHistory", Customer_JobHistory);
            if (Customer_JobEmail != null)
                com.Parameters.AddWithValue("@Customer_JobEmail", Customer_JobEmail);
            if (Customer_JobAddress != null)
                com.Parameters.AddWithValue("@Customer_JobAddress", Customer_JobAddress);
            if (Customer_Active != null)
                com.Parameters.AddWithValue("@Customer_Active", Customer_Active);
            if (CustomerTagRel_Tag_Ref != null)
                com.Parameters.AddWithValue("@CustomerTagRel_Tag_Ref", CustomerTagRel_Tag_Ref);
            if (Class_Department_Ref != null)
                com.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            if (Class_Term_Ref != null)
                com.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            if (Student_HasClass != null)
                com.Parameters.AddWithValue("@Student_HasClass", Student_HasClass);
            // Only the list and DT report methods send Branch_Company_Ref; the count method has no
            // such parameter.
            if (Branch_Company_Ref != null)
                com.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            // The paging values are added last. Their position does not matter, because stored
            // procedure parameters are matched by name.
            com.Parameters.AddWithValue("@PageNo", PageNo);
            com.Parameters.AddWithValue("@RowCount", RowCount);
            con.Open();
            SqlDataReader myReader = com.ExecuteReader();
            while (myReader.Read())
            {
                BranchCustomer newBranchCustomer = new BranchCustomer();
                // Up to Branch_LName, the mapping repeats SelectAllBranchCustomer column for
                // column, with Customer_Mobile added. A column renamed in the procedure must be
                // renamed in every reader that reads it.
                if (myReader["Customer_UserID"] != DBNull.Value) { newBranchCustomer.Customer_UserID = Guid.Parse(myReader["Customer_UserID"].ToString()); }
                if (myReader["Customer_Sex"] != DBNull.Value) { newBranchCustomer.Customer_Sex = Convert.ToByte(myReader["Customer_Sex"]); }
                if (myReader["Customer_MarriageType"] != DBNull.Value) { newBranchCustomer.Customer_MarriageType = Convert.ToByte(myReader["Customer_MarriageType"]); }
                if (myReader["CustomerBranchRel_Kind"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Kind = Convert.ToByte(myReader["CustomerBranchRel_Kind"]); }
                if (myReader["Customer_Education_Status"] != DBNull.Value) { newBranchCustomer.Customer_Education_Status = Convert.ToByte(myReader["Customer_Education_Status"]); }
                if (myReader["Customer_CompanyType"] != DBNull.Value) { newBranchCustomer.Customer_CompanyType = Convert.ToByte(myReader["Customer_CompanyType"]); }
                if (myReader["CustomerBranchRel_AccCode"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_AccCode = Convert.ToInt64(myReader["CustomerBranchRel_AccCode"]); }
                if (myReader["Customer_BirthDay"] != DBNull.Value) { newBranchCustomer.Customer_BirthDay = Convert.ToDateTime(myReader["Customer_BirthDay"]); }
                if (myReader["Customer_RegDate"] != DBNull.Value) { newBranchCustomer.Customer_RegDate = Convert.ToDateTime(myReader["Customer_RegDate"]); }
                if (myReader["Customer_MarriageDate"] != DBNull.Value) { newBranchCustomer.Customer_MarriageDate = Convert.ToDateTime(myReader["Customer_MarriageDate"]); }
                if (myReader["Customer_Average"] != DBNull.Value) { newBranchCustomer.Customer_Average = Convert.ToString(myReader["Customer_Average"]); }
                if (myReader["Customer_IsCompany"] != DBNull.Value) { newBranchCustomer.Customer_IsCompany = Convert.ToBoolean(myReader["Customer_IsCompany"]); }
                if (myReader["Customer_IsTeacher"] != DBNull.Value) { newBranchCustomer.Customer_IsTeacher = Convert.ToBoolean(myReader["Customer_IsTeacher"]); }
                if (myReader["Customer_Active"] != DBNull.Value) { newBranchCustomer.Customer_Active = Convert.ToBoolean(myReader["Customer_Active"]); }
                if (myReader["CustomerBranchRel_Ok"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Ok = Convert.ToBoolean(myReader["CustomerBranchRel_Ok"]); }
                if (myReader["CustomerBranchRel_FromWeb"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_FromWeb = Convert.ToBoolean(myReader["CustomerBranchRel_FromWeb"]); }
                if (myReader["Customer_ID"] != DBNull.Value) { newBranchCustomer.Customer_ID = Convert.ToInt64(myReader["Customer_ID"]); }
                if (myReader["Customer_Company_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Company_Ref = Convert.ToInt64(myReader["Customer_Company_Ref"]); }
                if (myReader["Customer_Country_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Country_Ref = Convert.ToInt64(myReader["Customer_Country_Ref"]); }
                if (myReader["Customer_Religion_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Religion_Ref = Convert.ToInt64(myReader["Customer_Religion_Ref"]); }
                if (myReader["Customer_Job_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Job_Ref = Convert.ToInt64(myReader["Customer_Job_Ref"]); }
                if (myReader["Customer_Diploma_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Diploma_Ref = Convert.ToInt64(myReader["Customer_Diploma_Ref"]); }
                if (myReader["Customer_Province_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Province_Ref = Convert.ToInt64(myReader["Customer_Province_Ref"]); }
                if (myReader["Customer_City_Ref"] != DBNull.Value) { newBranchCustomer.Customer_City_Ref = Convert.ToInt64(myReader["Customer_City_Ref"]); }
                if (myReader["Customer_Education_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Education_Ref = Convert.ToInt64(myReader["Customer_Education_Ref"]); }
                if (myReader["CustomerBranchRel_Code"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Code = Convert.ToString(myReader["CustomerBranchRel_Code"]); }
                if (myReader["Customer_FName"] != DBNull.Value) { newBranchCustomer.Customer_FName = Convert.ToString(myReader["Customer_FName"]); }
                if (myReader["Customer_LName"] != DBNull.Value) { newBranchCustomer.Customer_LName = Convert.ToString(myReader["Customer_LName"]); }
                if (myReader["Customer_LFName"] != DBNull.Value) { newBranchCustomer.Customer_LFName = Convert.ToString(myReader["Customer_LFName"]); }
                if (myReader["Customer_LLName"] != DBNull.Value) { newBranchCustomer.Customer_LLName = Convert.ToString(myReader["Customer_LLName"]); }
                if (myReader["Customer_Father"] != DBNull.Value) { newBranchCustomer.Customer_Father = Convert.ToString(myReader["Customer_Father"]); }
                if (myReader["Customer_Description"] != DBNull.Value) { newBranchCustomer.Customer_Description = Convert.ToString(myReader["Customer_Description"]); }
                if (myReader["Customer_Picture"] != DBNull.Value) { newBranchCustomer.Customer_Picture = Convert.ToString(myReader["Customer_Picture"]); }
                if (myReader["Customer_Barcode"] != DBNull.Value) { newBranchCustomer.Customer_Barcode = Convert.ToString(myReader["Customer_Barcode"]); }
                if (myReader["Customer_JobDeanery"] != DBNull.Value) { newBranchCustomer.Customer_JobDeanery = Convert.ToString(myReader["Customer_JobDeanery"]); }
                if (myReader["Customer_JobHistory"] != DBNull.Value) { newBranchCustomer.Customer_JobHistory = Convert.ToString(myReader["Customer_JobHistory"]); }
                if (myReader["Customer_JobPhone"] != DBNull.Value) { newBranchCustomer.Customer_JobPhone = Convert.ToString(myReader["Customer_JobPhone"]); }
                if (myReader["Customer_JobEmail"] != DBNull.Value) { newBranchCustomer.Customer_JobEmail = Convert.ToString(myReader["Customer_JobEmail"]); }
                if (myReader["Customer_JobAddress"] != DBNull.Value) { newBranchCustomer.Customer_JobAddress = Convert.ToString(myReader["Customer_JobAddress"]); }
                if (myReader["Customer_DiplomaYear"] != DBNull.Value) { newBranchCustomer.Customer_DiplomaYear = Convert.ToString(myReader["Customer_DiplomaYear"]); }
                if (myReader["Customer_University"] != DBNull.Value) { newBranchCustomer.Customer_University = Convert.ToString(myReader["Customer_University"]); }
                if (myReader["Customer_Address"] != DBNull.Value) { newBranchCustomer.Customer_Address = Convert.ToString(myReader["Customer_Address"]); }
                if (myReader["Customer_Email"] != DBNull.Value) { newBranchCustomer.Customer_Email = Convert.ToString(myReader["Customer_Email"]); }
                if (myReader["Customer_RFID"] != DBNull.Value) { newBranchCustomer.Customer_RFID = Convert.ToString(myReader["Customer_RFID"]); }
                if (myReader["Customer_JobPlaceName"] != DBNull.Value) { newBranchCustomer.Customer_JobPlaceName = Convert.ToString(myReader["Customer_JobPlaceName"]); }
                if (myReader["Customer_JobPlaceType"] != DBNull.Value) { newBranchCustomer.Customer_JobPlaceType = Convert.ToString(myReader["Customer_JobPlaceType"]); }
                if (myReader["Customer_JobUnit"] != DBNull.Value) { newBranchCustomer.Customer_JobUnit = Convert.ToString(myReader["Customer_JobUnit"]); }
                if (myReader["Customer_Shsh"] != DBNull.Value) { newBranchCustomer.Customer_Shsh = Convert.ToString(myReader["Customer_Shsh"]); }
                if (myReader["Customer_SerialSh"] != DBNull.Value) { newBranchCustomer.Customer_SerialSh = Convert.ToString(myReader["Customer_SerialSh"]); }
                if (myReader["Customer_NCode"] != DBNull.Value) { newBranchCustomer.Customer_NCode = Convert.ToString(myReader["Customer_NCode"]); }
                if (myReader["Customer_BirthLocation"] != DBNull.Value) { newBranchCustomer.Customer_BirthLocation = Convert.ToString(myReader["Customer_BirthLocation"]); }
                if (myReader["Customer_ExportFrom"] != DBNull.Value) { newBranchCustomer.Customer_ExportFrom = Convert.ToString(myReader["Customer_ExportFrom"]); }
                if (myReader["Customer_PostalCode"] != DBNull.Value) { newBranchCustomer.Customer_PostalCode = Convert.ToString(myReader["Customer_PostalCode"]); }
                if (myReader["Customer_Bank"] != DBNull.Value) { newBranchCustomer.Customer_Bank = Convert.ToString(myReader["Customer_Bank"]); }
                if (myReader["Customer_AccountNo"] != DBNull.Value) { newBranchCustomer.Customer_AccountNo = Convert.ToString(myReader["Customer_AccountNo"]); }
                if (myReader["Customer_CardNo"] != DBNull.Value) { newBranchCustomer.Customer_CardNo = Convert.ToString(myReader["Customer_CardNo"]); }
                if (myReader["Customer_Sheba"] != DBNull.Value) { newBranchCustomer.Customer_Sheba = Convert.ToString(myReader["Customer_Sheba"]); }
                if (myReader["Customer_InsuranceNo"] != DBNull.Value) { newBranchCustomer.Customer_InsuranceNo = Convert.ToString(myReader["Customer_InsuranceNo"]); }
                if (myReader["Customer_Children"] != DBNull.Value) { newBranchCustomer.Customer_Children = Convert.ToByte(myReader["Customer_Children"]); }
                // This is the only reader that reads Customer_Mobile, so this result set must
                // include that column.
                if (myReader["Customer_Mobile"] != DBNull.Value) { newBranchCustomer.Customer_Mobile = Convert.ToString(myReader["Customer_Mobile"]); }
                if (myReader["CustomerGroup_Name"] != DBNull.Value) { newBranchCustomer.CustomerGroup_Name = Convert.ToString(myReader["CustomerGroup_Name"]); }
                if (myReader["CustomerGroup_ID"] != DBNull.Value) { newBranchCustomer.CustomerGroup_ID = Convert.ToInt64(myReader["CustomerGroup_ID"]); }
                if (myReader["CustomerGroup_Parent_Ref"] != DBNull.Value) { newBranchCustomer.CustomerGroup_Parent_Ref = Convert.ToInt64(myReader["CustomerGroup_Parent_Ref"]); }
                if (myReader["CustomerBranchRel_ID"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_ID = Convert.ToInt64(myReader["CustomerBranchRel_ID"]); }
                if (myReader["CustomerBranchRel_Customer_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Customer_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Customer_Ref"]); }
                if (myReader["CustomerBranchRel_Branch_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Branch_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Branch_Ref"]); }
                if (myReader["CustomerBranchRel_CustomerGroup_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_CustomerGroup_Ref = Convert.ToInt64(myReader["CustomerBranchRel_CustomerGroup_Ref"]); }
                if (myReader["CustomerBranchRel_Organization_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Organization_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Organization_Ref"]); }
                if (myReader["CustomerBranchRel_Reagent_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Reagent_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Reagent_Ref"]); }
                if (myReader["CustomerBranchRel_Visitor_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Visitor_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Visitor_Ref"]); }
                if (myReader["CustomerBranchRel_MarketingType_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_MarketingType_Ref = Convert.ToInt64(myReader["CustomerBranchRel_MarketingType_Ref"]); }
                if (myReader["Company_Name"] != DBNull.Value) { newBranchCustomer.Company_Name = Convert.ToString(myReader["Company_Name"]); }
                if (myReader["Company_LName"] != DBNull.Value) { newBranchCustomer.Company_LName = Convert.ToString(myReader["Company_LName"]); }
                if (myReader["Branch_Name"] != DBNull.Value) { newBranchCustomer.Branch_Name = Convert.ToString(myReader["Branch_Name"]); }
                // The mapping stops at the branch names. No reagent, visitor or lookup-name
                // columns are read, so this method does not need the procedure to return them.
                if (myReader["Branch_LName"] != DBNull.Value) { newBranchCustomer.Branch_LName = Convert.ToString(myReader["Branch_LName"]); }

                // TotalCount is captured as in the other paged readers: the last non-null value
                // wins, and when no rows come back the caller's value is left untouched.
                if (myReader["TotalCount"] != DBNull.Value)
                    TotalCount = Convert.ToInt32(myReader["TotalCount"]);
                BranchCustomerList.Add(newBranchCustomer);
            }
            myReader.Close();
            con.Close();
            // For example, a caller passes TotalCount 12 left over from a previous page, and this
            // call returns no rows. TotalCount stays 12, so the check fails and the already-empty
            // list is returned as is.
            if (TotalCount == 0)
                BranchCustomerList.Clear();
            return BranchCustomerList;
        }



        /// <summary>
        /// Runs the same SelectAllBranchCustomerReport procedure as the paged list, but returns all
        /// matching rows as a DataTable whose columns are exactly what the procedure returns. No
        /// mapping, type conversion or Membership lookup takes place, and no TotalCount is
        /// reported. The caller reads columns by name from the table.
        /// </summary>
        public static DataTable SelectAllBranchCustomerReportDT(long CustomerBranchRel_Branch_Ref,
            Nullable<byte> CustomerBranchRel_Kind = null, Nullable<long> CustomerGroup_ID = null, Nullable<long> CustomerBranchRel_Reagent_Ref = null, Nullable<long> CustomerBranchRel_Visitor_Ref = null,
            Nullable<long> CustomerBranchRel_Organization_Ref = null, string CustomerBranchRel_Code = null, Nullable<long> CustomerBranchRel_MarketingType_Ref = null,
            string Customer_FName = null, string Customer_LName = null, Nullable<DateTime> Customer_BirthDayFrom = null, Nullable<DateTime> Customer_BirthDayTo = null,
            Nullable<byte> Customer_Sex = null, Nullable<byte> Customer_MarriageType = null, string Customer_Description = null, string Customer_Address = null,
            Nullable<long> Customer_Country_Ref = null, Nullable<long> Customer_Religion_Ref = null, Nullable<long> Customer_Province_Ref = null, Nullable<long> Customer_City_Ref = null,
            Nullable<DateTime> Customer_RegDateFrom = null, Nullable<DateTime> Customer_RegDateTo = null, Nullable<byte> Customer_Education_Status = null, Nullable<long> Customer_Diploma_Ref = null,
            Nullable<long> Customer_Education_Ref = null, string Customer_University = null, string Customer_DiplomaYear = null,
            string Customer_Average = null, Nullable<long> Customer_Job_Ref = null, string Customer_JobPlaceName = null, string Customer_JobPlaceType = null, string Customer_JobUnit = null, string Customer_JobDeanery = null,
            string Customer_JobHistory = null, string Customer_JobEmail = null, string Customer_JobAddress = null, Nullable<Boolean> Customer_Active = null,
            Nullable<long> CustomerTagRel_Tag_Ref = null, Nullable<long> Class_Department_Ref = null, Nullable<long> Class_Term_Ref = null, Nullable<bool> Student_HasClass = null, Nullable<long> Branch_Company_Ref = null
            )
        {
            // The table's TableName is set to the procedure's name, and it appears wherever the
            // table's name is used, for example in XML written from the table.
            DataTable BranchCustomerTable = new DataTable("SelectAllBranchCustomerReport");
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // This is the same procedure as SelectAllBranchCustomerReport, so changes to its
            // result set affect both the object list and this table.
            SqlCommand com = new SqlCommand("SelectAllBranchCustomerReport", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@CustomerBranchRel_Branch_Ref", CustomerBranchRel_Branch_Ref);
            if (CustomerBranchRel_Kind != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Kind", CustomerBranchRel_Kind);
            if (CustomerGroup_ID != null)
                com.Parameters.AddWithValue("@CustomerGroup_ID", CustomerGroup_ID);
            if (CustomerBranchRel_Reagent_Ref != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Reagent_Ref", CustomerBranchRel_Reagent_Ref);
            if (CustomerBranchRel_Visitor_Ref != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Visitor_Ref", CustomerBranchRel_Visitor_Ref);
            if (CustomerBranchRel_Organization_Ref != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Organization_Ref", CustomerBranchRel_Organization_Ref);
            if (CustomerBranchRel_Code != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Code", CustomerBranchRel_Code);
            if (CustomerBranchRel_MarketingType_Ref != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_MarketingType_Ref", CustomerBranchRel_MarketingType_Ref);
            if (Customer_FName != null)
                com.Parameters.AddWithValue("@Customer_FName", Customer_FName);
            if (Customer_LName != null)
                com.Parameters.AddWithValue("@Customer_LName", Customer_LName);
            if (Customer_BirthDayFrom != null)
                com.Parameters.AddWithValue("@Customer_BirthDayFrom", Customer_BirthDayFrom);
            if (Customer_BirthDayTo != null)
                com.Parameters.AddWithValue("@Customer_BirthDayTo", Customer_BirthDayTo);
            if (Customer_Sex != null)
                com.Parameters.AddWithValue("@Customer_Sex", Customer_Sex);
            if (Customer_MarriageType != null)
                com.Parameters.AddWithValue("@Customer_MarriageType", Customer_MarriageType);
            if (Customer_Description != null)
                com.Parameters.AddWithValue("@Customer_Description", Customer_Description);
            if (Customer_Address != null)
                com.Parameters.AddWithValue("@Customer_Address", Customer_Address);
            if (Customer_Country_Ref != null)
                com.Parameters.AddWithValue("@Customer_Country_Ref", Customer_Country_Ref);
            if (Customer_Religion_Ref != null)
                com.Parameters.AddWithValue("@Customer_Religion_Ref", Customer_Religion_Ref);
            if (Customer_Province_Ref != null)
                com.Parameters.AddWithValue("@Customer_Province_Ref", Customer_Province_Ref);
            if (Customer_City_Ref != null)
                com.Parameters.AddWithValue("@Customer_City_Ref", Customer_City_Ref);
            if (Customer_RegDateFrom != null)
                com.Parameters.AddWithValue("@Customer_RegDateFrom", Customer_RegDateFrom);
            if (Customer_RegDateTo != null)
                com.Parameters.AddWithValue("@Customer_RegDateTo", Customer_RegDateTo);
            if (Customer_Education_Status != null)
                com.Parameters.AddWithValue("@Customer_Education_Status", Customer_Education_Status);
            if (Customer_Diploma_Ref != null)
                com.Parameters.AddWithValue("@Customer_Diploma_Ref", Customer_Diploma_Ref);
            if (Customer_Education_Ref != null)
                com.Parameters.AddWithValue("@Customer_Education_Ref", Customer_Education_Ref);
            if (Customer_University != null)
                com.Parameters.AddWithValue("@Customer_University", Customer_University);
            if (Customer_DiplomaYear != null)
                com.Parameters.AddWithValue("@Customer_DiplomaYear", Customer_DiplomaYear);
            if (Customer_Average != null)
                com.Parameters.AddWithValue("@Customer_Average", Customer_Average);
            if (Customer_Job_Ref != null)
                com.Parameters.AddWithValue("@Customer_Job_Ref", Customer_Job_Ref);
            if (Customer_JobPlaceName != null)
                com.Parameters.AddWithValue("@Customer_JobPlaceName", Customer_JobPlaceName);
            if (Customer_JobPlaceType != null)
                com.Parameters.AddWithValue("@Customer_JobPlaceType", Customer_JobPlaceType);
            if (Customer_JobUnit != null)
                com.Parameters.AddWithValue("@Customer_JobUnit", Customer_JobUnit);
            if (Customer_JobDeanery != null)
                com.Parameters.AddWithValue("@Customer_JobDeanery", Customer_JobDeanery);
            if (Customer_JobHistory != null)
                com.Parameters.AddWithValue("@Customer_JobHistory", Customer_JobHistory);
            if (Customer_JobEmail != null)
                com.Parameters.AddWithValue("@Customer_JobEmail", Customer_JobEmail);
            if (Customer_JobAddress != null)
                com.Parameters.AddWithValue("@Customer_JobAddress", Customer_JobAddress);
            if (Customer_Active != null)
                com.Parameters.AddWithValue("@Customer_Active", Customer_Active);
            if (CustomerTagRel_Tag_Ref != null)
                com.Parameters.AddWithValue("@CustomerTagRel_Tag_Ref", CustomerTagRel_Tag_Ref);
            if (Class_Department_Ref != null)
                com.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            if (Class_Term_Ref != null)
                com.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            if (Student_HasClass != null)
                com.Parameters.AddWithValue("@Student_HasClass", Student_HasClass);
            if (Branch_Company_Ref != null)
                com.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            // PageNo is fixed at 1 and RowCount at Int32.MaxValue (2,147,483,647), so the single
            // page requested is as large as an int allows, instead of a size chosen by the caller.
            com.Parameters.AddWithValue("@PageNo", 1);
            com.Parameters.AddWithValue("@RowCount", Int32.MaxValue);
            // The adapter wraps the command and uses its connection and parameters exactly as
            // already set.
            SqlDataAdapter myAdapter = new SqlDataAdapter(com);
            con.Open();
            // The connection was opened explicitly, and SqlDataAdapter.Fill leaves an already-open
            // connection open, so the Close that follows is needed. On a closed connection, Fill
            // would have opened and closed it itself.
            myAdapter.Fill(BranchCustomerTable);
            con.Close();
            return BranchCustomerTable;
        }



        /// <summary>
        /// Loads the relation rows of one customer in one branch, optionally for one relation kind.
        /// It returns a list, so several rows from the procedure become several objects. Each
        /// object gets the full mapping and a Membership password, and no TotalCount is read.
        /// </summary>
        public static List<BranchCustomer> SelectBranchCustomer(long Customer_ID, long Branch_ID, Nullable<byte> CustomerBranchRel_Kind = null)
        {
            List<BranchCustomer> BranchCustomerList = new List<BranchCustomer>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectBranchCustomer", con);
            com.CommandType = CommandType.StoredProcedure;
            // Customer_ID and Branch_ID are always sent under those parameter names, rather than
            // the CustomerBranchRel_* names that most other methods use.
            com.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            com.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            // Without a kind, the parameter is left out and the procedure's own default applies.
            if (CustomerBranchRel_Kind != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Kind", CustomerBranchRel_Kind);
            con.Open();
            SqlDataReader myReader = com.ExecuteReader();
            while (myReader.Read())
            {
                BranchCustomer newBranchCustomer = new BranchCustomer();

                // This mapping reads the same columns as SelectAllBranchCustomer, apart from
                // TotalCount, in a different order. Since each line reads only its own column, the
                // order does not change the result.
                if (myReader["Customer_UserID"] != DBNull.Value) { newBranchCustomer.Customer_UserID = Guid.Parse(myReader["Customer_UserID"].ToString()); }
                if (myReader["Customer_Sex"] != DBNull.Value) { newBranchCustomer.Customer_Sex = Convert.ToByte(myReader["Customer_Sex"]); }
                if (myReader["Customer_MarriageType"] != DBNull.Value) { newBranchCustomer.Customer_MarriageType = Convert.ToByte(myReader["Customer_MarriageType"]); }
                if (myReader["CustomerBranchRel_Kind"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Kind = Convert.ToByte(myReader["CustomerBranchRel_Kind"]); }
                if (myReader["Customer_Education_Status"] != DBNull.Value) { newBranchCustomer.Customer_Education_Status = Convert.ToByte(myReader["Customer_Education_Status"]); }
                if (myReader["Customer_CompanyType"] != DBNull.Value) { newBranchCustomer.Customer_CompanyType = Convert.ToByte(myReader["Customer_CompanyType"]); }
                if (myReader["Customer_BirthDay"] != DBNull.Value) { newBranchCustomer.Customer_BirthDay = Convert.ToDateTime(myReader["Customer_BirthDay"]); }
                if (myReader["Customer_RegDate"] != DBNull.Value) { newBranchCustomer.Customer_RegDate = Convert.ToDateTime(myReader["Customer_RegDate"]); }
                if (myReader["Customer_MarriageDate"] != DBNull.Value) { newBranchCustomer.Customer_MarriageDate = Convert.ToDateTime(myReader["Customer_MarriageDate"]); }
                if (myReader["Customer_Average"] != DBNull.Value) { newBranchCustomer.Customer_Average = Convert.ToString(myReader["Customer_Average"]); }
                if (myReader["Customer_IsCompany"] != DBNull.Value) { newBranchCustomer.Customer_IsCompany = Convert.ToBoolean(myReader["Customer_IsCompany"]); }
                if (myReader["Customer_IsTeacher"] != DBNull.Value) { newBranchCustomer.Customer_IsTeacher = Convert.ToBoolean(myReader["Customer_IsTeacher"]); }
                if (myReader["Customer_Active"] != DBNull.Value) { newBranchCustomer.Customer_Active = Convert.ToBoolean(myReader["Customer_Active"]); }
                if (myReader["CustomerBranchRel_Ok"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Ok = Convert.ToBoolean(myReader["CustomerBranchRel_Ok"]); }
                if (myReader["CustomerBranchRel_FromWeb"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_FromWeb = Convert.ToBoolean(myReader["CustomerBranchRel_FromWeb"]); }
                if (myReader["Customer_ID"] != DBNull.Value) { newBranchCustomer.Customer_ID = Convert.ToInt64(myReader["Customer_ID"]); }
                if (myReader["Customer_Company_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Company_Ref = Convert.ToInt64(myReader["Customer_Company_Ref"]); }
                if (myReader["Customer_Country_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Country_Ref = Convert.ToInt64(myReader["Customer_Country_Ref"]); }
                if (myReader["Customer_Religion_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Religion_Ref = Convert.ToInt64(myReader["Customer_Religion_Ref"]); }
                if (myReader["Customer_Job_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Job_Ref = Convert.ToInt64(myReader["Customer_Job_Ref"]); }
                if (myReader["Customer_Diploma_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Diploma_Ref = Convert.ToInt64(myReader["Customer_Diploma_Ref"]); }
                if (myReader["Customer_Province_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Province_Ref = Convert.ToInt64(myReader["Customer_Province_Ref"]); }
                if (myReader["Customer_City_Ref"] != DBNull.Value) { newBranchCustomer.Customer_City_Ref = Convert.ToInt64(myReader["Customer_City_Ref"]); }
                if (myReader["Customer_Education_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Education_Ref = Convert.ToInt64(myReader["Customer_Education_Ref"]); }
                if (myReader["Customer_FName"] != DBNull.Value) { newBranchCustomer.Customer_FName = Convert.ToString(myReader["Customer_FName"]); }
                if (myReader["Customer_LName"] != DBNull.Value) { newBranchCustomer.Customer_LName = Convert.ToString(myReader["Customer_LName"]); }
                if (myReader["Customer_LFName"] != DBNull.Value) { newBranchCustomer.Customer_LFName = Convert.ToString(myReader["Customer_LFName"]); }
                if (myReader["Customer_LLName"] != DBNull.Value) { newBranchCustomer.Customer_LLName = Convert.ToString(myReader["Customer_LLName"]); }
                if (myReader["Customer_Father"] != DBNull.Value) { newBranchCustomer.Customer_Father = Convert.ToString(myReader["Customer_Father"]); }
                if (myReader["Customer_Description"] != DBNull.Value) { newBranchCustomer.Customer_Description = Convert.ToString(myReader["Customer_Description"]); }
                if (myReader["Customer_Picture"] != DBNull.Value) { newBranchCustomer.Customer_Picture = Convert.ToString(myReader["Customer_Picture"]); }
                if (myReader["Customer_Barcode"] != DBNull.Value) { newBranchCustomer.Customer_Barcode = Convert.ToString(myReader["Customer_Barcode"]); }
                if (myReader["Customer_JobDeanery"] != DBNull.Value) { newBranchCustomer.Customer_JobDeanery = Convert.ToString(myReader["Customer_JobDeanery"]); }
                if (myReader["Customer_JobHistory"] != DBNull.Value) { newBranchCustomer.Customer_JobHistory = Convert.ToString(myReader["Customer_JobHistory"]); }
                if (myReader["Customer_JobPhone"] != DBNull.Value) { newBranchCustomer.Customer_JobPhone = Convert.ToString(myReader["Customer_JobPhone"]); }
                if (myReader["Customer_JobEmail"] != DBNull.Value) { newBranchCustomer.Customer_JobEmail = Convert.ToString(myReader["Customer_JobEmail"]); }
                if (myReader["Customer_JobAddress"] != DBNull.Value) { newBranchCustomer.Customer_JobAddress = Convert.ToString(myReader["Customer_JobAddress"]); }
                if (myReader["Customer_DiplomaYear"] != DBNull.Value) { newBranchCustomer.Customer_DiplomaYear = Convert.ToString(myReader["Customer_DiplomaYear"]); }
                if (myReader["Customer_University"] != DBNull.Value) { newBranchCustomer.Customer_University = Convert.ToString(myReader["Customer_University"]); }
                if (myReader["Customer_Address"] != DBNull.Value) { newBranchCustomer.Customer_Address = Convert.ToString(myReader["Customer_Address"]); }
                if (myReader["Customer_Email"] != DBNull.Value) { newBranchCustomer.Customer_Email = Convert.ToString(myReader["Customer_Email"]); }
                if (myReader["Customer_JobPlaceName"] != DBNull.Value) { newBranchCustomer.Customer_JobPlaceName = Convert.ToString(myReader["Customer_JobPlaceName"]); }
                if (myReader["Customer_JobPlaceType"] != DBNull.Value) { newBranchCustomer.Customer_JobPlaceType = Convert.ToString(myReader["Customer_JobPlaceType"]); }
                if (myReader["Customer_JobUnit"] != DBNull.Value) { newBranchCustomer.Customer_JobUnit = Convert.ToString(myReader["Customer_JobUnit"]); }
                if (myReader["Customer_Shsh"] != DBNull.Value) { newBranchCustomer.Customer_Shsh = Convert.ToString(myReader["Customer_Shsh"]); }
                if (myReader["Customer_SerialSh"] != DBNull.Value) { newBranchCustomer.Customer_SerialSh = Convert.ToString(myReader["Customer_SerialSh"]); }
                if (myReader["Customer_NCode"] != DBNull.Value) { newBranchCustomer.Customer_NCode = Convert.ToString(myReader["Customer_NCode"]); }
                if (myReader["Customer_BirthLocation"] != DBNull.Value) { newBranchCustomer.Customer_BirthLocation = Convert.ToString(myReader["Customer_BirthLocation"]); }
                if (myReader["Customer_ExportFrom"] != DBNull.Value) { newBranchCustomer.Customer_ExportFrom = Convert.ToString(myReader["Customer_ExportFrom"]); }
                if (myReader["Customer_PostalCode"] != DBNull.Value) { newBranchCustomer.Customer_PostalCode = Convert.ToString(myReader["Customer_PostalCode"]); }
                if (myReader["Customer_RFID"] != DBNull.Value) { newBranchCustomer.Customer_RFID = Convert.ToString(myReader["Customer_RFID"]); }
                if (myReader["Customer_Bank"] != DBNull.Value) { newBranchCustomer.Customer_Bank = Convert.ToString(myReader["Customer_Bank"]); }
                if (myReader["Customer_AccountNo"] != DBNull.Value) { newBranchCustomer.Customer_AccountNo = Convert.ToString(myReader["Customer_AccountNo"]); }
                if (myReader["Customer_CardNo"] != DBNull.Value) { newBranchCustomer.Customer_CardNo = Convert.ToString(myReader["Customer_CardNo"]); }
                if (myReader["Customer_Sheba"] != DBNull.Value) { newBranchCustomer.Customer_Sheba = Convert.ToString(myReader["Customer_Sheba"]); }
                if (myReader["Customer_InsuranceNo"] != DBNull.Value) { newBranchCustomer.Customer_InsuranceNo = Convert.ToString(myReader["Customer_InsuranceNo"]); }
                if (myReader["Customer_Children"] != DBNull.Value) { newBranchCustomer.Customer_Children = Convert.ToByte(myReader["Customer_Children"]); }
                if (myReader["CustomerGroup_Name"] != DBNull.Value) { newBranchCustomer.CustomerGroup_Name = Convert.ToString(myReader["CustomerGroup_Name"]); }
                if (myReader["CustomerGroup_ID"] != DBNull.Value) { newBranchCustomer.CustomerGroup_ID = Convert.ToInt64(myReader["CustomerGroup_ID"]); }
                if (myReader["CustomerGroup_Parent_Ref"] != DBNull.Value) { newBranchCustomer.CustomerGroup_Parent_Ref = Convert.ToInt64(myReader["CustomerGroup_Parent_Ref"]); }
                if (myReader["CustomerBranchRel_AccCode"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_AccCode = Convert.ToInt64(myReader["CustomerBranchRel_AccCode"]); }
                if (myReader["CustomerBranchRel_Code"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Code = Convert.ToString(myReader["CustomerBranchRel_Code"]); }
                if (myReader["CustomerBranchRel_ID"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_ID = Convert.ToInt64(myReader["CustomerBranchRel_ID"]); }
                if (myReader["CustomerBranchRel_Customer_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Customer_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Customer_Ref"]); }
                if (myReader["CustomerBranchRel_Branch_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Branch_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Branch_Ref"]); }
                if (myReader["CustomerBranchRel_CustomerGroup_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_CustomerGroup_Ref = Convert.ToInt64(myReader["CustomerBranchRel_CustomerGroup_Ref"]); }
                if (myReader["CustomerBranchRel_Organization_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Organization_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Organization_Ref"]); }
                if (myReader["CustomerBranchRel_Reagent_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Reagent_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Reagent_Ref"]); }
                if (myReader["CustomerBranchRel_Visitor_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Visitor_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Visitor_Ref"]); }
                if (myReader["CustomerBranchRel_MarketingType_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_MarketingType_Ref = Convert.ToInt64(myReader["CustomerBranchRel_MarketingType_Ref"]); }
                if (myReader["Company_Name"] != DBNull.Value) { newBranchCustomer.Company_Name = Convert.ToString(myReader["Company_Name"]); }
                if (myReader["Company_LName"] != DBNull.Value) { newBranchCustomer.Company_LName = Convert.ToString(myReader["Company_LName"]); }
                if (myReader["Branch_Name"] != DBNull.Value) { newBranchCustomer.Branch_Name = Convert.ToString(myReader["Branch_Name"]); }
                if (myReader["Branch_LName"] != DBNull.Value) { newBranchCustomer.Branch_LName = Convert.ToString(myReader["Branch_LName"]); }
                if (myReader["Reagent_FName"] != DBNull.Value) { newBranchCustomer.Reagent_FName = Convert.ToString(myReader["Reagent_FName"]); }
                if (myReader["Reagent_LName"] != DBNull.Value) { newBranchCustomer.Reagent_LName = Convert.ToString(myReader["Reagent_LName"]); }
                if (myReader["Visitor_FName"] != DBNull.Value) { newBranchCustomer.Visitor_FName = Convert.ToString(myReader["Visitor_FName"]); }
                if (myReader["Visitor_LName"] != DBNull.Value) { newBranchCustomer.Visitor_LName = Convert.ToString(myReader["Visitor_LName"]); }
                if (myReader["MarketingType_Name"] != DBNull.Value) { newBranchCustomer.MarketingType_Name = Convert.ToString(myReader["MarketingType_Name"]); }
                if (myReader["Job_Name"] != DBNull.Value) { newBranchCustomer.Job_Name = Convert.ToString(myReader["Job_Name"]); }
                if (myReader["Diploma_Name"] != DBNull.Value) { newBranchCustomer.Diploma_Name = Convert.ToString(myReader["Diploma_Name"]); }
                if (myReader["Education_Name"] != DBNull.Value) { newBranchCustomer.Education_Name = Convert.ToString(myReader["Education_Name"]); }


                // This is the same Membership step as in SelectAllBranchCustomer, so reading a
                // single customer this way also unlocks that customer's account if it was locked
                // out.
                newBranchCustomer.Customer_Password = "";
                MembershipUser User = Membership.GetUser(newBranchCustomer.Customer_UserID);
                if (User != null)
                {
                    if (User.IsLockedOut)
                    {
                        User.UnlockUser();
                    }
                    newBranchCustomer.Customer_Password = User.GetPassword();
                }
                BranchCustomerList.Add(newBranchCustomer);
            }
            myReader.Close();
            con.Close();
            // Returns an empty list when no relation row matched; the method never returns null.
            return BranchCustomerList;
        }



        /// <summary>
        /// The DataTable counterpart of SelectBranchCustomer: the same procedure and parameters,
        /// with raw columns and no Membership step, so this code adds no password to the table.
        /// </summary>
        public static DataTable SelectBranchCustomerDT(long Customer_ID, long Branch_ID, Nullable<byte> CustomerBranchRel_Kind = null)
        {
            DataTable BranchCustomerTable = new DataTable("SelectBranchCustomer");
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectBranchCustomer", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            com.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            if (CustomerBranchRel_Kind != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Kind", CustomerBranchRel_Kind);
            SqlDataAdapter myAdapter = new SqlDataAdapter(com);
            con.Open();
            // As in the report DT method, Fill runs on the connection opened just before it and
            // leaves it open, which is why Close is called explicitly.
            myAdapter.Fill(BranchCustomerTable);
            con.Close();
            return BranchCustomerTable;
        }



        /// <summary>
        /// Finds relation rows by Customer_NCode, optionally limited to a company, a branch and a
        /// relation kind. When only the NCode is given, no company, branch or kind parameter is
        /// sent, and any narrowing falls to the procedure's defaults. Each returned row becomes an
        /// object with the full mapping and a Membership password.
        /// </summary>
        public static List<BranchCustomer> SelectBranchCustomerByNCode(string Customer_NCode, Nullable<long> Customer_Company_Ref = null, Nullable<long> CustomerBranchRel_Branch_Ref = null, Nullable<byte> CustomerBranchRel_Kind = null
            )
        {
            List<BranchCustomer> BranchCustomerList = new List<BranchCustomer>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectBranchCustomerByNCode", con);
            com.CommandType = CommandType.StoredProcedure;
            // The NCode is the one mandatory filter, and it is sent exactly as given, as text.
            com.Parameters.AddWithValue("@Customer_NCode", Customer_NCode);
            if (Customer_Company_Ref != null)
                com.Parameters.AddWithValue("@Customer_Company_Ref", Customer_Company_Ref);
            if (CustomerBranchRel_Branch_Ref != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Branch_Ref", CustomerBranchRel_Branch_Ref);
            if (CustomerBranchRel_Kind != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Kind", CustomerBranchRel_Kind);
            con.Open();
            SqlDataReader myReader = com.ExecuteReader();
            // Loops over all returned rows, unlike SelectBranchCustomerByCode, which reads only
            // the first.
            while (myReader.Read())
            {
                BranchCustomer newBranchCustomer = new BranchCustomer();

                // Reads the same columns as SelectBranchCustomer, so this procedure's result set
                // needs the same column names.
                if (myReader["Customer_UserID"] != DBNull.Value) { newBranchCustomer.Customer_UserID = Guid.Parse(myReader["Customer_UserID"].ToString()); }
                if (myReader["Customer_Sex"] != DBNull.Value) { newBranchCustomer.Customer_Sex = Convert.ToByte(myReader["Customer_Sex"]); }
                if (myReader["Customer_MarriageType"] != DBNull.Value) { newBranchCustomer.Customer_MarriageType = Convert.ToByte(myReader["Customer_MarriageType"]); }
                if (myReader["CustomerBranchRel_Kind"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Kind = Convert.ToByte(myReader["CustomerBranchRel_Kind"]); }
                if (myReader["Customer_Education_Status"] != DBNull.Value) { newBranchCustomer.Customer_Education_Status = Convert.ToByte(myReader["Customer_Education_Status"]); }
                if (myReader["Customer_CompanyType"] != DBNull.Value) { newBranchCustomer.Customer_CompanyType = Convert.ToByte(myReader["Customer_CompanyType"]); }
                if (myReader["Customer_BirthDay"] != DBNull.Value) { newBranchCustomer.Customer_BirthDay = Convert.ToDateTime(myReader["Customer_BirthDay"]); }
                if (myReader["Customer_RegDate"] != DBNull.Value) { newBranchCustomer.Customer_RegDate = Convert.ToDateTime(myReader["Customer_RegDate"]); }
                if (myReader["Customer_MarriageDate"] != DBNull.Value) { newBranchCustomer.Customer_MarriageDate = Convert.ToDateTime(myReader["Customer_MarriageDate"]); }
                if (myReader["Customer_Average"] != DBNull.Value) { newBranchCustomer.Customer_Average = Convert.ToString(myReader["Customer_Average"]); }
                if (myReader["Customer_IsCompany"] != DBNull.Value) { newBranchCustomer.Customer_IsCompany = Convert.ToBoolean(myReader["Customer_IsCompany"]); }
                if (myReader["Customer_IsTeacher"] != DBNull.Value) { newBranchCustomer.Customer_IsTeacher = Convert.ToBoolean(myReader["Customer_IsTeacher"]); }
                if (myReader["Customer_Active"] != DBNull.Value) { newBranchCustomer.Customer_Active = Convert.ToBoolean(myReader["Customer_Active"]); }
                if (myReader["CustomerBranchRel_Ok"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Ok = Convert.ToBoolean(myReader["CustomerBranchRel_Ok"]); }
                if (myReader["CustomerBranchRel_FromWeb"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_FromWeb = Convert.ToBoolean(myReader["CustomerBranchRel_FromWeb"]); }
                if (myReader["Customer_ID"] != DBNull.Value) { newBranchCustomer.Customer_ID = Convert.ToInt64(myReader["Customer_ID"]); }
                if (myReader["Customer_Company_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Company_Ref = Convert.ToInt64(myReader["Customer_Company_Ref"]); }
                if (myReader["Customer_Country_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Country_Ref = Convert.ToInt64(myReader["Customer_Country_Ref"]); }
                if (myReader["Customer_Religion_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Religion_Ref = Convert.ToInt64(myReader["Customer_Religion_Ref"]); }
                if (myReader["Customer_Job_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Job_Ref = Convert.ToInt64(myReader["Customer_Job_Ref"]); }
                if (myReader["Customer_Diploma_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Diploma_Ref = Convert.ToInt64(myReader["Customer_Diploma_Ref"]); }
                if (myReader["Customer_Province_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Province_Ref = Convert.ToInt64(myReader["Customer_Province_Ref"]); }
                if (myReader["Customer_City_Ref"] != DBNull.Value) { newBranchCustomer.Customer_City_Ref = Convert.ToInt64(myReader["Customer_City_Ref"]); }
                if (myReader["Customer_Education_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Education_Ref = Convert.ToInt64(myReader["Customer_Education_Ref"]); }
                if (myReader["Customer_FName"] != DBNull.Value) { newBranchCustomer.Customer_FName = Convert.ToString(myReader["Customer_FName"]); }
                if (myReader["Customer_LName"] != DBNull.Value) { newBranchCustomer.Customer_LName = Convert.ToString(myReader["Customer_LName"]); }
                if (myReader["Customer_LFName"] != DBNull.Value) { newBranchCustomer.Customer_LFName = Convert.ToString(myReader["Customer_LFName"]); }
                if (myReader["Customer_LLName"] != DBNull.Value) { newBranchCustomer.Customer_LLName = Convert.ToString(myReader["Customer_LLName"]); }
                if (myReader["Customer_Father"] != DBNull.Value) { newBranchCustomer.Customer_Father = Convert.ToString(myReader["Customer_Father"]); }
                if (myReader["Customer_Description"] != DBNull.Value) { newBranchCustomer.Customer_Description = Convert.ToString(myReader["Customer_Description"]); }
                if (myReader["Customer_Picture"] != DBNull.Value) { newBranchCustomer.Customer_Picture = Convert.ToString(myReader["Customer_Picture"]); }
                if (myReader["Customer_Barcode"] != DBNull.Value) { newBranchCustomer.Customer_Barcode = Convert.ToString(myReader["Customer_Barcode"]); }
                if (myReader["Customer_JobDeanery"] != DBNull.Value) { newBranchCustomer.Customer_JobDeanery = Convert.ToString(myReader["Customer_JobDeanery"]); }
                if (myReader["Customer_JobHistory"] != DBNull.Value) { newBranchCustomer.Customer_JobHistory = Convert.ToString(myReader["Customer_JobHistory"]); }
                if (myReader["Customer_JobPhone"] != DBNull.Value) { newBranchCustomer.Customer_JobPhone = Convert.ToString(myReader["Customer_JobPhone"]); }
                if (myReader["Customer_JobEmail"] != DBNull.Value) { newBranchCustomer.Customer_JobEmail = Convert.ToString(myReader["Customer_JobEmail"]); }
                if (myReader["Customer_JobAddress"] != DBNull.Value) { newBranchCustomer.Customer_JobAddress = Convert.ToString(myReader["Customer_JobAddress"]); }
                if (myReader["Customer_DiplomaYear"] != DBNull.Value) { newBranchCustomer.Customer_DiplomaYear = Convert.ToString(myReader["Customer_DiplomaYear"]); }
                if (myReader["Customer_University"] != DBNull.Value) { newBranchCustomer.Customer_University = Convert.ToString(myReader["Customer_University"]); }
                if (myReader["Customer_Address"] != DBNull.Value) { newBranchCustomer.Customer_Address = Convert.ToString(myReader["Customer_Address"]); }
                if (myReader["Customer_Email"] != DBNull.Value) { newBranchCustomer.Customer_Email = Convert.ToString(myReader["Customer_Email"]); }
                if (myReader["Customer_JobPlaceName"] != DBNull.Value) { newBranchCustomer.Customer_JobPlaceName = Convert.ToString(myReader["Customer_JobPlaceName"]); }
                if (myReader["Customer_JobPlaceType"] != DBNull.Value) { newBranchCustomer.Customer_JobPlaceType = Convert.ToString(myReader["Customer_JobPlaceType"]); }
                if (myReader["Customer_JobUnit"] != DBNull.Value) { newBranchCustomer.Customer_JobUnit = Convert.ToString(myReader["Customer_JobUnit"]); }
                if (myReader["Customer_Shsh"] != DBNull.Value) { newBranchCustomer.Customer_Shsh = Convert.ToString(myReader["Customer_Shsh"]); }
                if (myReader["Customer_SerialSh"] != DBNull.Value) { newBranchCustomer.Customer_SerialSh = Convert.ToString(myReader["Customer_SerialSh"]); }
                if (myReader["Customer_NCode"] != DBNull.Value) { newBranchCustomer.Customer_NCode = Convert.ToString(myReader["Customer_NCode"]); }
                if (myReader["Customer_BirthLocation"] != DBNull.Value) { newBranchCustomer.Customer_BirthLocation = Convert.ToString(myReader["Customer_BirthLocation"]); }
                if (myReader["Customer_ExportFrom"] != DBNull.Value) { newBranchCustomer.Customer_ExportFrom = Convert.ToString(myReader["Customer_ExportFrom"]); }
                if (myReader["Customer_PostalCode"] != DBNull.Value) { newBranchCustomer.Customer_PostalCode = Convert.ToString(myReader["Customer_PostalCode"]); }
                if (myReader["Customer_RFID"] != DBNull.Value) { newBranchCustomer.Customer_RFID = Convert.ToString(myReader["Customer_RFID"]); }
                if (myReader["Customer_Bank"] != DBNull.Value) { newBranchCustomer.Customer_Bank = Convert.ToString(myReader["Customer_Bank"]); }
                if (myReader["Customer_AccountNo"] != DBNull.Value) { newBranchCustomer.Customer_AccountNo = Convert.ToString(myReader["Customer_AccountNo"]); }
                if (myReader["Customer_CardNo"] != DBNull.Value) { newBranchCustomer.Customer_CardNo = Convert.ToString(myReader["Customer_CardNo"]); }
                if (myReader["Customer_Sheba"] != DBNull.Value) { newBranchCustomer.Customer_Sheba = Convert.ToString(myReader["Customer_Sheba"]); }
                if (myReader["Customer_InsuranceNo"] != DBNull.Value) { newBranchCustomer.Customer_InsuranceNo = Convert.ToString(myReader["Customer_InsuranceNo"]); }
                if (myReader["Customer_Children"] != DBNull.Value) { newBranchCustomer.Customer_Children = Convert.ToByte(myReader["Customer_Children"]); }
                if (myReader["CustomerGroup_Name"] != DBNull.Value) { newBranchCustomer.CustomerGroup_Name = Convert.ToString(myReader["CustomerGroup_Name"]); }
                if (myReader["CustomerGroup_ID"] != DBNull.Value) { newBranchCustomer.CustomerGroup_ID = Convert.ToInt64(myReader["CustomerGroup_ID"]); }
                if (myReader["CustomerGroup_Parent_Ref"] != DBNull.Value) { newBranchCustomer.CustomerGroup_Parent_Ref = Convert.ToInt64(myReader["CustomerGroup_Parent_Ref"]); }
                if (myReader["CustomerBranchRel_AccCode"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_AccCode = Convert.ToInt64(myReader["CustomerBranchRel_AccCode"]); }
                if (myReader["CustomerBranchRel_Code"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Code = Convert.ToString(myReader["CustomerBranchRel_Code"]); }
                if (myReader["CustomerBranchRel_ID"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_ID = Convert.ToInt64(myReader["CustomerBranchRel_ID"]); }
                if (myReader["CustomerBranchRel_Customer_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Customer_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Customer_Ref"]); }
                if (myReader["CustomerBranchRel_Branch_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Branch_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Branch_Ref"]); }
                if (myReader["CustomerBranchRel_CustomerGroup_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_CustomerGroup_Ref = Convert.ToInt64(myReader["CustomerBranchRel_CustomerGroup_Ref"]); }
                if (myReader["CustomerBranchRel_Organization_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Organization_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Organization_Ref"]); }
                if (myReader["CustomerBranchRel_Reagent_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Reagent_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Reagent_Ref"]); }
                if (myReader["CustomerBranchRel_Visitor_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Visitor_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Visitor_Ref"]); }
                if (myReader["CustomerBranchRel_MarketingType_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_MarketingType_Ref = Convert.ToInt64(myReader["CustomerBranchRel_MarketingType_Ref"]); }
                if (myReader["Company_Name"] != DBNull.Value) { newBranchCustomer.Company_Name = Convert.ToString(myReader["Company_Name"]); }
                if (myReader["Company_LName"] != DBNull.Value) { newBranchCustomer.Company_LName = Convert.ToString(myReader["Company_LName"]); }
                if (myReader["Branch_Name"] != DBNull.Value) { newBranchCustomer.Branch_Name = Convert.ToString(myReader["Branch_Name"]); }
                if (myReader["Branch_LName"] != DBNull.Value) { newBranchCustomer.Branch_LName = Convert.ToString(myReader["Branch_LName"]); }
                if (myReader["Reagent_FName"] != DBNull.Value) { newBranchCustomer.Reagent_FName = Convert.ToString(myReader["Reagent_FName"]); }
                if (myReader["Reagent_LName"] != DBNull.Value) { newBranchCustomer.Reagent_LName = Convert.ToString(myReader["Reagent_LName"]); }
                if (myReader["Visitor_FName"] != DBNull.Value) { newBranchCustomer.Visitor_FName = Convert.ToString(myReader["Visitor_FName"]); }
                if (myReader["Visitor_LName"] != DBNull.Value) { newBranchCustomer.Visitor_LName = Convert.ToString(myReader["Visitor_LName"]); }
                if (myReader["MarketingType_Name"] != DBNull.Value) { newBranchCustomer.MarketingType_Name = Convert.ToString(myReader["MarketingType_Name"]); }
                if (myReader["Job_Name"] != DBNull.Value) { newBranchCustomer.Job_Name = Convert.ToString(myReader["Job_Name"]); }
                if (myReader["Diploma_Name"] != DBNull.Value) { newBranchCustomer.Diploma_Name = Convert.ToString(myReader["Diploma_Name"]); }
                if (myReader["Education_Name"] != DBNull.Value) { newBranchCustomer.Education_Name = Convert.ToString(myReader["Education_Name"]); }


                // The Membership step runs once per row, so if several rows carry the same
                // Customer_UserID, the same account is looked up, and possibly unlocked, once for
                // each of them.
                newBranchCustomer.Customer_Password = "";
                MembershipUser User = Membership.GetUser(newBranchCustomer.Customer_UserID);
                if (User != null)
                {
                    if (User.IsLockedOut)
                    {
                        User.UnlockUser();
                    }
                    newBranchCustomer.Customer_Password = User.GetPassword();
                }
                BranchCustomerList.Add(newBranchCustomer);
            }
            myReader.Close();
            con.Close();
            return BranchCustomerList;
        }




        /// <summary>
        /// Returns the customer whose relation in the given branch and kind has the given code,
        /// mapping only the first row. It always returns an object. When no row matches, the object
        /// is a fresh BranchCustomer with Customer_ID 0 and Customer_Password null, so a caller
        /// recognizes the no-match case by those values rather than by a null result.
        /// </summary>
        public static BranchCustomer SelectBranchCustomerByCode(long CustomerBranchRel_Branch_Ref, byte CustomerBranchRel_Kind, string CustomerBranchRel_Code)
        {
            // Created before the query, so the method returns an object, filled or not, on every
            // path that does not throw.
            BranchCustomer BranchCustomer = new BranchCustomer();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectBranchCustomerByCode", con);
            com.CommandType = CommandType.StoredProcedure;
            // All three keys are required and sent as given. The kind is a plain byte here, so it
            // cannot be left out.
            com.Parameters.AddWithValue("@CustomerBranchRel_Branch_Ref", CustomerBranchRel_Branch_Ref);
            com.Parameters.AddWithValue("@CustomerBranchRel_Kind", CustomerBranchRel_Kind);
            com.Parameters.AddWithValue("@CustomerBranchRel_Code", CustomerBranchRel_Code);
            con.Open();
            SqlDataReader myReader = com.ExecuteReader();
            // Uses if rather than while: only the first row is mapped, and any further matching
            // rows are ignored.
            if (myReader.Read())
            {
                // The full mapping, with the same columns as SelectBranchCustomer, written onto
                // this single object instead of a new object per row.
                if (myReader["Customer_UserID"] != DBNull.Value) { BranchCustomer.Customer_UserID = Guid.Parse(myReader["Customer_UserID"].ToString()); }
                if (myReader["Customer_Sex"] != DBNull.Value) { BranchCustomer.Customer_Sex = Convert.ToByte(myReader["Customer_Sex"]); }
                if (myReader["Customer_MarriageType"] != DBNull.Value) { BranchCustomer.Customer_MarriageType = Convert.ToByte(myReader["Customer_MarriageType"]); }
                if (myReader["CustomerBranchRel_Kind"] != DBNull.Value) { BranchCustomer.CustomerBranchRel_Kind = Convert.ToByte(myReader["CustomerBranchRel_Kind"]); }
                if (myReader["Customer_Education_Status"] != DBNull.Value) { BranchCustomer.Customer_Education_Status = Convert.ToByte(myReader["Customer_Education_Status"]); }
                if (myReader["Customer_CompanyType"] != DBNull.Value) { BranchCustomer.Customer_CompanyType = Convert.ToByte(myReader["Customer_CompanyType"]); }
                if (myReader["Customer_BirthDay"] != DBNull.Value) { BranchCustomer.Customer_BirthDay = Convert.ToDateTime(myReader["Customer_BirthDay"]); }
                if (myReader["Customer_RegDate"] != DBNull.Value) { BranchCustomer.Customer_RegDate = Convert.ToDateTime(myReader["Customer_RegDate"]); }
                if (myReader["Customer_MarriageDate"] != DBNull.Value) { BranchCustomer.Customer_MarriageDate = Convert.ToDateTime(myReader["Customer_MarriageDate"]); }
                if (myReader["Customer_Average"] != DBNull.Value) { BranchCustomer.Customer_Average = Convert.ToString(myReader["Customer_Average"]); }
                if (myReader["Customer_IsCompany"] != DBNull.Value) { BranchCustomer.Customer_IsCompany = Convert.ToBoolean(myReader["Customer_IsCompany"]); }
                if (myReader["Customer_IsTeacher"] != DBNull.Value) { BranchCustomer.Customer_IsTeacher = Convert.ToBoolean(myReader["Customer_IsTeacher"]); }
                if (myReader["Customer_Active"] != DBNull.Value) { BranchCustomer.Customer_Active = Convert.ToBoolean(myReader["Customer_Active"]); }
                if (myReader["CustomerBranchRel_Ok"] != DBNull.Value) { BranchCustomer.CustomerBranchRel_Ok = Convert.ToBoolean(myReader["CustomerBranchRel_Ok"]); }
                if (myReader["CustomerBranchRel_FromWeb"] != DBNull.Value) { BranchCustomer.CustomerBranchRel_FromWeb = Convert.ToBoolean(myReader["CustomerBranchRel_FromWeb"]); }
                if (myReader["Customer_ID"] != DBNull.Value) { BranchCustomer.Customer_ID = Convert.ToInt64(myReader["Customer_ID"]); }
                if (myReader["Customer_Company_Ref"] != DBNull.Value) { BranchCustomer.Customer_Company_Ref = Convert.ToInt64(myReader["Customer_Company_Ref"]); }
                if (myReader["Customer_Country_Ref"] != DBNull.Value) { BranchCustomer.Customer_Country_Ref = Convert.ToInt64(myReader["Customer_Country_Ref"]); }
                if (myReader["Customer_Religion_Ref"] != DBNull.Value) { BranchCustomer.Customer_Religion_Ref = Convert.ToInt64(myReader["Customer_Religion_Ref"]); }
                if (myReader["Customer_Job_Ref"] != DBNull.Value) { BranchCustomer.Customer_Job_Ref = Convert.ToInt64(myReader["Customer_Job_Ref"]); }
                if (myReader["Customer_Diploma_Ref"] != DBNull.Value) { BranchCustomer.Customer_Diploma_Ref = Convert.ToInt64(myReader["Customer_Diploma_Ref"]); }
                if (myReader["Customer_Province_Ref"] != DBNull.Value) { BranchCustomer.Customer_Province_Ref = Convert.ToInt64(myReader["Customer_Province_Ref"]); }
                if (myReader["Customer_City_Ref"] != DBNull.Value) { BranchCustomer.Customer_City_Ref = Convert.ToInt64(myReader["Customer_City_Ref"]); }
                if (myReader["Customer_Education_Ref"] != DBNull.Value) { BranchCustomer.Customer_Education_Ref = Convert.ToInt64(myReader["Customer_Education_Ref"]); }
                if (myReader["Customer_FName"] != DBNull.Value) { BranchCustomer.Customer_FName = Convert.ToString(myReader["Customer_FName"]); }
                if (myReader["Customer_LName"] != DBNull.Value) { BranchCustomer.Customer_LName = Convert.ToString(myReader["Customer_LName"]); }
                if (myReader["Customer_LFName"] != DBNull.Value) { BranchCustomer.Customer_LFName = Convert.ToString(myReader["Customer_LFName"]); }
                if (myReader["Customer_LLName"] != DBNull.Value) { BranchCustomer.Customer_LLName = Convert.ToString(myReader["Customer_LLName"]); }
                if (myReader["Customer_Father"] != DBNull.Value) { BranchCustomer.Customer_Father = Convert.ToString(myReader["Customer_Father"]); }
                if (myReader["Customer_Description"] != DBNull.Value) { BranchCustomer.Customer_Description = Convert.ToString(myReader["Customer_Description"]); }
                if (myReader["Customer_Picture"] != DBNull.Value) { BranchCustomer.Customer_Picture = Convert.ToString(myReader["Customer_Picture"]); }
                if (myReader["Customer_Barcode"] != DBNull.Value) { BranchCustomer.Customer_Barcode = Convert.ToString(myReader["Customer_Barcode"]); }
                if (myReader["Customer_JobDeanery"] != DBNull.Value) { BranchCustomer.Customer_JobDeanery = Convert.ToString(myReader["Customer_JobDeanery"]); }
                if (myReader["Customer_JobHistory"] != DBNull.Value) { BranchCustomer.Customer_JobHistory = Convert.ToString(myReader["Customer_JobHistory"]); }
                if (myReader["Customer_JobPhone"] != DBNull.Value) { BranchCustomer.Customer_JobPhone = Convert.ToString(myReader["Customer_JobPhone"]); }
                if (myReader["Customer_JobEmail"] != DBNull.Value) { BranchCustomer.Customer_JobEmail = Convert.ToString(myReader["Customer_JobEmail"]); }
                if (myReader["Customer_JobAddress"] != DBNull.Value) { BranchCustomer.Customer_JobAddress = Convert.ToString(myReader["Customer_JobAddress"]); }
                if (myReader["Customer_DiplomaYear"] != DBNull.Value) { BranchCustomer.Customer_DiplomaYear = Convert.ToString(myReader["Customer_DiplomaYear"]); }
                if (myReader["Customer_University"] != DBNull.Value) { BranchCustomer.Customer_University = Convert.ToString(myReader["Customer_University"]); }
                if (myReader["Customer_Address"] != DBNull.Value) { BranchCustomer.Customer_Address = Convert.ToString(myReader["Customer_Address"]); }
                if (myReader["Customer_Email"] != DBNull.Value) { BranchCustomer.Customer_Email = Convert.ToString(myReader["Customer_Email"]); }
                if (myReader["Customer_JobPlaceName"] != DBNull.Value) { BranchCustomer.Customer_JobPlaceName = Convert.ToString(myReader["Customer_JobPlaceName"]); }
                if (myReader["Customer_JobPlaceType"] != DBNull.Value) { BranchCustomer.Customer_JobPlaceType = Convert.ToString(myReader["Customer_JobPlaceType"]); }
                if (myReader["Customer_JobUnit"] != DBNull.Value) { BranchCustomer.Customer_JobUnit = Convert.ToString(myReader["Customer_JobUnit"]); }
                if (myReader["Customer_Shsh"] != DBNull.Value) { BranchCustomer.Customer_Shsh = Convert.ToString(myReader["Customer_Shsh"]); }
                if (myReader["Customer_SerialSh"] != DBNull.Value) { BranchCustomer.Customer_SerialSh = Convert.ToString(myReader["Customer_SerialSh"]); }
                if (myReader["Customer_NCode"] != DBNull.Value) { BranchCustomer.Customer_NCode = Convert.ToString(myReader["Customer_NCode"]); }
                if (myReader["Customer_BirthLocation"] != DBNull.Value) { BranchCustomer.Customer_BirthLocation = Convert.ToString(myReader["Customer_BirthLocation"]); }
                if (myReader["Customer_ExportFrom"] != DBNull.Value) { BranchCustomer.Customer_ExportFrom = Convert.ToString(myReader["Customer_ExportFrom"]); }
                if (myReader["Customer_PostalCode"] != DBNull.Value) { BranchCustomer.Customer_PostalCode = Convert.ToString(myReader["Customer_PostalCode"]); }
                if (myReader["Customer_RFID"] != DBNull.Value) { BranchCustomer.Customer_RFID = Convert.ToString(myReader["Customer_RFID"]); }
                if (myReader["Customer_Bank"] != DBNull.Value) { BranchCustomer.Customer_Bank = Convert.ToString(myReader["Customer_Bank"]); }
                if (myReader["Customer_AccountNo"] != DBNull.Value) { BranchCustomer.Customer_AccountNo = Convert.ToString(myReader["Customer_AccountNo"]); }
                if (myReader["Customer_CardNo"] != DBNull.Value) { BranchCustomer.Customer_CardNo = Convert.ToString(myReader["Customer_CardNo"]); }
                if (myReader["Customer_Sheba"] != DBNull.Value) { BranchCustomer.Customer_Sheba = Convert.ToString(myReader["Customer_Sheba"]); }
                if (myReader["Customer_InsuranceNo"] != DBNull.Value) { BranchCustomer.Customer_InsuranceNo = Convert.ToString(myReader["Customer_InsuranceNo"]); }
                if (myReader["Customer_Children"] != DBNull.Value) { BranchCustomer.Customer_Children = Convert.ToByte(myReader["Customer_Children"]); }
                if (myReader["CustomerGroup_Name"] != DBNull.Value) { BranchCustomer.CustomerGroup_Name = Convert.ToString(myReader["CustomerGroup_Name"]); }
                if (myReader["CustomerGroup_ID"] != DBNull.Value) { BranchCustomer.CustomerGroup_ID = Convert.ToInt64(myReader["CustomerGroup_ID"]); }
                if (myReader["CustomerGroup_Parent_Ref"] != DBNull.Value) { BranchCustomer.CustomerGroup_Parent_Ref = Convert.ToInt64(myReader["CustomerGroup_Parent_Ref"]); }
                if (myReader["CustomerBranchRel_AccCode"] != DBNull.Value) { BranchCustomer.CustomerBranchRel_AccCode = Convert.ToInt64(myReader["CustomerBranchRel_AccCode"]); }
                if (myReader["CustomerBranchRel_Code"] != DBNull.Value) { BranchCustomer.CustomerBranchRel_Code = Convert.ToString(myReader["CustomerBranchRel_Code"]); }
                if (myReader["CustomerBranchRel_ID"] != DBNull.Value) { BranchCustomer.CustomerBranchRel_ID = Convert.ToInt64(myReader["CustomerBranchRel_ID"]); }
                if (myReader["CustomerBranchRel_Customer_Ref"] != DBNull.Value) { BranchCustomer.CustomerBranchRel_Customer_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Customer_Ref"]); }
                if (myReader["CustomerBranchRel_Branch_Ref"] != DBNull.Value) { BranchCustomer.CustomerBranchRel_Branch_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Branch_Ref"]); }
                if (myReader["CustomerBranchRel_CustomerGroup_Ref"] != DBNull.Value) { BranchCustomer.CustomerBranchRel_CustomerGroup_Ref = Convert.ToInt64(myReader["CustomerBranchRel_CustomerGroup_Ref"]); }
                if (myReader["CustomerBranchRel_Organization_Ref"] != DBNull.Value) { BranchCustomer.CustomerBranchRel_Organization_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Organization_Ref"]); }
                if (myReader["CustomerBranchRel_Reagent_Ref"] != DBNull.Value) { BranchCustomer.CustomerBranchRel_Reagent_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Reagent_Ref"]); }
                if (myReader["CustomerBranchRel_Visitor_Ref"] != DBNull.Value) { BranchCustomer.CustomerBranchRel_Visitor_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Visitor_Ref"]); }
                if (myReader["CustomerBranchRel_MarketingType_Ref"] != DBNull.Value) { BranchCustomer.CustomerBranchRel_MarketingType_Ref = Convert.ToInt64(myReader["CustomerBranchRel_MarketingType_Ref"]); }
                if (myReader["Company_Name"] != DBNull.Value) { BranchCustomer.Company_Name = Convert.ToString(myReader["Company_Name"]); }
                if (myReader["Company_LName"] != DBNull.Value) { BranchCustomer.Company_LName = Convert.ToString(myReader["Company_LName"]); }
                if (myReader["Branch_Name"] != DBNull.Value) { BranchCustomer.Branch_Name = Convert.ToString(myReader["Branch_Name"]); }
                if (myReader["Branch_LName"] != DBNull.Value) { BranchCustomer.Branch_LName = Convert.ToString(myReader["Branch_LName"]); }
                if (myReader["Reagent_FName"] != DBNull.Value) { BranchCustomer.Reagent_FName = Convert.ToString(myReader["Reagent_FName"]); }
                if (myReader["Reagent_LName"] != DBNull.Value) { BranchCustomer.Reagent_LName = Convert.ToString(myReader["Reagent_LName"]); }
                if (myReader["Visitor_FName"] != DBNull.Value) { BranchCustomer.Visitor_FName = Convert.ToString(myReader["Visitor_FName"]); }
                if (myReader["Visitor_LName"] != DBNull.Value) { BranchCustomer.Visitor_LName = Convert.ToString(myReader["Visitor_LName"]); }
                if (myReader["MarketingType_Name"] != DBNull.Value) { BranchCustomer.MarketingType_Name = Convert.ToString(myReader["MarketingType_Name"]); }
                if (myReader["Job_Name"] != DBNull.Value) { BranchCustomer.Job_Name = Convert.ToString(myReader["Job_Name"]); }
                if (myReader["Diploma_Name"] != DBNull.Value) { BranchCustomer.Diploma_Name = Convert.ToString(myReader["Diploma_Name"]); }
                if (myReader["Education_Name"] != DBNull.Value) { BranchCustomer.Education_Name = Convert.ToString(myReader["Education_Name"]); }

                // The password step runs only inside the if, so the no-match object keeps a null
                // password rather than an empty one.
                BranchCustomer.Customer_Password = "";
                MembershipUser User = Membership.GetUser(BranchCustomer.Customer_UserID);
                if (User != null)
                {
                    if (User.IsLockedOut)
                    {
                        User.UnlockUser();
                    }
                    BranchCustomer.Customer_Password = User.GetPassword();
                }
            }
            myReader.Close();
            con.Close();
            return BranchCustomer;
        }



        /// <summary>
        /// Returns the single number from SelectAllTeacherReportCount. Every argument is optional,
        /// including the branch, so a call with no arguments sends no parameters and leaves every
        /// filter to the procedure's defaults. Birthday and marriage date arrive as strings rather
        /// than DateTime values.
        /// </summary>
        public static int SelectAllTeacherReportCount(Nullable<long> CustomerBranchRel_Branch_Ref = null, Nullable<byte> CustomerBranchRel_Kind = null, Nullable<long> CustomerGroup_ID = null,
            string CustomerBranchRel_Code = null, string Customer_FName = null, string Customer_LName = null, Nullable<byte> Customer_MarriageType = null,
            Nullable<long> Customer_Country_Ref = null, Nullable<long> Customer_Religion_Ref = null, Nullable<long> Customer_Diploma_Ref = null,
            string Customer_BirthDay = null, string Customer_MarriageDate = null, Nullable<Boolean> Customer_Active = null, Nullable<Boolean> Teacher_HasClass = null
            )
        {
            int TotalCount = 0;
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllTeacherReportCount", con);
            com.CommandType = CommandType.StoredProcedure;
            // Unlike the customer report count, the branch is optional here and is left out when
            // null.
            if (CustomerBranchRel_Branch_Ref != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Branch_Ref", CustomerBranchRel_Branch_Ref);
            if (CustomerBranchRel_Kind != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Kind", CustomerBranchRel_Kind);
            if (CustomerGroup_ID != null)
                com.Parameters.AddWithValue("@CustomerGroup_ID", CustomerGroup_ID);
            if (CustomerBranchRel_Code != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Code", CustomerBranchRel_Code);
            if (Customer_FName != null)
                com.Parameters.AddWithValue("@Customer_FName", Customer_FName);
            if (Customer_LName != null)
                com.Parameters.AddWithValue("@Customer_LName", Customer_LName);
            if (Customer_MarriageType != null)
                com.Parameters.AddWithValue("@Customer_MarriageType", Customer_MarriageType);
            if (Customer_Country_Ref != null)
                com.Parameters.AddWithValue("@Customer_Country_Ref", Customer_Country_Ref);
            if (Customer_Religion_Ref != null)
                com.Parameters.AddWithValue("@Customer_Religion_Ref", Customer_Religion_Ref);
            if (Customer_Diploma_Ref != null)
                com.Parameters.AddWithValue("@Customer_Diploma_Ref", Customer_Diploma_Ref);
            // Customer_BirthDay and Customer_MarriageDate are strings, so they go to the procedure
            // as nvarchar text in whatever format the caller built. No date parsing happens in C#.
            if (Customer_BirthDay != null)
                com.Parameters.AddWithValue("@Customer_BirthDay", Customer_BirthDay);
            if (Customer_MarriageDate != null)
                com.Parameters.AddWithValue("@Customer_MarriageDate", Customer_MarriageDate);
            if (Customer_Active != null)
                com.Parameters.AddWithValue("@Customer_Active", Customer_Active);
            // In the value position, @Teacher_HasClass is C#'s verbatim-identifier form of the
            // Teacher_HasClass argument, not a SQL name. It passes the same boxed Nullable<bool>
            // as the plain name would.
            if (Teacher_HasClass != null)
                com.Parameters.AddWithValue("@Teacher_HasClass", @Teacher_HasClass);
            con.Open();
            SqlDataReader myReader = com.ExecuteReader();
            if (myReader.Read())
            {
                // Reads the count from the first column of the first row, as
                // SelectAllBranchCustomerReportCount does, and leaves 0 when no row comes back.
                TotalCount = Convert.ToInt32(myReader[0]);
            }
            myReader.Close();
            con.Close();
            return TotalCount;
        }



        /// <summary>
        /// Returns one page of the teacher report and writes the overall count into TotalCount. It
        /// takes the count method's filters plus Course_Department_Ref, CourseTeacherRel_Course_Ref
        /// and Branch_Company_Ref. No Membership lookup is made, so Customer_Password stays null,
        /// and the mapping stops at the branch names.
        /// </summary>
        public static List<BranchCustomer> SelectAllTeacherReport(int PageNo, int RowCount, ref int TotalCount, Nullable<long> CustomerBranchRel_Branch_Ref = null, Nullable<byte> CustomerBranchRel_Kind = null, Nullable<long> CustomerGroup_ID = null,
            string CustomerBranchRel_Code = null, string Customer_FName = null, string Customer_LName = null, Nullable<byte> Customer_MarriageType = null,
            Nullable<long> Customer_Country_Ref = null, Nullable<long> Customer_Religion_Ref = null, Nullable<long> Customer_Diploma_Ref = null,
            string Customer_BirthDay = null, string Customer_MarriageDate = null, Nullable<Boolean> Customer_Active = null, Nullable<Boolean> Teacher_HasClass = null,
            Nullable<long> Course_Department_Ref = null, Nullable<long> CourseTeacherRel_Course_Ref = null, Nullable<long> Branch_Company_Ref = null
            )
        {
            List<BranchCustomer> BranchCustomerList = new List<BranchCustomer>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllTeacherReport", con);
            com.CommandType = CommandType.StoredProcedure;
            // The branch is optional here, unlike in the customer report list, and is left out
            // when null.
            if (CustomerBranchRel_Branch_Ref != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Branch_Ref", CustomerBranchRel_Branch_Ref);
            if (CustomerBranchRel_Kind != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Kind", CustomerBranchRel_Kind);
            if (CustomerGroup_ID != null)
                com.Parameters.AddWithValue("@CustomerGroup_ID", CustomerGroup_ID);
            if (CustomerBranchRel_Code != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Code", CustomerBranchRel_Code);
            if (Customer_FName != null)
                com.Parameters.AddWithValue("@Customer_FName", Customer_FName);
            if (Customer_LName != null)
                com.Parameters.AddWithValue("@Customer_LName", Customer_LName);
            if (Customer_MarriageType != null)
                com.Parameters.AddWithValue("@Customer_MarriageType", Customer_MarriageType);
            if (Customer_Country_Ref != null)
                com.Parameters.AddWithValue("@Customer_Country_Ref", Customer_Country_Ref);
            if (Customer_Religion_Ref != null)
                com.Parameters.AddWithValue("@Customer_Religion_Ref", Customer_Religion_Ref);
            if (Customer_Diploma_Ref != null)
                com.Parameters.AddWithValue("@Customer_Diploma_Ref", Customer_Diploma_Ref);
            if (Customer_BirthDay != null)
                com.Parameters.AddWithValue("@Customer_BirthDay", Customer_BirthDay);
            if (Customer_MarriageDate != null)
                com.Parameters.AddWithValue("@Customer_MarriageDate", Customer_MarriageDate);
            if (Customer_Active != null)
                com.Parameters.AddWithValue("@Customer_Active", Customer_Active);
            if (Teacher_HasClass != null)
                com.Parameters.AddWithValue("@Teacher_HasClass", @Teacher_HasClass);
            // Only the list and DT teacher methods send the course and company filters.
            // SelectAllTeacherReportCount has no parameters for them, so they cannot be passed to
            // the count.
            if (Course_Department_Ref != null)
                com.Parameters.AddWithValue("@Course_Department_Ref", Course_Department_Ref);
            if (CourseTeacherRel_Course_Ref != null)
                com.Parameters.AddWithValue("@CourseTeacherRel_Course_Ref", CourseTeacherRel_Course_Ref);
            if (Branch_Company_Ref != null)
                com.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            // PageNo and RowCount are always sent, even though every filter before them is
            // optional.
            com.Parameters.AddWithValue("@PageNo", PageNo);
            com.Parameters.AddWithValue("@RowCount", RowCount);
            con.Open();
            SqlDataReader myReader = com.ExecuteReader();
            while (myReader.Read())
            {
                BranchCustomer newBranchCustomer = new BranchCustomer();
                // The same mapping as SelectAllBranchCustomerReport without Customer_Mobile. The
                // procedure must still return every column read here, including
                // CustomerBranchRel_AccCode and TotalCount.
                if (myReader["Customer_UserID"] != DBNull.Value) { newBranchCustomer.Customer_UserID = Guid.Parse(myReader["Customer_UserID"].ToString()); }
                if (myReader["Customer_Sex"] != DBNull.Value) { newBranchCustomer.Customer_Sex = Convert.ToByte(myReader["Customer_Sex"]); }
                if (myReader["Customer_MarriageType"] != DBNull.Value) { newBranchCustomer.Customer_MarriageType = Convert.ToByte(myReader["Customer_MarriageType"]); }
                if (myReader["CustomerBranchRel_Kind"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Kind = Convert.ToByte(myReader["CustomerBranchRel_Kind"]); }
                if (myReader["Customer_Education_Status"] != DBNull.Value) { newBranchCustomer.Customer_Education_Status = Convert.ToByte(myReader["Customer_Education_Status"]); }
                if (myReader["Customer_CompanyType"] != DBNull.Value) { newBranchCustomer.Customer_CompanyType = Convert.ToByte(myReader["Customer_CompanyType"]); }
                if (myReader["CustomerBranchRel_AccCode"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_AccCode = Convert.ToInt64(myReader["CustomerBranchRel_AccCode"]); }
                if (myReader["Customer_BirthDay"] != DBNull.Value) { newBranchCustomer.Customer_BirthDay = Convert.ToDateTime(myReader["Customer_BirthDay"]); }
                if (myReader["Customer_RegDate"] != DBNull.Value) { newBranchCustomer.Customer_RegDate = Convert.ToDateTime(myReader["Customer_RegDate"]); }
                if (myReader["Customer_MarriageDate"] != DBNull.Value) { newBranchCustomer.Customer_MarriageDate = Convert.ToDateTime(myReader["Customer_MarriageDate"]); }
                if (myReader["Customer_Average"] != DBNull.Value) { newBranchCustomer.Customer_Average = Convert.ToString(myReader["Customer_Average"]); }
                if (myReader["Customer_IsCompany"] != DBNull.Value) { newBranchCustomer.Customer_IsCompany = Convert.ToBoolean(myReader["Customer_IsCompany"]); }
                if (myReader["Customer_IsTeacher"] != DBNull.Value) { newBranchCustomer.Customer_IsTeacher = Convert.ToBoolean(myReader["Customer_IsTeacher"]); }
                if (myReader["Customer_Active"] != DBNull.Value) { newBranchCustomer.Customer_Active = Convert.ToBoolean(myReader["Customer_Active"]); }
                if (myReader["CustomerBranchRel_Ok"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Ok = Convert.ToBoolean(myReader["CustomerBranchRel_Ok"]); }
                if (myReader["CustomerBranchRel_FromWeb"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_FromWeb = Convert.ToBoolean(myReader["CustomerBranchRel_FromWeb"]); }
                if (myReader["Customer_ID"] != DBNull.Value) { newBranchCustomer.Customer_ID = Convert.ToInt64(myReader["Customer_ID"]); }
                if (myReader["Customer_Company_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Company_Ref = Convert.ToInt64(myReader["Customer_Company_Ref"]); }
                if (myReader["Customer_Country_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Country_Ref = Convert.ToInt64(myReader["Customer_Country_Ref"]); }
                if (myReader["Customer_Religion_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Religion_Ref = Convert.ToInt64(myReader["Customer_Religion_Ref"]); }
                if (myReader["Customer_Job_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Job_Ref = Convert.ToInt64(myReader["Customer_Job_Ref"]); }
                if (myReader["Customer_Diploma_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Diploma_Ref = Convert.ToInt64(myReader["Customer_Diploma_Ref"]); }
                if (myReader["Customer_Province_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Province_Ref = Convert.ToInt64(myReader["Customer_Province_Ref"]); }
                if (myReader["Customer_City_Ref"] != DBNull.Value) { newBranchCustomer.Customer_City_Ref = Convert.ToInt64(myReader["Customer_City_Ref"]); }
                if (myReader["Customer_Education_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Education_Ref = Convert.ToInt64(myReader["Customer_Education_Ref"]); }
                if (myReader["CustomerBranchRel_Code"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Code = Convert.ToString(myReader["CustomerBranchRel_Code"]); }
                if (myReader["Customer_FName"] != DBNull.Value) { newBranchCustomer.Customer_FName = Convert.ToString(myReader["Customer_FName"]); }
                if (myReader["Customer_LName"] != DBNull.Value) { newBranchCustomer.Customer_LName = Convert.ToString(myReader["Customer_LName"]); }
                if (myReader["Customer_LFName"] != DBNull.Value) { newBranchCustomer.Customer_LFName = Convert.ToString(myReader["Customer_LFName"]); }
                if (myReader["Customer_LLName"] != DBNull.Value) { newBranchCustomer.Customer_LLName = Convert.ToString(myReader["Customer_LLName"]); }
                if (myReader["Customer_Father"] != DBNull.Value) { newBranchCustomer.Customer_Father = Convert.ToString(myReader["Customer_Father"]); }
                if (myReader["Customer_Description"] != DBNull.Value) { newBranchCustomer.Customer_Description = Convert.ToString(myReader["Customer_Description"]); }
                if (myReader["Customer_Picture"] != DBNull.Value) { newBranchCustomer.Customer_Picture = Convert.ToString(myReader["Customer_Picture"]); }
                if (myReader["Customer_Barcode"] != DBNull.Value) { newBranchCustomer.Customer_Barcode = Convert.ToString(myReader["Customer_Barcode"]); }
                if (myReader["Customer_JobDeanery"] != DBNull.Value) { newBranchCustomer.Customer_JobDeanery = Convert.ToString(myReader["Customer_JobDeanery"]); }
                if (myReader["Customer_JobHistory"] != DBNull.Value) { newBranchCustomer.Customer_JobHistory = Convert.ToString(myReader["Customer_JobHistory"]); }
                if (myReader["Customer_JobPhone"] != DBNull.Value) { newBranchCustomer.Customer_JobPhone = Convert.ToString(myReader["Customer_JobPhone"]); }
                if (myReader["Customer_JobEmail"] != DBNull.Value) { newBranchCustomer.Customer_JobEmail = Convert.ToString(myReader["Customer_JobEmail"]); }
                if (myReader["Customer_JobAddress"] != DBNull.Value) { newBranchCustomer.Customer_JobAddress = Convert.ToString(myReader["Customer_JobAddress"]); }
                if (myReader["Customer_DiplomaYear"] != DBNull.Value) { newBranchCustomer.Customer_DiplomaYear = Convert.ToString(myReader["Customer_DiplomaYear"]); }
                if (myReader["Customer_University"] != DBNull.Value) { newBranchCustomer.Customer_University = Convert.ToString(myReader["Customer_University"]); }
                if (myReader["Customer_Address"] != DBNull.Value) { newBranchCustomer.Customer_Address = Convert.ToString(myReader["Customer_Address"]); }
                if (myReader["Customer_Email"] != DBNull.Value) { newBranchCustomer.Customer_Email = Convert.ToString(myReader["Customer_Email"]); }
                if (myReader["Customer_RFID"] != DBNull.Value) { newBranchCustomer.Customer_RFID = Convert.ToString(myReader["Customer_RFID"]); }
                if (myReader["Customer_JobPlaceName"] != DBNull.Value) { newBranchCustomer.Customer_JobPlaceName = Convert.ToString(myReader["Customer_JobPlaceName"]); }
                if (myReader["Customer_JobPlaceType"] != DBNull.Value) { newBranchCustomer.Customer_JobPlaceType = Convert.ToString(myReader["Customer_JobPlaceType"]); }
                if (myReader["Customer_JobUnit"] != DBNull.Value) { newBranchCustomer.Customer_JobUnit = Convert.ToString(myReader["Customer_JobUnit"]); }
                if (myReader["Customer_Shsh"] != DBNull.Value) { newBranchCustomer.Customer_Shsh = Convert.ToString(myReader["Customer_Shsh"]); }
                if (myReader["Customer_SerialSh"] != DBNull.Value) { newBranchCustomer.Customer_SerialSh = Convert.ToString(myReader["Customer_SerialSh"]); }
                if (myReader["Customer_NCode"] != DBNull.Value) { newBranchCustomer.Customer_NCode = Convert.ToString(myReader["Customer_NCode"]); }
                if (myReader["Customer_BirthLocation"] != DBNull.Value) { newBranchCustomer.Customer_BirthLocation = Convert.ToString(myReader["Customer_BirthLocation"]); }
                if (myReader["Customer_ExportFrom"] != DBNull.Value) { newBranchCustomer.Customer_ExportFrom = Convert.ToString(myReader["Customer_ExportFrom"]); }
                if (myReader["Customer_PostalCode"] != DBNull.Value) { newBranchCustomer.Customer_PostalCode = Convert.ToString(myReader["Customer_PostalCode"]); }
                if (myReader["Customer_Bank"] != DBNull.Value) { newBranchCustomer.Customer_Bank = Convert.ToString(myReader["Customer_Bank"]); }
                if (myReader["Customer_AccountNo"] != DBNull.Value) { newBranchCustomer.Customer_AccountNo = Convert.ToString(myReader["Customer_AccountNo"]); }
                if (myReader["Customer_CardNo"] != DBNull.Value) { newBranchCustomer.Customer_CardNo = Convert.ToString(myReader["Customer_CardNo"]); }
                if (myReader["Customer_Sheba"] != DBNull.Value) { newBranchCustomer.Customer_Sheba = Convert.ToString(myReader["Customer_Sheba"]); }
                if (myReader["Customer_InsuranceNo"] != DBNull.Value) { newBranchCustomer.Customer_InsuranceNo = Convert.ToString(myReader["Customer_InsuranceNo"]); }
                if (myReader["Customer_Children"] != DBNull.Value) { newBranchCustomer.Customer_Children = Convert.ToByte(myReader["Customer_Children"]); }
                if (myReader["CustomerGroup_Name"] != DBNull.Value) { newBranchCustomer.CustomerGroup_Name = Convert.ToString(myReader["CustomerGroup_Name"]); }
                if (myReader["CustomerGroup_ID"] != DBNull.Value) { newBranchCustomer.CustomerGroup_ID = Convert.ToInt64(myReader["CustomerGroup_ID"]); }
                if (myReader["CustomerGroup_Parent_Ref"] != DBNull.Value) { newBranchCustomer.CustomerGroup_Parent_Ref = Convert.ToInt64(myReader["CustomerGroup_Parent_Ref"]); }
                if (myReader["CustomerBranchRel_ID"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_ID = Convert.ToInt64(myReader["CustomerBranchRel_ID"]); }
                if (myReader["CustomerBranchRel_Customer_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Customer_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Customer_Ref"]); }
                if (myReader["CustomerBranchRel_Branch_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Branch_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Branch_Ref"]); }
                if (myReader["CustomerBranchRel_CustomerGroup_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_CustomerGroup_Ref = Convert.ToInt64(myReader["CustomerBranchRel_CustomerGroup_Ref"]); }
                if (myReader["CustomerBranchRel_Organization_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Organization_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Organization_Ref"]); }
                if (myReader["CustomerBranchRel_Reagent_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Reagent_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Reagent_Ref"]); }
                if (myReader["CustomerBranchRel_Visitor_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Visitor_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Visitor_Ref"]); }
                if (myReader["CustomerBranchRel_MarketingType_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_MarketingType_Ref = Convert.ToInt64(myReader["CustomerBranchRel_MarketingType_Ref"]); }
                if (myReader["Company_Name"] != DBNull.Value) { newBranchCustomer.Company_Name = Convert.ToString(myReader["Company_Name"]); }
                if (myReader["Company_LName"] != DBNull.Value) { newBranchCustomer.Company_LName = Convert.ToString(myReader["Company_LName"]); }
                if (myReader["Branch_Name"] != DBNull.Value) { newBranchCustomer.Branch_Name = Convert.ToString(myReader["Branch_Name"]); }
                if (myReader["Branch_LName"] != DBNull.Value) { newBranchCustomer.Branch_LName = Convert.ToString(myReader["Branch_LName"]); }

                if (myReader["TotalCount"] != DBNull.Value)
                    TotalCount = Convert.ToInt32(myReader["TotalCount"]);
                BranchCustomerList.Add(newBranchCustomer);
            }
            myReader.Close();
            con.Close();
            // For example, if the loop reads 20 rows whose TotalCount is 0, this check discards
            // all 20 and an empty list is returned.
            if (TotalCount == 0)
                BranchCustomerList.Clear();
            return BranchCustomerList;
        }




        /// <summary>
        /// The all-rows DataTable form of SelectAllTeacherReport: the same procedure and filters,
        /// with raw columns and no TotalCount or Membership step.
        /// </summary>
        public static DataTable SelectAllTeacherReportDT(Nullable<long> CustomerBranchRel_Branch_Ref = null, Nullable<byte> CustomerBranchRel_Kind = null, Nullable<long> CustomerGroup_ID = null,
            string CustomerBranchRel_Code = null, string Customer_FName = null, string Customer_LName = null, Nullable<byte> Customer_MarriageType = null,
            Nullable<long> Customer_Country_Ref = null, Nullable<long> Customer_Religion_Ref = null, Nullable<long> Customer_Diploma_Ref = null,
            string Customer_BirthDay = null, string Customer_MarriageDate = null, Nullable<Boolean> Customer_Active = null, Nullable<Boolean> Teacher_HasClass = null,
            Nullable<long> Course_Department_Ref = null, Nullable<long> CourseTeacherRel_Course_Ref = null, Nullable<long> Branch_Company_Ref = null
            )
        {
            DataTable BranchCustomerTable = new DataTable("SelectAllTeacherReport");
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllTeacherReport", con);
            com.CommandType = CommandType.StoredProcedure;
            if (CustomerBranchRel_Branch_Ref != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Branch_Ref", CustomerBranchRel_Branch_Ref);
            if (CustomerBranchRel_Kind != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Kind", CustomerBranchRel_Kind);
            if (CustomerGroup_ID != null)
                com.Parameters.AddWithValue("@CustomerGroup_ID", CustomerGroup_ID);
            if (CustomerBranchRel_Code != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Code", CustomerBranchRel_Code);
            if (Customer_FName != null)
                com.Parameters.AddWithValue("@Customer_FName", Customer_FName);
            if (Customer_LName != null)
                com.Parameters.AddWithValue("@Customer_LName", Customer_LName);
            if (Customer_MarriageType != null)
                com.Parameters.AddWithValue("@Customer_MarriageType", Customer_MarriageType);
            if (Customer_Country_Ref != null)
                com.Parameters.AddWithValue("@Customer_Country_Ref", Customer_Country_Ref);
            if (Customer_Religion_Ref != null)
                com.Parameters.AddWithValue("@Customer_Religion_Ref", Customer_Religion_Ref);
            if (Customer_Diploma_Ref != null)
                com.Parameters.AddWithValue("@Customer_Diploma_Ref", Customer_Diploma_Ref);
            if (Customer_BirthDay != null)
                com.Parameters.AddWithValue("@Customer_BirthDay", Customer_BirthDay);
            if (Customer_MarriageDate != null)
                com.Parameters.AddWithValue("@Customer_MarriageDate", Customer_MarriageDate);
            if (Customer_Active != null)
                com.Parameters.AddWithValue("@Customer_Active", Customer_Active);
            if (Teacher_HasClass != null)
                com.Parameters.AddWithValue("@Teacher_HasClass", @Teacher_HasClass);
            if (Course_Department_Ref != null)
                com.Parameters.AddWithValue("@Course_Department_Ref", Course_Department_Ref);
            if (CourseTeacherRel_Course_Ref != null)
                com.Parameters.AddWithValue("@CourseTeacherRel_Course_Ref", CourseTeacherRel_Course_Ref);
            if (Branch_Company_Ref != null)
                com.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            // The paging pair is fixed as in SelectAllBranchCustomerReportDT, so callers of this
            // method get one page sized to Int32.MaxValue and cannot page.
            com.Parameters.AddWithValue("@PageNo", 1);
            com.Parameters.AddWithValue("@RowCount", Int32.MaxValue);
            SqlDataAdapter myAdapter = new SqlDataAdapter(com);
            con.Open();
            myAdapter.Fill(BranchCustomerTable);
            con.Close();

            return BranchCustomerTable;
        }





        /// <summary>
        /// Lists the relation rows of one branch and kind that the procedure matches against the
        /// given birthday value. All three arguments are required. The mapping covers customer,
        /// relation and branch columns but reads no lookup names and no TotalCount. No Membership
        /// call is made, so Customer_Password stays null.
        /// </summary>
        public static List<BranchCustomer> SelectTodayBranchCustomerBirthday(long CustomerBranchRel_Branch_Ref, byte CustomerBranchRel_Kind, DateTime Customer_BirthDay)
        {
            List<BranchCustomer> BranchCustomerList = new List<BranchCustomer>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectTodayBranchCustomerBirthday", con);
            // The parameters are added before CommandType is set. That order is harmless, because
            // CommandType matters only when the command executes.
            com.Parameters.AddWithValue("@CustomerBranchRel_Branch_Ref", CustomerBranchRel_Branch_Ref);
            com.Parameters.AddWithValue("@CustomerBranchRel_Kind", CustomerBranchRel_Kind);
            // The full DateTime, time part included, is sent as a datetime value; the procedure
            // decides which parts of it to compare.
            com.Parameters.AddWithValue("@Customer_BirthDay", Customer_BirthDay);
            com.CommandType = CommandType.StoredProcedure;
            con.Open();
            SqlDataReader myReader = com.ExecuteReader();
            // Every returned row becomes an object. There is no paging, so the list holds as many
            // objects as the procedure returns.
            while (myReader.Read())
            {
                BranchCustomer newBranchCustomer = new BranchCustomer();

                // Reads the same columns as SelectAllTeacherReport, minus TotalCount, so both
                // procedures must return these names.
                if (myReader["Customer_UserID"] != DBNull.Value) { newBranchCustomer.Customer_UserID = Guid.Parse(myReader["Customer_UserID"].ToString()); }
                if (myReader["Customer_Sex"] != DBNull.Value) { newBranchCustomer.Customer_Sex = Convert.ToByte(myReader["Customer_Sex"]); }
                if (myReader["Customer_MarriageType"] != DBNull.Value) { newBranchCustomer.Customer_MarriageType = Convert.ToByte(myReader["Customer_MarriageType"]); }
                if (myReader["CustomerBranchRel_Kind"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Kind = Convert.ToByte(myReader["CustomerBranchRel_Kind"]); }
                if (myReader["Customer_Education_Status"] != DBNull.Value) { newBranchCustomer.Customer_Education_Status = Convert.ToByte(myReader["Customer_Education_Status"]); }
                if (myReader["Customer_CompanyType"] != DBNull.Value) { newBranchCustomer.Customer_CompanyType = Convert.ToByte(myReader["Customer_CompanyType"]); }
                if (myReader["CustomerBranchRel_AccCode"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_AccCode = Convert.ToInt64(myReader["CustomerBranchRel_AccCode"]); }
                if (myReader["Customer_BirthDay"] != DBNull.Value) { newBranchCustomer.Customer_BirthDay = Convert.ToDateTime(myReader["Customer_BirthDay"]); }
                if (myReader["Customer_RegDate"] != DBNull.Value) { newBranchCustomer.Customer_RegDate = Convert.ToDateTime(myReader["Customer_RegDate"]); }
                if (myReader["Customer_MarriageDate"] != DBNull.Value) { newBranchCustomer.Customer_MarriageDate = Convert.ToDateTime(myReader["Customer_MarriageDate"]); }
                if (myReader["Customer_Average"] != DBNull.Value) { newBranchCustomer.Customer_Average = Convert.ToString(myReader["Customer_Average"]); }
                if (myReader["Customer_IsCompany"] != DBNull.Value) { newBranchCustomer.Customer_IsCompany = Convert.ToBoolean(myReader["Customer_IsCompany"]); }
                if (myReader["Customer_IsTeacher"] != DBNull.Value) { newBranchCustomer.Customer_IsTeacher = Convert.ToBoolean(myReader["Customer_IsTeacher"]); }
                if (myReader["Customer_Active"] != DBNull.Value) { newBranchCustomer.Customer_Active = Convert.ToBoolean(myReader["Customer_Active"]); }
                if (myReader["CustomerBranchRel_Ok"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Ok = Convert.ToBoolean(myReader["CustomerBranchRel_Ok"]); }
                if (myReader["CustomerBranchRel_FromWeb"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_FromWeb = Convert.ToBoolean(myReader["CustomerBranchRel_FromWeb"]); }
                if (myReader["Customer_ID"] != DBNull.Value) { newBranchCustomer.Customer_ID = Convert.ToInt64(myReader["Customer_ID"]); }
                if (myReader["Customer_Company_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Company_Ref = Convert.ToInt64(myReader["Customer_Company_Ref"]); }
                if (myReader["Customer_Country_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Country_Ref = Convert.ToInt64(myReader["Customer_Country_Ref"]); }
                if (myReader["Customer_Religion_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Religion_Ref = Convert.ToInt64(myReader["Customer_Religion_Ref"]); }
                if (myReader["Customer_Job_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Job_Ref = Convert.ToInt64(myReader["Customer_Job_Ref"]); }
                if (myReader["Customer_Diploma_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Diploma_Ref = Convert.ToInt64(myReader["Customer_Diploma_Ref"]); }
                if (myReader["Customer_Province_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Province_Ref = Convert.ToInt64(myReader["Customer_Province_Ref"]); }
                if (myReader["Customer_City_Ref"] != DBNull.Value) { newBranchCustomer.Customer_City_Ref = Convert.ToInt64(myReader["Customer_City_Ref"]); }
                if (myReader["Customer_Education_Ref"] != DBNull.Value) { newBranchCustomer.Customer_Education_Ref = Convert.ToInt64(myReader["Customer_Education_Ref"]); }
                if (myReader["CustomerBranchRel_Code"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Code = Convert.ToString(myReader["CustomerBranchRel_Code"]); }
                if (myReader["Customer_FName"] != DBNull.Value) { newBranchCustomer.Customer_FName = Convert.ToString(myReader["Customer_FName"]); }
                if (myReader["Customer_LName"] != DBNull.Value) { newBranchCustomer.Customer_LName = Convert.ToString(myReader["Customer_LName"]); }
                if (myReader["Customer_LFName"] != DBNull.Value) { newBranchCustomer.Customer_LFName = Convert.ToString(myReader["Customer_LFName"]); }
                if (myReader["Customer_LLName"] != DBNull.Value) { newBranchCustomer.Customer_LLName = Convert.ToString(myReader["Customer_LLName"]); }
                if (myReader["Customer_Father"] != DBNull.Value) { newBranchCustomer.Customer_Father = Convert.ToString(myReader["Customer_Father"]); }
                if (myReader["Customer_Description"] != DBNull.Value) { newBranchCustomer.Customer_Description = Convert.ToString(myReader["Customer_Description"]); }
                if (myReader["Customer_Picture"] != DBNull.Value) { newBranchCustomer.Customer_Picture = Convert.ToString(myReader["Customer_Picture"]); }
                if (myReader["Customer_Barcode"] != DBNull.Value) { newBranchCustomer.Customer_Barcode = Convert.ToString(myReader["Customer_Barcode"]); }
                if (myReader["Customer_JobDeanery"] != DBNull.Value) { newBranchCustomer.Customer_JobDeanery = Convert.ToString(myReader["Customer_JobDeanery"]); }
                if (myReader["Customer_JobHistory"] != DBNull.Value) { newBranchCustomer.Customer_JobHistory = Convert.ToString(myReader["Customer_JobHistory"]); }
                if (myReader["Customer_JobPhone"] != DBNull.Value) { newBranchCustomer.Customer_JobPhone = Convert.ToString(myReader["Customer_JobPhone"]); }
                if (myReader["Customer_JobEmail"] != DBNull.Value) { newBranchCustomer.Customer_JobEmail = Convert.ToString(myReader["Customer_JobEmail"]); }
                if (myReader["Customer_JobAddress"] != DBNull.Value) { newBranchCustomer.Customer_JobAddress = Convert.ToString(myReader["Customer_JobAddress"]); }
                if (myReader["Customer_DiplomaYear"] != DBNull.Value) { newBranchCustomer.Customer_DiplomaYear = Convert.ToString(myReader["Customer_DiplomaYear"]); }
                if (myReader["Customer_University"] != DBNull.Value) { newBranchCustomer.Customer_University = Convert.ToString(myReader["Customer_University"]); }
                if (myReader["Customer_Address"] != DBNull.Value) { newBranchCustomer.Customer_Address = Convert.ToString(myReader["Customer_Address"]); }
                if (myReader["Customer_Email"] != DBNull.Value) { newBranchCustomer.Customer_Email = Convert.ToString(myReader["Customer_Email"]); }
                if (myReader["Customer_RFID"] != DBNull.Value) { newBranchCustomer.Customer_RFID = Convert.ToString(myReader["Customer_RFID"]); }
                if (myReader["Customer_JobPlaceName"] != DBNull.Value) { newBranchCustomer.Customer_JobPlaceName = Convert.ToString(myReader["Customer_JobPlaceName"]); }
                if (myReader["Customer_JobPlaceType"] != DBNull.Value) { newBranchCustomer.Customer_JobPlaceType = Convert.ToString(myReader["Customer_JobPlaceType"]); }
                if (myReader["Customer_JobUnit"] != DBNull.Value) { newBranchCustomer.Customer_JobUnit = Convert.ToString(myReader["Customer_JobUnit"]); }
                if (myReader["Customer_Shsh"] != DBNull.Value) { newBranchCustomer.Customer_Shsh = Convert.ToString(myReader["Customer_Shsh"]); }
                if (myReader["Customer_SerialSh"] != DBNull.Value) { newBranchCustomer.Customer_SerialSh = Convert.ToString(myReader["Customer_SerialSh"]); }
                if (myReader["Customer_NCode"] != DBNull.Value) { newBranchCustomer.Customer_NCode = Convert.ToString(myReader["Customer_NCode"]); }
                if (myReader["Customer_BirthLocation"] != DBNull.Value) { newBranchCustomer.Customer_BirthLocation = Convert.ToString(myReader["Customer_BirthLocation"]); }
                if (myReader["Customer_ExportFrom"] != DBNull.Value) { newBranchCustomer.Customer_ExportFrom = Convert.ToString(myReader["Customer_ExportFrom"]); }
                if (myReader["Customer_PostalCode"] != DBNull.Value) { newBranchCustomer.Customer_PostalCode = Convert.ToString(myReader["Customer_PostalCode"]); }
                if (myReader["Customer_Bank"] != DBNull.Value) { newBranchCustomer.Customer_Bank = Convert.ToString(myReader["Customer_Bank"]); }
                if (myReader["Customer_AccountNo"] != DBNull.Value) { newBranchCustomer.Customer_AccountNo = Convert.ToString(myReader["Customer_AccountNo"]); }
                if (myReader["Customer_CardNo"] != DBNull.Value) { newBranchCustomer.Customer_CardNo = Convert.ToString(myReader["Customer_CardNo"]); }
                if (myReader["Customer_Sheba"] != DBNull.Value) { newBranchCustomer.Customer_Sheba = Convert.ToString(myReader["Customer_Sheba"]); }
                if (myReader["Customer_InsuranceNo"] != DBNull.Value) { newBranchCustomer.Customer_InsuranceNo = Convert.ToString(myReader["Customer_InsuranceNo"]); }
                if (myReader["Customer_Children"] != DBNull.Value) { newBranchCustomer.Customer_Children = Convert.ToByte(myReader["Customer_Children"]); }
                if (myReader["CustomerGroup_Name"] != DBNull.Value) { newBranchCustomer.CustomerGroup_Name = Convert.ToString(myReader["CustomerGroup_Name"]); }
                if (myReader["CustomerGroup_ID"] != DBNull.Value) { newBranchCustomer.CustomerGroup_ID = Convert.ToInt64(myReader["CustomerGroup_ID"]); }
                if (myReader["CustomerGroup_Parent_Ref"] != DBNull.Value) { newBranchCustomer.CustomerGroup_Parent_Ref = Convert.ToInt64(myReader["CustomerGroup_Parent_Ref"]); }
                if (myReader["CustomerBranchRel_ID"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_ID = Convert.ToInt64(myReader["CustomerBranchRel_ID"]); }
                if (myReader["CustomerBranchRel_Customer_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Customer_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Customer_Ref"]); }
                if (myReader["CustomerBranchRel_Branch_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Branch_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Branch_Ref"]); }
                if (myReader["CustomerBranchRel_CustomerGroup_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_CustomerGroup_Ref = Convert.ToInt64(myReader["CustomerBranchRel_CustomerGroup_Ref"]); }
                if (myReader["CustomerBranchRel_Organization_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Organization_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Organization_Ref"]); }
                if (myReader["CustomerBranchRel_Reagent_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Reagent_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Reagent_Ref"]); }
                if (myReader["CustomerBranchRel_Visitor_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Visitor_Ref = Convert.ToInt64(myReader["CustomerBranchRel_Visitor_Ref"]); }
                if (myReader["CustomerBranchRel_MarketingType_Ref"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_MarketingType_Ref = Convert.ToInt64(myReader["CustomerBranchRel_MarketingType_Ref"]); }
                if (myReader["Company_Name"] != DBNull.Value) { newBranchCustomer.Company_Name = Convert.ToString(myReader["Company_Name"]); }
                if (myReader["Company_LName"] != DBNull.Value) { newBranchCustomer.Company_LName = Convert.ToString(myReader["Company_LName"]); }
                if (myReader["Branch_Name"] != DBNull.Value) { newBranchCustomer.Branch_Name = Convert.ToString(myReader["Branch_Name"]); }
                if (myReader["Branch_LName"] != DBNull.Value) { newBranchCustomer.Branch_LName = Convert.ToString(myReader["Branch_LName"]); }
                // The object is added right after the mapping, with no password step in between.
                BranchCustomerList.Add(newBranchCustomer);
            }
            myReader.Close();
            con.Close();
            return BranchCustomerList;
        }




        /// <summary>
        /// Loads the teachers the procedure returns for a given class, with only the id, names,
        /// NCode, picture and relation code filled. Every other property keeps its default, so
        /// these objects carry no branch, group or Membership data.
        /// </summary>
        public static List<BranchCustomer> SelectAllPossibleTeacherForClass(long Class_ID)
        {
            List<BranchCustomer> BranchCustomerList = new List<BranchCustomer>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllPossibleTeacherForClass", con);
            com.CommandType = CommandType.StoredProcedure;
            // Class_ID is the only input, and it is sent as bigint.
            com.Parameters.AddWithValue("@Class_ID", Class_ID);
            con.Open();
            SqlDataReader myReader = com.ExecuteReader();
            while (myReader.Read())
            {
                BranchCustomer newBranchCustomer = new BranchCustomer();

                // Only eight columns are read, so the result set must include all eight names, and
                // other columns in it are ignored.
                if (myReader["Customer_ID"] != DBNull.Value) { newBranchCustomer.Customer_ID = Convert.ToInt64(myReader["Customer_ID"]); }
                if (myReader["Customer_FName"] != DBNull.Value) { newBranchCustomer.Customer_FName = Convert.ToString(myReader["Customer_FName"]); }
                if (myReader["Customer_LName"] != DBNull.Value) { newBranchCustomer.Customer_LName = Convert.ToString(myReader["Customer_LName"]); }
                if (myReader["Customer_LFName"] != DBNull.Value) { newBranchCustomer.Customer_LFName = Convert.ToString(myReader["Customer_LFName"]); }
                if (myReader["Customer_LLName"] != DBNull.Value) { newBranchCustomer.Customer_LLName = Convert.ToString(myReader["Customer_LLName"]); }
                if (myReader["Customer_NCode"] != DBNull.Value) { newBranchCustomer.Customer_NCode = Convert.ToString(myReader["Customer_NCode"]); }
                if (myReader["Customer_Picture"] != DBNull.Value) { newBranchCustomer.Customer_Picture = Convert.ToString(myReader["Customer_Picture"]); }
                if (myReader["CustomerBranchRel_Code"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Code = Convert.ToString(myReader["CustomerBranchRel_Code"]); }

                BranchCustomerList.Add(newBranchCustomer);
            }
            myReader.Close();
            con.Close();
            return BranchCustomerList;
        }




        /// <summary>
        /// The same shape as SelectAllPossibleTeacherForClass, but it calls
        /// SelectAllPossibleTeacherForClassByTime. It reads the same eight columns, so objects from
        /// either method carry the same filled properties.
        /// </summary>
        public static List<BranchCustomer> SelectAllPossibleTeacherForClassByTime(long Class_ID)
        {
            List<BranchCustomer> BranchCustomerList = new List<BranchCustomer>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllPossibleTeacherForClassByTime", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Class_ID", Class_ID);
            con.Open();
            SqlDataReader myReader = com.ExecuteReader();
            while (myReader.Read())
            {
                BranchCustomer newBranchCustomer = new BranchCustomer();

                // The same eight-column mapping as in SelectAllPossibleTeacherForClass, each
                // column copied only when not DBNull.
                if (myReader["Customer_ID"] != DBNull.Value) { newBranchCustomer.Customer_ID = Convert.ToInt64(myReader["Customer_ID"]); }
                if (myReader["Customer_FName"] != DBNull.Value) { newBranchCustomer.Customer_FName = Convert.ToString(myReader["Customer_FName"]); }
                if (myReader["Customer_LName"] != DBNull.Value) { newBranchCustomer.Customer_LName = Convert.ToString(myReader["Customer_LName"]); }
                if (myReader["Customer_LFName"] != DBNull.Value) { newBranchCustomer.Customer_LFName = Convert.ToString(myReader["Customer_LFName"]); }
                if (myReader["Customer_LLName"] != DBNull.Value) { newBranchCustomer.Customer_LLName = Convert.ToString(myReader["Customer_LLName"]); }
                if (myReader["Customer_NCode"] != DBNull.Value) { newBranchCustomer.Customer_NCode = Convert.ToString(myReader["Customer_NCode"]); }
                if (myReader["Customer_Picture"] != DBNull.Value) { newBranchCustomer.Customer_Picture = Convert.ToString(myReader["Customer_Picture"]); }
                if (myReader["CustomerBranchRel_Code"] != DBNull.Value) { newBranchCustomer.CustomerBranchRel_Code = Convert.ToString(myReader["CustomerBranchRel_Code"]); }

                BranchCustomerList.Add(newBranchCustomer);
            }
            myReader.Close();
            con.Close();
            return BranchCustomerList;
        }

        #endregion




        #region

        /// <summary>
        /// Calls ExistsBranchCustomer with a branch and a customer, optionally for one kind, and
        /// returns the first column of the first row as a bool. When no row comes back, it returns
        /// false.
        /// </summary>
        public static Boolean ExistsBranchCustomer(long CustomerBranchRel_Branch_Ref, long CustomerBranchRel_Customer_Ref, Nullable<byte> CustomerBranchRel_Kind = null)
        {
            // Holds the answer. It starts as false, so a call that returns no row answers false.
            Boolean April = false;
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("ExistsBranchCustomer", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@CustomerBranchRel_Branch_Ref", CustomerBranchRel_Branch_Ref);
            com.Parameters.AddWithValue("@CustomerBranchRel_Customer_Ref", CustomerBranchRel_Customer_Ref);
            // When the kind is null, the parameter is omitted and the procedure's default decides
            // whether the kind matters.
            if (CustomerBranchRel_Kind != null)
                com.Parameters.AddWithValue("@CustomerBranchRel_Kind", CustomerBranchRel_Kind);
            con.Open();
            SqlDataReader myReader = com.ExecuteReader();
            if (myReader.Read())
            {
                // Convert.ToBoolean maps a bit column directly and a numeric column by a nonzero
                // test, so 1 or 7 give true and 0 gives false. A DBNull value throws
                // InvalidCastException.
                April = Convert.ToBoolean(myReader[0]);
            }
            myReader.Close();
            con.Close();
            return April;
        }




        /// <summary>
        /// Calls CanDeleteBranchCustomer for one relation row, by CustomerBranchRel_ID, and returns
        /// the text in the first column of the first row without interpreting it. The result is an
        /// empty string when no row comes back, and also when the value is null, because
        /// Convert.ToString turns DBNull into an empty string.
        /// </summary>
        public static string CanDeleteBranchCustomer(long CustomerBranchRel_ID)
        {
            string April = "";
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("CanDeleteBranchCustomer", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@CustomerBranchRel_ID", CustomerBranchRel_ID);
            con.Open();
            SqlDataReader myReader = com.ExecuteReader();
            if (myReader.Read())
            {
                // Convert.ToString returns text as it is and formats any non-string value with the
                // current culture before it is returned.
                April = Convert.ToString(myReader[0]);
            }
            myReader.Close();
            con.Close();
            return April;
        }


        #endregion
    }
}
