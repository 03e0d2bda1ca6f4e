/*
 * Reads waiting-list financial data through stored procedures on the DefaultConnection database.
 * One pair of methods counts and pages a filtered report, where both send the same optional
 * filters and add a null filter as no parameter at all, while Status and WaitingList_Registered
 * are always added. Another pair reads the money totals of a single waiting-list record, either as
 * a typed WaitingListPrices object or as a raw DataTable. Every method opens its own connection,
 * runs one procedure, copies non-NULL columns into properties by column name and closes the
 * connection, so calls share no state and need no set order.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI.WebControls;
using System.Configuration;
namespace QuameTia
{
    /// <summary>
    /// One row of the financial report. The waiting-list amounts are joined with the customer,
    /// term, course, course group, class type, department, branch, referrer, visitor and
    /// marketing-type names, so a page can be shown without further queries.
    /// </summary>
    public class WaitingListFinancial
    {
        /// <summary>
        /// Money columns are decimal; a NULL column leaves 0, so a missing amount and a real zero
        /// look the same to callers.
        /// </summary>
        public decimal WaitingList_Discount { set; get; }
        public decimal WaitingList_Remain { set; get; }
        public decimal WaitingList_FinalSalary { set; get; }
        public decimal WaitingList_Paid { set; get; }
        public decimal WaitingList_Return { set; get; }
        public decimal WaitingList_Stuff { set; get; }
        public long WaitingList_ID { set; get; }
        public long WaitingList_Branch_Ref { set; get; }
        public long WaitingList_Department_Ref { set; get; }
        public long WaitingList_Term_Ref { set; get; }
        public long WaitingList_Course_Ref { set; get; }
        /// <summary>
        /// Nullable references such as this one stay null when the column is NULL, unlike the plain
        /// long references, which fall back to 0.
        /// </summary>
        public long? WaitingList_ClassType_Ref { set; get; }
        public long WaitingList_Student_Ref { set; get; }
        /// <summary>
        /// A NULL date column leaves DateTime.MinValue here, because the property is not nullable.
        /// </summary>
        public DateTime WaitingList_RegDate { set; get; }
        public DateTime WaitingList_Date { set; get; }
        public string WaitingList_Description { set; get; }
        public bool WaitingList_Registered { set; get; }
        public decimal WaitingList_Salary { set; get; }
        public decimal WaitingList_SessionSalary { set; get; }
        public int WaitingList_SessionCount { set; get; }
        public long? WaitingList_MarketingType_Ref { set; get; }
        public long? WaitingList_Reagent_Ref { set; get; }
        public long? WaitingList_Visitor_Ref { set; get; }
        public byte WaitingList_Referral { set; get; }
        public bool WaitingList_Canceled { set; get; }
        public decimal WaitingList_CancelWage { set; get; }
        public bool WaitingList_Ok { set; get; }
        public string Customer_NCode { set; get; }
        public string Customer_FName { set; get; }
        public string Customer_LName { set; get; }
        public string Customer_Picture { set; get; }
        public long? Customer_Country_Ref { set; get; }
        /// <summary>
        /// Filled by parsing the column's text form, so it stays Guid.Empty when the column is
        /// NULL.
        /// </summary>
        public Guid Customer_UserID { set; get; }
        public string Searchable { set; get; }
        public string Term_Name { set; get; }
        public string Term_LName { set; get; }
        public string Course_Name { set; get; }
        public string Course_LName { set; get; }
        public int Course_SessionCount { set; get; }
        public string CourseGroup_Name { set; get; }
        public long? CourseGroup_Department_Ref { set; get; }
        public long CourseGroup_ID { set; get; }
        public string ClassType_Name { set; get; }
        public string Department_Name { set; get; }
        public string Branch_Name { set; get; }
        public string Branch_LName { set; get; }
        public string Reagent_FName { set; get; }
        public string Reagent_LName { set; get; }
        public string Visitor_FName { set; get; }
        public string Visitor_LName { set; get; }
        public string MarketingType_Name { set; get; }
        public long Cash_PaymentType_Ref { set; get; }
        /// <summary>
        /// Read from a DetailedPrice column in the report rows; it has no WaitingList_ prefix like
        /// the amounts above.
        /// </summary>
        public decimal DetailedPrice { set; get; }
        #region SelectAllWaitingListFinancialReport
        /// <summary>
        /// Returns how many rows the report procedure would match for the same filters. It reads
        /// only the first column of the first row and returns 0 when no row comes back. The
        /// parameter list matches SelectAllWaitingListFinancialReport without paging, so both can
        /// be called with the same filter values.
        /// </summary>
        public static int SelectAllWaitingListFinancialReportCount(long Branch_Company_Ref, long? WaitingList_Branch_Ref = null, long? WaitingList_Department_Ref = null, long? WaitingList_Term_Ref = null, long? Course_CourseGroup_Ref = null, long? WaitingList_Course_Ref = null, long? WaitingList_ClassType_Ref = null, long? WaitingList_Student_Ref = null, DateTime? WaitingList_DateFrom = null, DateTime? WaitingList_DateTo = null, long? CustomerBranchRel_MarketingType_Ref = null, byte Status = 0, bool? WaitingList_Registered = null, byte? WaitingList_Referral = null)
        {
            // Stays 0 unless the procedure returns at least one row.
            int TotalCount = 0;
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllWaitingListFinancialReportCount", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            // Each optional filter is added only when it has a value, so an omitted filter is
            // simply not sent and the procedure's parameter default decides how it is treated.
            if (WaitingList_Branch_Ref != null)
                cmd.Parameters.AddWithValue("@WaitingList_Branch_Ref", WaitingList_Branch_Ref);
            if (WaitingList_Department_Ref != null)
                cmd.Parameters.AddWithValue("@WaitingList_Department_Ref", WaitingList_Department_Ref);
            if (WaitingList_Term_Ref != null)
                cmd.Parameters.AddWithValue("@WaitingList_Term_Ref", WaitingList_Term_Ref);
            if (Course_CourseGroup_Ref != null)
                cmd.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            if (WaitingList_Course_Ref != null)
                cmd.Parameters.AddWithValue("@WaitingList_Course_Ref", WaitingList_Course_Ref);
            if (WaitingList_ClassType_Ref != null)
                cmd.Parameters.AddWithValue("@WaitingList_ClassType_Ref", WaitingList_ClassType_Ref);
            if (WaitingList_Student_Ref != null)
                cmd.Parameters.AddWithValue("@WaitingList_Student_Ref", WaitingList_Student_Ref);
            if (WaitingList_DateFrom != null)
                cmd.Parameters.AddWithValue("@WaitingList_DateFrom", WaitingList_DateFrom);
            if (WaitingList_DateTo != null)
                cmd.Parameters.AddWithValue("@WaitingList_DateTo", WaitingList_DateTo);
            if (CustomerBranchRel_MarketingType_Ref != null)
                cmd.Parameters.AddWithValue("@CustomerBranchRel_MarketingType_Ref", CustomerBranchRel_MarketingType_Ref);
            // Status is a non-nullable byte with a default of 0, so it is always sent, even when
            // the caller does not pass it.
            cmd.Parameters.AddWithValue("@Status", Status);
            cmd.Parameters.AddWithValue("@WaitingList_Registered", WaitingList_Registered);
            if (WaitingList_Referral != null)
                cmd.Parameters.AddWithValue("@WaitingList_Referral", WaitingList_Referral);
            // The connection is opened only after all parameters are in place, and is held just
            // for this one reader.
            cnn.Open();
            SqlDataReader myReader = cmd.ExecuteReader();
            if (myReader.Read())
            {
                // Convert.ToInt32 on a NULL first column would throw InvalidCastException, because
                // unlike the report methods this read has no DBNull check.
                TotalCount = Convert.ToInt32(myReader[0]);
            }
            myReader.Close();
            cnn.Close();
            return TotalCount;
        }
        /// <summary>
        /// Returns one page of the filtered report. PageNo and RowCount go to the procedure, which
        /// does the paging itself. TotalCount is both an input and an output: it is overwritten
        /// from the TotalCount column of every row that has one, so the last row's value wins. If
        /// no row sets it, the caller's value stays. For example, a page of 20 rows each carrying
        /// TotalCount 57 leaves TotalCount at 57 and returns 20 objects.
        /// </summary>
        public static List<WaitingListFinancial> SelectAllWaitingListFinancialReport(int PageNo, int RowCount, ref int TotalCount, long Branch_Company_Ref, long? WaitingList_Branch_Ref = null, long? WaitingList_Department_Ref = null, long? WaitingList_Term_Ref = null, long? Course_CourseGroup_Ref = null, long? WaitingList_Course_Ref = null, long? WaitingList_ClassType_Ref = null, long? WaitingList_Student_Ref = null, DateTime? WaitingList_DateFrom = null, DateTime? WaitingList_DateTo = null, long? CustomerBranchRel_MarketingType_Ref = null, byte Status = 0, bool? WaitingList_Registered = null, byte? WaitingList_Referral = null)
        {
            // Collects the page in procedure order; it may be emptied again after reading,
            // depending on TotalCount.
            List<WaitingListFinancial> ls = new List<WaitingListFinancial>();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllWaitingListFinancialReport", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            // Uses the same filter building as SelectAllWaitingListFinancialReportCount; a change
            // to one filter list needs the same change in the other so the count and the page
            // agree.
            cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (WaitingList_Branch_Ref != null)
                cmd.Parameters.AddWithValue("@WaitingList_Branch_Ref", WaitingList_Branch_Ref);
            if (WaitingList_Department_Ref != null)
                cmd.Parameters.AddWithValue("@WaitingList_Department_Ref", WaitingList_Department_Ref);
            if (WaitingList_Term_Ref != null)
                cmd.Parameters.AddWithValue("@WaitingList_Term_Ref", WaitingList_Term_Ref);
            if (Course_CourseGroup_Ref != null)
                cmd.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            if (WaitingList_Course_Ref != null)
                cmd.Parameters.AddWithValue("@WaitingList_Course_Ref", WaitingList_Course_Ref);
            if (WaitingList_ClassType_Ref != null)
                cmd.Parameters.AddWithValue("@WaitingList_ClassType_Ref", WaitingList_ClassType_Ref);
            if (WaitingList_Student_Ref != null)
                cmd.Parameters.AddWithValue("@WaitingList_Student_Ref", WaitingList_Student_Ref);
            if (WaitingList_DateFrom != null)
                cmd.Parameters.AddWithValue("@WaitingList_DateFrom", WaitingList_DateFrom);
            if (WaitingList_DateTo != null)
                cmd.Parameters.AddWithValue("@WaitingList_DateTo", WaitingList_DateTo);
            if (CustomerBranchRel_MarketingType_Ref != null)
                cmd.Parameters.AddWithValue("@CustomerBranchRel_MarketingType_Ref", CustomerBranchRel_MarketingType_Ref);
            cmd.Parameters.AddWithValue("@Status", Status);
            cmd.Parameters.AddWithValue("@WaitingList_Registered", WaitingList_Registered);
            if (WaitingList_Referral != null)
                cmd.Parameters.AddWithValue("@WaitingList_Referral", WaitingList_Referral);
            // Paging parameters are added last and are always sent; their meaning (for example
            // whether PageNo starts at 0 or 1) is set by the procedure.
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            cnn.Open();
            SqlDataReader myReader = cmd.ExecuteReader();
            // Columns are read by name, so every column used below must be present in the
            // procedure's result; a missing name makes the reader's indexer throw
            // IndexOutOfRangeException.
            while (myReader.Read())
            {
                // A fresh object per row, so properties whose column is NULL keep their type
                // defaults, not values from the previous row.
                WaitingListFinancial line = new WaitingListFinancial();
                // Each column is checked for DBNull before converting, as Convert on DBNull.Value
                // throws for numeric, boolean and date targets.
                if (myReader["WaitingList_RegDate"] != DBNull.Value)
                    line.WaitingList_RegDate = Convert.ToDateTime(myReader["WaitingList_RegDate"]);
                // Referral is narrowed with Convert.ToByte, which throws OverflowException if the
                // stored value is outside 0 to 255.
                if (myReader["WaitingList_Referral"] != DBNull.Value)
                    line.WaitingList_Referral = Convert.ToByte(myReader["WaitingList_Referral"]);
                if (myReader["WaitingList_SessionCount"] != DBNull.Value)
                    line.WaitingList_SessionCount = Convert.ToInt32(myReader["WaitingList_SessionCount"]);
                if (myReader["WaitingList_CancelWage"] != DBNull.Value)
                    line.WaitingList_CancelWage = Convert.ToDecimal(myReader["WaitingList_CancelWage"]);
                if (myReader["WaitingList_Discount"] != DBNull.Value)
                    line.WaitingList_Discount = Convert.ToDecimal(myReader["WaitingList_Discount"]);
                if (myReader["WaitingList_Remain"] != DBNull.Value)
                    line.WaitingList_Remain = Convert.ToDecimal(myReader["WaitingList_Remain"]);
                if (myReader["WaitingList_FinalSalary"] != DBNull.Value)
                    line.WaitingList_FinalSalary = Convert.ToDecimal(myReader["WaitingList_FinalSalary"]);
                if (myReader["WaitingList_Paid"] != DBNull.Value)
                    line.WaitingList_Paid = Convert.ToDecimal(myReader["WaitingList_Paid"]);
                if (myReader["WaitingList_Return"] != DBNull.Value)
                    line.WaitingList_Return = Convert.ToDecimal(myReader["WaitingList_Return"]);
                if (myReader["WaitingList_Stuff"] != DBNull.Value)
                    line.WaitingList_Stuff = Convert.ToDecimal(myReader["WaitingList_Stuff"]);
                if (myReader["WaitingList_Salary"] != DBNull.Value)
                    line.WaitingList_Salary = Convert.ToDecimal(myReader["WaitingList_Salary"]);
                if (myReader["WaitingList_SessionSalary"] != DBNull.Value)
                    line.WaitingList_SessionSalary = Convert.ToDecimal(myReader["WaitingList_SessionSalary"]);
                if (myReader["DetailedPrice"] != DBNull.Value)
                    line.DetailedPrice = Convert.ToDecimal(myReader["DetailedPrice"]);
                if (myReader["WaitingList_Date"] != DBNull.Value)
                    line.WaitingList_Date = Convert.ToDateTime(myReader["WaitingList_Date"]);
                if (myReader["WaitingList_Registered"] != DBNull.Value)
                    line.WaitingList_Registered = Convert.ToBoolean(myReader["WaitingList_Registered"]);
                if (myReader["WaitingList_Canceled"] != DBNull.Value)
                    line.WaitingList_Canceled = Convert.ToBoolean(myReader["WaitingList_Canceled"]);
                if (myReader["WaitingList_Ok"] != DBNull.Value)
                    line.WaitingList_Ok = Convert.ToBoolean(myReader["WaitingList_Ok"]);
                if (myReader["WaitingList_ID"] != DBNull.Value)
                    line.WaitingList_ID = Convert.ToInt64(myReader["WaitingList_ID"]);
                if (myReader["WaitingList_Branch_Ref"] != DBNull.Value)
                    line.WaitingList_Branch_Ref = Convert.ToInt64(myReader["WaitingList_Branch_Ref"]);
                if (myReader["WaitingList_Department_Ref"] != DBNull.Value)
                    line.WaitingList_Department_Ref = Convert.ToInt64(myReader["WaitingList_Department_Ref"]);
                if (myReader["WaitingList_Term_Ref"] != DBNull.Value)
                    line.WaitingList_Term_Ref = Convert.ToInt64(myReader["WaitingList_Term_Ref"]);
                if (myReader["WaitingList_Course_Ref"] != DBNull.Value)
                    line.WaitingList_Course_Ref = Convert.ToInt64(myReader["WaitingList_Course_Ref"]);
                // This and the other references that can be absent map to long? properties, so a
                // NULL keeps null instead of becoming 0.
                if (myReader["WaitingList_ClassType_Ref"] != DBNull.Value)
                    line.WaitingList_ClassType_Ref = Convert.ToInt64(myReader["WaitingList_ClassType_Ref"]);
                if (myReader["CourseGroup_ID"] != DBNull.Value)
                    line.CourseGroup_ID = Convert.ToInt64(myReader["CourseGroup_ID"]);
                if (myReader["Cash_PaymentType_Ref"] != DBNull.Value)
                    line.Cash_PaymentType_Ref = Convert.ToInt64(myReader["Cash_PaymentType_Ref"]);
                if (myReader["WaitingList_Student_Ref"] != DBNull.Value)
                    line.WaitingList_Student_Ref = Convert.ToInt64(myReader["WaitingList_Student_Ref"]);
                if (myReader["WaitingList_MarketingType_Ref"] != DBNull.Value)
                    line.WaitingList_MarketingType_Ref = Convert.ToInt64(myReader["WaitingList_MarketingType_Ref"]);
                if (myReader["WaitingList_Reagent_Ref"] != DBNull.Value)
                    line.WaitingList_Reagent_Ref = Convert.ToInt64(myReader["WaitingList_Reagent_Ref"]);
                if (myReader["WaitingList_Visitor_Ref"] != DBNull.Value)
                    line.WaitingList_Visitor_Ref = Convert.ToInt64(myReader["WaitingList_Visitor_Ref"]);
                if (myReader["Customer_Country_Ref"] != DBNull.Value)
                    line.Customer_Country_Ref = Convert.ToInt64(myReader["Customer_Country_Ref"]);
                if (myReader["CourseGroup_Department_Ref"] != DBNull.Value)
                    line.CourseGroup_Department_Ref = Convert.ToInt64(myReader["CourseGroup_Department_Ref"]);
                if (myReader["WaitingList_Description"] != DBNull.Value)
                    line.WaitingList_Description = Convert.ToString(myReader["WaitingList_Description"]);
                if (myReader["Customer_NCode"] != DBNull.Value)
                    line.Customer_NCode = Convert.ToString(myReader["Customer_NCode"]);
                if (myReader["Customer_FName"] != DBNull.Value)
                    line.Customer_FName = Convert.ToString(myReader["Customer_FName"]);
                if (myReader["Customer_LName"] != DBNull.Value)
                    line.Customer_LName = Convert.ToString(myReader["Customer_LName"]);
                if (myReader["Customer_Picture"] != DBNull.Value)
                    line.Customer_Picture = Convert.ToString(myReader["Customer_Picture"]);
                // The column is turned into text and parsed, which accepts both a uniqueidentifier
                // column and a string column holding GUID text; text that is not a GUID makes
                // Guid.Parse throw FormatException.
                if (myReader["Customer_UserID"] != DBNull.Value)
                    line.Customer_UserID = Guid.Parse(myReader["Customer_UserID"].ToString());
                if (myReader["Searchable"] != DBNull.Value)
                    line.Searchable = Convert.ToString(myReader["Searchable"]);
                if (myReader["Visitor_LName"] != DBNull.Value)
                    line.Visitor_LName = Convert.ToString(myReader["Visitor_LName"]);
                if (myReader["MarketingType_Name"] != DBNull.Value)
                    line.MarketingType_Name = Convert.ToString(myReader["MarketingType_Name"]);
                if (myReader["Department_Name"] != DBNull.Value)
                    line.Department_Name = Convert.ToString(myReader["Department_Name"]);
                if (myReader["Branch_Name"] != DBNull.Value)
                    line.Branch_Name = Convert.ToString(myReader["Branch_Name"]);
                if (myReader["Branch_LName"] != DBNull.Value)
                    line.Branch_LName = Convert.ToString(myReader["Branch_LName"]);
                if (myReader["Reagent_FName"] != DBNull.Value)
                    line.Reagent_FName = Convert.ToString(myReader["Reagent_FName"]);
                if (myReader["Reagent_LName"] != DBNull.Value)
                    line.Reagent_LName = Convert.ToString(myReader["Reagent_LName"]);
                if (myReader["Visitor_FName"] != DBNull.Value)
                    line.Visitor_FName = Convert.ToString(myReader["Visitor_FName"]);
                if (myReader["Term_Name"] != DBNull.Value)
                    line.Term_Name = Convert.ToString(myReader["Term_Name"]);
                if (myReader["Term_LName"] != DBNull.Value)
                    line.Term_LName = Convert.ToString(myReader["Term_LName"]);
                if (myReader["Course_Name"] != DBNull.Value)
                    line.Course_Name = Convert.ToString(myReader["Course_Name"]);
                if (myReader["Course_LName"] != DBNull.Value)
                    line.Course_LName = Convert.ToString(myReader["Course_LName"]);
                if (myReader["Course_SessionCount"] != DBNull.Value)
                    line.Course_SessionCount = Convert.ToInt32(myReader["Course_SessionCount"]);
                if (myReader["CourseGroup_Name"] != DBNull.Value)
                    line.CourseGroup_Name = Convert.ToString(myReader["CourseGroup_Name"]);
                if (myReader["ClassType_Name"] != DBNull.Value)
                    line.ClassType_Name = Convert.ToString(myReader["ClassType_Name"]);
                // TotalCount is not a property of the row; it is copied into the ref argument, and
                // each later row carrying the column overwrites it.
                if (myReader["TotalCount"] != DBNull.Value)
                    TotalCount = Convert.ToInt32(myReader["TotalCount"]);
                ls.Add(line);
            }
            // The reader is closed before the connection, and both happen only after every row has
            // been read.
            myReader.Close();
            cnn.Close();
            // With a TotalCount of 0 the collected rows are dropped. For example, a caller passing
            // 0 whose rows all have a NULL TotalCount gets an empty list even though rows came
            // back. When no rows come back, the list is already empty and TotalCount keeps the
            // caller's value.
            if (TotalCount == 0)
            {
                ls.Clear();
            }
            return ls;
        }
        #endregion
    }
    /// <summary>
    /// Money totals of one waiting-list record, as returned by the SelectWaitingListPrices
    /// procedure.
    /// </summary>
    public class WaitingListPrices
    {
        public long WaitingList_ID { set; get; }
        public decimal WaitingList_Salary { set; get; }
        public decimal WaitingList_FinalSalary { set; get; }
        public decimal WaitingList_Paid { set; get; }
        public decimal WaitingList_Return { set; get; }
        public decimal WaitingList_Remain { set; get; }
        public decimal WaitingList_Discount { set; get; }
        public decimal WaitingList_Stuff { set; get; }
        public decimal WaitingList_CancelWage { set; get; }
        /// <summary>
        /// Returns an object even when no row matches; in that case every amount is 0 and
        /// WaitingList_ID is 0, which lets a caller tell that nothing was found.
        /// </summary>
        public static WaitingListPrices SelectWaitingListPrices(long WaitingList_ID)
        {
            // Created before the query so the method never returns null.
            WaitingListPrices res = new WaitingListPrices();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectWaitingListPrices", cnn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@WaitingList_ID", WaitingList_ID);
            cnn.Open();
            SqlDataReader myReader = cmd.ExecuteReader();
            // Only the first row is read; any further rows the procedure returns are ignored.
            if (myReader.Read())
            {
                // Each amount is copied only when non-NULL; a NULL leaves 0.
                if (myReader["WaitingList_Salary"] != DBNull.Value)
                    res.WaitingList_Salary = Convert.ToDecimal(myReader["WaitingList_Salary"]);
                if (myReader["WaitingList_FinalSalary"] != DBNull.Value)
                    res.WaitingList_FinalSalary = Convert.ToDecimal(myReader["WaitingList_FinalSalary"]);
                if (myReader["WaitingList_Paid"] != DBNull.Value)
                    res.WaitingList_Paid = Convert.ToDecimal(myReader["WaitingList_Paid"]);
                if (myReader["WaitingList_Return"] != DBNull.Value)
                    res.WaitingList_Return = Convert.ToDecimal(myReader["WaitingList_Return"]);
                if (myReader["WaitingList_Remain"] != DBNull.Value)
                    res.WaitingList_Remain = Convert.ToDecimal(myReader["WaitingList_Remain"]);
                if (myReader["WaitingList_Discount"] != DBNull.Value)
                    res.WaitingList_Discount = Convert.ToDecimal(myReader["WaitingList_Discount"]);
                if (myReader["WaitingList_Stuff"] != DBNull.Value)
                    res.WaitingList_Stuff = Convert.ToDecimal(myReader["WaitingList_Stuff"]);
                // The ID is taken from the result, not from the argument, so it stays 0 when the
                // row's ID column is NULL.
                if (myReader["WaitingList_ID"] != DBNull.Value)
                    res.WaitingList_ID = Convert.ToInt64(myReader["WaitingList_ID"]);
            }
            myReader.Close();
            cnn.Close();
            return res;
        }
        /// <summary>
        /// Runs the same procedure as SelectWaitingListPrices but returns every column and row
        /// unchanged, including columns the typed method does not map.
        /// </summary>
        public static DataTable SelectWaitingListPricesDT(long WaitingList_ID)
        {
            // The table is named after the procedure; callers that look the table up by name
            // depend on this string.
            DataTable dt = new DataTable("SelectWaitingListPrices");
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectWaitingListPrices", cnn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@WaitingList_ID", WaitingList_ID);
            // The adapter wraps the same command, so it uses the same @WaitingList_ID parameter
            // and connection.
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            cnn.Open();
            // The connection is opened explicitly beforehand; Fill leaves a connection in the
            // state it found it, so it stays open until the Close below, and Fill does not open
            // and close it on its own.
            da.Fill(dt);
            cnn.Close();
            return dt;
        }
    }
}
