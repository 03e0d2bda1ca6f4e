/*
 * Maps one cash detail row to an object and moves it to and from SQL Server through stored
 * procedures named after each operation. Each static method opens its own connection from the
 * "DefaultConnection" connection string, runs one procedure and closes the connection, so the
 * methods share no state and can be called in any order. Insert writes the key that the procedure
 * returns back into the passed object. Select builds a new object from the first row read. The
 * max-row query returns a single number for one cash reference.
 */
namespace QuameTia
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    
 /// <summary>
 /// Holds one detail row. CashDtl_Cash_Ref is the value that insert sends and that
 /// SelectCsh_CashDtlMaxRow filters on.
 /// </summary>
 public   class Csh_CashDtl
    {
	 public Csh_CashDtl() { }
         /// <summary>
         /// Stays 0 until InsertCsh_CashDtl stores the key the procedure returns. Delete, update
         /// and select all address the row by this value.
         /// </summary>
         public long CashDtl_ID { get; set; }
         public long CashDtl_Row { get; set; }
         public long CashDtl_Cash_Ref { get; set; }
         /// <summary>
         /// The nullable references stay null when the selected column is NULL. Non-nullable
         /// properties such as CashDtl_Row keep 0 in that case.
         /// </summary>
         public long? CashDtl_Account_Ref { get; set; }
         public long CashDtl_WorkBook_Ref { get; set; }
         public long? CashDtl_Customer_Ref { get; set; }
         public DateTime CashDtl_Date { get; set; }
         public long? CashDtl_Transfer_Customer_Ref { get; set; }
         public long? CashDtl_Transfer_ChargePlace_Ref { get; set; }
         public string CashDtl_Picture { get; set; }
         /// <summary>
         /// Only SelectCsh_CashDtl fills this. Neither insert nor update sends it, so a value set
         /// here is not written by these methods.
         /// </summary>
         public bool CashDtl_MaxRow { get; set; }        

         /// <summary>
         /// Returns the count that ExecuteNonQuery reports for the procedure, so 0 means no row was
         /// affected. If the procedure turns row counts off, the result is -1.
         /// </summary>
         public static int DeleteCsh_CashDtl(long CashDtl_ID )
         {
         SqlConnection sqlConnection1 = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
         SqlCommand cmd = new SqlCommand("DeleteCsh_CashDtl",sqlConnection1);
         cmd.CommandType = CommandType.StoredProcedure;

         cmd.Parameters.AddWithValue("@CashDtl_ID", CashDtl_ID);

         sqlConnection1.Open();
         int RowCount = cmd.ExecuteNonQuery();
         sqlConnection1.Close();

         return RowCount;
         }
        
        /// <summary>
        /// Sends every field except CashDtl_ID and CashDtl_MaxRow. The new key comes back as the
        /// procedure's return value and is stored in detail, so the caller's object carries its ID
        /// afterwards.
        /// </summary>
        public static void InsertCsh_CashDtl(ref Csh_CashDtl detail)
         {
         SqlConnection sqlConnection1 = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
         SqlCommand cmd = new SqlCommand("InsertCsh_CashDtl",sqlConnection1);
         cmd.CommandType = CommandType.StoredProcedure;
         cmd.Parameters.AddWithValue("@CashDtl_Row", detail.CashDtl_Row);
         cmd.Parameters.AddWithValue("@CashDtl_Cash_Ref", detail.CashDtl_Cash_Ref);
         cmd.Parameters.AddWithValue("@CashDtl_Account_Ref", detail.CashDtl_Account_Ref);
         cmd.Parameters.AddWithValue("@CashDtl_WorkBook_Ref", detail.CashDtl_WorkBook_Ref);
         cmd.Parameters.AddWithValue("@CashDtl_Customer_Ref", detail.CashDtl_Customer_Ref);
         cmd.Parameters.AddWithValue("@CashDtl_Date", detail.CashDtl_Date);
         cmd.Parameters.AddWithValue("@CashDtl_Transfer_Customer_Ref", detail.CashDtl_Transfer_Customer_Ref);
         cmd.Parameters.AddWithValue("@CashDtl_Transfer_ChargePlace_Ref", detail.CashDtl_Transfer_ChargePlace_Ref);
         cmd.Parameters.AddWithValue("@CashDtl_Picture", detail.CashDtl_Picture);
      
         // Its Value is filled only after ExecuteNonQuery has run, which is why the ID is read
         // after the call and not before.
         SqlParameter returnParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
         returnParameter.Direction = ParameterDirection.ReturnValue;
         cmd.Parameters.Add(returnParameter);

         sqlConnection1.Open();
         cmd.ExecuteNonQuery();
         detail.CashDtl_ID = Convert.ToInt64(returnParameter.Value);
         sqlConnection1.Close();
         }
		 
		 
        /// <summary>
        /// Sends the ID plus the account, customer, date, transfer and picture fields. CashDtl_Row,
        /// CashDtl_Cash_Ref and CashDtl_WorkBook_Ref are not passed, so this method sends no new
        /// value for them.
        /// </summary>
        public static void UpdateCsh_CashDtl(Csh_CashDtl detail)
         {
         SqlConnection sqlConnection1 = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
         SqlCommand cmd = new SqlCommand("UpdateCsh_CashDtl",sqlConnection1);                 
         cmd.CommandType = CommandType.StoredProcedure;
         cmd.Parameters.AddWithValue("@CashDtl_ID", detail.CashDtl_ID);
         cmd.Parameters.AddWithValue("@CashDtl_Account_Ref", detail.CashDtl_Account_Ref);
         cmd.Parameters.AddWithValue("@CashDtl_Customer_Ref", detail.CashDtl_Customer_Ref);
         cmd.Parameters.AddWithValue("@CashDtl_Date", detail.CashDtl_Date);
         cmd.Parameters.AddWithValue("@CashDtl_Transfer_Customer_Ref", detail.CashDtl_Transfer_Customer_Ref);
         cmd.Parameters.AddWithValue("@CashDtl_Transfer_ChargePlace_Ref", detail.CashDtl_Transfer_ChargePlace_Ref);
         cmd.Parameters.AddWithValue("@CashDtl_Picture", detail.CashDtl_Picture);

         sqlConnection1.Open();
         cmd.ExecuteNonQuery();
         sqlConnection1.Close();
         }
		 
		 
        /// <summary>
        /// Always returns an object, and only the first row is read. If the procedure yields no
        /// row, every property keeps its default: ID 0, date DateTime.MinValue, references null.
        /// Callers therefore test CashDtl_ID for 0, not the result for null.
        /// </summary>
        public static Csh_CashDtl SelectCsh_CashDtl(long CashDtl_ID)
        {
        Csh_CashDtl detail = new Csh_CashDtl();
        SqlConnection sqlConnection1 = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("SelectCsh_CashDtl",sqlConnection1);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@CashDtl_ID", CashDtl_ID);

        sqlConnection1.Open();

        SqlDataReader reader = cmd.ExecuteReader();

        if (reader.Read())
        {
            // Each column is compared with DBNull before conversion, because Convert.ToBoolean,
            // Convert.ToInt64 and Convert.ToDateTime throw on DBNull. A NULL leaves the property
            // at its default.
            if (reader["CashDtl_MaxRow"] != DBNull.Value) { detail.CashDtl_MaxRow = Convert.ToBoolean(reader["CashDtl_MaxRow"]); }
            if (reader["CashDtl_Date"] != DBNull.Value) { detail.CashDtl_Date = Convert.ToDateTime(reader["CashDtl_Date"]); }
            if (reader["CashDtl_ID"] != DBNull.Value) { detail.CashDtl_ID = Convert.ToInt64(reader["CashDtl_ID"]); }
            if (reader["CashDtl_Row"] != DBNull.Value) { detail.CashDtl_Row = Convert.ToInt64(reader["CashDtl_Row"]); }
            if (reader["CashDtl_Cash_Ref"] != DBNull.Value) { detail.CashDtl_Cash_Ref = Convert.ToInt64(reader["CashDtl_Cash_Ref"]); }
            if (reader["CashDtl_Account_Ref"] != DBNull.Value) { detail.CashDtl_Account_Ref = Convert.ToInt64(reader["CashDtl_Account_Ref"]); }
            if (reader["CashDtl_WorkBook_Ref"] != DBNull.Value) { detail.CashDtl_WorkBook_Ref = Convert.ToInt64(reader["CashDtl_WorkBook_Ref"]); }
            if (reader["CashDtl_Customer_Ref"] != DBNull.Value) { detail.CashDtl_Customer_Ref = Convert.ToInt64(reader["CashDtl_Customer_Ref"]); }
            if (reader["CashDtl_Transfer_Customer_Ref"] != DBNull.Value) { detail.CashDtl_Transfer_Customer_Ref = Convert.ToInt64(reader["CashDtl_Transfer_Customer_Ref"]); }
            if (reader["CashDtl_Transfer_ChargePlace_Ref"] != DBNull.Value) { detail.CashDtl_Transfer_ChargePlace_Ref = Convert.ToInt64(reader["CashDtl_Transfer_ChargePlace_Ref"]); }
            if (reader["CashDtl_Picture"] != DBNull.Value) { detail.CashDtl_Picture = Convert.ToString(reader["CashDtl_Picture"]); }
        }

        reader.Close();

        sqlConnection1.Close();

        return detail;
        
        }

        /// <summary>
        /// Returns 0 when the procedure yields no row; a NULL in the first column leaves it
        /// 0 as well.
        /// </summary>
        public static long SelectCsh_CashDtlMaxRow(long CashDtl_Cash_Ref)
        {
            long RowNumber = 0;
            SqlConnection sqlConnection1 = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectCsh_CashDtlMaxRow", sqlConnection1);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CashDtl_Cash_Ref", CashDtl_Cash_Ref);

            sqlConnection1.Open();

            SqlDataReader reader = cmd.ExecuteReader();

            if (reader.Read())
            {
                // The value is taken by position, so the name of the procedure's first column does
                // not matter. A result of 7 comes back as 7.
                if (reader[0] != DBNull.Value) { RowNumber = Convert.ToInt64(reader[0]); }
            }

            sqlConnection1.Close();
            return RowNumber;
        }
    }
}
