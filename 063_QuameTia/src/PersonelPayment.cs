/*
 * Loads personnel payment records from stored procedures, either mapped onto PersonelPayment
 * objects or copied into DataTables. SelectAllPersonelPayment and its DT twin run the
 * SelectAllPersonelPayment procedure with a required company ID and up to five optional filters.
 * SelectPersonelPayment and its DT twin run the SelectPersonelPayment procedure for a single
 * payment ID. Every method builds a fresh connection from the DefaultConnection connection string
 * and closes it in a finally block. The object mappers copy columns one by one and skip any that
 * are DBNull, so that property keeps its default value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    /// <summary>
    /// Holds one payment row: the payment's own columns, the joined customer columns (names, code,
    /// picture) and extra amount columns such as Payable, PricePaying and Remained.
    /// </summary>
    public class PersonelPayment
    {
        #region Properties
        public long PersonelPayments_ID { get; set; }
        public long PersonelPayments_Customer_Ref { get; set; }
        public DateTime PersonelPayments_FromDate { get; set; }
        public DateTime PersonelPayments_ToDate { get; set; }
        public long PersonelPayments_Statement_Ref { get; set; }
        /// <summary>
        /// The only nullable key, so it stays null when the column is DBNull. The other _Ref and ID
        /// properties fall back to 0, which looks the same as a stored 0.
        /// </summary>
        public long? PersonelPayments_Assessment_Ref { get; set; }
        public decimal PersonelPayments_AssessmentPrice { get; set; }
        public decimal PersonelPayments_AssurePrice { get; set; }
        public decimal PersonelPayments_AssurePriceEmployer { get; set; }
        public decimal PersonelPayments_Assess_AllPrice { get; set; }
        public decimal PersonelPayments_Assure_AllPrice { get; set; }
        public decimal PersonelPayments_SumPremium { get; set; }
        public decimal PersonelPayments_SumDeficit { get; set; }
        public bool PersonelPayments_IsSanavat { get; set; }
        public decimal PersonelPayments_SanavatPay { get; set; }
        public bool PersonelPayments_IsHandsel { get; set; }
        public decimal PersonelPayments_HandselPay { get; set; }
        public decimal PersonelPayments_RoundPlus { get; set; }
        public decimal PersonelPayments_RoundSub { get; set; }
        /// <summary>
        /// Hour and minute are kept as separate ints and are not combined or range-checked anywhere
        /// in this class.
        /// </summary>
        public int PersonelPayments_Hour { get; set; }
        public int PersonelPayments_Minute { get; set; }
        /// <summary>
        /// Read with Convert.ToByte, so a stored value below 0 or above 255 raises
        /// OverflowException during mapping.
        /// </summary>
        public byte PersonelPayments_TeacherConfirmed { get; set; }
        public string PersonelPayments_Description { get; set; }
        public long Customer_ID { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_NCode { get; set; }
        public string CustomerBranchRel_Code { get; set; }
        public string Customer_Picture { get; set; }
        /// <summary>
        /// PricePaying, Payable and Remained are filled only by SelectAllPersonelPayment.
        /// SelectPersonelPayment does not read them, so on a single fetched payment they stay 0.
        /// </summary>
        public decimal PricePaying { get; set; }
        public bool PersonelPayments_IsAssure { get; set; }
        public decimal PersonelPayments_RemindDebit { get; set; }
        public decimal PersonelPayments_RemindCredit { get; set; }
        public decimal Payable { get; set; }
        public decimal Remained { get; set; }
        #endregion

        #region Constructor

        #endregion

        #region Methods

        #region SelectAllPersonelPayment

        /// <summary>
        /// Returns one object per row of the procedure's result, in the order the procedure yields
        /// them. An empty result gives an empty list, not null. Company_ID is always sent, and the
        /// other five arguments act as optional filters.
        /// </summary>
        public static List<PersonelPayment> SelectAllPersonelPayment
        (
            long Company_ID,
            long? Branch_ID = null,
            long? Customer_ID = null,
            long? CustomerGroup_ID = null,
            DateTime? PersonelPayments_FromDate = null,
            DateTime? PersonelPayments_ToDate = null
        )
        {
            List<PersonelPayment> ls = new List<PersonelPayment>();

            // A new connection is made per call. Closing it in the finally block below returns it
            // to the ADO.NET connection pool rather than tearing it down.
            SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("SelectAllPersonelPayment", con);
            command.CommandType = CommandType.StoredProcedure;

            command.Parameters.AddWithValue("@Company_ID", Company_ID);


            // A null filter is left out of the parameter list entirely rather than sent as DBNull,
            // so the procedure uses whatever default it declares for that parameter. For example,
            // SelectAllPersonelPayment(5, Customer_ID: 12) sends just @Company_ID = 5 and
            // @Customer_ID = 12.
            if (Branch_ID != null)
                command.Parameters.AddWithValue("@Branch_ID", Branch_ID);

            if (Customer_ID != null)
                command.Parameters.AddWithValue("@Customer_ID", Customer_ID);

            if (CustomerGroup_ID != null)
                command.Parameters.AddWithValue("@CustomerGroup_ID", CustomerGroup_ID);

            // The date bounds are passed through unchanged, with the time part included. How
            // FromDate and ToDate limit the range is decided inside the procedure.
            if (PersonelPayments_FromDate != null)
                command.Parameters.AddWithValue("@PersonelPayments_FromDate", PersonelPayments_FromDate);

            if (PersonelPayments_ToDate != null)
                command.Parameters.AddWithValue("@PersonelPayments_ToDate", PersonelPayments_ToDate);

            // Opened before the try, so if Open throws there is no reader to close and the finally
            // block is not entered.
            con.Open();

            // Declared outside the try and set to null so the finally block can tell whether
            // ExecuteReader got as far as returning a reader.
            SqlDataReader dataReader = null;
            try
            {
            dataReader = command.ExecuteReader();

            // Each Read moves to the next row. The loop ends when the rows run out, and the reader
            // is then closed in the finally block.
            while (dataReader.Read())
            {
                // A fresh object per row, so a property whose column is DBNull keeps its type
                // default: 0 for numbers, false for flags, null for strings and Assessment_Ref,
                // and DateTime.MinValue for dates.
                PersonelPayment ci = new PersonelPayment();

                // Columns are looked up by name, so the order of these reads does not matter.
                // Every name read here must be present in the result set, or the indexer throws
                // IndexOutOfRangeException and the whole call fails.
                if (dataReader["PersonelPayments_IsSanavat"] != DBNull.Value)
                    ci.PersonelPayments_IsSanavat = Convert.ToBoolean(dataReader["PersonelPayments_IsSanavat"]);

                // Convert.ToBoolean accepts a bit column and also numeric values, where any
                // nonzero value becomes true.
                if (dataReader["PersonelPayments_IsHandsel"] != DBNull.Value)
                    ci.PersonelPayments_IsHandsel = Convert.ToBoolean(dataReader["PersonelPayments_IsHandsel"]);

                if (dataReader["PersonelPayments_TeacherConfirmed"] != DBNull.Value)
                    ci.PersonelPayments_TeacherConfirmed = Convert.ToByte(dataReader["PersonelPayments_TeacherConfirmed"]);

                if (dataReader["PersonelPayments_Description"] != DBNull.Value)
                    ci.PersonelPayments_Description = Convert.ToString(dataReader["PersonelPayments_Description"]);

                // Hour and Minute are copied as stored; a value such as 90 minutes is not carried
                // over into hours here.
                if (dataReader["PersonelPayments_Hour"] != DBNull.Value)
                    ci.PersonelPayments_Hour = Convert.ToInt32(dataReader["PersonelPayments_Hour"]);

                if (dataReader["PersonelPayments_Minute"] != DBNull.Value)
                    ci.PersonelPayments_Minute = Convert.ToInt32(dataReader["PersonelPayments_Minute"]);

                if (dataReader["PersonelPayments_AssessmentPrice"] != DBNull.Value)
                    ci.PersonelPayments_AssessmentPrice = Convert.ToDecimal(dataReader["PersonelPayments_AssessmentPrice"]);

                if (dataReader["PersonelPayments_AssurePrice"] != DBNull.Value)
                    ci.PersonelPayments_AssurePrice = Convert.ToDecimal(dataReader["PersonelPayments_AssurePrice"]);

                if (dataReader["PersonelPayments_AssurePriceEmployer"] != DBNull.Value)
                    ci.PersonelPayments_AssurePriceEmployer = Convert.ToDecimal(dataReader["PersonelPayments_AssurePriceEmployer"]);

                if (dataReader["PersonelPayments_Assess_AllPrice"] != DBNull.Value)
                    ci.PersonelPayments_Assess_AllPrice = Convert.ToDecimal(dataReader["PersonelPayments_Assess_AllPrice"]);

                if (dataReader["PersonelPayments_Assure_AllPrice"] != DBNull.Value)
                    ci.PersonelPayments_Assure_AllPrice = Convert.ToDecimal(dataReader["PersonelPayments_Assure_AllPrice"]);

                if (dataReader["PersonelPayments_SumPremium"] != DBNull.Value)
                    ci.PersonelPayments_SumPremium = Convert.ToDecimal(dataReader["PersonelPayments_SumPremium"]);

                if (dataReader["PersonelPayments_SumDeficit"] != DBNull.Value)
                    ci.PersonelPayments_SumDeficit = Convert.ToDecimal(dataReader["PersonelPayments_SumDeficit"]);

                // Payable is read in this mapping only; the single-record mapper skips it.
                if (dataReader["Payable"] != DBNull.Value)
                    ci.Payable = Convert.ToDecimal(dataReader["Payable"]);

                if (dataReader["PersonelPayments_SanavatPay"] != DBNull.Value)
                    ci.PersonelPayments_SanavatPay = Convert.ToDecimal(dataReader["PersonelPayments_SanavatPay"]);

                if (dataReader["PersonelPayments_HandselPay"] != DBNull.Value)
                    ci.PersonelPayments_HandselPay = Convert.ToDecimal(dataReader["PersonelPayments_HandselPay"]);

                if (dataReader["PersonelPayments_RoundPlus"] != DBNull.Value)
                    ci.PersonelPayments_RoundPlus = Convert.ToDecimal(dataReader["PersonelPayments_RoundPlus"]);

                if (dataReader["PersonelPayments_RoundSub"] != DBNull.Value)
                    ci.PersonelPayments_RoundSub = Convert.ToDecimal(dataReader["PersonelPayments_RoundSub"]);

                if (dataReader["PersonelPayments_RemindDebit"] != DBNull.Value)
                    ci.PersonelPayments_RemindDebit = Convert.ToDecimal(dataReader["PersonelPayments_RemindDebit"]);

                if (dataReader["PersonelPayments_RemindCredit"] != DBNull.Value)
                    ci.PersonelPayments_RemindCredit = Convert.ToDecimal(dataReader["PersonelPayments_RemindCredit"]);

                // If the column is a SQL date or datetime, Convert.ToDateTime returns the value as
                // it is. Only a string column would be parsed, and that uses the current culture.
                if (dataReader["PersonelPayments_FromDate"] != DBNull.Value)
                    ci.PersonelPayments_FromDate = Convert.ToDateTime(dataReader["PersonelPayments_FromDate"]);

                if (dataReader["PersonelPayments_ToDate"] != DBNull.Value)
                    ci.PersonelPayments_ToDate = Convert.ToDateTime(dataReader["PersonelPayments_ToDate"]);

                if (dataReader["PricePaying"] != DBNull.Value)
                    ci.PricePaying = Convert.ToDecimal(dataReader["PricePaying"]);

                if (dataReader["Remained"] != DBNull.Value)
                    ci.Remained = Convert.ToDecimal(dataReader["Remained"]);
                
                if (dataReader["PersonelPayments_IsAssure"] != DBNull.Value)
                    ci.PersonelPayments_IsAssure = Convert.ToBoolean(dataReader["PersonelPayments_IsAssure"]);

                if (dataReader["PersonelPayments_ID"] != DBNull.Value)
                    ci.PersonelPayments_ID = Convert.ToInt64(dataReader["PersonelPayments_ID"]);

                if (dataReader["PersonelPayments_Customer_Ref"] != DBNull.Value)
                    ci.PersonelPayments_Customer_Ref = Convert.ToInt64(dataReader["PersonelPayments_Customer_Ref"]);

                if (dataReader["PersonelPayments_Statement_Ref"] != DBNull.Value)
                    ci.PersonelPayments_Statement_Ref = Convert.ToInt64(dataReader["PersonelPayments_Statement_Ref"]);

                if (dataReader["PersonelPayments_Assessment_Ref"] != DBNull.Value)
                    ci.PersonelPayments_Assessment_Ref = Convert.ToInt64(dataReader["PersonelPayments_Assessment_Ref"]);

                if (dataReader["Customer_ID"] != DBNull.Value)
                    ci.Customer_ID = Convert.ToInt64(dataReader["Customer_ID"]);

                // String columns are stored as read. An empty string in the database stays empty,
                // while NULL leaves the property null.
                if (dataReader["Customer_FName"] != DBNull.Value)
                    ci.Customer_FName = Convert.ToString(dataReader["Customer_FName"]);

                if (dataReader["Customer_LName"] != DBNull.Value)
                    ci.Customer_LName = Convert.ToString(dataReader["Customer_LName"]);

                if (dataReader["Customer_NCode"] != DBNull.Value)
                    ci.Customer_NCode = Convert.ToString(dataReader["Customer_NCode"]);

                if (dataReader["CustomerBranchRel_Code"] != DBNull.Value)
                    ci.CustomerBranchRel_Code = Convert.ToString(dataReader["CustomerBranchRel_Code"]);

                // Customer_Picture receives whatever string the column holds; no image data is
                // loaded here.
                if (dataReader["Customer_Picture"] != DBNull.Value)
                    ci.Customer_Picture = Convert.ToString(dataReader["Customer_Picture"]);

                // The object is added only after all its columns are mapped, so a conversion error
                // on one column never leaves a half-filled entry. The partly built list is then
                // dropped because the exception propagates.
                ls.Add(ci);
            }
            }
            finally
            {
                // Close is reached whether or not an exception occurs above.
                if (dataReader != null)
                    dataReader.Close();

                // The reader is closed before the connection. The connection close still runs when
                // the reader check is skipped because ExecuteReader threw.
                con.Close();
            }

            // Reached only when no exception escaped, so the caller receives every mapped row.
            return ls;

        }

        #endregion

        #region SelectAllPersonelPaymentDT

        /// <summary>
        /// Runs the same procedure with the same optional-parameter rules as
        /// SelectAllPersonelPayment but returns the raw rows as a DataTable. Columns keep their SQL
        /// types and DBNull values instead of being mapped to defaults.
        /// </summary>
        public static DataTable SelectAllPersonelPaymentDT
        (
            long Company_ID,
            long? Branch_ID = null,
            long? Customer_ID = null,
            long? CustomerGroup_ID = null,
            DateTime? PersonelPayments_FromDate = null,
            DateTime? PersonelPayments_ToDate = null
        )
        {
            // The table is named after the procedure. An empty result still gives a table, just
            // with no rows.
            DataTable dt = new DataTable("SelectAllPersonelPayment");

            SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("SelectAllPersonelPayment", con);
            command.CommandType = CommandType.StoredProcedure;

            command.Parameters.AddWithValue("@Company_ID", Company_ID);

            // Filters follow the same rule as in the list method: a null argument is omitted, not
            // sent as DBNull.
            if (Branch_ID != null)
                command.Parameters.AddWithValue("@Branch_ID", Branch_ID);

            if (Customer_ID != null)
                command.Parameters.AddWithValue("@Customer_ID", Customer_ID);

            if (CustomerGroup_ID != null)
                command.Parameters.AddWithValue("@CustomerGroup_ID", CustomerGroup_ID);

            if (PersonelPayments_FromDate != null)
                command.Parameters.AddWithValue("@PersonelPayments_FromDate", PersonelPayments_FromDate);

            if (PersonelPayments_ToDate != null)
                command.Parameters.AddWithValue("@PersonelPayments_ToDate", PersonelPayments_ToDate);

            // The adapter uses the command as its SelectCommand. No insert, update or delete
            // commands are set, so it only reads.
            SqlDataAdapter adp = new SqlDataAdapter(command);

            con.Open();
            try
            {
                // Because the connection is already open, Fill leaves it open when done, which is
                // why the finally block closes it.
                adp.Fill(dt);
            }
            finally
            {
                con.Close();
            }

            return dt;
        }

        #endregion

        #region SelectPersonelPayment

        /// <summary>
        /// Looks up one payment by ID. If the procedure returns no row, the method returns a new
        /// object with default values rather than null, so callers see PersonelPayments_ID as 0
        /// instead of a null result.
        /// </summary>
        public static PersonelPayment SelectPersonelPayment(long PersonelPayments_ID)
        {
            PersonelPayment ci = new PersonelPayment();
            SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("SelectPersonelPayment", con);
            command.CommandType = CommandType.StoredProcedure;

            command.Parameters.AddWithValue("@PersonelPayments_ID", PersonelPayments_ID);

            con.Open();

            SqlDataReader dataReader = null;
            try
            {
            dataReader = command.ExecuteReader();

            // An if rather than a while: any rows after the first are left unread and are
            // discarded when the reader closes.
            if (dataReader.Read())
            {
                // The mapping matches the list method for the shared columns, but Payable,
                // PricePaying and Remained are not read. They stay 0 on the returned object even
                // if the procedure returns those columns.
                if (dataReader["PersonelPayments_Hour"] != DBNull.Value)
                    ci.PersonelPayments_Hour = Convert.ToInt32(dataReader["PersonelPayments_Hour"]);

                if (dataReader["PersonelPayments_Minute"] != DBNull.Value)
                    ci.PersonelPayments_Minute = Convert.ToInt32(dataReader["PersonelPayments_Minute"]);

                if (dataReader["PersonelPayments_AssessmentPrice"] != DBNull.Value)
                    ci.PersonelPayments_AssessmentPrice = Convert.ToDecimal(dataReader["PersonelPayments_AssessmentPrice"]);

                if (dataReader["PersonelPayments_AssurePrice"] != DBNull.Value)
                    ci.PersonelPayments_AssurePrice = Convert.ToDecimal(dataReader["PersonelPayments_AssurePrice"]);

                if (dataReader["PersonelPayments_AssurePriceEmployer"] != DBNull.Value)
                    ci.PersonelPayments_AssurePriceEmployer = Convert.ToDecimal(dataReader["PersonelPayments_AssurePriceEmployer"]);

                if (dataReader["PersonelPayments_Assess_AllPrice"] != DBNull.Value)
                    ci.PersonelPayments_Assess_AllPrice = Convert.ToDecimal(dataReader["PersonelPayments_Assess_AllPrice"]);

                if (dataReader["PersonelPayments_Assure_AllPrice"] != DBNull.Value)
                    ci.PersonelPayments_Assure_AllPrice = Convert.ToDecimal(dataReader["PersonelPayments_Assure_AllPrice"]);

                if (dataReader["PersonelPayments_SumPremium"] != DBNull.Value)
                    ci.PersonelPayments_SumPremium = Convert.ToDecimal(dataReader["PersonelPayments_SumPremium"]);

                if (dataReader["PersonelPayments_SumDeficit"] != DBNull.Value)
                    ci.PersonelPayments_SumDeficit = Convert.ToDecimal(dataReader["PersonelPayments_SumDeficit"]);

                if (dataReader["PersonelPayments_SanavatPay"] != DBNull.Value)
                    ci.PersonelPayments_SanavatPay = Convert.ToDecimal(dataReader["PersonelPayments_SanavatPay"]);

                if (dataReader["PersonelPayments_HandselPay"] != DBNull.Value)
                    ci.PersonelPayments_HandselPay = Convert.ToDecimal(dataReader["PersonelPayments_HandselPay"]);

                if (dataReader["PersonelPayments_RoundPlus"] != DBNull.Value)
                    ci.PersonelPayments_RoundPlus = Convert.ToDecimal(dataReader["PersonelPayments_RoundPlus"]);

                if (dataReader["PersonelPayments_RoundSub"] != DBNull.Value)
                    ci.PersonelPayments_RoundSub = Convert.ToDecimal(dataReader["PersonelPayments_RoundSub"]);

                if (dataReader["PersonelPayments_RemindDebit"] != DBNull.Value)
                    ci.PersonelPayments_RemindDebit = Convert.ToDecimal(dataReader["PersonelPayments_RemindDebit"]);

                if (dataReader["PersonelPayments_RemindCredit"] != DBNull.Value)
                    ci.PersonelPayments_RemindCredit = Convert.ToDecimal(dataReader["PersonelPayments_RemindCredit"]);

                if (dataReader["PersonelPayments_FromDate"] != DBNull.Value)
                    ci.PersonelPayments_FromDate = Convert.ToDateTime(dataReader["PersonelPayments_FromDate"]);

                if (dataReader["PersonelPayments_ToDate"] != DBNull.Value)
                    ci.PersonelPayments_ToDate = Convert.ToDateTime(dataReader["PersonelPayments_ToDate"]);

                if (dataReader["PersonelPayments_IsSanavat"] != DBNull.Value)
                    ci.PersonelPayments_IsSanavat = Convert.ToBoolean(dataReader["PersonelPayments_IsSanavat"]);

                if (dataReader["PersonelPayments_IsHandsel"] != DBNull.Value)
                    ci.PersonelPayments_IsHandsel = Convert.ToBoolean(dataReader["PersonelPayments_IsHandsel"]);

                if (dataReader["PersonelPayments_IsAssure"] != DBNull.Value)
                    ci.PersonelPayments_IsAssure = Convert.ToBoolean(dataReader["PersonelPayments_IsAssure"]);

                // Uses the same Convert.ToByte conversion as the list method, with the same 0 to
                // 255 limit.
                if (dataReader["PersonelPayments_TeacherConfirmed"] != DBNull.Value)
                    ci.PersonelPayments_TeacherConfirmed = Convert.ToByte(dataReader["PersonelPayments_TeacherConfirmed"]);

                if (dataReader["PersonelPayments_Description"] != DBNull.Value)
                    ci.PersonelPayments_Description = Convert.ToString(dataReader["PersonelPayments_Description"]);

                if (dataReader["PersonelPayments_ID"] != DBNull.Value)
                    ci.PersonelPayments_ID = Convert.ToInt64(dataReader["PersonelPayments_ID"]);

                if (dataReader["PersonelPayments_Customer_Ref"] != DBNull.Value)
                    ci.PersonelPayments_Customer_Ref = Convert.ToInt64(dataReader["PersonelPayments_Customer_Ref"]);

                if (dataReader["PersonelPayments_Statement_Ref"] != DBNull.Value)
                    ci.PersonelPayments_Statement_Ref = Convert.ToInt64(dataReader["PersonelPayments_Statement_Ref"]);

                // A NULL here leaves the nullable property null. By contrast, a NULL Customer_Ref
                // or Statement_Ref leaves 0.
                if (dataReader["PersonelPayments_Assessment_Ref"] != DBNull.Value)
                    ci.PersonelPayments_Assessment_Ref = Convert.ToInt64(dataReader["PersonelPayments_Assessment_Ref"]);

                if (dataReader["Customer_ID"] != DBNull.Value)
                    ci.Customer_ID = Convert.ToInt64(dataReader["Customer_ID"]);

                if (dataReader["Customer_FName"] != DBNull.Value)
                    ci.Customer_FName = Convert.ToString(dataReader["Customer_FName"]);

                if (dataReader["Customer_LName"] != DBNull.Value)
                    ci.Customer_LName = Convert.ToString(dataReader["Customer_LName"]);

                if (dataReader["Customer_NCode"] != DBNull.Value)
                    ci.Customer_NCode = Convert.ToString(dataReader["Customer_NCode"]);

                if (dataReader["Customer_Picture"] != DBNull.Value)
                    ci.Customer_Picture = Convert.ToString(dataReader["Customer_Picture"]);


                // Read last, but by name, so it does not depend on where the procedure places the
                // column.
                if (dataReader["CustomerBranchRel_Code"] != DBNull.Value)
                    ci.CustomerBranchRel_Code = Convert.ToString(dataReader["CustomerBranchRel_Code"]);

            }
            }
            finally
            {
                // The reader is null when ExecuteReader threw, and in that case only the
                // connection is closed.
                if (dataReader != null)
                    dataReader.Close();

                con.Close();
            }

            // ci is never null here; a missing payment shows only as default property values.
            return ci;

        }

        #endregion

        #region SelectPersonelPaymentDT

        /// <summary>
        /// Runs SelectPersonelPayment for one ID and returns every row it yields as a DataTable,
        /// with DBNull values kept as they are. This differs from SelectPersonelPayment, which maps
        /// just the first row.
        /// </summary>
        public static DataTable SelectPersonelPaymentDT(long PersonelPayments_ID)
        {
            DataTable dt = new DataTable("SelectPersonelPayment");

            SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("SelectPersonelPayment", con);
            command.CommandType = CommandType.StoredProcedure;
            // The ID is the only parameter; AddWithValue infers a bigint parameter from the long.
            command.Parameters.AddWithValue("@PersonelPayments_ID", PersonelPayments_ID);

            SqlDataAdapter adp = new SqlDataAdapter(command);

            con.Open();
            try
            {
                // Fill leaves the explicitly opened connection open, so the finally block is what
                // closes it, including when Fill throws.
                adp.Fill(dt);
            }
            finally
            {
                con.Close();
            }

            // Zero rows give an empty table that still has the result's columns, not null.
            return dt;
        }

        #endregion

        #endregion
    }
}
