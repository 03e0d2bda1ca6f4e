/*
 * Maps premium-type rows to Pay_PremiumType objects and back, using named stored procedures on the
 * DefaultConnection connection string. Each static method opens its own connection, runs a
 * StoredProcedure command and closes the connection before it returns, so calls share no state.
 * Writes are split in two. The general update covers name, parameter, kind values and flags, and
 * the ledger coding fields go through a separate coding update; only the insert sends both sets at
 * once. Reads build objects column by column, and a property keeps its C# default when its column
 * is NULL.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using System.Collections.Generic;

namespace QuameTia
{
    /// <summary>
    /// Each instance is a plain row holder; the static methods below fill it or send it, and none
    /// of them keeps an instance between calls.
    /// </summary>
    public class Pay_PremiumType
    {
        /// <summary>
        /// Database key: 0 until InsertPay_PremiumType sets it from the procedure's return value or
        /// a select reads it back.
        /// </summary>
        public Int64 PremiumType_ID { get; set; }
        public Int64 PremiumType_Company_Ref { get; set; }
        /// <summary>
        /// Nullable, so a premium type can have no branch. The select methods leave it null rather
        /// than 0 when the column is NULL, and UpdatePay_PremiumType does not send it.
        /// </summary>
        public Nullable<Int64> PremiumType_Branch_Ref { get; set; }
        public string PremiumType_Name { get; set; }
        /// <summary>
        /// Text that ExistsPremiumTypeParameter checks against other premium types of a company.
        /// </summary>
        public string PremiumType_Parameter { get; set; }
        public Int32 PremiumType_Kind { get; set; }
        public Int32 PremiumType_Effect { get; set; }
        public Int32 PremiumType_Operation { get; set; }
        public bool PremiumType_IsAssure { get; set; }
        public bool PremiumType_IsImpost { get; set; }
        public bool PremiumType_IsSanavat { get; set; }
        public bool PremiumType_IsHandsel { get; set; }
        /// <summary>
        /// Sent on insert but by neither update, so it can only be set when the row is created.
        /// SelectPay_PremiumType accepts it as an Int64 lookup key even though it is held here as
        /// Int32.
        /// </summary>
        public Int32 PremiumType_TypeCode { get; set; }
        /// <summary>
        /// Also an optional filter in SelectAllPay_PremiumType.
        /// </summary>
        public bool PremiumType_IsPay { get; set; }
        public Int64 PremiumType_Coll { get; set; }
        public Int64 PremiumType_Moin { get; set; }
        public Int64 PremiumType_Joz1 { get; set; }
        public Int64 PremiumType_Joz2 { get; set; }
        public Int64 PremiumType_Joz3 { get; set; }
        public Int64 PremiumType_Joz4 { get; set; }
        public bool PremiumType_IsTafsily { get; set; }

        /// <summary>
        /// Returns the count ExecuteNonQuery reports: 1 for one removed row, 0 when no row matches
        /// the ID, or -1 if the procedure turns row counting off. CanDeletePremiumType is a
        /// separate call that this method does not make.
        /// </summary>
        public static int DeletePay_PremiumType(Int64 PremiumType_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeletePay_PremiumType", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@PremiumType_ID",  PremiumType_ID );
            
            myConnection.Open();
            int RecordCount = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return RecordCount;
        }
        /// <summary>
        /// Sends every field except the ID, then writes the key the procedure returns back onto the
        /// passed object. Since Pay_PremiumType is a class, the caller's object gets the ID either
        /// way; ref would also allow swapping the caller's variable, which this method never does.
        /// </summary>
        public static void InsertPay_PremiumType(ref Pay_PremiumType type)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertPay_PremiumType", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            // Branch, type code and the coding set are sent only here among the write methods, so
            // the values on the object at insert time are the ones the new row starts with.
            myCommand.Parameters.AddWithValue("@PremiumType_Company_Ref",  type.PremiumType_Company_Ref );
            myCommand.Parameters.AddWithValue("@PremiumType_Branch_Ref",  type.PremiumType_Branch_Ref );
            myCommand.Parameters.AddWithValue("@PremiumType_Name",  type.PremiumType_Name );
            myCommand.Parameters.AddWithValue("@PremiumType_Parameter",  type.PremiumType_Parameter );
            myCommand.Parameters.AddWithValue("@PremiumType_Kind", type.PremiumType_Kind );
            myCommand.Parameters.AddWithValue("@PremiumType_Effect", type.PremiumType_Effect );
            myCommand.Parameters.AddWithValue("@PremiumType_Operation", type.PremiumType_Operation );
            myCommand.Parameters.AddWithValue("@PremiumType_IsAssure", type.PremiumType_IsAssure);
            myCommand.Parameters.AddWithValue("@PremiumType_IsImpost", type.PremiumType_IsImpost);
            myCommand.Parameters.AddWithValue("@PremiumType_IsSanavat", type.PremiumType_IsSanavat);
            myCommand.Parameters.AddWithValue("@PremiumType_IsHandsel", type.PremiumType_IsHandsel);
            myCommand.Parameters.AddWithValue("@PremiumType_TypeCode", type.PremiumType_TypeCode);
            myCommand.Parameters.AddWithValue("@PremiumType_IsPay",  type.PremiumType_IsPay);

            myCommand.Parameters.AddWithValue("@PremiumType_Coll", type.PremiumType_Coll);
            myCommand.Parameters.AddWithValue("@PremiumType_Moin", type.PremiumType_Moin);
            myCommand.Parameters.AddWithValue("@PremiumType_Joz1", type.PremiumType_Joz1);
            myCommand.Parameters.AddWithValue("@PremiumType_Joz2", type.PremiumType_Joz2);
            myCommand.Parameters.AddWithValue("@PremiumType_Joz3", type.PremiumType_Joz3);
            myCommand.Parameters.AddWithValue("@PremiumType_Joz4", type.PremiumType_Joz4);
            myCommand.Parameters.AddWithValue("@PremiumType_IsTafsily", type.PremiumType_IsTafsily);

            // The new key comes back as the procedure's RETURN value, not as a result column, so
            // this parameter must have ReturnValue direction for the value to be captured.
            SqlParameter outValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            outValue.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(outValue);
            
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // Read after ExecuteNonQuery because the return value is filled in only when the
            // command completes. A procedure that ends without an explicit RETURN value gives 0,
            // which leaves the ID at 0.
            type.PremiumType_ID = Convert.ToInt64(outValue.Value);
            myConnection.Close();
        }
        /// <summary>
        /// Overwrites the general fields of the row named by PremiumType_ID. Branch, type code and
        /// the coding set are not among the parameters, so changes to those properties on the
        /// object are not sent by this call.
        /// </summary>
        public static void UpdatePay_PremiumType(Pay_PremiumType type)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdatePay_PremiumType", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@PremiumType_ID",  type.PremiumType_ID );
            myCommand.Parameters.AddWithValue("@PremiumType_Company_Ref",  type.PremiumType_Company_Ref );
            myCommand.Parameters.AddWithValue("@PremiumType_Name",  type.PremiumType_Name );
            myCommand.Parameters.AddWithValue("@PremiumType_Parameter", type.PremiumType_Parameter );
            myCommand.Parameters.AddWithValue("@PremiumType_Kind", type.PremiumType_Kind );
            myCommand.Parameters.AddWithValue("@PremiumType_Effect", type.PremiumType_Effect );
            myCommand.Parameters.AddWithValue("@PremiumType_Operation", type.PremiumType_Operation );
            myCommand.Parameters.AddWithValue("@PremiumType_IsAssure", type.PremiumType_IsAssure);
            myCommand.Parameters.AddWithValue("@PremiumType_IsImpost", type.PremiumType_IsImpost);
            myCommand.Parameters.AddWithValue("@PremiumType_IsSanavat", type.PremiumType_IsSanavat);
            myCommand.Parameters.AddWithValue("@PremiumType_IsHandsel", type.PremiumType_IsHandsel);
            myCommand.Parameters.AddWithValue("@PremiumType_IsPay",  type.PremiumType_IsPay);

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
        /// <summary>
        /// Writes only the coding set for the row named by PremiumType_ID; name, flags and kind
        /// values are not sent, so this call can run independently of UpdatePay_PremiumType.
        /// </summary>
        public static void UpdatePay_PremiumType_Coding(Pay_PremiumType type)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdatePay_PremiumType_Coding", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@PremiumType_ID", type.PremiumType_ID);
            myCommand.Parameters.AddWithValue("@PremiumType_Coll",  type.PremiumType_Coll );
            myCommand.Parameters.AddWithValue("@PremiumType_Moin",  type.PremiumType_Moin );
            myCommand.Parameters.AddWithValue("@PremiumType_Joz1",  type.PremiumType_Joz1 );
            myCommand.Parameters.AddWithValue("@PremiumType_Joz2",  type.PremiumType_Joz2 );
            myCommand.Parameters.AddWithValue("@PremiumType_Joz3", type.PremiumType_Joz3 );
            myCommand.Parameters.AddWithValue("@PremiumType_Joz4",  type.PremiumType_Joz4 );
            myCommand.Parameters.AddWithValue("@PremiumType_IsTafsily", type.PremiumType_IsTafsily);

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
        /// <summary>
        /// Lists the premium types of one company, optionally narrowed by kind, pay flag and
        /// operation, and returns them in the order the procedure yields them.
        /// </summary>
        public static List<Pay_PremiumType> SelectAllPay_PremiumType(Int64 PremiumType_Company_Ref, Nullable<Int32> PremiumType_Kind = null, Nullable<bool> PremiumType_IsPay=null
            ,Nullable<Int32> PremiumType_Operation=null)
        {
            List<Pay_PremiumType> myData = new List<Pay_PremiumType>();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPay_PremiumType", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@PremiumType_Company_Ref", PremiumType_Company_Ref );
            // Each optional filter is added only when a value is given. A null leaves the
            // parameter out of the command entirely, so the procedure sees it as not supplied; all
            // three null sends the company key alone.
            if (PremiumType_Kind != null)
            {
                myCommand.Parameters.AddWithValue("@PremiumType_Kind", PremiumType_Kind);
            }
            if (PremiumType_IsPay != null)
            {
                myCommand.Parameters.AddWithValue("@PremiumType_IsPay", PremiumType_IsPay);
            }
            if (PremiumType_Operation != null)
            {
                myCommand.Parameters.AddWithValue("@PremiumType_Operation", PremiumType_Operation);
            }

            myConnection.Open();
            // Every row is read while the connection stays open, and the whole list is built in
            // memory before the reader and connection close.
            SqlDataReader myDataReader = myCommand.ExecuteReader();

            while (myDataReader.Read())
            {
                // A new object for each row. Columns are looked up by name, so the result set must
                // contain every column named below, or the indexer throws
                // IndexOutOfRangeException. Each value is tested against DBNull first, so NULL
                // leaves 0, false or null.
                Pay_PremiumType dt = new Pay_PremiumType();
                
                if (myDataReader["PremiumType_Kind"] != DBNull.Value)
                {
                    dt.PremiumType_Kind = Convert.ToInt32(myDataReader["PremiumType_Kind"]);
                }
                if (myDataReader["PremiumType_Effect"] != DBNull.Value)
                {
                    dt.PremiumType_Effect = Convert.ToInt32(myDataReader["PremiumType_Effect"]);
                }
                if (myDataReader["PremiumType_Operation"] != DBNull.Value)
                {
                    dt.PremiumType_Operation = Convert.ToInt32(myDataReader["PremiumType_Operation"]);
                }

                if (myDataReader["PremiumType_TypeCode"] != DBNull.Value)
                {
                    // Convert.ToInt32 throws OverflowException if the column holds a value outside
                    // Int32 range.
                    dt.PremiumType_TypeCode = Convert.ToInt32(myDataReader["PremiumType_TypeCode"]);
                }

                if (myDataReader["PremiumType_Coll"] != DBNull.Value)
                {
                    dt.PremiumType_Coll = Convert.ToInt64(myDataReader["PremiumType_Coll"]);
                }
                if (myDataReader["PremiumType_Moin"] != DBNull.Value)
                {
                    dt.PremiumType_Moin = Convert.ToInt64(myDataReader["PremiumType_Moin"]);
                }
                if (myDataReader["PremiumType_Joz1"] != DBNull.Value)
                    {
                        dt.PremiumType_Joz1 = Convert.ToInt64(myDataReader["PremiumType_Joz1"]);
                    }
                    if (myDataReader["PremiumType_Joz2"] != DBNull.Value)
                    {
                        dt.PremiumType_Joz2 = Convert.ToInt64(myDataReader["PremiumType_Joz2"]);
                    }
                    if (myDataReader["PremiumType_Joz3"] != DBNull.Value)
                    {
                        dt.PremiumType_Joz3 = Convert.ToInt64(myDataReader["PremiumType_Joz3"]);
                    }
                    if (myDataReader["PremiumType_Joz4"] != DBNull.Value)
                    {
                        dt.PremiumType_Joz4 = Convert.ToInt64(myDataReader["PremiumType_Joz4"]);
                    }


                // Convert.ToBoolean takes a bit column directly; for a numeric column, any
                // non-zero value, for example 2, gives true.
                if (myDataReader["PremiumType_IsAssure"] != DBNull.Value)
                {
                    dt.PremiumType_IsAssure = Convert.ToBoolean(myDataReader["PremiumType_IsAssure"]);
                }
                if (myDataReader["PremiumType_IsImpost"] != DBNull.Value)
                {
                    dt.PremiumType_IsImpost = Convert.ToBoolean(myDataReader["PremiumType_IsImpost"]);
                }
                if (myDataReader["PremiumType_IsSanavat"] != DBNull.Value)
                {
                    dt.PremiumType_IsSanavat = Convert.ToBoolean(myDataReader["PremiumType_IsSanavat"]);
                }
                if (myDataReader["PremiumType_IsHandsel"] != DBNull.Value)
                {
                    dt.PremiumType_IsHandsel = Convert.ToBoolean(myDataReader["PremiumType_IsHandsel"]);
                }
                if (myDataReader["PremiumType_IsPay"] != DBNull.Value)
                {
                    dt.PremiumType_IsPay = Convert.ToBoolean(myDataReader["PremiumType_IsPay"]);
                }
                if (myDataReader["PremiumType_IsTafsily"] != DBNull.Value)
                {
                    dt.PremiumType_IsTafsily = Convert.ToBoolean(myDataReader["PremiumType_IsTafsily"]);
                }

                if (myDataReader["PremiumType_ID"] != DBNull.Value)
                {
                    dt.PremiumType_ID = Convert.ToInt64(myDataReader["PremiumType_ID"]);
                }
                if (myDataReader["PremiumType_Company_Ref"] != DBNull.Value)
                {
                    dt.PremiumType_Company_Ref = Convert.ToInt64(myDataReader["PremiumType_Company_Ref"]);
                }
                if (myDataReader["PremiumType_Branch_Ref"] != DBNull.Value)
                {
                    // Assigning into the nullable property keeps NULL distinct from 0: a NULL
                    // column leaves null, and 0 in the column gives 0.
                    dt.PremiumType_Branch_Ref = Convert.ToInt64(myDataReader["PremiumType_Branch_Ref"]);
                }
                if (myDataReader["PremiumType_Parameter"] != DBNull.Value)
                {
                    dt.PremiumType_Parameter = Convert.ToString(myDataReader["PremiumType_Parameter"]);
                }
                if (myDataReader["PremiumType_Name"] != DBNull.Value)
                {
                    dt.PremiumType_Name = Convert.ToString(myDataReader["PremiumType_Name"]);
                }
                // A result set with no rows gives an empty list, never null.
                myData.Add(dt);
            }
            myDataReader.Close();
            myConnection.Close();

            return myData;
        }
        /// <summary>
        /// Reads one premium type by any combination of ID, type code and company, copying columns
        /// exactly as SelectAllPay_PremiumType does.
        /// </summary>
        public static Pay_PremiumType SelectPay_PremiumType(Nullable<Int64> PremiumType_ID = null, Nullable<Int64> PremiumType_TypeCode = null,
           Nullable<Int64> PremiumType_Company_Ref = null)
        {
            // Created before the query, so the method returns a blank object rather than null when
            // no row matches. An unknown ID gives PremiumType_ID 0, Name null and every flag
            // false, so ID 0 after the call means no row was read, as long as no stored row has ID
            // 0.
            Pay_PremiumType dt = new Pay_PremiumType();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectPay_PremiumType", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            
            // Each key that is null is left out of the command; with all three null, the procedure
            // runs with no parameters at all.
            if (PremiumType_ID != null)
            {
                myCommand.Parameters.AddWithValue("@PremiumType_ID", PremiumType_ID);
            }
            if (PremiumType_TypeCode != null)
            {
                myCommand.Parameters.AddWithValue("@PremiumType_TypeCode", PremiumType_TypeCode);
            }

            if (PremiumType_Company_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@PremiumType_Company_Ref", PremiumType_Company_Ref);
            }

            myConnection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();

            // Only the first row is used; any further rows the procedure returns are ignored.
            if (myDataReader.Read())
            {
                if (myDataReader["PremiumType_Kind"] != DBNull.Value)
                {
                    dt.PremiumType_Kind = Convert.ToInt32(myDataReader["PremiumType_Kind"]);
                }
                if (myDataReader["PremiumType_Effect"] != DBNull.Value)
                {
                    dt.PremiumType_Effect = Convert.ToInt32(myDataReader["PremiumType_Effect"]);
                }
                if (myDataReader["PremiumType_Operation"] != DBNull.Value)
                {
                    dt.PremiumType_Operation = Convert.ToInt32(myDataReader["PremiumType_Operation"]);
                }

                if (myDataReader["PremiumType_TypeCode"] != DBNull.Value)
                {
                    dt.PremiumType_TypeCode = Convert.ToInt32(myDataReader["PremiumType_TypeCode"]);
                }
                if (myDataReader["PremiumType_Coll"] != DBNull.Value)
                {
                    dt.PremiumType_Coll = Convert.ToInt64(myDataReader["PremiumType_Coll"]);
                }
                if (myDataReader["PremiumType_Moin"] != DBNull.Value)
                {
                    dt.PremiumType_Moin = Convert.ToInt64(myDataReader["PremiumType_Moin"]);
                }
                if (myDataReader["PremiumType_Joz1"] != DBNull.Value)
                {
                    dt.PremiumType_Joz1 = Convert.ToInt64(myDataReader["PremiumType_Joz1"]);
                }
                if (myDataReader["PremiumType_Joz2"] != DBNull.Value)
                {
                    dt.PremiumType_Joz2 = Convert.ToInt64(myDataReader["PremiumType_Joz2"]);
                }
                if (myDataReader["PremiumType_Joz3"] != DBNull.Value)
                {
                    dt.PremiumType_Joz3 = Convert.ToInt64(myDataReader["PremiumType_Joz3"]);
                }
                if (myDataReader["PremiumType_Joz4"] != DBNull.Value)
                {
                    dt.PremiumType_Joz4 = Convert.ToInt64(myDataReader["PremiumType_Joz4"]);
                }

                if (myDataReader["PremiumType_IsAssure"] != DBNull.Value)
                {
                    dt.PremiumType_IsAssure = Convert.ToBoolean(myDataReader["PremiumType_IsAssure"]);
                }
                if (myDataReader["PremiumType_IsImpost"] != DBNull.Value)
                {
                    dt.PremiumType_IsImpost = Convert.ToBoolean(myDataReader["PremiumType_IsImpost"]);
                }
                if (myDataReader["PremiumType_IsSanavat"] != DBNull.Value)
                {
                    dt.PremiumType_IsSanavat = Convert.ToBoolean(myDataReader["PremiumType_IsSanavat"]);
                }
                if (myDataReader["PremiumType_IsHandsel"] != DBNull.Value)
                {
                    dt.PremiumType_IsHandsel = Convert.ToBoolean(myDataReader["PremiumType_IsHandsel"]);
                }
                if (myDataReader["PremiumType_IsPay"] != DBNull.Value)
                {
                    dt.PremiumType_IsPay = Convert.ToBoolean(myDataReader["PremiumType_IsPay"]);
                }
                if (myDataReader["PremiumType_IsTafsily"] != DBNull.Value)
                {
                    dt.PremiumType_IsTafsily = Convert.ToBoolean(myDataReader["PremiumType_IsTafsily"]);
                }

                if (myDataReader["PremiumType_ID"] != DBNull.Value)
                {
                    dt.PremiumType_ID = Convert.ToInt64(myDataReader["PremiumType_ID"]);
                }
                if (myDataReader["PremiumType_Company_Ref"] != DBNull.Value)
                {
                    dt.PremiumType_Company_Ref = Convert.ToInt64(myDataReader["PremiumType_Company_Ref"]);
                }
                if (myDataReader["PremiumType_Branch_Ref"] != DBNull.Value)
                {
                    dt.PremiumType_Branch_Ref = Convert.ToInt64(myDataReader["PremiumType_Branch_Ref"]);
                }
                if (myDataReader["PremiumType_Parameter"] != DBNull.Value)
                {
                    dt.PremiumType_Parameter = Convert.ToString(myDataReader["PremiumType_Parameter"]);
                }
                if (myDataReader["PremiumType_Name"] != DBNull.Value)
                {
                    dt.PremiumType_Name = Convert.ToString(myDataReader["PremiumType_Name"]);
                }
            }
            myDataReader.Close();
            myConnection.Close();

            return dt;
        }
        /// <summary>
        /// Asks the procedure whether the parameter text is already in use for the company, sending
        /// the current premium type's ID along with it.
        /// </summary>
        public static bool ExistsPremiumTypeParameter(string PremiumType_Parameter, Int64 Company_ID, Int64 PremiumType_ID)
        {
            bool retVal = false;

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("ExistsPremiumTypeParameter", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@PremiumType_Parameter", PremiumType_Parameter);
            myCommand.Parameters.AddWithValue("@Company_ID", Company_ID);
            myCommand.Parameters.AddWithValue("@PremiumType_ID", PremiumType_ID);

            myConnection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();
            if (myDataReader.Read())
            {
                // Only the first column of the first row counts; when no row comes back, the
                // result stays false.
                retVal = Convert.ToBoolean(myDataReader[0]);
            }
            myDataReader.Close();
            myConnection.Close();

            return retVal;
        }
        /// <summary>
        /// Returns whatever text the procedure puts in the first column of its first row; this
        /// method does not interpret it.
        /// </summary>
        public static string CanDeletePremiumType(Int64 PremiumType_ID)
        {
            string retVal = "";

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeletePremiumType", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@PremiumType_ID", PremiumType_ID);

            myConnection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();
            if (myDataReader.Read())
            {
                // Convert.ToString turns a NULL column into an empty string, so a NULL column and
                // no row at all give the same result.
                retVal = Convert.ToString(myDataReader[0]);
            }
            myDataReader.Close();
            myConnection.Close();

            return retVal;
        }
        
    }
}
