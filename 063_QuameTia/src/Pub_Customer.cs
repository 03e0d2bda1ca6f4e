/*
 * Maps customer records between SQL Server stored procedures and a flat object whose properties
 * match the procedure parameters and result columns by name. Every static method follows the same
 * path: build a new connection from the DefaultConnection connection string, name a stored
 * procedure, attach parameters, open, execute inside try, and close the connection (and any
 * reader) in finally, so no connection or state is shared between calls. Insert writes the
 * procedure's return value back into Customer_ID, which Update, Delete and the ID filter of both
 * select methods then use as the key. The select methods send only the filters that were supplied,
 * and the exists and can-delete checks reduce the first column of the first row to a single value.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace QuameTia
{
    /// <summary>
    /// Holds one customer row. An instance created with new has every string and nullable property
    /// null and every other property zero, false or Guid.Empty until SelectPub_Customer or the
    /// caller fills it.
    /// </summary>
    public class Pub_Customer
    {
        /// <summary>
        /// Key of the row. It stays zero until InsertPub_Customer assigns the procedure's return
        /// value or SelectPub_Customer reads it, and UpdatePub_Customer and DeletePub_Customer use
        /// it to address the row.
        /// </summary>
        public long Customer_ID { get; set; }
		/// <summary>
		/// Not nullable, so insert and update always send a value here, 0 if it was never set,
		/// unlike the nullable references that follow.
		/// </summary>
		public long Customer_Company_Ref { get; set; }
		/// <summary>
		/// The nullable references from here down to Customer_Diploma_Ref stay null when
		/// SelectPub_Customer finds a database NULL. Insert and update pass them on as they are.
		/// </summary>
		public long? Customer_Country_Ref { get; set; }
		public long? Customer_Religion_Ref { get; set; }
		public long? Customer_Province_Ref { get; set; }
		public long? Customer_City_Ref { get; set; }
		public long? Customer_Education_Ref { get; set; }
		public long? Customer_Job_Ref { get; set; }
		public long? Customer_Diploma_Ref { get; set; }
		public string Customer_FName { get; set; }
		public string Customer_LName { get; set; }
		public string Customer_LFName { get; set; }
		public string Customer_LLName { get; set; }
		public string Customer_Father { get; set; }
		public string Customer_Shsh { get; set; }
		public string Customer_SerialSh { get; set; }
		public string Customer_NCode { get; set; }
		public DateTime? Customer_BirthDay { get; set; }
		public string Customer_BirthLocation { get; set; }
		public string Customer_ExportFrom { get; set; }
		/// <summary>
		/// Read back with Convert.ToByte, so a stored value outside 0 to 255 makes
		/// SelectPub_Customer throw an OverflowException. The same applies to MarriageType,
		/// Education_Status, CompanyType and Children.
		/// </summary>
		public byte Customer_Sex { get; set; }
		public string Customer_PostalCode { get; set; }
		public string Customer_Address { get; set; }
		public byte Customer_MarriageType { get; set; }
		public string Customer_Email { get; set; }
		/// <summary>
		/// Sent by InsertPub_Customer only. UpdatePub_Customer passes no registration date, so
		/// changing this property before an update does not reach the database through this class.
		/// </summary>
		public DateTime Customer_RegDate { get; set; }
		/// <summary>
		/// Filled by SelectPub_Customer from the column's text with Guid.Parse. It stays Guid.Empty
		/// when the column is NULL or no row matched.
		/// </summary>
		public Guid Customer_UserID { get; set; }
		public bool Customer_IsCompany { get; set; }
		public bool Customer_IsTeacher { get; set; }
		public bool Customer_Active { get; set; }
		public string Customer_RFID { get; set; }
		public string Customer_JobPlaceName { get; set; }
		public string Customer_JobPlaceType { get; set; }
		public string Customer_JobUnit { get; set; }
		public string Customer_JobDeanery { get; set; }
		public string Customer_JobHistory { get; set; }
		public string Customer_JobPhone { get; set; }
		public string Customer_JobEmail { get; set; }
		public string Customer_JobAddress { get; set; }
		public byte? Customer_Education_Status { get; set; }
		public string Customer_DiplomaYear { get; set; }
		public string Customer_University { get; set; }
		/// <summary>
		/// Kept as a string in both directions. SelectPub_Customer converts whatever type the
		/// column holds with Convert.ToString.
		/// </summary>
		public string Customer_Average { get; set; }
		public string Customer_Description { get; set; }
		public DateTime? Customer_MarriageDate { get; set; }
		public string Customer_Picture { get; set; }
		public string Customer_Barcode { get; set; }
		public string Customer_Bank { get; set; }
		public string Customer_AccountNo { get; set; }
		public string Customer_CardNo { get; set; }
		public string Customer_Sheba { get; set; }
		public byte Customer_CompanyType { get; set; }
		public string Customer_InsuranceNo { get; set; }
		public byte Customer_Children { get; set; }
		/// <summary>
		/// Neither insert nor update sends this value. SelectPub_Customer sets it to an empty
		/// string when a row is found and leaves it null otherwise.
		/// </summary>
		public string Customer_Password { get; set; }

        /// <summary>
        /// Runs the delete procedure for one key and returns what ExecuteNonQuery reports. That is
        /// the number of rows the procedure affected, or -1 when the procedure suppresses row
        /// counts, so the result depends on how the procedure counts.
        /// </summary>
        public static int DeletePub_Customer(long Customer_ID)
        {
            // Each call builds its own connection from the DefaultConnection entry. If that entry
            // is absent, the indexer returns null and reading ConnectionString throws a
            // NullReferenceException before any database work starts.
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("DeletePub_Customer", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

			cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);

            int res;
            // Opened before try, so if Open throws there is nothing to close. Once it is open,
            // finally closes it whether or not the command succeeds.
            cnn.Open();
            try
            {
                // Only the affected-row count comes back; no result set is read.
                res = cmd.ExecuteNonQuery();
            }
            finally
            {
                cnn.Close();
            }

            return res;
        }
			

        /// <summary>
        /// Inserts the customer and writes the new key into Customer_ID on the passed object, so
        /// the caller's instance carries its ID afterwards. Customer_ID itself is not sent because
        /// the procedure produces it, and Customer_Password is not sent either.
        /// </summary>
        public static void InsertPub_Customer(ref Pub_Customer customer)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("InsertPub_Customer", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            
            // Each name must match a parameter of the stored procedure. SqlClient binds
            // stored-procedure parameters by name, so the order of these calls has no effect.
            cmd.Parameters.AddWithValue("@Customer_Company_Ref", customer.Customer_Company_Ref);
            cmd.Parameters.AddWithValue("@Customer_Country_Ref", customer.Customer_Country_Ref);
            cmd.Parameters.AddWithValue("@Customer_Religion_Ref", customer.Customer_Religion_Ref);
			cmd.Parameters.AddWithValue("@Customer_Province_Ref", customer.Customer_Province_Ref);
			cmd.Parameters.AddWithValue("@Customer_City_Ref", customer.Customer_City_Ref);
			cmd.Parameters.AddWithValue("@Customer_Education_Ref", customer.Customer_Education_Ref);
			cmd.Parameters.AddWithValue("@Customer_Job_Ref", customer.Customer_Job_Ref);
			cmd.Parameters.AddWithValue("@Customer_Diploma_Ref", customer.Customer_Diploma_Ref);
			cmd.Parameters.AddWithValue("@Customer_FName", customer.Customer_FName);
			cmd.Parameters.AddWithValue("@Customer_LName", customer.Customer_LName);
			cmd.Parameters.AddWithValue("@Customer_LFName", customer.Customer_LFName);
			cmd.Parameters.AddWithValue("@Customer_LLName", customer.Customer_LLName);
			cmd.Parameters.AddWithValue("@Customer_Father", customer.Customer_Father);
			cmd.Parameters.AddWithValue("@Customer_Shsh", customer.Customer_Shsh);
			cmd.Parameters.AddWithValue("@Customer_SerialSh", customer.Customer_SerialSh);
			cmd.Parameters.AddWithValue("@Customer_NCode", customer.Customer_NCode);
			cmd.Parameters.AddWithValue("@Customer_BirthDay", customer.Customer_BirthDay);
			cmd.Parameters.AddWithValue("@Customer_BirthLocation", customer.Customer_BirthLocation);
			cmd.Parameters.AddWithValue("@Customer_ExportFrom", customer.Customer_ExportFrom);
			cmd.Parameters.AddWithValue("@Customer_Sex", customer.Customer_Sex);
			cmd.Parameters.AddWithValue("@Customer_PostalCode", customer.Customer_PostalCode);
			cmd.Parameters.AddWithValue("@Customer_Address", customer.Customer_Address);
			cmd.Parameters.AddWithValue("@Customer_MarriageType", customer.Customer_MarriageType);
			cmd.Parameters.AddWithValue("@Customer_Email", customer.Customer_Email);
			cmd.Parameters.AddWithValue("@Customer_RegDate", customer.Customer_RegDate);
			cmd.Parameters.AddWithValue("@Customer_UserID", customer.Customer_UserID);
			cmd.Parameters.AddWithValue("@Customer_IsCompany", customer.Customer_IsCompany);
			cmd.Parameters.AddWithValue("@Customer_IsTeacher", customer.Customer_IsTeacher);
			cmd.Parameters.AddWithValue("@Customer_Active", customer.Customer_Active);
			cmd.Parameters.AddWithValue("@Customer_RFID", customer.Customer_RFID);
			cmd.Parameters.AddWithValue("@Customer_JobPlaceName", customer.Customer_JobPlaceName);
			cmd.Parameters.AddWithValue("@Customer_JobPlaceType", customer.Customer_JobPlaceType);
			cmd.Parameters.AddWithValue("@Customer_JobUnit", customer.Customer_JobUnit);
			cmd.Parameters.AddWithValue("@Customer_JobDeanery", customer.Customer_JobDeanery);
			cmd.Parameters.AddWithValue("@Customer_JobHistory", customer.Customer_JobHistory);
			cmd.Parameters.AddWithValue("@Customer_JobPhone", customer.Customer_JobPhone);
			cmd.Parameters.AddWithValue("@Customer_JobEmail", customer.Customer_JobEmail);
			cmd.Parameters.AddWithValue("@Customer_JobAddress", customer.Customer_JobAddress);
			cmd.Parameters.AddWithValue("@Customer_Education_Status", customer.Customer_Education_Status);
			cmd.Parameters.AddWithValue("@Customer_DiplomaYear", customer.Customer_DiplomaYear);
			cmd.Parameters.AddWithValue("@Customer_University", customer.Customer_University);
			cmd.Parameters.AddWithValue("@Customer_Average", customer.Customer_Average);
			cmd.Parameters.AddWithValue("@Customer_Description", customer.Customer_Description);
			cmd.Parameters.AddWithValue("@Customer_MarriageDate", customer.Customer_MarriageDate);
			cmd.Parameters.AddWithValue("@Customer_Picture", customer.Customer_Picture);
			cmd.Parameters.AddWithValue("@Customer_Barcode", customer.Customer_Barcode);
            // CompanyType is a plain byte. Unlike the nullable references it always carries a
            // value, which is 0 when it was never set.
            cmd.Parameters.AddWithValue("@Customer_CompanyType", customer.Customer_CompanyType);
            cmd.Parameters.AddWithValue("@Customer_Bank", customer.Customer_Bank);
            cmd.Parameters.AddWithValue("@Customer_AccountNo", customer.Customer_AccountNo);
            cmd.Parameters.AddWithValue("@Customer_CardNo", customer.Customer_CardNo);
            cmd.Parameters.AddWithValue("@Customer_Sheba", customer.Customer_Sheba);
            cmd.Parameters.AddWithValue("@Customer_InsuranceNo", customer.Customer_InsuranceNo);
            cmd.Parameters.AddWithValue("@Customer_Children", customer.Customer_Children);

            // The procedure's RETURN value is captured through a ReturnValue parameter rather than
            // a result set. It is declared BigInt so that it converts straight to the long key.
            SqlParameter rv = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            rv.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(rv);

            cnn.Open();
            try
            {
            cmd.ExecuteNonQuery();

            // Read only after ExecuteNonQuery has finished, because SqlClient fills return values
            // when the command completes. Reading rv.Value before execution would give nothing
            // useful.
            customer.Customer_ID = Convert.ToInt64(rv.Value);
            }
            finally
            {
                cnn.Close();
            }
        }
        /// <summary>
        /// Overwrites the row keyed by customer.Customer_ID with every property except
        /// Customer_RegDate and Customer_Password. The ExecuteNonQuery result is discarded, so the
        /// caller gets no sign of whether any row had that key.
        /// </summary>
        public static void UpdatePub_Customer(Pub_Customer customer)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("UpdatePub_Customer", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

			// This is the key of the row to overwrite; the parameters after it carry the new
			// values.
			cmd.Parameters.AddWithValue("@Customer_ID", customer.Customer_ID);
			cmd.Parameters.AddWithValue("@Customer_Company_Ref", customer.Customer_Company_Ref);
			cmd.Parameters.AddWithValue("@Customer_Country_Ref", customer.Customer_Country_Ref);
			cmd.Parameters.AddWithValue("@Customer_Religion_Ref", customer.Customer_Religion_Ref);
			cmd.Parameters.AddWithValue("@Customer_Province_Ref", customer.Customer_Province_Ref);
			cmd.Parameters.AddWithValue("@Customer_City_Ref", customer.Customer_City_Ref);
			cmd.Parameters.AddWithValue("@Customer_Education_Ref", customer.Customer_Education_Ref);
			cmd.Parameters.AddWithValue("@Customer_Job_Ref", customer.Customer_Job_Ref);
			cmd.Parameters.AddWithValue("@Customer_Diploma_Ref", customer.Customer_Diploma_Ref);
			cmd.Parameters.AddWithValue("@Customer_FName", customer.Customer_FName);
			cmd.Parameters.AddWithValue("@Customer_LName", customer.Customer_LName);
			cmd.Parameters.AddWithValue("@Customer_LFName", customer.Customer_LFName);
			cmd.Parameters.AddWithValue("@Customer_LLName", customer.Customer_LLName);
			cmd.Parameters.AddWithValue("@Customer_Father", customer.Customer_Father);
			cmd.Parameters.AddWithValue("@Customer_Shsh", customer.Customer_Shsh);
			cmd.Parameters.AddWithValue("@Customer_SerialSh", customer.Customer_SerialSh);
			cmd.Parameters.AddWithValue("@Customer_NCode", customer.Customer_NCode);
			cmd.Parameters.AddWithValue("@Customer_BirthDay", customer.Customer_BirthDay);
			cmd.Parameters.AddWithValue("@Customer_BirthLocation", customer.Customer_BirthLocation);
			cmd.Parameters.AddWithValue("@Customer_ExportFrom", customer.Customer_ExportFrom);
			cmd.Parameters.AddWithValue("@Customer_Sex", customer.Customer_Sex);
			cmd.Parameters.AddWithValue("@Customer_PostalCode", customer.Customer_PostalCode);
			cmd.Parameters.AddWithValue("@Customer_Address", customer.Customer_Address);
			cmd.Parameters.AddWithValue("@Customer_MarriageType", customer.Customer_MarriageType);
			cmd.Parameters.AddWithValue("@Customer_Email", customer.Customer_Email);
			cmd.Parameters.AddWithValue("@Customer_UserID", customer.Customer_UserID);
			cmd.Parameters.AddWithValue("@Customer_IsCompany", customer.Customer_IsCompany);
			cmd.Parameters.AddWithValue("@Customer_IsTeacher", customer.Customer_IsTeacher);
			cmd.Parameters.AddWithValue("@Customer_Active", customer.Customer_Active);
			cmd.Parameters.AddWithValue("@Customer_RFID", customer.Customer_RFID);
			cmd.Parameters.AddWithValue("@Customer_JobPlaceName", customer.Customer_JobPlaceName);
			cmd.Parameters.AddWithValue("@Customer_JobPlaceType", customer.Customer_JobPlaceType);
			cmd.Parameters.AddWithValue("@Customer_JobUnit", customer.Customer_JobUnit);
			cmd.Parameters.AddWithValue("@Customer_JobDeanery", customer.Customer_JobDeanery);
			cmd.Parameters.AddWithValue("@Customer_JobHistory", customer.Customer_JobHistory);
			cmd.Parameters.AddWithValue("@Customer_JobPhone", customer.Customer_JobPhone);
			cmd.Parameters.AddWithValue("@Customer_JobEmail", customer.Customer_JobEmail);
			cmd.Parameters.AddWithValue("@Customer_JobAddress", customer.Customer_JobAddress);
			cmd.Parameters.AddWithValue("@Customer_Education_Status", customer.Customer_Education_Status);
			cmd.Parameters.AddWithValue("@Customer_DiplomaYear", customer.Customer_DiplomaYear);
			cmd.Parameters.AddWithValue("@Customer_University", customer.Customer_University);
			cmd.Parameters.AddWithValue("@Customer_Average", customer.Customer_Average);
			cmd.Parameters.AddWithValue("@Customer_Description", customer.Customer_Description);
			cmd.Parameters.AddWithValue("@Customer_MarriageDate", customer.Customer_MarriageDate);
			cmd.Parameters.AddWithValue("@Customer_Picture", customer.Customer_Picture);
			cmd.Parameters.AddWithValue("@Customer_Barcode", customer.Customer_Barcode);
            cmd.Parameters.AddWithValue("@Customer_CompanyType", customer.Customer_CompanyType);
            cmd.Parameters.AddWithValue("@Customer_Bank", customer.Customer_Bank);
            cmd.Parameters.AddWithValue("@Customer_AccountNo", customer.Customer_AccountNo);
            cmd.Parameters.AddWithValue("@Customer_CardNo", customer.Customer_CardNo);
            cmd.Parameters.AddWithValue("@Customer_Sheba", customer.Customer_Sheba);
            cmd.Parameters.AddWithValue("@Customer_InsuranceNo", customer.Customer_InsuranceNo);
            cmd.Parameters.AddWithValue("@Customer_Children", customer.Customer_Children);

            cnn.Open();
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                cnn.Close();
            }
        }
			
        /// <summary>
        /// Looks up one customer by any mix of Customer_NCode, company, ID and user ID. Only the
        /// first row of the result is used. When nothing matches, it returns a new default instance
        /// rather than null, so callers must check its fields to tell a miss from a hit, for
        /// example Customer_ID still holding its default 0.
        /// </summary>
        public static Pub_Customer SelectPub_Customer(string Customer_NCode, long? Customer_Company_Ref = null, long? Customer_ID = null, Guid? Customer_UserID = null)
        {
            // Created before the query so that the method can return it even when the reader
            // yields no row.
            Pub_Customer customer = new Pub_Customer();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectPub_Customer", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            // An empty or null code counts as not supplied. For example, SelectPub_Customer("", 5)
            // sends only @Customer_Company_Ref = 5, and @Customer_NCode is left out of the call
            // entirely instead of being sent as NULL.
            if (!String.IsNullOrEmpty(Customer_NCode))
            {
                cmd.Parameters.AddWithValue("@Customer_NCode", Customer_NCode);
            }
			
			if (Customer_Company_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Customer_Company_Ref", Customer_Company_Ref);
            }

            if (Customer_ID != null)
            {
                cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            }

            // Comparing the nullable Guid with null tests HasValue. When it has a value, the boxed
            // Guid is sent.
            if (Customer_UserID != null)
            {
                cmd.Parameters.AddWithValue("@Customer_UserID", Customer_UserID);
            }


            cnn.Open();

            // Declared outside try so that finally can tell whether ExecuteReader returned a
            // reader.
            SqlDataReader reader = null;
            try
            {
            // Columns below are read by name, so the result set must contain every one of them. A
            // missing column makes the indexer throw IndexOutOfRangeException even if its value
            // would be NULL.
            reader = cmd.ExecuteReader();
            // Read is called once. Further matching rows are ignored, and with no row the object
            // keeps all its defaults.
            if (reader.Read())
            {
				// Each column is checked against DBNull before it is converted. The numeric, date,
				// Guid and bool conversions would throw on DBNull, and for strings the check keeps
				// the property null instead of empty. A NULL column therefore leaves the property
				// at its default.
				if (reader["Customer_UserID"] != DBNull.Value)
                {
                    // Guid.Parse works on the column's text, whether the column is a
                    // uniqueidentifier or a string in a format Guid.Parse accepts. Any other text
                    // throws a FormatException.
                    customer.Customer_UserID = Guid.Parse(reader["Customer_UserID"].ToString());
                }

                if (reader["Customer_Sex"] != DBNull.Value)
                {
                    // Convert.ToByte accepts any numeric column type but throws an
                    // OverflowException outside 0 to 255, for example for a stored 256 or -1.
                    customer.Customer_Sex = Convert.ToByte(reader["Customer_Sex"]);
                }

                if (reader["Customer_MarriageType"] != DBNull.Value)
                {
                    customer.Customer_MarriageType = Convert.ToByte(reader["Customer_MarriageType"]);
                }

                if (reader["Customer_Education_Status"] != DBNull.Value)
                {
                    // Education_Status is a nullable byte, so unlike Customer_Sex it stays null
                    // rather than 0 when the column is NULL.
                    customer.Customer_Education_Status = Convert.ToByte(reader["Customer_Education_Status"]);
                }

                if (reader["Customer_CompanyType"] != DBNull.Value)
                {
                    customer.Customer_CompanyType = Convert.ToByte(reader["Customer_CompanyType"]);
                }

					
				if (reader["Customer_BirthDay"] != DBNull.Value)
                {
                    customer.Customer_BirthDay = Convert.ToDateTime(reader["Customer_BirthDay"]);
                }

				if (reader["Customer_RegDate"] != DBNull.Value)
                {
                    // Customer_RegDate is not nullable, so a NULL column leaves it at
                    // DateTime.MinValue.
                    customer.Customer_RegDate = Convert.ToDateTime(reader["Customer_RegDate"]);
                }

				if (reader["Customer_MarriageDate"] != DBNull.Value)
                {
                    customer.Customer_MarriageDate = Convert.ToDateTime(reader["Customer_MarriageDate"]);
                }

				if (reader["Customer_Average"] != DBNull.Value)
                {
                    customer.Customer_Average = Convert.ToString(reader["Customer_Average"]);
                }

			    if (reader["Customer_IsCompany"] != DBNull.Value)
                {
                    customer.Customer_IsCompany = Convert.ToBoolean(reader["Customer_IsCompany"]);
                }

				if (reader["Customer_IsTeacher"] != DBNull.Value)
                {
                    customer.Customer_IsTeacher = Convert.ToBoolean(reader["Customer_IsTeacher"]);
                }

				if (reader["Customer_Active"] != DBNull.Value)
                {
                    customer.Customer_Active = Convert.ToBoolean(reader["Customer_Active"]);
                }

				// Customer_ID comes from the row, not from the filter argument, so a lookup by
				// Customer_NCode or user ID still yields the key.
				if (reader["Customer_ID"] != DBNull.Value)
                {
                    customer.Customer_ID = Convert.ToInt64(reader["Customer_ID"]);
                }

				// Customer_Company_Ref is not nullable, so a NULL here leaves 0 rather than null.
				if (reader["Customer_Company_Ref"] != DBNull.Value)
                {
                    customer.Customer_Company_Ref = Convert.ToInt64(reader["Customer_Company_Ref"]);
                }

				if (reader["Customer_Country_Ref"] != DBNull.Value)
                {
                    customer.Customer_Country_Ref = Convert.ToInt64(reader["Customer_Country_Ref"]);
                }

				if (reader["Customer_Religion_Ref"] != DBNull.Value)
                {
                    customer.Customer_Religion_Ref = Convert.ToInt64(reader["Customer_Religion_Ref"]);
                }

				if (reader["Customer_Province_Ref"] != DBNull.Value)
                {
                    customer.Customer_Province_Ref = Convert.ToInt64(reader["Customer_Province_Ref"]);
                }

				if (reader["Customer_Diploma_Ref"] != DBNull.Value)
                {
                    customer.Customer_Diploma_Ref = Convert.ToInt64(reader["Customer_Diploma_Ref"]);
                }

				if (reader["Customer_City_Ref"] != DBNull.Value)
                {
                    customer.Customer_City_Ref = Convert.ToInt64(reader["Customer_City_Ref"]);
                }

				if (reader["Customer_Education_Ref"] != DBNull.Value)
                {
                    customer.Customer_Education_Ref = Convert.ToInt64(reader["Customer_Education_Ref"]);
                }

				if (reader["Customer_Job_Ref"] != DBNull.Value)
                {
                    customer.Customer_Job_Ref = Convert.ToInt64(reader["Customer_Job_Ref"]);
                }

				if (reader["Customer_FName"] != DBNull.Value)
                {
                    customer.Customer_FName = Convert.ToString(reader["Customer_FName"]);
                }

				if (reader["Customer_LName"] != DBNull.Value)
                {
                    customer.Customer_LName = Convert.ToString(reader["Customer_LName"]);
                }

				if (reader["Customer_LFName"] != DBNull.Value)
                {
                    customer.Customer_LFName = Convert.ToString(reader["Customer_LFName"]);
                }

				if (reader["Customer_LLName"] != DBNull.Value)
                {
                    customer.Customer_LLName = Convert.ToString(reader["Customer_LLName"]);
                }

				if (reader["Customer_Father"] != DBNull.Value)
                {
                    customer.Customer_Father = Convert.ToString(reader["Customer_Father"]);
                }

				if (reader["Customer_Description"] != DBNull.Value)
                {
                    customer.Customer_Description = Convert.ToString(reader["Customer_Description"]);
                }

				if (reader["Customer_Picture"] != DBNull.Value)
                {
                    customer.Customer_Picture = Convert.ToString(reader["Customer_Picture"]);
                }

				if (reader["Customer_Barcode"] != DBNull.Value)
                {
                    customer.Customer_Barcode = Convert.ToString(reader["Customer_Barcode"]);
                }

				if (reader["Customer_JobDeanery"] != DBNull.Value)
                {
                    customer.Customer_JobDeanery = Convert.ToString(reader["Customer_JobDeanery"]);
                }

				if (reader["Customer_JobHistory"] != DBNull.Value)
                {
                    customer.Customer_JobHistory = Convert.ToString(reader["Customer_JobHistory"]);
                }

				if (reader["Customer_JobPhone"] != DBNull.Value)
                {
                    customer.Customer_JobPhone = Convert.ToString(reader["Customer_JobPhone"]);
                }

				if (reader["Customer_JobEmail"] != DBNull.Value)
                {
                    customer.Customer_JobEmail = Convert.ToString(reader["Customer_JobEmail"]);
                }

				if (reader["Customer_JobAddress"] != DBNull.Value)
                {
                    customer.Customer_JobAddress = Convert.ToString(reader["Customer_JobAddress"]);
                }

				if (reader["Customer_DiplomaYear"] != DBNull.Value)
                {
                    customer.Customer_DiplomaYear = Convert.ToString(reader["Customer_DiplomaYear"]);
                }

				if (reader["Customer_University"] != DBNull.Value)
                {
                    customer.Customer_University = Convert.ToString(reader["Customer_University"]);
                }

				if (reader["Customer_Address"] != DBNull.Value)
                {
                    customer.Customer_Address = Convert.ToString(reader["Customer_Address"]);
                }

				if (reader["Customer_Email"] != DBNull.Value)
                {
                    customer.Customer_Email = Convert.ToString(reader["Customer_Email"]);
                }

				if (reader["Customer_JobPlaceName"] != DBNull.Value)
                {
                    customer.Customer_JobPlaceName = Convert.ToString(reader["Customer_JobPlaceName"]);
                }

				if (reader["Customer_JobPlaceType"] != DBNull.Value)
                {
                    customer.Customer_JobPlaceType = Convert.ToString(reader["Customer_JobPlaceType"]);
                }

				if (reader["Customer_JobUnit"] != DBNull.Value)
                {
                    customer.Customer_JobUnit = Convert.ToString(reader["Customer_JobUnit"]);
                }

				if (reader["Customer_Shsh"] != DBNull.Value)
                {
                    customer.Customer_Shsh = Convert.ToString(reader["Customer_Shsh"]);
                }

				if (reader["Customer_SerialSh"] != DBNull.Value)
                {
                    customer.Customer_SerialSh = Convert.ToString(reader["Customer_SerialSh"]);
                }

				if (reader["Customer_NCode"] != DBNull.Value)
                {
                    customer.Customer_NCode = Convert.ToString(reader["Customer_NCode"]);
                }

				if (reader["Customer_BirthLocation"] != DBNull.Value)
                {
                    customer.Customer_BirthLocation = Convert.ToString(reader["Customer_BirthLocation"]);
                }

				if (reader["Customer_ExportFrom"] != DBNull.Value)
                {
                    customer.Customer_ExportFrom = Convert.ToString(reader["Customer_ExportFrom"]);
                }

				if (reader["Customer_PostalCode"] != DBNull.Value)
                {
                    customer.Customer_PostalCode = Convert.ToString(reader["Customer_PostalCode"]);
                }

				if (reader["Customer_RFID"] != DBNull.Value)
                {
                    customer.Customer_RFID = Convert.ToString(reader["Customer_RFID"]);
                }

                if (reader["Customer_Bank"] != DBNull.Value)
                {
                    customer.Customer_Bank = Convert.ToString(reader["Customer_Bank"]);
                }

                if (reader["Customer_AccountNo"] != DBNull.Value)
                {
                    customer.Customer_AccountNo = Convert.ToString(reader["Customer_AccountNo"]);
                }

                if (reader["Customer_CardNo"] != DBNull.Value)
                {
                    customer.Customer_CardNo = Convert.ToString(reader["Customer_CardNo"]);
                }

                if (reader["Customer_Sheba"] != DBNull.Value)
                {
                    customer.Customer_Sheba = Convert.ToString(reader["Customer_Sheba"]);
                }

                if (reader["Customer_InsuranceNo"] != DBNull.Value)
                {
                    customer.Customer_InsuranceNo = Convert.ToString(reader["Customer_InsuranceNo"]);
                }

                if (reader["Customer_Children"] != DBNull.Value)
                {
                    customer.Customer_Children = Convert.ToByte(reader["Customer_Children"]);
                }
                // Set only inside the found branch. An empty string marks a loaded record and a
                // miss leaves null; no password column is read.
                customer.Customer_Password = "";
            }
            }
            finally
            {
            // The reader is closed before the connection, and only if ExecuteReader got far enough
            // to return one.
            if (reader != null) reader.Close();

            cnn.Close();
            }

            return customer;
        }

        /// <summary>
        /// Runs the same procedure with the same optional filters as SelectPub_Customer, but
        /// returns every row and column in a DataTable named SelectPub_Customer. The values are not
        /// converted or checked, so NULL columns arrive as DBNull.Value, and a query with no match
        /// gives a table with no rows.
        /// </summary>
        public static DataTable SelectPub_CustomerDT(string Customer_NCode, long? Customer_Company_Ref = null, long? Customer_ID = null, Guid? Customer_UserID = null)
        {
            DataTable dt = new DataTable("SelectPub_Customer");


            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectPub_Customer", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            if (!String.IsNullOrEmpty(Customer_NCode))
            {
                cmd.Parameters.AddWithValue("@Customer_NCode", Customer_NCode);
            }
			
			if (Customer_Company_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Customer_Company_Ref", Customer_Company_Ref);
            }

            if (Customer_ID != null)
            {
                cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            }

            if (Customer_UserID != null)
            {
                cmd.Parameters.AddWithValue("@Customer_UserID", Customer_UserID);
            }


            // The adapter wraps the command prepared above, so the filters added there apply to
            // the fill.
            SqlDataAdapter da = new SqlDataAdapter(cmd);

            // Because the connection is already open, Fill leaves it open when it returns, and the
            // finally block closes it. Without the explicit Open, Fill would open and close the
            // connection itself.
            cnn.Open();
            try
            {
                da.Fill(dt);
            }
            finally
            {
                cnn.Close();
            }

            return dt;
        }
        /// <summary>
        /// Asks the CanDeleteAspnetUser procedure about one user ID and returns the first column of
        /// its first row as a bool, or false when no row comes back. A NULL in that column makes
        /// Convert.ToBoolean throw an InvalidCastException.
        /// </summary>
        public static bool CanDeleteAspnetUser(Guid UserID)
        {
            bool ret = false;
            
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CanDeleteAspnetUser", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            // AddWithValue infers a uniqueidentifier parameter from the Guid.
            cmd.Parameters.AddWithValue("@UserID", UserID);

            cnn.Open();
            SqlDataReader reader = null;
            try
            {
            reader = cmd.ExecuteReader();
            if (reader.Read())
            {

                // Index 0 ignores the column's name. A numeric value converts as true when nonzero
                // and false when zero, while a string value must read True or False or the
                // conversion throws.
                ret = Convert.ToBoolean(reader[0]);
            }
            }
            finally
            {
            if (reader != null) reader.Close();

            cnn.Close();
            }

            return ret;
        }
        /// <summary>
        /// Calls ExistsCustomerNCode with a company, a Customer_NCode and a Customer_ID, and
        /// returns the first column of the first row as a bool, or false when no row comes back.
        /// All three values are always sent; the ID is a plain long, so even 0 goes through as a
        /// value.
        /// </summary>
        public static bool ExistsCustomerNCode(long Customer_Company_Ref, string Customer_NCode, long Customer_ID)
        {
            bool ret = false;

            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("ExistsCustomerNCode", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Customer_Company_Ref", Customer_Company_Ref);
            // Unlike in the select methods, the code goes straight to AddWithValue here, so an
            // empty string is sent as a value rather than left out.
            cmd.Parameters.AddWithValue("@Customer_NCode", Customer_NCode);
            cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);

            cnn.Open();
            SqlDataReader reader = null;
            try
            {
            reader = cmd.ExecuteReader();
            if (reader.Read())
            {

                ret = Convert.ToBoolean(reader[0]);
            }
            }
            finally
            {
            if (reader != null) reader.Close();

            cnn.Close();
            }

            return ret;
        }
        /// <summary>
        /// Uses the same call pattern as ExistsCustomerNCode but for Customer_RFID, and returns the
        /// first column of the first row as text instead of a bool. An empty result means either
        /// that no row came back or that the column was NULL, because Convert.ToString turns DBNull
        /// into an empty string.
        /// </summary>
        public static string ExistsCustomerRFID(long Customer_Company_Ref, string Customer_RFID, long Customer_ID)
        {
            string ret = "";

            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("ExistsCustomerRFID", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Customer_Company_Ref", Customer_Company_Ref);
            cmd.Parameters.AddWithValue("@Customer_RFID", Customer_RFID);
            cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);

            cnn.Open();
            SqlDataReader reader = null;
            try
            {
            reader = cmd.ExecuteReader();
            if (reader.Read())
            {

                // Convert.ToString takes any column type and does not throw on NULL; for example,
                // a numeric 42 comes back as "42".
                ret = Convert.ToString(reader[0]);
            }
            }
            finally
            {
            if (reader != null) reader.Close();

            cnn.Close();
            }
            
            return ret;
        }
    }
}
