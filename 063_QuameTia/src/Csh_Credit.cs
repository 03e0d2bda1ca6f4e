/*
 * Loads, saves and deletes credit records through stored procedures, and asks a scalar database
 * function for a customer's decimal credit figure in one branch. Every static method opens a fresh
 * connection from the "DefaultConnection" string, runs one command and closes it, so no state is
 * shared between calls. Insert sends the record without its ID and writes the returned key back
 * into the object. Select fills a new object from the first row. Update sends only a subset of the
 * columns.
 */
namespace QuameTia
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;

 /// <summary>
 /// Credit_Number is not sent by insert or update. It is only read by SelectCsh_Credit, so it can
 /// only be filled from a selected row.
 /// </summary>
 public   class Csh_Credit
    {
	 public Csh_Credit() { }       
     /// <summary>
     /// Stays 0 until InsertCsh_Credit stores the returned key. Delete, update and select address
     /// the record by this value.
     /// </summary>
     public long Credit_ID { get; set; }
     public long Credit_Branch_Ref { get; set; }
     public long Credit_Year_Ref { get; set; }
     public long? Credit_Department_Ref { get; set; }
     public long? Credit_Term_Ref { get; set; }
     public long? Credit_User_Ref { get; set; }
     public long Credit_Customer_Ref { get; set; }
     public long? Credit_ChargePlace_Ref { get; set; }
     public long? Credit_Cash_Ref { get; set; }
     public DateTime Credit_Date { get; set; }
     /// <summary>
     /// Passed as a decimal and read back with Convert.ToDecimal, so the amount never goes through
     /// floating point.
     /// </summary>
     public decimal Credit_Price { get; set; }
     /// <summary>
     /// Sent on insert but not on update, so this method set only gives it a value when the record
     /// is created.
     /// </summary>
     public long? Credit_Credit_Ref { get; set; }
     public long Credit_Number { get; set; }
     public string Credit_Description { get; set; }
     

         /// <summary>
         /// Returns the affected-row count reported for the procedure: 0 when nothing matched, and
         /// -1 if the procedure turns row counts off.
         /// </summary>
         public static int DeleteCsh_Credit(long Credit_ID )
         {
         SqlConnection sqlConnection1 = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
         SqlCommand cmd = new SqlCommand("DeleteCsh_Credit",sqlConnection1);
         cmd.CommandType = CommandType.StoredProcedure;

         cmd.Parameters.AddWithValue("@Credit_ID", Credit_ID);

         sqlConnection1.Open();
         int RowCount = cmd.ExecuteNonQuery();
         sqlConnection1.Close();

         return RowCount;
         }
        
        /// <summary>
        /// Sends every field except Credit_ID and Credit_Number. The new key arrives as the
        /// procedure's return value and is written into credit, so the caller's object holds its ID
        /// afterwards.
        /// </summary>
        public static void InsertCsh_Credit(ref Csh_Credit credit)
         {
         SqlConnection sqlConnection1 = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
         SqlCommand cmd = new SqlCommand("InsertCsh_Credit",sqlConnection1);
         cmd.CommandType = CommandType.StoredProcedure;
         cmd.Parameters.AddWithValue("@Credit_Branch_Ref", credit.Credit_Branch_Ref);
         cmd.Parameters.AddWithValue("@Credit_Year_Ref", credit.Credit_Year_Ref);
         cmd.Parameters.AddWithValue("@Credit_Department_Ref", credit.Credit_Department_Ref);
         cmd.Parameters.AddWithValue("@Credit_Term_Ref", credit.Credit_Term_Ref);
         cmd.Parameters.AddWithValue("@Credit_User_Ref", credit.Credit_User_Ref);
         cmd.Parameters.AddWithValue("@Credit_Customer_Ref", credit.Credit_Customer_Ref);
         cmd.Parameters.AddWithValue("@Credit_ChargePlace_Ref", credit.Credit_ChargePlace_Ref);
         cmd.Parameters.AddWithValue("@Credit_Cash_Ref", credit.Credit_Cash_Ref);
         cmd.Parameters.AddWithValue("@Credit_Date", credit.Credit_Date);
         cmd.Parameters.AddWithValue("@Credit_Price", credit.Credit_Price);
         cmd.Parameters.AddWithValue("@Credit_Credit_Ref", credit.Credit_Credit_Ref);
         cmd.Parameters.AddWithValue("@Credit_Description", credit.Credit_Description);
      
         // ADO.NET fills a ReturnValue parameter only once the command has executed, so Credit_ID
         // can be read only after ExecuteNonQuery.
         SqlParameter returnParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
         returnParameter.Direction = ParameterDirection.ReturnValue;
         cmd.Parameters.Add(returnParameter);

         sqlConnection1.Open();
         cmd.ExecuteNonQuery();
         credit.Credit_ID = Convert.ToInt64(returnParameter.Value);
         sqlConnection1.Close();
         }
		 
		 
        /// <summary>
        /// Sends the ID plus branch, department, term, customer, charge place, cash, date, price
        /// and description. Credit_Year_Ref, Credit_User_Ref, Credit_Credit_Ref and Credit_Number
        /// are not passed, so this method sends no new value for them.
        /// </summary>
        public static void UpdateCsh_Credit(Csh_Credit credit)
         {
         SqlConnection sqlConnection1 = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
         SqlCommand cmd = new SqlCommand("UpdateCsh_Credit",sqlConnection1);                 
         cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@Credit_ID", credit.Credit_ID);
cmd.Parameters.AddWithValue("@Credit_Branch_Ref", credit.Credit_Branch_Ref);
cmd.Parameters.AddWithValue("@Credit_Department_Ref", credit.Credit_Department_Ref);
cmd.Parameters.AddWithValue("@Credit_Term_Ref", credit.Credit_Term_Ref);
cmd.Parameters.AddWithValue("@Credit_Customer_Ref", credit.Credit_Customer_Ref);
cmd.Parameters.AddWithValue("@Credit_ChargePlace_Ref", credit.Credit_ChargePlace_Ref);
cmd.Parameters.AddWithValue("@Credit_Cash_Ref", credit.Credit_Cash_Ref);
cmd.Parameters.AddWithValue("@Credit_Date", credit.Credit_Date);
cmd.Parameters.AddWithValue("@Credit_Price", credit.Credit_Price);
cmd.Parameters.AddWithValue("@Credit_Description", credit.Credit_Description);

         sqlConnection1.Open();
         cmd.ExecuteNonQuery();
         sqlConnection1.Close();
         }
		 
		 
        /// <summary>
        /// Always returns an object, and only the first row is read. With no row, the ID is 0,
        /// Credit_Price is 0, the date is DateTime.MinValue and the nullable references are null,
        /// so callers check Credit_ID for 0.
        /// </summary>
        public static Csh_Credit SelectCsh_Credit(long Credit_ID)
        {
        Csh_Credit credit = new Csh_Credit();
        SqlConnection sqlConnection1 = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("SelectCsh_Credit",sqlConnection1);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@Credit_ID", Credit_ID);

        sqlConnection1.Open();

        SqlDataReader reader = cmd.ExecuteReader();

        if (reader.Read())
        {
            // Each column is checked against DBNull first, because the Convert calls throw on
            // DBNull. A NULL keeps the property's default.
            if (reader["Credit_Price"] != DBNull.Value) { credit.Credit_Price = Convert.ToDecimal(reader["Credit_Price"]); }
            if (reader["Credit_Date"] != DBNull.Value) { credit.Credit_Date = Convert.ToDateTime(reader["Credit_Date"]); }
            if (reader["Credit_ID"] != DBNull.Value) { credit.Credit_ID = Convert.ToInt64(reader["Credit_ID"]); }
            if (reader["Credit_Branch_Ref"] != DBNull.Value) { credit.Credit_Branch_Ref = Convert.ToInt64(reader["Credit_Branch_Ref"]); }
            if (reader["Credit_Year_Ref"] != DBNull.Value) { credit.Credit_Year_Ref = Convert.ToInt64(reader["Credit_Year_Ref"]); }
            if (reader["Credit_Term_Ref"] != DBNull.Value) { credit.Credit_Term_Ref = Convert.ToInt64(reader["Credit_Term_Ref"]); }
            if (reader["Credit_User_Ref"] != DBNull.Value) { credit.Credit_User_Ref = Convert.ToInt64(reader["Credit_User_Ref"]); }
            if (reader["Credit_Customer_Ref"] != DBNull.Value) { credit.Credit_Customer_Ref = Convert.ToInt64(reader["Credit_Customer_Ref"]); }
            if (reader["Credit_ChargePlace_Ref"] != DBNull.Value) { credit.Credit_ChargePlace_Ref = Convert.ToInt64(reader["Credit_ChargePlace_Ref"]); }
            if (reader["Credit_Cash_Ref"] != DBNull.Value) { credit.Credit_Cash_Ref = Convert.ToInt64(reader["Credit_Cash_Ref"]); }
            if (reader["Credit_Credit_Ref"] != DBNull.Value) { credit.Credit_Credit_Ref = Convert.ToInt64(reader["Credit_Credit_Ref"]); }
            if (reader["Credit_Department_Ref"] != DBNull.Value) { credit.Credit_Department_Ref = Convert.ToInt64(reader["Credit_Department_Ref"]); }
            if (reader["Credit_Number"] != DBNull.Value) { credit.Credit_Number = Convert.ToInt64(reader["Credit_Number"]); }
            if (reader["Credit_Description"] != DBNull.Value) { credit.Credit_Description = Convert.ToString(reader["Credit_Description"]); }
           }

        reader.Close();

        sqlConnection1.Close();

        return credit;
        
        }
        /// <summary>
        /// Calls the scalar function through plain command text, since CommandType is left at Text,
        /// and binds both IDs as parameters. With Customer_ID 12 and Branch_ID 3, the server
        /// evaluates dbo.fncGetCustomerCredit(12, 3), and the first column of the single result row
        /// is returned.
        /// </summary>
        public static decimal  fncGetCustomerCredit (long Customer_ID,long Branch_ID)
        {
            decimal CustomerCredit = 0;
            SqlConnection sqlConnection1 = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("Select dbo.fncGetCustomerCredit(@Customer_ID,@Branch_ID)", sqlConnection1);
            cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
                                    
            sqlConnection1.Open();
            // A scalar SELECT yields one row with one column, so one Read and position 0 are
            // enough.
            SqlDataReader reader = cmd.ExecuteReader();

            if (reader.Read())
            {
                // If the function returns NULL, CustomerCredit stays 0, so no credit
                // and a zero balance look the same to the caller.
                if (reader[0] != DBNull.Value) { CustomerCredit = Convert.ToDecimal(reader[0]); }
            }

            sqlConnection1.Close();
            return CustomerCredit;
        }
        
    }
}
