/*
 * Holds one customer-to-branch relation row and moves it to and from SQL Server through stored
 * procedures that carry the same names as the methods. Every static method builds its own
 * SqlConnection from the DefaultConnection connection string, runs one procedure, and closes the
 * connection before returning, so calls share no connection or state. Insert writes the
 * database-assigned ID back into the passed object. The general update leaves customer, branch, Ok
 * and FromWeb untouched, while Ok and the account code each have a narrower update of their own.
 * Both select methods rebuild objects column by column and keep the type's defaults wherever a
 * column is NULL.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Collections.Generic;

#region NameSpaces
#endregion

namespace QuameTia
{
    #region ClassHeader
    #endregion

    #region ClassStart
    #endregion
    /// <summary>
    /// Instances are mutable containers with no validation. A new instance has ID 0, non-nullable
    /// references 0, nullable references null, Kind 0, AccCode 0, Code null and both flags false.
    /// SelectPub_CustomerBranchRel also returns exactly this shape when no row matches.
    /// </summary>
    public class Pub_CustomerBranchRel
    {
        /// <summary>CustomerBranchRel_Kind of a student.</summary>
        public const byte Student = 1;
        #region Fields
        /// <summary>
        /// Set by the database through the insert's return value and stays 0 until insert or a
        /// select fills it. Every update method and the delete use it to pick the row.
        /// </summary>
        private Int64 _CustomerBranchRel_ID;
        /// <summary>
        /// Customer and branch references are sent on insert and to
        /// UpdatePub_CustomerBranchRel_AccCode. The general update does not pass them, so the
        /// procedure never receives a changed customer or branch through that call.
        /// </summary>
        private Int64 _CustomerBranchRel_Customer_Ref;
        private Int64 _CustomerBranchRel_Branch_Ref;
        /// <summary>
        /// Non-nullable, so a NULL column read by a select leaves 0 here rather than null. The
        /// general update does send it, along with the optional references.
        /// </summary>
        private Int64 _CustomerBranchRel_CustomerGroup_Ref;
        /// <summary>
        /// Nullable references map to columns that may hold no value; a null here is passed as a
        /// database NULL rather than as 0.
        /// </summary>
        private Nullable<Int64> _CustomerBranchRel_Reagent_Ref;
        private Nullable<Int64> _CustomerBranchRel_Visitor_Ref;
        private Nullable<Int64> _CustomerBranchRel_MarketingType_Ref;
        private Nullable<Int64> _CustomerBranchRel_Organization_Ref;
        /// <summary>
        /// Compared with the Student constant, which is 1. A NULL column in a select leaves 0,
        /// which matches no constant declared in this class.
        /// </summary>
        private Byte _CustomerBranchRel_Kind;
        /// <summary>
        /// Sent on insert and by both the general update and UpdatePub_CustomerBranchRel_AccCode.
        /// It reads back as 0 when the column is NULL.
        /// </summary>
        private Int64 _CustomerBranchRel_AccCode;
        /// <summary>
        /// Passed as text to ExistsCustomerCode-style checks and sent on insert and general update.
        /// It stays null when the column is NULL, so callers of either select must handle a null
        /// Code.
        /// </summary>
        private String _CustomerBranchRel_Code;
        /// <summary>
        /// Sent on insert, and afterwards changed in this class only through
        /// UpdatePub_CustomerBranchRel_Ok, because the general update does not pass it.
        /// </summary>
        private Boolean _CustomerBranchRel_Ok;
        /// <summary>
        /// Sent on insert only. None of the three update methods pass it, so this class never
        /// changes it for an existing row.
        /// </summary>
        private Boolean _CustomerBranchRel_FromWeb;
        #endregion

        #region Properties
        public Int64 CustomerBranchRel_ID
        {
            get { return _CustomerBranchRel_ID; }
            set { _CustomerBranchRel_ID = value; }
        }

        public Int64 CustomerBranchRel_Customer_Ref
        {
            get { return _CustomerBranchRel_Customer_Ref; }
            set { _CustomerBranchRel_Customer_Ref = value; }
        }

        public Int64 CustomerBranchRel_Branch_Ref
        {
            get { return _CustomerBranchRel_Branch_Ref; }
            set { _CustomerBranchRel_Branch_Ref = value; }
        }

        public Int64 CustomerBranchRel_CustomerGroup_Ref
        {
            get { return _CustomerBranchRel_CustomerGroup_Ref; }
            set { _CustomerBranchRel_CustomerGroup_Ref = value; }
        }

        public Nullable<Int64> CustomerBranchRel_Reagent_Ref
        {
            get { return _CustomerBranchRel_Reagent_Ref; }
            set { _CustomerBranchRel_Reagent_Ref = value; }
        }

        public Nullable<Int64> CustomerBranchRel_Visitor_Ref
        {
            get { return _CustomerBranchRel_Visitor_Ref; }
            set { _CustomerBranchRel_Visitor_Ref = value; }
        }

        public Nullable<Int64> CustomerBranchRel_MarketingType_Ref
        {
            get { return _CustomerBranchRel_MarketingType_Ref; }
            set { _CustomerBranchRel_MarketingType_Ref = value; }
        }

        public Nullable<Int64> CustomerBranchRel_Organization_Ref
        {
            get { return _CustomerBranchRel_Organization_Ref; }
            set { _CustomerBranchRel_Organization_Ref = value; }
        }

        public Byte CustomerBranchRel_Kind
        {
            get { return _CustomerBranchRel_Kind; }
            set { _CustomerBranchRel_Kind = value; }
        }

        public Int64 CustomerBranchRel_AccCode
        {
            get { return _CustomerBranchRel_AccCode; }
            set { _CustomerBranchRel_AccCode = value; }
        }

        public String CustomerBranchRel_Code
        {
            get { return _CustomerBranchRel_Code; }
            set { _CustomerBranchRel_Code = value; }
        }

        public Boolean CustomerBranchRel_Ok
        {
            get { return _CustomerBranchRel_Ok; }
            set { _CustomerBranchRel_Ok = value; }
        }

        public Boolean CustomerBranchRel_FromWeb
        {
            get { return _CustomerBranchRel_FromWeb; }
            set { _CustomerBranchRel_FromWeb = value; }
        }
        #endregion

        #region DataProcedure
        #region Delete
        /// <summary>
        /// Deletes by ID and returns ExecuteNonQuery's affected-row count, for example 1 when the
        /// row existed and 0 when the ID matched nothing. ADO.NET reports -1 instead if the
        /// procedure sets NOCOUNT ON.
        /// </summary>
        public static int DeletePub_CustomerBranchRel(Int64 CustomerBranchRel_ID)
        {
            // The DefaultConnection entry must exist in the application configuration. Otherwise
            // the indexer yields null and reading ConnectionString throws before any database work
            // starts.
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePub_CustomerBranchRel", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerBranchRel_ID", CustomerBranchRel_ID);
            conn.Open();
            int result = cmd.ExecuteNonQuery();
            conn.Close();
            return result;
        }
        #endregion

        #region Create
        /// <summary>
        /// Sends every field except the ID, then stores the procedure's return value as the ID of
        /// the passed object. The caller's variable and the object it refers to therefore both see
        /// the new key.
        /// </summary>
        public static void InsertPub_CustomerBranchRel(ref Pub_CustomerBranchRel relation)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPub_CustomerBranchRel", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Customer_Ref", relation.CustomerBranchRel_Customer_Ref);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Branch_Ref", relation.CustomerBranchRel_Branch_Ref);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_CustomerGroup_Ref", relation.CustomerBranchRel_CustomerGroup_Ref);
            // A null Nullable is sent as DBNull.Value so the column is stored as NULL.
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Reagent_Ref", (object)relation.CustomerBranchRel_Reagent_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Visitor_Ref", (object)relation.CustomerBranchRel_Visitor_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_MarketingType_Ref", (object)relation.CustomerBranchRel_MarketingType_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Organization_Ref", (object)relation.CustomerBranchRel_Organization_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Kind", relation.CustomerBranchRel_Kind);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Code", relation.CustomerBranchRel_Code);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_AccCode", relation.CustomerBranchRel_AccCode);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Ok", relation.CustomerBranchRel_Ok);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_FromWeb", relation.CustomerBranchRel_FromWeb);

            // The key comes back through the procedure's RETURN value, not a result set. This
            // BigInt ReturnValue parameter receives it once the command has executed.
            SqlParameter parOutPut = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            parOutPut.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(parOutPut);

            conn.Open();
            cmd.ExecuteNonQuery();
            // Read only after ExecuteNonQuery has run, because the return value is filled at that
            // point. For example, a procedure ending in RETURN 42 leaves Value 42, and the
            // object's ID becomes 42.
            relation.CustomerBranchRel_ID = Convert.ToInt64(parOutPut.Value);
            conn.Close();
        }
        #endregion

        #region Update
        /// <summary>
        /// Overwrites group, the four optional references, Kind, Code and AccCode of the row with
        /// this ID. Every one of these columns is sent, so an object built from scratch writes its
        /// defaults, such as 0 for the group. Loading the row with SelectPub_CustomerBranchRel
        /// first keeps the unchanged columns as they were.
        /// </summary>
        public static void UpdatePub_CustomerBranchRel(Pub_CustomerBranchRel relation)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePub_CustomerBranchRel", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerBranchRel_ID", relation.CustomerBranchRel_ID);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_CustomerGroup_Ref", relation.CustomerBranchRel_CustomerGroup_Ref);
            // Uses the same DBNull mapping as insert, so setting a reference to null clears the
            // column instead of storing 0.
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Reagent_Ref", (object)relation.CustomerBranchRel_Reagent_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Visitor_Ref", (object)relation.CustomerBranchRel_Visitor_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_MarketingType_Ref", (object)relation.CustomerBranchRel_MarketingType_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Organization_Ref", (object)relation.CustomerBranchRel_Organization_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Kind", relation.CustomerBranchRel_Kind);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Code", relation.CustomerBranchRel_Code);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_AccCode", relation.CustomerBranchRel_AccCode);

            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }

        /// <summary>
        /// Changes only the Ok flag of the row with this ID. Every other property of the passed
        /// object is ignored, so an object with just ID and Ok set is enough.
        /// </summary>
        public static void UpdatePub_CustomerBranchRel_Ok(Pub_CustomerBranchRel relation)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePub_CustomerBranchRel_Ok", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerBranchRel_ID", relation.CustomerBranchRel_ID);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Ok", relation.CustomerBranchRel_Ok);

            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }

        /// <summary>
        /// Sends the ID together with the customer reference, the branch reference and the new
        /// account code. Unlike the general update, this call needs Customer_Ref and Branch_Ref
        /// filled in, because both go to the procedure.
        /// </summary>
        public static void UpdatePub_CustomerBranchRel_AccCode(Pub_CustomerBranchRel relation)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePub_CustomerBranchRel_AccCode", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerBranchRel_ID", relation.CustomerBranchRel_ID);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Customer_Ref", relation.CustomerBranchRel_Customer_Ref);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Branch_Ref", relation.CustomerBranchRel_Branch_Ref);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_AccCode", relation.CustomerBranchRel_AccCode);

            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }
        #endregion

        #region Select
        /// <summary>
        /// Returns one object per row that the procedure yields for this customer, in reader order.
        /// A customer with no rows gives an empty list, never null.
        /// </summary>
        public static List<Pub_CustomerBranchRel> SelectAllPub_CustomerBranchRel(Int64 CustomerBranchRel_Customer_Ref)
        {
            List<Pub_CustomerBranchRel> list = new List<Pub_CustomerBranchRel>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPub_CustomerBranchRel", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Customer_Ref", CustomerBranchRel_Customer_Ref);
            conn.Open();
            // Every column below is read by name, so the procedure's result set must contain all
            // of them. Indexing a name that is absent throws IndexOutOfRangeException.
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                Pub_CustomerBranchRel record = new Pub_CustomerBranchRel();
                // Each assignment is guarded by a DBNull check, so a NULL column leaves the
                // property at its default. That default is 0 for numbers and Kind, false for the
                // flags, and null for Code and the nullable references.
                if (dr["CustomerBranchRel_Kind"] != System.DBNull.Value)
                record.CustomerBranchRel_Kind = Convert.ToByte(dr["CustomerBranchRel_Kind"]);
                if (dr["CustomerBranchRel_AccCode"] != System.DBNull.Value)
                record.CustomerBranchRel_AccCode = Convert.ToInt64(dr["CustomerBranchRel_AccCode"]);
                if (dr["CustomerBranchRel_Ok"] != System.DBNull.Value)
                record.CustomerBranchRel_Ok = Convert.ToBoolean(dr["CustomerBranchRel_Ok"]);
                if (dr["CustomerBranchRel_FromWeb"] != System.DBNull.Value)
                record.CustomerBranchRel_FromWeb = Convert.ToBoolean(dr["CustomerBranchRel_FromWeb"]);
                if (dr["CustomerBranchRel_ID"] != System.DBNull.Value)
                record.CustomerBranchRel_ID = Convert.ToInt64(dr["CustomerBranchRel_ID"]);
                if (dr["CustomerBranchRel_Customer_Ref"] != System.DBNull.Value)
                record.CustomerBranchRel_Customer_Ref = Convert.ToInt64(dr["CustomerBranchRel_Customer_Ref"]);
                if (dr["CustomerBranchRel_Branch_Ref"] != System.DBNull.Value)
                record.CustomerBranchRel_Branch_Ref = Convert.ToInt64(dr["CustomerBranchRel_Branch_Ref"]);
                if (dr["CustomerBranchRel_CustomerGroup_Ref"] != System.DBNull.Value)
                record.CustomerBranchRel_CustomerGroup_Ref = Convert.ToInt64(dr["CustomerBranchRel_CustomerGroup_Ref"]);
                // Nullable references are assigned only for non-NULL columns. A NULL written
                // through the insert's DBNull mapping therefore reads back as null and round-trips
                // unchanged.
                if (dr["CustomerBranchRel_Reagent_Ref"] != System.DBNull.Value)
                record.CustomerBranchRel_Reagent_Ref = Convert.ToInt64(dr["CustomerBranchRel_Reagent_Ref"]);
                if (dr["CustomerBranchRel_Visitor_Ref"] != System.DBNull.Value)
                record.CustomerBranchRel_Visitor_Ref = Convert.ToInt64(dr["CustomerBranchRel_Visitor_Ref"]);
                if (dr["CustomerBranchRel_MarketingType_Ref"] != System.DBNull.Value)
                record.CustomerBranchRel_MarketingType_Ref = Convert.ToInt64(dr["CustomerBranchRel_MarketingType_Ref"]);
                if (dr["CustomerBranchRel_Organization_Ref"] != System.DBNull.Value)
                record.CustomerBranchRel_Organization_Ref = Convert.ToInt64(dr["CustomerBranchRel_Organization_Ref"]);
                if (dr["CustomerBranchRel_Code"] != System.DBNull.Value)
                record.CustomerBranchRel_Code = Convert.ToString(dr["CustomerBranchRel_Code"]);
                list.Add(record);
            }
            dr.Close();
            conn.Close();
            return list;
        }

        /// <summary>
        /// Looks up one row by ID. When nothing is found it still returns a new object with ID 0
        /// and all defaults rather than null, so callers can test CustomerBranchRel_ID to tell a
        /// miss.
        /// </summary>
        public static Pub_CustomerBranchRel SelectPub_CustomerBranchRel(Int64 CustomerBranchRel_ID)
        {
            Pub_CustomerBranchRel record = new Pub_CustomerBranchRel();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectPub_CustomerBranchRel", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerBranchRel_ID", CustomerBranchRel_ID);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // Only the first row is read. Any further rows the procedure returns are discarded
            // when the reader closes.
            if (dr.Read())
            {
                if (dr["CustomerBranchRel_AccCode"] != System.DBNull.Value)
                record.CustomerBranchRel_AccCode = Convert.ToInt64(dr["CustomerBranchRel_AccCode"]);
                if (dr["CustomerBranchRel_ID"] != System.DBNull.Value)
                record.CustomerBranchRel_ID = Convert.ToInt64(dr["CustomerBranchRel_ID"]);
                if (dr["CustomerBranchRel_Customer_Ref"] != System.DBNull.Value)
                record.CustomerBranchRel_Customer_Ref = Convert.ToInt64(dr["CustomerBranchRel_Customer_Ref"]);
                if (dr["CustomerBranchRel_Branch_Ref"] != System.DBNull.Value)
                record.CustomerBranchRel_Branch_Ref = Convert.ToInt64(dr["CustomerBranchRel_Branch_Ref"]);
                if (dr["CustomerBranchRel_CustomerGroup_Ref"] != System.DBNull.Value)
                record.CustomerBranchRel_CustomerGroup_Ref = Convert.ToInt64(dr["CustomerBranchRel_CustomerGroup_Ref"]);
                if (dr["CustomerBranchRel_Reagent_Ref"] != System.DBNull.Value)
                record.CustomerBranchRel_Reagent_Ref = Convert.ToInt64(dr["CustomerBranchRel_Reagent_Ref"]);
                if (dr["CustomerBranchRel_Visitor_Ref"] != System.DBNull.Value)
                record.CustomerBranchRel_Visitor_Ref = Convert.ToInt64(dr["CustomerBranchRel_Visitor_Ref"]);
                if (dr["CustomerBranchRel_MarketingType_Ref"] != System.DBNull.Value)
                record.CustomerBranchRel_MarketingType_Ref = Convert.ToInt64(dr["CustomerBranchRel_MarketingType_Ref"]);
                if (dr["CustomerBranchRel_Organization_Ref"] != System.DBNull.Value)
                record.CustomerBranchRel_Organization_Ref = Convert.ToInt64(dr["CustomerBranchRel_Organization_Ref"]);
                if (dr["CustomerBranchRel_Kind"] != System.DBNull.Value)
                record.CustomerBranchRel_Kind = Convert.ToByte(dr["CustomerBranchRel_Kind"]);
                if (dr["CustomerBranchRel_Code"] != System.DBNull.Value)
                record.CustomerBranchRel_Code = Convert.ToString(dr["CustomerBranchRel_Code"]);
                if (dr["CustomerBranchRel_Ok"] != System.DBNull.Value)
                record.CustomerBranchRel_Ok = Convert.ToBoolean(dr["CustomerBranchRel_Ok"]);
                if (dr["CustomerBranchRel_FromWeb"] != System.DBNull.Value)
                record.CustomerBranchRel_FromWeb = Convert.ToBoolean(dr["CustomerBranchRel_FromWeb"]);
            }
            dr.Close();
            conn.Close();
            return record;
        }
        #endregion

        #region CheckProcedure
        /// <summary>
        /// Passes kind, customer, code and branch to the procedure and turns the first column of
        /// the first row into a bool. For example, a first value of 1 gives true and 0 gives false.
        /// With no row the result stays false.
        /// </summary>
        public static bool ExistsCustomerCode(byte CustomerBranchRel_Kind, Int64 CustomerBranchRel_Customer_Ref, string CustomerBranchRel_Code, Int64 CustomerBranchRel_Branch_Ref)
        {
            bool res = false;
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("ExistsCustomerCode", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Kind", CustomerBranchRel_Kind);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Customer_Ref", CustomerBranchRel_Customer_Ref);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Code", CustomerBranchRel_Code);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Branch_Ref", CustomerBranchRel_Branch_Ref);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                res = Convert.ToBoolean(dr[0]);
            }
            dr.Close();
            conn.Close();
            return res;
        }
        /// <summary>
        /// Returns the first column of the first row for a branch and kind. The arguments are
        /// branch first and kind second, the reverse of ExistsCustomerCode, which takes kind first
        /// and branch last.
        /// </summary>
        public static string SelectCustomerMaxCode(Int64 CustomerBranchRel_Branch_Ref, byte CustomerBranchRel_Kind)
        {
            // Returned unchanged when the procedure yields no row, so a branch and kind without a
            // result give "0". The value is text either way, so any numeric use needs parsing by
            // the caller.
            string res = "0";
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectCustomerMaxCode", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Branch_Ref", CustomerBranchRel_Branch_Ref);
            cmd.Parameters.AddWithValue("@CustomerBranchRel_Kind", CustomerBranchRel_Kind);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                res = Convert.ToString(dr[0]);
            }
            dr.Close();
            conn.Close();
            return res;
        }
        #endregion
        #endregion
    }
    #region ClassEnd
    #endregion
}
