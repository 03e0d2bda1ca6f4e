/*
 * Stores and loads charge-place records through SQL Server stored procedures. The class is both
 * the data holder and a set of static data-access methods. Each method builds its own connection
 * from the "DefaultConnection" connection string, calls a stored procedure with the same name as
 * the method, and closes the connection before returning. Insert writes the key the procedure
 * returns back into the caller's object. The two select methods fill objects column by column and
 * leave a property at its default where the column is NULL. The code and delete checks each read
 * only the first column of the first row; no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// One type serves two roles. Its instance properties hold one charge-place row, plus the
    /// joined charge-type columns. Its static methods move those rows to and from the database.
    /// </summary>
    public class ChargePlaces
    {

        public long ChargePlace_ID { get; set; }
        public long ChargePlace_Company_Ref { get; set; }
        /// <summary>
        /// The three nullable references are sent as NULL when they have no value. The selects
        /// leave them null when the column is NULL, so null means the same thing in both
        /// directions.
        /// </summary>
        public Nullable<long> ChargePlace_Branch_Ref { get; set; }
        public Nullable<long> ChargePlace_ChargeType_Ref { get; set; }
        public Nullable<long> ChargePlace_Parent_Ref { get; set; }
        /// <summary>
        /// Integer code within a company and, optionally, a branch. SelectPub_ChargePlaceMaxCode
        /// and ExistsChargePlaceCode query this value for the same company and branch pair.
        /// </summary>
        public int ChargePlace_Code { get; set; }
        public string ChargePlace_Name { get; set; }
        /// <summary>
        /// Locked is sent only by the insert, not by the update. After a row exists, changing this
        /// property and calling UpdatePub_ChargePlace does not pass the new value.
        /// </summary>
        public Boolean ChargePlace_Locked { get; set; }
        /// <summary>
        /// Coll, Moin and Joz1 to Joz5 travel as a group in both insert and update. The selects
        /// turn a NULL column into 0 rather than null, so a stored NULL and a stored 0 read back
        /// the same.
        /// </summary>
        public long ChargePlace_Coll { get; set; }
        public long ChargePlace_Moin { get; set; }
        public long ChargePlace_Joz1 { get; set; }
        public long ChargePlace_Joz2 { get; set; }
        public long ChargePlace_Joz3 { get; set; }
        public long ChargePlace_Joz4 { get; set; }
        public long ChargePlace_Joz5 { get; set; }
        public Boolean ChargePlace_IsTafsily { get; set; }
        /// <summary>
        /// The Mutual set has the same shape as the Coll to IsTafsily set above and is mapped the
        /// same way in every method.
        /// </summary>
        public long ChargePlace_Mutual_Coll { get; set; }
        public long ChargePlace_Mutual_Moin { get; set; }
        public long ChargePlace_Mutual_Joz1 { get; set; }
        public long ChargePlace_Mutual_Joz2 { get; set; }
        public long ChargePlace_Mutual_Joz3 { get; set; }
        public long ChargePlace_Mutual_Joz4 { get; set; }
        public long ChargePlace_Mutual_Joz5 { get; set; }
        public Boolean ChargePlace_Mutual_IsTafsily { get; set; }
        public Boolean ChargePlace_IsDepartment { get; set; }
        /// <summary>
        /// Besides being stored, Archive is also an optional filter in SelectAllChargePlaces.
        /// </summary>
        public Boolean ChargePlace_Archive { get; set; }

        /// <summary>
        /// The ChargeType fields are filled only from the columns the select procedures return.
        /// Neither the insert nor the update sends them.
        /// </summary>
        public long ChargeType_ID { get; set; }
        public long ChargeType_Company_Ref { get; set; }
        public string ChargeType_Name { get; set; }
        public string ChargeType_LName { get; set; }


        /// <summary>
        /// The object is filled in by the caller and gets its ChargePlace_ID assigned once the
        /// procedure has run. The procedure takes every stored property except the ID and the
        /// ChargeType fields.
        /// </summary>
        public static void InsertPub_ChargePlace(ref ChargePlaces chargePlace)
        {
            // The connection string is looked up on every call. If the "DefaultConnection" entry
            // is missing, the indexer yields null and reading ConnectionString throws before any
            // database work starts.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("InsertPub_ChargePlace", con);
            // With StoredProcedure set, the command text is treated as a procedure name and the
            // parameters are bound to that procedure's parameters by name.
            com.CommandType = CommandType.StoredProcedure;
            // AddWithValue takes the SQL type from the .NET type: long becomes BigInt, int becomes
            // Int, bool becomes Bit and string becomes NVarChar. A change to a property's type
            // therefore changes what is sent.
            com.Parameters.AddWithValue("@ChargePlace_Company_Ref", chargePlace.ChargePlace_Company_Ref);
            // A null Nullable<long> is sent as DBNull.Value, so an empty branch, charge type or
            // parent is stored as NULL.
            com.Parameters.AddWithValue("@ChargePlace_Branch_Ref", (object)chargePlace.ChargePlace_Branch_Ref ?? DBNull.Value);
            com.Parameters.AddWithValue("@ChargePlace_ChargeType_Ref", (object)chargePlace.ChargePlace_ChargeType_Ref ?? DBNull.Value);
            com.Parameters.AddWithValue("@ChargePlace_Parent_Ref", (object)chargePlace.ChargePlace_Parent_Ref ?? DBNull.Value);
            com.Parameters.AddWithValue("@ChargePlace_Code", chargePlace.ChargePlace_Code);
            // A null name is passed as a C# null value rather than DBNull.Value, so the parameter
            // counts as not supplied.
            com.Parameters.AddWithValue("@ChargePlace_Name", chargePlace.ChargePlace_Name);
            com.Parameters.AddWithValue("@ChargePlace_Locked", chargePlace.ChargePlace_Locked);
            com.Parameters.AddWithValue("@ChargePlace_Coll", chargePlace.ChargePlace_Coll);
            com.Parameters.AddWithValue("@ChargePlace_Moin", chargePlace.ChargePlace_Moin);
            com.Parameters.AddWithValue("@ChargePlace_Joz1", chargePlace.ChargePlace_Joz1);
            com.Parameters.AddWithValue("@ChargePlace_Joz2", chargePlace.ChargePlace_Joz2);
            com.Parameters.AddWithValue("@ChargePlace_Joz3", chargePlace.ChargePlace_Joz3);
            com.Parameters.AddWithValue("@ChargePlace_Joz4", chargePlace.ChargePlace_Joz4);
            com.Parameters.AddWithValue("@ChargePlace_Joz5", chargePlace.ChargePlace_Joz5);
            com.Parameters.AddWithValue("@ChargePlace_IsTafsily", chargePlace.ChargePlace_IsTafsily);
            com.Parameters.AddWithValue("@ChargePlace_Mutual_Coll", chargePlace.ChargePlace_Mutual_Coll);
            com.Parameters.AddWithValue("@ChargePlace_Mutual_Moin", chargePlace.ChargePlace_Mutual_Moin);
            com.Parameters.AddWithValue("@ChargePlace_Mutual_Joz1", chargePlace.ChargePlace_Mutual_Joz1);
            com.Parameters.AddWithValue("@ChargePlace_Mutual_Joz2", chargePlace.ChargePlace_Mutual_Joz2);
            com.Parameters.AddWithValue("@ChargePlace_Mutual_Joz3", chargePlace.ChargePlace_Mutual_Joz3);
            com.Parameters.AddWithValue("@ChargePlace_Mutual_Joz4", chargePlace.ChargePlace_Mutual_Joz4);
            com.Parameters.AddWithValue("@ChargePlace_Mutual_Joz5", chargePlace.ChargePlace_Mutual_Joz5);
            com.Parameters.AddWithValue("@ChargePlace_Mutual_IsTafsily", chargePlace.ChargePlace_Mutual_IsTafsily);
            com.Parameters.AddWithValue("@ChargePlace_IsDepartment", chargePlace.ChargePlace_IsDepartment);
            com.Parameters.AddWithValue("@ChargePlace_Archive", chargePlace.ChargePlace_Archive);
            // The procedure's RETURN value is captured through a ReturnValue parameter. It is not
            // read from a result set, so no reader is needed.
            SqlParameter sqlParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            sqlParameter.Direction = ParameterDirection.ReturnValue;
            com.Parameters.Add(sqlParameter);
            con.Open();
            // ExecuteNonQuery is used because only the return value matters. Any rows the
            // procedure selects are discarded.
            com.ExecuteNonQuery();
            // The return value is only available after execution completes, so it is read here.
            // For example, a procedure ending in RETURN 42 leaves ChargePlace_ID set to 42.
            // Convert.ToInt64 turns a null Value into 0.
            chargePlace.ChargePlace_ID = Convert.ToInt64(sqlParameter.Value);
            con.Close();
        }

        /// <summary>
        /// The update is keyed by ChargePlace_ID and returns nothing. Company, branch and Locked
        /// are not passed, so whatever the procedure does with them is decided on the server, not
        /// by the object's values.
        /// </summary>
        public static void UpdatePub_ChargePlace(ChargePlaces chargePlace)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("UpdatePub_ChargePlace", con);
            com.CommandType = CommandType.StoredProcedure;
            // The ID decides which row the procedure changes. An object never inserted or loaded
            // has ID 0 here.
            com.Parameters.AddWithValue("@ChargePlace_ID", chargePlace.ChargePlace_ID);
            com.Parameters.AddWithValue("@ChargePlace_ChargeType_Ref", (object)chargePlace.ChargePlace_ChargeType_Ref ?? DBNull.Value);
            com.Parameters.AddWithValue("@ChargePlace_Parent_Ref", (object)chargePlace.ChargePlace_Parent_Ref ?? DBNull.Value);
            com.Parameters.AddWithValue("@ChargePlace_Code", chargePlace.ChargePlace_Code);
            com.Parameters.AddWithValue("@ChargePlace_Name", chargePlace.ChargePlace_Name);
            com.Parameters.AddWithValue("@ChargePlace_Coll", chargePlace.ChargePlace_Coll);
            com.Parameters.AddWithValue("@ChargePlace_Moin", chargePlace.ChargePlace_Moin);
            com.Parameters.AddWithValue("@ChargePlace_Joz1", chargePlace.ChargePlace_Joz1);
            com.Parameters.AddWithValue("@ChargePlace_Joz2", chargePlace.ChargePlace_Joz2);
            com.Parameters.AddWithValue("@ChargePlace_Joz3", chargePlace.ChargePlace_Joz3);
            com.Parameters.AddWithValue("@ChargePlace_Joz4", chargePlace.ChargePlace_Joz4);
            com.Parameters.AddWithValue("@ChargePlace_Joz5", chargePlace.ChargePlace_Joz5);
            com.Parameters.AddWithValue("@ChargePlace_IsTafsily", chargePlace.ChargePlace_IsTafsily);
            com.Parameters.AddWithValue("@ChargePlace_Mutual_Coll", chargePlace.ChargePlace_Mutual_Coll);
            com.Parameters.AddWithValue("@ChargePlace_Mutual_Moin", chargePlace.ChargePlace_Mutual_Moin);
            com.Parameters.AddWithValue("@ChargePlace_Mutual_Joz1", chargePlace.ChargePlace_Mutual_Joz1);
            com.Parameters.AddWithValue("@ChargePlace_Mutual_Joz2", chargePlace.ChargePlace_Mutual_Joz2);
            com.Parameters.AddWithValue("@ChargePlace_Mutual_Joz3", chargePlace.ChargePlace_Mutual_Joz3);
            com.Parameters.AddWithValue("@ChargePlace_Mutual_Joz4", chargePlace.ChargePlace_Mutual_Joz4);
            com.Parameters.AddWithValue("@ChargePlace_Mutual_Joz5", chargePlace.ChargePlace_Mutual_Joz5);
            com.Parameters.AddWithValue("@ChargePlace_Mutual_IsTafsily", chargePlace.ChargePlace_Mutual_IsTafsily);
            com.Parameters.AddWithValue("@ChargePlace_IsDepartment", chargePlace.ChargePlace_IsDepartment);
            com.Parameters.AddWithValue("@ChargePlace_Archive", chargePlace.ChargePlace_Archive);
            con.Open();
            com.ExecuteNonQuery();
            con.Close();
        }

        /// <summary>
        /// Loads every charge place of a company as a list. Branch, parent and archive are optional
        /// filters. With no matching rows the result is an empty list, never null.
        /// </summary>
        public static List<ChargePlaces> SelectAllChargePlaces(long ChargePlace_Company_Ref, Nullable<long> ChargePlace_Branch_Ref = null, Nullable<long> ChargePlace_Parent_Ref = null, Nullable<bool> ChargePlace_Archive = null)
        {
            List<ChargePlaces> lst = new List<ChargePlaces>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllChargePlaces", con);
            com.CommandType = System.Data.CommandType.StoredProcedure;
            // The company reference is always sent. The other filters below are added only when
            // they hold a value.
            com.Parameters.AddWithValue("@ChargePlace_Company_Ref", ChargePlace_Company_Ref);

			// A filter without a value is left out entirely, not sent as NULL. For example,
			// calling with only a company passes just @ChargePlace_Company_Ref, and the procedure
			// falls back on its own defaults for the rest.
			if (ChargePlace_Branch_Ref.HasValue)
			{
				com.Parameters.AddWithValue("@ChargePlace_Branch_Ref", ChargePlace_Branch_Ref);
            }
            if (ChargePlace_Parent_Ref.HasValue)
            {
                com.Parameters.AddWithValue("@ChargePlace_Parent_Ref", ChargePlace_Parent_Ref);
            }
            // Archive is nullable so callers can ask for archived rows only (true), unarchived
            // rows only (false), or omit it (null).
            if (ChargePlace_Archive.HasValue)
            {
                com.Parameters.AddWithValue("@ChargePlace_Archive", ChargePlace_Archive);
			}

			con.Open();
            // The reader is walked forward once. Each row becomes a new object, so no row's values
            // carry over to the next.
            SqlDataReader dr = com.ExecuteReader();
            while (dr.Read())
            {
                ChargePlaces ccp = new ChargePlaces();

                // Each column is fetched by name. If the procedure stops returning any of these
                // columns, including the three ChargeType ones, the indexer throws for every call.
                // A DBNull column is skipped and the property keeps its default: 0, false or null.
                if (dr["ChargePlace_Code"] != DBNull.Value)
                {
                    ccp.ChargePlace_Code = Convert.ToInt32(dr["ChargePlace_Code"]);
                }

                if (dr["ChargePlace_Coll"] != DBNull.Value)
                {
                    ccp.ChargePlace_Coll = Convert.ToInt64(dr["ChargePlace_Coll"]);
                }

                if (dr["ChargePlace_Moin"] != DBNull.Value)
                {
                    ccp.ChargePlace_Moin = Convert.ToInt64(dr["ChargePlace_Moin"]);
                }

                if (dr["ChargePlace_Joz1"] != DBNull.Value)
                {
                    ccp.ChargePlace_Joz1 = Convert.ToInt64(dr["ChargePlace_Joz1"]);
                }

                if (dr["ChargePlace_Joz2"] != DBNull.Value)
                {
                    ccp.ChargePlace_Joz2 = Convert.ToInt64(dr["ChargePlace_Joz2"]);
                }

                if (dr["ChargePlace_Joz3"] != DBNull.Value)
                {
                    ccp.ChargePlace_Joz3 = Convert.ToInt64(dr["ChargePlace_Joz3"]);
                }

                if (dr["ChargePlace_Joz4"] != DBNull.Value)
                {
                    ccp.ChargePlace_Joz4 = Convert.ToInt64(dr["ChargePlace_Joz4"]);
                }

                if (dr["ChargePlace_Joz5"] != DBNull.Value)
                {
                    ccp.ChargePlace_Joz5 = Convert.ToInt64(dr["ChargePlace_Joz5"]);
                }

                if (dr["ChargePlace_Mutual_Coll"] != DBNull.Value)
                {
                    ccp.ChargePlace_Mutual_Coll = Convert.ToInt64(dr["ChargePlace_Mutual_Coll"]);
                }

                if (dr["ChargePlace_Mutual_Moin"] != DBNull.Value)
                {
                    ccp.ChargePlace_Mutual_Moin = Convert.ToInt64(dr["ChargePlace_Mutual_Moin"]);
                }

                if (dr["ChargePlace_Mutual_Joz1"] != DBNull.Value)
                {
                    ccp.ChargePlace_Mutual_Joz1 = Convert.ToInt64(dr["ChargePlace_Mutual_Joz1"]);
                }

                if (dr["ChargePlace_Mutual_Joz2"] != DBNull.Value)
                {
                    ccp.ChargePlace_Mutual_Joz2 = Convert.ToInt64(dr["ChargePlace_Mutual_Joz2"]);
                }

                if (dr["ChargePlace_Mutual_Joz3"] != DBNull.Value)
                {
                    ccp.ChargePlace_Mutual_Joz3 = Convert.ToInt64(dr["ChargePlace_Mutual_Joz3"]);
                }

                if (dr["ChargePlace_Mutual_Joz4"] != DBNull.Value)
                {
                    ccp.ChargePlace_Mutual_Joz4 = Convert.ToInt64(dr["ChargePlace_Mutual_Joz4"]);
                }

                if (dr["ChargePlace_Mutual_Joz5"] != DBNull.Value)
                {
                    ccp.ChargePlace_Mutual_Joz5 = Convert.ToInt64(dr["ChargePlace_Mutual_Joz5"]);
                }

                if (dr["ChargePlace_Locked"] != DBNull.Value)
                {
                    ccp.ChargePlace_Locked = Convert.ToBoolean(dr["ChargePlace_Locked"]);
                }

                if (dr["ChargePlace_IsTafsily"] != DBNull.Value)
                {
                    ccp.ChargePlace_IsTafsily = Convert.ToBoolean(dr["ChargePlace_IsTafsily"]);
                }

                if (dr["ChargePlace_Mutual_IsTafsily"] != DBNull.Value)
                {
                    ccp.ChargePlace_Mutual_IsTafsily = Convert.ToBoolean(dr["ChargePlace_Mutual_IsTafsily"]);
                }

                if (dr["ChargePlace_IsDepartment"] != DBNull.Value)
                {
                    ccp.ChargePlace_IsDepartment = Convert.ToBoolean(dr["ChargePlace_IsDepartment"]);
                }


                if (dr["ChargePlace_Archive"] != DBNull.Value)
                {
                    ccp.ChargePlace_Archive = Convert.ToBoolean(dr["ChargePlace_Archive"]);
                }

                if (dr["ChargePlace_ID"] != DBNull.Value)
                {
                    ccp.ChargePlace_ID = Convert.ToInt64(dr["ChargePlace_ID"]);
                }

                if (dr["ChargePlace_Company_Ref"] != DBNull.Value)
                {
                    ccp.ChargePlace_Company_Ref = Convert.ToInt64(dr["ChargePlace_Company_Ref"]);
                }

                // Assigning a long to the nullable property gives it a value. When the column is
                // NULL the property stays null instead of becoming 0.
                if (dr["ChargePlace_Branch_Ref"] != DBNull.Value)
                {
                    ccp.ChargePlace_Branch_Ref = Convert.ToInt64(dr["ChargePlace_Branch_Ref"]);
                }

                if (dr["ChargePlace_ChargeType_Ref"] != DBNull.Value)
                {
                    ccp.ChargePlace_ChargeType_Ref = Convert.ToInt64(dr["ChargePlace_ChargeType_Ref"]);
                }

                if (dr["ChargePlace_Parent_Ref"] != DBNull.Value)
                {
                    ccp.ChargePlace_Parent_Ref = Convert.ToInt64(dr["ChargePlace_Parent_Ref"]);
                }

                if (dr["ChargeType_ID"] != DBNull.Value)
                {
                    ccp.ChargeType_ID = Convert.ToInt64(dr["ChargeType_ID"]);
                }

                if (dr["ChargePlace_Name"] != DBNull.Value)
                {
                    ccp.ChargePlace_Name = Convert.ToString(dr["ChargePlace_Name"]);
                }

                if (dr["ChargeType_Name"] != DBNull.Value)
                {
                    ccp.ChargeType_Name = Convert.ToString(dr["ChargeType_Name"]);
                }

                if (dr["ChargeType_LName"] != DBNull.Value)
                {
                    ccp.ChargeType_LName = Convert.ToString(dr["ChargeType_LName"]);
                }


                lst.Add(ccp);
            }

            // The reader is closed before the connection because the reader holds the connection
            // while open.
            dr.Close();
            con.Close();
            return lst;
        }

        /// <summary>
        /// Deletes by key and returns ExecuteNonQuery's count of affected rows. That count is 0
        /// when no row matched, and -1 if the procedure reports no count at all.
        /// </summary>
        public static int DeletePub_ChargePlace(long ChargePlace_ID)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("DeletePub_ChargePlace", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@ChargePlace_ID", ChargePlace_ID);
            con.Open();
            int i = com.ExecuteNonQuery();
            con.Close();
            return i;
        }

        /// <summary>
        /// Loads a single charge place for a company, optionally narrowed by branch and by the
        /// charge type's LName. Only the first row of the result is used; any further rows are
        /// ignored.
        /// </summary>
        public static ChargePlaces SelectChargePlaces(long ChargePlace_Company_Ref, Nullable<long> ChargePlace_Branch_Ref = null, string ChargeType_LName = "")
        {
            // The object is created before the query, so a query with no rows still returns an
            // instance rather than null. Its ChargePlace_ID stays 0, which is how a caller can
            // tell that nothing matched.
            ChargePlaces ccp = new ChargePlaces();

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectChargePlaces", con);
            com.CommandType = System.Data.CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@ChargePlace_Company_Ref", ChargePlace_Company_Ref);
            if (ChargePlace_Branch_Ref.HasValue)
            {
                com.Parameters.AddWithValue("@ChargePlace_Branch_Ref", ChargePlace_Branch_Ref);
            }

            // Both the default "" and null skip the LName filter, because IsNullOrEmpty treats
            // them alike.
            if (!string.IsNullOrEmpty(ChargeType_LName))
            {
                com.Parameters.AddWithValue("@ChargeType_LName", ChargeType_LName);
            }

            con.Open();
            SqlDataReader dr = com.ExecuteReader();
            // Read is called once, so only the first row is mapped. The column rules are the same
            // as in SelectAllChargePlaces: fetched by name, and a NULL keeps the default.
            if (dr.Read())
            {
                if (dr["ChargePlace_Code"] != DBNull.Value)
                {
                    ccp.ChargePlace_Code = Convert.ToInt32(dr["ChargePlace_Code"]);
                }

                if (dr["ChargePlace_Coll"] != DBNull.Value)
                {
                    ccp.ChargePlace_Coll = Convert.ToInt64(dr["ChargePlace_Coll"]);
                }

                if (dr["ChargePlace_Moin"] != DBNull.Value)
                {
                    ccp.ChargePlace_Moin = Convert.ToInt64(dr["ChargePlace_Moin"]);
                }

                if (dr["ChargePlace_Joz1"] != DBNull.Value)
                {
                    ccp.ChargePlace_Joz1 = Convert.ToInt64(dr["ChargePlace_Joz1"]);
                }

                if (dr["ChargePlace_Joz2"] != DBNull.Value)
                {
                    ccp.ChargePlace_Joz2 = Convert.ToInt64(dr["ChargePlace_Joz2"]);
                }

                if (dr["ChargePlace_Joz3"] != DBNull.Value)
                {
                    ccp.ChargePlace_Joz3 = Convert.ToInt64(dr["ChargePlace_Joz3"]);
                }

                if (dr["ChargePlace_Joz4"] != DBNull.Value)
                {
                    ccp.ChargePlace_Joz4 = Convert.ToInt64(dr["ChargePlace_Joz4"]);
                }

                if (dr["ChargePlace_Joz5"] != DBNull.Value)
                {
                    ccp.ChargePlace_Joz5 = Convert.ToInt64(dr["ChargePlace_Joz5"]);
                }

                if (dr["ChargePlace_Mutual_Coll"] != DBNull.Value)
                {
                    ccp.ChargePlace_Mutual_Coll = Convert.ToInt64(dr["ChargePlace_Mutual_Coll"]);
                }

                if (dr["ChargePlace_Mutual_Moin"] != DBNull.Value)
                {
                    ccp.ChargePlace_Mutual_Moin = Convert.ToInt64(dr["ChargePlace_Mutual_Moin"]);
                }

                if (dr["ChargePlace_Mutual_Joz1"] != DBNull.Value)
                {
                    ccp.ChargePlace_Mutual_Joz1 = Convert.ToInt64(dr["ChargePlace_Mutual_Joz1"]);
                }

                if (dr["ChargePlace_Mutual_Joz2"] != DBNull.Value)
                {
                    ccp.ChargePlace_Mutual_Joz2 = Convert.ToInt64(dr["ChargePlace_Mutual_Joz2"]);
                }

                if (dr["ChargePlace_Mutual_Joz3"] != DBNull.Value)
                {
                    ccp.ChargePlace_Mutual_Joz3 = Convert.ToInt64(dr["ChargePlace_Mutual_Joz3"]);
                }

                if (dr["ChargePlace_Mutual_Joz4"] != DBNull.Value)
                {
                    ccp.ChargePlace_Mutual_Joz4 = Convert.ToInt64(dr["ChargePlace_Mutual_Joz4"]);
                }

                if (dr["ChargePlace_Mutual_Joz5"] != DBNull.Value)
                {
                    ccp.ChargePlace_Mutual_Joz5 = Convert.ToInt64(dr["ChargePlace_Mutual_Joz5"]);
                }

                if (dr["ChargePlace_Locked"] != DBNull.Value)
                {
                    ccp.ChargePlace_Locked = Convert.ToBoolean(dr["ChargePlace_Locked"]);
                }

                if (dr["ChargePlace_IsTafsily"] != DBNull.Value)
                {
                    ccp.ChargePlace_IsTafsily = Convert.ToBoolean(dr["ChargePlace_IsTafsily"]);
                }

                if (dr["ChargePlace_Mutual_IsTafsily"] != DBNull.Value)
                {
                    ccp.ChargePlace_Mutual_IsTafsily = Convert.ToBoolean(dr["ChargePlace_Mutual_IsTafsily"]);
                }

                if (dr["ChargePlace_IsDepartment"] != DBNull.Value)
                {
                    ccp.ChargePlace_IsDepartment = Convert.ToBoolean(dr["ChargePlace_IsDepartment"]);
                }


                if (dr["ChargePlace_Archive"] != DBNull.Value)
                {
                    ccp.ChargePlace_Archive = Convert.ToBoolean(dr["ChargePlace_Archive"]);
                }

                if (dr["ChargePlace_ID"] != DBNull.Value)
                {
                    ccp.ChargePlace_ID = Convert.ToInt64(dr["ChargePlace_ID"]);
                }

                if (dr["ChargePlace_Company_Ref"] != DBNull.Value)
                {
                    ccp.ChargePlace_Company_Ref = Convert.ToInt64(dr["ChargePlace_Company_Ref"]);
                }

                if (dr["ChargePlace_Branch_Ref"] != DBNull.Value)
                {
                    ccp.ChargePlace_Branch_Ref = Convert.ToInt64(dr["ChargePlace_Branch_Ref"]);
                }

                if (dr["ChargePlace_ChargeType_Ref"] != DBNull.Value)
                {
                    ccp.ChargePlace_ChargeType_Ref = Convert.ToInt64(dr["ChargePlace_ChargeType_Ref"]);
                }

                if (dr["ChargePlace_Parent_Ref"] != DBNull.Value)
                {
                    ccp.ChargePlace_Parent_Ref = Convert.ToInt64(dr["ChargePlace_Parent_Ref"]);
                }

                if (dr["ChargeType_ID"] != DBNull.Value)
                {
                    ccp.ChargeType_ID = Convert.ToInt64(dr["ChargeType_ID"]);
                }

                if (dr["ChargePlace_Name"] != DBNull.Value)
                {
                    ccp.ChargePlace_Name = Convert.ToString(dr["ChargePlace_Name"]);
                }

                if (dr["ChargeType_Name"] != DBNull.Value)
                {
                    ccp.ChargeType_Name = Convert.ToString(dr["ChargeType_Name"]);
                }

                if (dr["ChargeType_LName"] != DBNull.Value)
                {
                    ccp.ChargeType_LName = Convert.ToString(dr["ChargeType_LName"]);
                }
            }

            dr.Close();
            con.Close();
            return ccp;
        }

        /// <summary>
        /// Asks the procedure whether the record can be deleted and returns its first column as
        /// text. The text itself is produced and interpreted outside this method.
        /// </summary>
        public static string CanDeleteChargePlace(long ChargePlace_ID)
        {
            // Starts empty, so an empty result set yields "".
            string CanDelete = "";
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("CanDeleteChargePlace", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@ChargePlace_ID", ChargePlace_ID);
            con.Open();
            SqlDataReader dr = com.ExecuteReader();
            if (dr.Read())
            {
                // Convert.ToString turns DBNull into an empty string, so a NULL first column also
                // yields "".
                CanDelete = Convert.ToString(dr[0]);
            }

            dr.Close();
            con.Close();
            return CanDelete;
        }

        /// <summary>
        /// Returns the highest charge-place code the procedure reports for a company and, if given,
        /// a branch. When the procedure returns no rows, the result is 0.
        /// </summary>
        public static int SelectPub_ChargePlaceMaxCode(long ChargePlace_Company_Ref, Nullable<long> ChargePlace_Branch_Ref = null)
        {
            int MaxCode = 0;
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectPub_ChargePlaceMaxCode", con);
            com.CommandType = System.Data.CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@ChargePlace_Company_Ref", ChargePlace_Company_Ref);
            if (ChargePlace_Branch_Ref.HasValue)
            {
                // Without a branch value, the parameter is left out and the procedure decides how
                // to scope the maximum.
                com.Parameters.AddWithValue("@ChargePlace_Branch_Ref", ChargePlace_Branch_Ref);
            }

            con.Open();
            SqlDataReader dr = com.ExecuteReader();
            if (dr.Read())
            {
                // Convert.ToInt32 accepts any numeric column type, but throws on DBNull. A
                // procedure that yields a NULL maximum, for instance over no matching codes, makes
                // this call fail rather than return 0.
                MaxCode = Convert.ToInt32(dr[0]);
            }

            con.Close();
            return MaxCode;
        }

        /// <summary>
        /// Reports whether a code is already in use within the given company and optional branch.
        /// The record's own ID is sent alongside the code, and the server decides how it is used.
        /// </summary>
        public static bool ExistsChargePlaceCode(long ChargePlace_ID, int ChargePlace_Code, long ChargePlace_Company_Ref, Nullable<long> ChargePlace_Branch_Ref = null)
        {
            // False unless a row comes back, so an empty result set reads as "code not taken".
            bool ExistsCode = false;
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("ExistsChargePlaceCode", con);
            com.CommandType = System.Data.CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@ChargePlace_ID", ChargePlace_ID);
            com.Parameters.AddWithValue("@ChargePlace_Code", ChargePlace_Code);
            com.Parameters.AddWithValue("@ChargePlace_Company_Ref", ChargePlace_Company_Ref);
            if (ChargePlace_Branch_Ref.HasValue)
            {
                com.Parameters.AddWithValue("@ChargePlace_Branch_Ref", ChargePlace_Branch_Ref);
            }

            con.Open();
            SqlDataReader dr = com.ExecuteReader();
            if (dr.Read())
            {
                // Convert.ToBoolean accepts a bit column directly. An integer column is true for
                // any nonzero value, so 1 gives true and 0 gives false.
                ExistsCode = Convert.ToBoolean(dr[0]);
            }

            dr.Close();
            con.Close();
            return ExistsCode;
        }


    }
}
