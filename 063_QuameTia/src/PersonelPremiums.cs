/*
 * Reads personnel premium records from SQL Server through two stored procedures and maps each
 * result row onto PersonelPremiums, a flat object holding the premium record's own columns and the
 * columns of its premium type. SelectAllPersonelPremiums returns every row for a branch and date
 * range, with up to three optional filters, while SelectPersonelPremiums returns one record by ID.
 * Both read the "DefaultConnection" connection string from configuration and open their own
 * connection per call. They close the reader and then the connection after reading, and they share
 * no state.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;


namespace QuameTia
{
    /// <summary>
    /// Entity plus static query methods. Any property whose column comes back NULL keeps its type
    /// default: 0, false, null or DateTime.MinValue.
    /// </summary>
    public class PersonelPremiums
    {

        #region Properties

        public long PersonelPremium_ID { get; set; }
        public long PersonelPremium_Branch_Ref { get; set; }
        public long PersonelPremium_PremiumType_Ref { get; set; }
        public string PersonelPremium_Name { get; set; }
        public DateTime PersonelPremium_Date { get; set; }
        /// <summary>
        /// Filled with Convert.ToByte, so a column value outside 0 to 255 throws OverflowException
        /// while reading.
        /// </summary>
        public byte PersonelPremium_Type { get; set; }
        public string PremiumType_Name { get; set; }
        public int PremiumType_TypeCode { get; set; }
        public int PremiumType_Kind { get; set; }
        public int PremiumType_Effect { get; set; }
        public int PremiumType_Operation { get; set; }
        /// <summary>
        /// A NULL column leaves this false, the same as an explicit false from the database.
        /// </summary>
        public bool PremiumType_IsPay { get; set; }

        #endregion


        #region Constructor
        #endregion


        #region Methods
        /// <summary>
        /// Builds one object per row returned by the procedure, in the procedure's row order. When
        /// no row matches, the result is an empty list, never null.
        /// </summary>
        public static List<PersonelPremiums> SelectAllPersonelPremiums(long PersonelPremium_Branch_Ref,
                            DateTime PersonelPremium_FromDate, DateTime PersonelPremium_ToDate,
                            long? PersonelPremium_PremiumType_Ref = null,
                            long? PersonelPremiumDtl_Customer_Ref = null,
                            int? PremiumType_TypeCodeException = null
        )
        {

            List<PersonelPremiums> _List = new List<PersonelPremiums>();


            //'step 4) connect to database
            SqlConnection _Connection = new SqlConnection();
            // If no "DefaultConnection" entry exists, the indexer returns null and reading
            // ConnectionString throws NullReferenceException before any database work.
            _Connection.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;


            // 'step 5)  call stored procedure
            SqlCommand _Command = new SqlCommand("SelectAllPersonelPremiums", _Connection);
            // Without StoredProcedure, the command text would be run as a plain SQL batch instead
            // of being called as a procedure with named parameters.
            _Command.CommandType = CommandType.StoredProcedure;

            _Command.Parameters.AddWithValue("@PersonelPremium_Branch_Ref", PersonelPremium_Branch_Ref);
            _Command.Parameters.AddWithValue("@PersonelPremium_FromDate", PersonelPremium_FromDate);
            _Command.Parameters.AddWithValue("@PersonelPremium_ToDate", PersonelPremium_ToDate);

            // Each optional filter is sent only when it has a value. An omitted parameter makes
            // the procedure use its declared default, and execution fails if it declares none.
            if (PersonelPremium_PremiumType_Ref != null)
            {
                _Command.Parameters.AddWithValue("@PersonelPremium_PremiumType_Ref", PersonelPremium_PremiumType_Ref);
            }
            if (PersonelPremiumDtl_Customer_Ref != null)
            {
                _Command.Parameters.AddWithValue("@PersonelPremiumDtl_Customer_Ref", PersonelPremiumDtl_Customer_Ref);
            }
            if (PremiumType_TypeCodeException != null)
            {
                // Passing a non-null int? to AddWithValue boxes it as an int, so the parameter is
                // inferred as an int.
                _Command.Parameters.AddWithValue("@PremiumType_TypeCodeException", PremiumType_TypeCodeException);
            }

            //step 6) do with data
            _Connection.Open();
            SqlDataReader _DataReader;
            _DataReader = _Command.ExecuteReader();
            // Read advances one row at a time and returns false after the last row, which ends the
            // loop.
            while (_DataReader.Read())
            {
                PersonelPremiums _PersonelPremiums = new PersonelPremiums();

                // Each column is checked for DBNull before conversion, because Convert.ToByte and
                // the similar calls throw InvalidCastException on DBNull.
                if (_DataReader["PersonelPremium_Type"] != DBNull.Value) { _PersonelPremiums.PersonelPremium_Type = Convert.ToByte(_DataReader["PersonelPremium_Type"]); }
                if (_DataReader["PersonelPremium_Date"] != DBNull.Value) { _PersonelPremiums.PersonelPremium_Date = Convert.ToDateTime(_DataReader["PersonelPremium_Date"]); }
                if (_DataReader["PremiumType_TypeCode"] != DBNull.Value) { _PersonelPremiums.PremiumType_TypeCode = Convert.ToInt32(_DataReader["PremiumType_TypeCode"]); }

                if (_DataReader["PersonelPremium_ID"] != DBNull.Value) { _PersonelPremiums.PersonelPremium_ID = Convert.ToInt64(_DataReader["PersonelPremium_ID"]); }
                if (_DataReader["PersonelPremium_Branch_Ref"] != DBNull.Value) { _PersonelPremiums.PersonelPremium_Branch_Ref = Convert.ToInt64(_DataReader["PersonelPremium_Branch_Ref"]); }
                if (_DataReader["PersonelPremium_PremiumType_Ref"] != DBNull.Value) { _PersonelPremiums.PersonelPremium_PremiumType_Ref = Convert.ToInt64(_DataReader["PersonelPremium_PremiumType_Ref"]); }
                if (_DataReader["PersonelPremium_Name"] != DBNull.Value) { _PersonelPremiums.PersonelPremium_Name = Convert.ToString(_DataReader["PersonelPremium_Name"]); }
                if (_DataReader["PremiumType_Name"] != DBNull.Value) { _PersonelPremiums.PremiumType_Name = Convert.ToString(_DataReader["PremiumType_Name"]); }
                if (_DataReader["PremiumType_Kind"] != DBNull.Value) { _PersonelPremiums.PremiumType_Kind = Convert.ToInt32(_DataReader["PremiumType_Kind"]); }
                if (_DataReader["PremiumType_Effect"] != DBNull.Value) { _PersonelPremiums.PremiumType_Effect = Convert.ToInt32(_DataReader["PremiumType_Effect"]); }
                if (_DataReader["PremiumType_Operation"] != DBNull.Value) { _PersonelPremiums.PremiumType_Operation = Convert.ToInt32(_DataReader["PremiumType_Operation"]); }
                if (_DataReader["PremiumType_IsPay"] != DBNull.Value) { _PersonelPremiums.PremiumType_IsPay = Convert.ToBoolean(_DataReader["PremiumType_IsPay"]); }

                // A fresh object is created each iteration, so list entries never share state.
                _List.Add(_PersonelPremiums);
            }

            // The list is fully built at this point, so callers can use it without the database.
            _DataReader.Close();
            _Connection.Close();

            return _List;
        }


        /// <summary>
        /// When no row matches the ID, this still returns a new object with every property at its
        /// default (for example PersonelPremium_ID 0), not null.
        /// </summary>
        public static PersonelPremiums SelectPersonelPremiums(long PersonelPremium_ID)
        {
            PersonelPremiums _PersonelPremiums = new PersonelPremiums();

            //'step 4) connect to database
            SqlConnection _Connection = new SqlConnection();
            _Connection.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;


            // 'step 5)  call stored procedure
            SqlCommand _Command = new SqlCommand("SelectPersonelPremiums", _Connection);
            _Command.CommandType = CommandType.StoredProcedure;

            _Command.Parameters.AddWithValue("@PersonelPremium_ID", PersonelPremium_ID);


            //step 6) do with data
            _Connection.Open();
            SqlDataReader _DataReader;
            _DataReader = _Command.ExecuteReader();
            // Only the first row is read, and any further rows returned by the procedure are
            // ignored.
            if (_DataReader.Read())
            {
                // Same column mapping as in SelectAllPersonelPremiums, in a different order. The
                // order does not matter because each column is read by name independently.
                if (_DataReader["PersonelPremium_Date"] != DBNull.Value) { _PersonelPremiums.PersonelPremium_Date = Convert.ToDateTime(_DataReader["PersonelPremium_Date"]); }
                if (_DataReader["PersonelPremium_Type"] != DBNull.Value) { _PersonelPremiums.PersonelPremium_Type = Convert.ToByte(_DataReader["PersonelPremium_Type"]); }
                if (_DataReader["PremiumType_Effect"] != DBNull.Value) { _PersonelPremiums.PremiumType_Effect = Convert.ToInt32(_DataReader["PremiumType_Effect"]); }
                if (_DataReader["PremiumType_Kind"] != DBNull.Value) { _PersonelPremiums.PremiumType_Kind = Convert.ToInt32(_DataReader["PremiumType_Kind"]); }
                if (_DataReader["PremiumType_Operation"] != DBNull.Value) { _PersonelPremiums.PremiumType_Operation = Convert.ToInt32(_DataReader["PremiumType_Operation"]); }
                if (_DataReader["PremiumType_IsPay"] != DBNull.Value) { _PersonelPremiums.PremiumType_IsPay = Convert.ToBoolean(_DataReader["PremiumType_IsPay"]); }
                if (_DataReader["PersonelPremium_ID"] != DBNull.Value) { _PersonelPremiums.PersonelPremium_ID = Convert.ToInt64(_DataReader["PersonelPremium_ID"]); }
                if (_DataReader["PersonelPremium_Branch_Ref"] != DBNull.Value) { _PersonelPremiums.PersonelPremium_Branch_Ref = Convert.ToInt64(_DataReader["PersonelPremium_Branch_Ref"]); }
                if (_DataReader["PersonelPremium_PremiumType_Ref"] != DBNull.Value) { _PersonelPremiums.PersonelPremium_PremiumType_Ref = Convert.ToInt64(_DataReader["PersonelPremium_PremiumType_Ref"]); }
                if (_DataReader["PremiumType_TypeCode"] != DBNull.Value) { _PersonelPremiums.PremiumType_TypeCode = Convert.ToInt32(_DataReader["PremiumType_TypeCode"]); }
                if (_DataReader["PersonelPremium_Name"] != DBNull.Value) { _PersonelPremiums.PersonelPremium_Name = Convert.ToString(_DataReader["PersonelPremium_Name"]); }
                if (_DataReader["PremiumType_Name"] != DBNull.Value) { _PersonelPremiums.PremiumType_Name = Convert.ToString(_DataReader["PremiumType_Name"]); }
            }

            _DataReader.Close();
            _Connection.Close();

            // The object is returned after the reader and connection are closed, so it holds no
            // live reference to the database.
            return _PersonelPremiums;

        }
        #endregion
    }
}
