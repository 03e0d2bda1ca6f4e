/*
 * Holds one row linking a customer to a branch and loads every such row for one customer.
 * SelectAllCustomerBranchRelation sends the customer reference and a kind byte to the stored
 * procedure of the same name, then maps each returned row onto a new object and copies only the
 * columns that are not DBNull. The kind acts only as a query filter and is not stored on the
 * objects. The connection is opened and closed within the call.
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
    /// Non-nullable references become 0 when their column is DBNull, nullable ones stay null, and
    /// the group and branch names come from the same result rows.
    /// </summary>
    public class CustomerBranchRelation
    {
        /// <summary>
        /// Held as int, so Convert.ToInt32 throws OverflowException for a stored value outside the
        /// Int32 range.
        /// </summary>
        public int CustomerBranchRel_AccCode { get; set; }
        public Int64 CustomerBranchRel_ID { get; set; }
        public Int64 CustomerBranchRel_Customer_Ref { get; set; }
        public Int64 CustomerBranchRel_Branch_Ref { get; set; }
        public Int64 CustomerBranchRel_CustomerGroup_Ref { get; set; }
        public Int64? CustomerBranchRel_Reagent_Ref { get; set; }
        public Int64? CustomerBranchRel_Visitor_Ref { get; set; }
        public Int64? CustomerBranchRel_MarketingType_Ref { get; set; }
        public Int64? CustomerBranchRel_Organization_Ref { get; set; }
        public string CustomerBranchRel_Code { get; set; }
        public string CustomerGroup_Name { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }

        /// <summary>
        /// Returns every relation row the procedure gives for this customer and kind, in the
        /// procedure's order; when no rows match, the list is empty, never null.
        /// </summary>
        public static List<CustomerBranchRelation> SelectAllCustomerBranchRelation(Int64 CustomerBranchRel_Customer_Ref, byte CustomerBranchRel_Kind)
        {
            List<CustomerBranchRelation> _ListReturn = new List<CustomerBranchRelation>();

            SqlConnection _Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand _Command = new SqlCommand("SelectAllCustomerBranchRelation", _Connection) { CommandType = CommandType.StoredProcedure };

            _Command.Parameters.AddWithValue("@CustomerBranchRel_Customer_Ref", CustomerBranchRel_Customer_Ref);
            // The kind is sent with the customer reference, so the same customer can give
            // different lists for different kind values.
            _Command.Parameters.AddWithValue("@CustomerBranchRel_Kind", CustomerBranchRel_Kind);

            _Connection.Open();
            SqlDataReader _DataReader = _Command.ExecuteReader();

            while (_DataReader.Read())
            {
                CustomerBranchRelation _Class = new CustomerBranchRelation();

                // Every column is looked up by name, so each one must be present in the result set
                // even when its value is null.
                if (_DataReader["CustomerBranchRel_AccCode"] != DBNull.Value)
                {
                    _Class.CustomerBranchRel_AccCode = System.Convert.ToInt32(_DataReader["CustomerBranchRel_AccCode"]);
                }

                if (_DataReader["CustomerBranchRel_ID"] != DBNull.Value)
                {
                    _Class.CustomerBranchRel_ID = System.Convert.ToInt64(_DataReader["CustomerBranchRel_ID"]);
                }

                if (_DataReader["CustomerBranchRel_Customer_Ref"] != DBNull.Value)
                {
                    _Class.CustomerBranchRel_Customer_Ref = System.Convert.ToInt64(_DataReader["CustomerBranchRel_Customer_Ref"]);
                }

                // Branch and CustomerGroup references are non-nullable, so a DBNull column leaves
                // 0, which a caller cannot tell apart from a stored 0.
                if (_DataReader["CustomerBranchRel_Branch_Ref"] != DBNull.Value)
                {
                    _Class.CustomerBranchRel_Branch_Ref = System.Convert.ToInt64(_DataReader["CustomerBranchRel_Branch_Ref"]);
                }

                if (_DataReader["CustomerBranchRel_CustomerGroup_Ref"] != DBNull.Value)
                {
                    _Class.CustomerBranchRel_CustomerGroup_Ref = System.Convert.ToInt64(_DataReader["CustomerBranchRel_CustomerGroup_Ref"]);
                }

                // The Reagent, Visitor, MarketingType and Organization references are nullable, so
                // DBNull keeps them null rather than 0.
                if (_DataReader["CustomerBranchRel_Reagent_Ref"] != DBNull.Value)
                {
                    _Class.CustomerBranchRel_Reagent_Ref = System.Convert.ToInt64(_DataReader["CustomerBranchRel_Reagent_Ref"]);
                }

                if (_DataReader["CustomerBranchRel_Visitor_Ref"] != DBNull.Value)
                {
                    _Class.CustomerBranchRel_Visitor_Ref = System.Convert.ToInt64(_DataReader["CustomerBranchRel_Visitor_Ref"]);
                }

                if (_DataReader["CustomerBranchRel_MarketingType_Ref"] != DBNull.Value)
                {
                    _Class.CustomerBranchRel_MarketingType_Ref = System.Convert.ToInt64(_DataReader["CustomerBranchRel_MarketingType_Ref"]);
                }

                if (_DataReader["CustomerBranchRel_Organization_Ref"] != DBNull.Value)
                {
                    _Class.CustomerBranchRel_Organization_Ref = System.Convert.ToInt64(_DataReader["CustomerBranchRel_Organization_Ref"]);
                }

                // Read as text through Convert.ToString, separate from the numeric AccCode above.
                if (_DataReader["CustomerBranchRel_Code"] != DBNull.Value)
                {
                    _Class.CustomerBranchRel_Code = System.Convert.ToString(_DataReader["CustomerBranchRel_Code"]);
                }

                // Group and branch names are copied only when present, so a DBNull name stays null
                // on the object.
                if (_DataReader["CustomerGroup_Name"] != DBNull.Value)
                {
                    _Class.CustomerGroup_Name = System.Convert.ToString(_DataReader["CustomerGroup_Name"]);
                }

                if (_DataReader["Branch_Name"] != DBNull.Value)
                {
                    _Class.Branch_Name = System.Convert.ToString(_DataReader["Branch_Name"]);
                }

                if (_DataReader["Branch_LName"] != DBNull.Value)
                {
                    _Class.Branch_LName = System.Convert.ToString(_DataReader["Branch_LName"]);
                }

                _ListReturn.Add(_Class);
            }

            // The reader is closed before the connection because the reader still uses that
            // connection while it is open.
            _DataReader.Close();
            _Connection.Close();

            return _ListReturn;
        }
    }
}
