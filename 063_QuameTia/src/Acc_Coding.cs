/*
 * Reads and writes Acc_Coding records through SQL Server stored procedures, each named the same as
 * the static method that calls it. Every method opens its own SqlConnection from the
 * "DefaultConnection" connection string, runs one procedure, copies results into plain objects,
 * and closes the connection before returning, so no connection or state is shared between calls.
 * The read methods build a fresh Acc_Coding per row and skip DBNull columns, so any column left
 * unread or NULL keeps the property's default. The insert writes the new id back into the caller's
 * object, which update and delete then key on; the Exists and CanDelete checks read only the first
 * column of the first row.
 */
using System.Data.SqlClient;
using System;
using System.Data;
using System.Collections.Generic;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// Serves both as the record shape and as the home of the static data-access methods; instances
    /// carry no connection and can be freely created, filled by hand and passed to InsertAcc_Coding
    /// or UpdateAcc_Coding.
    /// </summary>
    public class Acc_Coding
    {
        /// <summary>
        /// Filled from the RETURN value by InsertAcc_Coding and read back by the select methods;
        /// UpdateAcc_Coding, SelectAcc_CodingReview, ExtendAcc_Coding and CanDeleteCoding all
        /// locate the row by it.
        /// </summary>
        public Int64 Coding_ID { get; set; }
        public Int64 Coding_Company_Ref { get; set; }
        /// <summary>
        /// The nullable references are sent as DBNull when null on insert and update, and stay null
        /// after a read when the column is NULL, so null here means "no value" in both directions.
        /// </summary>
        public Int64? Coding_Branch_Ref { get; set; }
        public Int64? Coding_Coding_Ref { get; set; }
        public Int64? Coding_GroupMain_Ref { get; set; }
        public Int64? Coding_GroupSub_Ref { get; set; }
        /// <summary>
        /// The Code and Des fields below are only ever read from result sets; neither
        /// InsertAcc_Coding nor UpdateAcc_Coding sends them, so setting them on an object has no
        /// effect on the database through this class.
        /// </summary>
        public Int64 Coding_CodeColl { get; set; }
        public Int64 Coding_CodeMoin { get; set; }
        public Int64 Coding_CodeJoz1 { get; set; }
        public Int64 Coding_CodeJoz2 { get; set; }
        public Int64 Coding_CodeJoz3 { get; set; }
        public Int64 Coding_CodeJoz4 { get; set; }
        public string Coding_DesColl { get; set; }
        public string Coding_DesMoin { get; set; }
        public string Coding_DesJoz1 { get; set; }
        public string Coding_DesJoz2 { get; set; }
        public string Coding_DesJoz3 { get; set; }
        public string Coding_DesJoz4 { get; set; }
        public Int64? Coding_ShowCode { get; set; }
        public string Coding_ShowDes { get; set; }
        public int Coding_Create { get; set; }
        /// <summary>
        /// Coding_Expire is read by the select methods but never sent by any write here.
        /// </summary>
        public int Coding_Expire { get; set; }
        public byte Coding_Type { get; set; }
        public byte Coding_Kind { get; set; }
        public bool Coding_IsInformation { get; set; }
        public bool Coding_IsClass { get; set; }
        /// <summary>
        /// Coding_Debt and Coding_Demand are filled only by SelectAllAcc_CodingBalance and
        /// SelectAcc_CodingReview; every other read leaves them at 0.
        /// </summary>
        public decimal Coding_Debt { get; set; }
        public decimal Coding_Demand { get; set; }
        /// <summary>
        /// Filled by SelectAllAcc_Coding and SelectAllAcc_CodingBalance, each of which expects a
        /// Coding_TafsilyCount column in its result.
        /// </summary>
        public int Coding_TafsilyCount { get; set; }

        /// <summary>
        /// Returns what ExecuteNonQuery reports as rows affected, which is -1 if the procedure
        /// reports no count; Year_No is passed through alongside the id.
        /// </summary>
        public static int DeleteAcc_Coding(Int64 Coding_ID, Int64 Year_No)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("DeleteAcc_Coding", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Coding_ID", Coding_ID);
            com.Parameters.AddWithValue("@Year_No", Year_No);
            con.Open();
            int result = com.ExecuteNonQuery();
            con.Close();
            return result;
        }
        /// <summary>
        /// Takes the object by ref and overwrites only Coding_ID, so after the call the same
        /// instance can be passed to UpdateAcc_Coding or DeleteAcc_Coding.
        /// </summary>
        public static void InsertAcc_Coding(ref Acc_Coding coding)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("InsertAcc_Coding", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Coding_Company_Ref", coding.Coding_Company_Ref);
            // The (object) cast is needed for ?? to compile against DBNull.Value; a null Int64?
            // boxes to null, so DBNull is sent instead, because a SqlParameter whose Value is null
            // counts as not supplied and the procedure would use its default or fail.
            com.Parameters.AddWithValue("@Coding_Branch_Ref", (object)coding.Coding_Branch_Ref ?? DBNull.Value);
            com.Parameters.AddWithValue("@Coding_Coding_Ref", (object)coding.Coding_Coding_Ref ?? DBNull.Value);
            com.Parameters.AddWithValue("@Coding_GroupMain_Ref", (object)coding.Coding_GroupMain_Ref ?? DBNull.Value);
            com.Parameters.AddWithValue("@Coding_GroupSub_Ref", (object)coding.Coding_GroupSub_Ref ?? DBNull.Value);
            com.Parameters.AddWithValue("@Coding_ShowCode", (object)coding.Coding_ShowCode ?? DBNull.Value);
            com.Parameters.AddWithValue("@Coding_ShowDes", (object)coding.Coding_ShowDes ?? DBNull.Value);
            // Type, Kind and the two flags are non-nullable, so an object never set by the caller
            // sends 0 and false rather than NULL.
            com.Parameters.AddWithValue("@Coding_Type", coding.Coding_Type);
            com.Parameters.AddWithValue("@Coding_Kind", coding.Coding_Kind);
            com.Parameters.AddWithValue("@Coding_IsInformation", coding.Coding_IsInformation);
            com.Parameters.AddWithValue("@Coding_IsClass", coding.Coding_IsClass);
            com.Parameters.AddWithValue("@Coding_Create", coding.Coding_Create);
            // The id arrives as the procedure's RETURN value, not as a result set, so a
            // ReturnValue parameter is added; SQL Server RETURN values are integers, and the
            // BigInt type here only governs how the parameter is declared.
            SqlParameter id = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            id.Direction = ParameterDirection.ReturnValue;
            com.Parameters.Add(id);
            con.Open();
            com.ExecuteNonQuery();
            // The return parameter is filled only once ExecuteNonQuery has completed, so this read
            // must stay after the execute call.
            coding.Coding_ID = Convert.ToInt64(id.Value);
            con.Close();
        }
        /// <summary>
        /// Every column named in the loop below must be present in the procedure's result,
        /// including Coding_TafsilyCount, since SqlDataReader throws IndexOutOfRangeException for
        /// an unknown column name whatever TafsilyCount is set to.
        /// </summary>
        public static List<Acc_Coding> SelectAllAcc_Coding(Int64 Coding_Company_Ref, Int32 Year_No, Boolean TafsilyCount = false, Int64? Coding_Branch_Ref = null)
        {
            List<Acc_Coding> list = new List<Acc_Coding>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllAcc_Coding", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Coding_Company_Ref", Coding_Company_Ref);
            // Branch is added only when given, so a null leaves @Coding_Branch_Ref out entirely
            // and the procedure's own default for that parameter applies.
            if(Coding_Branch_Ref != null)
                com.Parameters.AddWithValue("@Coding_Branch_Ref", Coding_Branch_Ref);
            com.Parameters.AddWithValue("@Year_No", Year_No);
            com.Parameters.AddWithValue("@TafsilyCount", TafsilyCount);
            con.Open();
            // Rows are copied into the list one by one and the reader is closed before returning,
            // so the caller receives a fully built list and no open reader.
            SqlDataReader reader = com.ExecuteReader();
            while (reader.Read())
            {
                Acc_Coding coding = new Acc_Coding();
                // Each guard leaves the property at its default on NULL: 0 for numbers, false for
                // flags, null for strings and nullable refs. For example, a NULL Coding_CodeJoz3
                // reads as 0 and cannot be told apart from a stored 0, while a NULL
                // Coding_Branch_Ref stays null.
                if (reader["Coding_Type"] != DBNull.Value) coding.Coding_Type = Convert.ToByte(reader["Coding_Type"]);
                if (reader["Coding_Kind"] != DBNull.Value) coding.Coding_Kind = Convert.ToByte(reader["Coding_Kind"]);
                if (reader["Coding_CodeColl"] != DBNull.Value) coding.Coding_CodeColl = Convert.ToInt64(reader["Coding_CodeColl"]);
                if (reader["Coding_CodeMoin"] != DBNull.Value) coding.Coding_CodeMoin = Convert.ToInt64(reader["Coding_CodeMoin"]);
                if (reader["Coding_CodeJoz1"] != DBNull.Value) coding.Coding_CodeJoz1 = Convert.ToInt64(reader["Coding_CodeJoz1"]);
                if (reader["Coding_CodeJoz2"] != DBNull.Value) coding.Coding_CodeJoz2 = Convert.ToInt64(reader["Coding_CodeJoz2"]);
                if (reader["Coding_CodeJoz3"] != DBNull.Value) coding.Coding_CodeJoz3 = Convert.ToInt64(reader["Coding_CodeJoz3"]);
                if (reader["Coding_CodeJoz4"] != DBNull.Value) coding.Coding_CodeJoz4 = Convert.ToInt64(reader["Coding_CodeJoz4"]);
                // Convert.ToInt64 accepts any numeric column type here but throws
                // OverflowException for a value outside the Int64 range and FormatException for a
                // non-numeric string.
                if (reader["Coding_ShowCode"] != DBNull.Value) coding.Coding_ShowCode = Convert.ToInt64(reader["Coding_ShowCode"]);
                if (reader["Coding_Create"] != DBNull.Value) coding.Coding_Create = Convert.ToInt32(reader["Coding_Create"]);
                if (reader["Coding_Expire"] != DBNull.Value) coding.Coding_Expire = Convert.ToInt32(reader["Coding_Expire"]);
                if (reader["Coding_IsInformation"] != DBNull.Value) coding.Coding_IsInformation = Convert.ToBoolean(reader["Coding_IsInformation"]);
                if (reader["Coding_IsClass"] != DBNull.Value) coding.Coding_IsClass = Convert.ToBoolean(reader["Coding_IsClass"]);
                if (reader["Coding_ID"] != DBNull.Value) coding.Coding_ID = Convert.ToInt64(reader["Coding_ID"]);
                if (reader["Coding_Branch_Ref"] != DBNull.Value) coding.Coding_Branch_Ref = Convert.ToInt64(reader["Coding_Branch_Ref"]);
                if (reader["Coding_Company_Ref"] != DBNull.Value) coding.Coding_Company_Ref = Convert.ToInt64(reader["Coding_Company_Ref"]);
                if (reader["Coding_Coding_Ref"] != DBNull.Value) coding.Coding_Coding_Ref = Convert.ToInt64(reader["Coding_Coding_Ref"]);
                if (reader["Coding_GroupMain_Ref"] != DBNull.Value) coding.Coding_GroupMain_Ref = Convert.ToInt64(reader["Coding_GroupMain_Ref"]);
                if (reader["Coding_GroupSub_Ref"] != DBNull.Value) coding.Coding_GroupSub_Ref = Convert.ToInt64(reader["Coding_GroupSub_Ref"]);
                if (reader["Coding_ShowDes"] != DBNull.Value) coding.Coding_ShowDes = Convert.ToString(reader["Coding_ShowDes"]);
                if (reader["Coding_DesColl"] != DBNull.Value) coding.Coding_DesColl = Convert.ToString(reader["Coding_DesColl"]);
                if (reader["Coding_DesMoin"] != DBNull.Value) coding.Coding_DesMoin = Convert.ToString(reader["Coding_DesMoin"]);
                if (reader["Coding_DesJoz1"] != DBNull.Value) coding.Coding_DesJoz1 = Convert.ToString(reader["Coding_DesJoz1"]);
                if (reader["Coding_DesJoz2"] != DBNull.Value) coding.Coding_DesJoz2 = Convert.ToString(reader["Coding_DesJoz2"]);
                if (reader["Coding_DesJoz3"] != DBNull.Value) coding.Coding_DesJoz3 = Convert.ToString(reader["Coding_DesJoz3"]);
                if (reader["Coding_DesJoz4"] != DBNull.Value) coding.Coding_DesJoz4 = Convert.ToString(reader["Coding_DesJoz4"]);
                if (reader["Coding_TafsilyCount"] != DBNull.Value) coding.Coding_TafsilyCount = Convert.ToInt32(reader["Coding_TafsilyCount"]);
                list.Add(coding);
            }
            // The reader is closed before its connection, and the list is fully built by then, so
            // nothing depends on the connection after return.
            reader.Close();
            con.Close();
            return list;
        }
        /// <summary>
        /// Only the company is required; each other filter is sent only when non-null, so calls can
        /// look up by id, by code, by branch or by year in any combination the procedure accepts.
        /// </summary>
        public static Acc_Coding SelectAcc_Coding(Int64 Coding_Company_Ref, Int64? Coding_Branch_Ref = null, Int64? Coding_ID = null, Int64? Coding_Code = null, Int32? Year_No = null)
        {
            // Created before the query, so when no row matches the method returns this empty
            // object with Coding_ID 0 rather than null; callers detect a miss by that 0.
            Acc_Coding coding = new Acc_Coding();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAcc_Coding", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Coding_Company_Ref", Coding_Company_Ref);
            if (Coding_Branch_Ref != null) com.Parameters.AddWithValue("@Coding_Branch_Ref", Coding_Branch_Ref);
            if (Coding_ID != null) com.Parameters.AddWithValue("@Coding_ID", Coding_ID);
            if (Coding_Code != null) com.Parameters.AddWithValue("@Coding_Code", Coding_Code);
            if (Year_No != null) com.Parameters.AddWithValue("@Year_No", Year_No);
            con.Open();
            SqlDataReader reader = com.ExecuteReader();
            // Only the first row is read; any further matching rows are dropped when the reader
            // closes.
            if (reader.Read())
            {
                // Unlike the list reads, this mapping does not touch Coding_TafsilyCount,
                // Coding_Debt or Coding_Demand, so those stay 0 on the returned object.
                if (reader["Coding_Type"] != DBNull.Value) coding.Coding_Type = Convert.ToByte(reader["Coding_Type"]);
                if (reader["Coding_Kind"] != DBNull.Value) coding.Coding_Kind = Convert.ToByte(reader["Coding_Kind"]);
                if (reader["Coding_CodeColl"] != DBNull.Value) coding.Coding_CodeColl = Convert.ToInt64(reader["Coding_CodeColl"]);
                if (reader["Coding_CodeMoin"] != DBNull.Value) coding.Coding_CodeMoin = Convert.ToInt64(reader["Coding_CodeMoin"]);
                if (reader["Coding_CodeJoz1"] != DBNull.Value) coding.Coding_CodeJoz1 = Convert.ToInt64(reader["Coding_CodeJoz1"]);
                if (reader["Coding_CodeJoz2"] != DBNull.Value) coding.Coding_CodeJoz2 = Convert.ToInt64(reader["Coding_CodeJoz2"]);
                if (reader["Coding_CodeJoz3"] != DBNull.Value) coding.Coding_CodeJoz3 = Convert.ToInt64(reader["Coding_CodeJoz3"]);
                if (reader["Coding_CodeJoz4"] != DBNull.Value) coding.Coding_CodeJoz4 = Convert.ToInt64(reader["Coding_CodeJoz4"]);
                if (reader["Coding_ShowCode"] != DBNull.Value) coding.Coding_ShowCode = Convert.ToInt64(reader["Coding_ShowCode"]);
                if (reader["Coding_Create"] != DBNull.Value) coding.Coding_Create = Convert.ToInt32(reader["Coding_Create"]);
                if (reader["Coding_Expire"] != DBNull.Value) coding.Coding_Expire = Convert.ToInt32(reader["Coding_Expire"]);
                if (reader["Coding_IsInformation"] != DBNull.Value) coding.Coding_IsInformation = Convert.ToBoolean(reader["Coding_IsInformation"]);
                if (reader["Coding_IsClass"] != DBNull.Value) coding.Coding_IsClass = Convert.ToBoolean(reader["Coding_IsClass"]);
                if (reader["Coding_ID"] != DBNull.Value) coding.Coding_ID = Convert.ToInt64(reader["Coding_ID"]);
                if (reader["Coding_Branch_Ref"] != DBNull.Value) coding.Coding_Branch_Ref = Convert.ToInt64(reader["Coding_Branch_Ref"]);
                if (reader["Coding_Company_Ref"] != DBNull.Value) coding.Coding_Company_Ref = Convert.ToInt64(reader["Coding_Company_Ref"]);
                if (reader["Coding_Coding_Ref"] != DBNull.Value) coding.Coding_Coding_Ref = Convert.ToInt64(reader["Coding_Coding_Ref"]);
                if (reader["Coding_GroupMain_Ref"] != DBNull.Value) coding.Coding_GroupMain_Ref = Convert.ToInt64(reader["Coding_GroupMain_Ref"]);
                if (reader["Coding_GroupSub_Ref"] != DBNull.Value) coding.Coding_GroupSub_Ref = Convert.ToInt64(reader["Coding_GroupSub_Ref"]);
                if (reader["Coding_DesColl"] != DBNull.Value) coding.Coding_DesColl = Convert.ToString(reader["Coding_DesColl"]);
                if (reader["Coding_DesMoin"] != DBNull.Value) coding.Coding_DesMoin = Convert.ToString(reader["Coding_DesMoin"]);
                if (reader["Coding_DesJoz1"] != DBNull.Value) coding.Coding_DesJoz1 = Convert.ToString(reader["Coding_DesJoz1"]);
                if (reader["Coding_DesJoz2"] != DBNull.Value) coding.Coding_DesJoz2 = Convert.ToString(reader["Coding_DesJoz2"]);
                if (reader["Coding_DesJoz3"] != DBNull.Value) coding.Coding_DesJoz3 = Convert.ToString(reader["Coding_DesJoz3"]);
                if (reader["Coding_DesJoz4"] != DBNull.Value) coding.Coding_DesJoz4 = Convert.ToString(reader["Coding_DesJoz4"]);
                if (reader["Coding_ShowDes"] != DBNull.Value) coding.Coding_ShowDes = Convert.ToString(reader["Coding_ShowDes"]);
            }
            reader.Close();
            con.Close();
            return coding;
        }
        /// <summary>
        /// Document_Finish and Document_ProfitLoss default to true and are always sent, while
        /// branch and both dates are sent only when given, so leaving out a date lets the procedure
        /// decide that bound itself.
        /// </summary>
        public static List<Acc_Coding> SelectAllAcc_CodingBalance(Int64 Coding_Company_Ref, Int32 Year_No, Int64 Document_Year_Ref, Int64? Document_Branch_Ref = null, DateTime? Document_BeginDate = null, DateTime? Document_EndDate = null, Boolean Document_Finish = true, Boolean Document_ProfitLoss = true)
        {
            List<Acc_Coding> list = new List<Acc_Coding>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllAcc_CodingBalance", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Coding_Company_Ref", Coding_Company_Ref);
            com.Parameters.AddWithValue("@Year_No", Year_No);
            com.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            if (Document_Branch_Ref != null)
                com.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref);
            // Each date is checked on its own, so a start without an end, or an end without a
            // start, is sent as just that one parameter.
            if (Document_BeginDate != null) com.Parameters.AddWithValue("@Document_BeginDate", Document_BeginDate);
            if(Document_EndDate != null)
            com.Parameters.AddWithValue("@Document_EndDate", Document_EndDate);
            com.Parameters.AddWithValue("@Document_Finish", Document_Finish);
            com.Parameters.AddWithValue("@Document_ProfitLoss", Document_ProfitLoss);
            con.Open();
            SqlDataReader reader = com.ExecuteReader();
            while (reader.Read())
            {
                Acc_Coding coding = new Acc_Coding();
                if (reader["Coding_Type"] != DBNull.Value) coding.Coding_Type = Convert.ToByte(reader["Coding_Type"]);
                if (reader["Coding_Kind"] != DBNull.Value) coding.Coding_Kind = Convert.ToByte(reader["Coding_Kind"]);
                if (reader["Coding_CodeColl"] != DBNull.Value) coding.Coding_CodeColl = Convert.ToInt64(reader["Coding_CodeColl"]);
                if (reader["Coding_CodeMoin"] != DBNull.Value) coding.Coding_CodeMoin = Convert.ToInt64(reader["Coding_CodeMoin"]);
                if (reader["Coding_CodeJoz1"] != DBNull.Value) coding.Coding_CodeJoz1 = Convert.ToInt64(reader["Coding_CodeJoz1"]);
                if (reader["Coding_CodeJoz2"] != DBNull.Value) coding.Coding_CodeJoz2 = Convert.ToInt64(reader["Coding_CodeJoz2"]);
                if (reader["Coding_CodeJoz3"] != DBNull.Value) coding.Coding_CodeJoz3 = Convert.ToInt64(reader["Coding_CodeJoz3"]);
                if (reader["Coding_CodeJoz4"] != DBNull.Value) coding.Coding_CodeJoz4 = Convert.ToInt64(reader["Coding_CodeJoz4"]);
                if (reader["Coding_ShowCode"] != DBNull.Value) coding.Coding_ShowCode = Convert.ToInt64(reader["Coding_ShowCode"]);
                if (reader["Coding_Create"] != DBNull.Value) coding.Coding_Create = Convert.ToInt32(reader["Coding_Create"]);
                if (reader["Coding_Expire"] != DBNull.Value) coding.Coding_Expire = Convert.ToInt32(reader["Coding_Expire"]);
                if (reader["Coding_TafsilyCount"] != DBNull.Value) coding.Coding_TafsilyCount = Convert.ToInt32(reader["Coding_TafsilyCount"]);
                // Debt and Demand are read as decimal, keeping the exact money amounts that a
                // float conversion could round.
                if (reader["Coding_Debt"] != DBNull.Value) coding.Coding_Debt = Convert.ToDecimal(reader["Coding_Debt"]);
                if (reader["Coding_Demand"] != DBNull.Value) coding.Coding_Demand = Convert.ToDecimal(reader["Coding_Demand"]);
                if (reader["Coding_IsInformation"] != DBNull.Value) coding.Coding_IsInformation = Convert.ToBoolean(reader["Coding_IsInformation"]);
                if (reader["Coding_IsClass"] != DBNull.Value) coding.Coding_IsClass = Convert.ToBoolean(reader["Coding_IsClass"]);
                if (reader["Coding_ID"] != DBNull.Value) coding.Coding_ID = Convert.ToInt64(reader["Coding_ID"]);
                if (reader["Coding_Branch_Ref"] != DBNull.Value) coding.Coding_Branch_Ref = Convert.ToInt64(reader["Coding_Branch_Ref"]);
                if (reader["Coding_Company_Ref"] != DBNull.Value) coding.Coding_Company_Ref = Convert.ToInt64(reader["Coding_Company_Ref"]);
                if (reader["Coding_Coding_Ref"] != DBNull.Value) coding.Coding_Coding_Ref = Convert.ToInt64(reader["Coding_Coding_Ref"]);
                if (reader["Coding_GroupMain_Ref"] != DBNull.Value) coding.Coding_GroupMain_Ref = Convert.ToInt64(reader["Coding_GroupMain_Ref"]);
                if (reader["Coding_GroupSub_Ref"] != DBNull.Value) coding.Coding_GroupSub_Ref = Convert.ToInt64(reader["Coding_GroupSub_Ref"]);
                if (reader["Coding_ShowDes"] != DBNull.Value) coding.Coding_ShowDes = Convert.ToString(reader["Coding_ShowDes"]);
                if (reader["Coding_DesColl"] != DBNull.Value) coding.Coding_DesColl = Convert.ToString(reader["Coding_DesColl"]);
                if (reader["Coding_DesMoin"] != DBNull.Value) coding.Coding_DesMoin = Convert.ToString(reader["Coding_DesMoin"]);
                if (reader["Coding_DesJoz1"] != DBNull.Value) coding.Coding_DesJoz1 = Convert.ToString(reader["Coding_DesJoz1"]);
                if (reader["Coding_DesJoz2"] != DBNull.Value) coding.Coding_DesJoz2 = Convert.ToString(reader["Coding_DesJoz2"]);
                if (reader["Coding_DesJoz3"] != DBNull.Value) coding.Coding_DesJoz3 = Convert.ToString(reader["Coding_DesJoz3"]);
                if (reader["Coding_DesJoz4"] != DBNull.Value) coding.Coding_DesJoz4 = Convert.ToString(reader["Coding_DesJoz4"]);
                list.Add(coding);
            }
            reader.Close();
            con.Close();
            return list;
        }
        /// <summary>
        /// Note the argument order: Year_No comes before the company here, unlike
        /// SelectAllAcc_Coding, so positional calls must follow this order.
        /// </summary>
        public static List<Acc_Coding> SearchAcc_Coding(Int32 Year_No, Int64 Coding_Company_Ref, Int64? Coding_Branch_Ref = null, String Keyword = null, Int64? Coding_Coding_Ref = null)
        {
            List<Acc_Coding> list = new List<Acc_Coding>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SearchAcc_Coding", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Coding_Company_Ref", Coding_Company_Ref);
            com.Parameters.AddWithValue("@Year_No", Year_No);
            
            if (Coding_Branch_Ref != null) com.Parameters.AddWithValue("@Coding_Branch_Ref", Coding_Branch_Ref);
            // A null Keyword omits the parameter; any non-null string, whatever its content, is
            // sent as given.
            if (Keyword != null) com.Parameters.AddWithValue("@Keyword", Keyword);
            if (Coding_Coding_Ref != null) com.Parameters.AddWithValue("@Coding_Coding_Ref", Coding_Coding_Ref);
            con.Open();
            SqlDataReader reader = com.ExecuteReader();
            while (reader.Read())
            {
                Acc_Coding coding = new Acc_Coding();
                // Only ShowCode, ID and ShowDes are mapped, so every other property on the
                // returned items stays at its default; callers needing full records can fetch one
                // by id through SelectAcc_Coding.
                if (reader["Coding_ShowCode"] != DBNull.Value) coding.Coding_ShowCode = Convert.ToInt64(reader["Coding_ShowCode"]);
                if (reader["Coding_ID"] != DBNull.Value) coding.Coding_ID = Convert.ToInt64(reader["Coding_ID"]);
                if (reader["Coding_ShowDes"] != DBNull.Value) coding.Coding_ShowDes = Convert.ToString(reader["Coding_ShowDes"]);
                list.Add(coding);
            }
            reader.Close();
            con.Close();
            return list;
        }
        /// <summary>
        /// Sends only the id plus group refs, display code and description, type, kind and the two
        /// flags; company, branch, parent ref, Create and the Code and Des fields are not passed,
        /// so this call cannot change them.
        /// </summary>
        public static void UpdateAcc_Coding(Acc_Coding coding)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("UpdateAcc_Coding", con);
            com.CommandType = CommandType.StoredProcedure;
            // The row to update is chosen by Coding_ID, so an object that never came through an
            // insert or select sends 0 here.
            com.Parameters.AddWithValue("@Coding_ID", coding.Coding_ID);
            com.Parameters.AddWithValue("@Coding_GroupMain_Ref", (object)coding.Coding_GroupMain_Ref ?? DBNull.Value);
            com.Parameters.AddWithValue("@Coding_GroupSub_Ref", (object)coding.Coding_GroupSub_Ref ?? DBNull.Value);
            com.Parameters.AddWithValue("@Coding_ShowCode", (object)coding.Coding_ShowCode ?? DBNull.Value);
            com.Parameters.AddWithValue("@Coding_ShowDes", (object)coding.Coding_ShowDes ?? DBNull.Value);
            com.Parameters.AddWithValue("@Coding_Type", coding.Coding_Type);
            com.Parameters.AddWithValue("@Coding_Kind", coding.Coding_Kind);
            com.Parameters.AddWithValue("@Coding_IsInformation", coding.Coding_IsInformation);
            com.Parameters.AddWithValue("@Coding_IsClass", coding.Coding_IsClass);
            con.Open();
            // The affected-row count is discarded, so an id that matches no row passes without any
            // signal to the caller.
            com.ExecuteNonQuery();
            con.Close();
        }
        /// <summary>
        /// Returns a new object holding only Coding_Debt and Coding_Demand; its Coding_ID and all
        /// other fields stay at their defaults, not the id passed in.
        /// </summary>
        public static Acc_Coding SelectAcc_CodingReview(Int64 Coding_ID, Int64 Document_Year_Ref, Int64? Document_Branch_Ref = null, DateTime? Document_BeginDate = null, DateTime? Document_EndDate = null)
        {
            Acc_Coding coding = new Acc_Coding();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAcc_CodingReview", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Coding_ID", Coding_ID);
            com.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            if (Document_Branch_Ref != null) com.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref);
            if (Document_BeginDate != null) com.Parameters.AddWithValue("@Document_BeginDate", Document_BeginDate);
            if (Document_EndDate != null) com.Parameters.AddWithValue("@Document_EndDate", Document_EndDate);
            con.Open();
            SqlDataReader reader = com.ExecuteReader();
            // When no row comes back, both amounts stay 0, so a missing row looks the same as a
            // zero balance.
            if (reader.Read())
            {
                if (reader["Coding_Debt"] != DBNull.Value) coding.Coding_Debt = Convert.ToDecimal(reader["Coding_Debt"]);
                if (reader["Coding_Demand"] != DBNull.Value) coding.Coding_Demand = Convert.ToDecimal(reader["Coding_Demand"]);
            }
            reader.Close();
            con.Close();
            return coding;
        }
        /// <summary>
        /// Passes only the id; whatever the procedure changes, nothing is read back and no count is
        /// returned.
        /// </summary>
        public static void ExtendAcc_Coding(Int64 Coding_ID)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("ExtendAcc_Coding", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Coding_ID", Coding_ID);
            con.Open();
            com.ExecuteNonQuery();
            con.Close();
        }
        /// <summary>
        /// Returns false when the procedure returns no row at all; the Coding_ID argument is sent
        /// along with the code, and how it affects the match is up to the procedure.
        /// </summary>
        public static Boolean ExistsCodingCode(Int64 Coding_Company_Ref, Int64 Coding_Code, Int64 Coding_ID, Int64? Coding_Branch_Ref = null)
        {
            Boolean result = false;
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("ExistsCodingCode", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Coding_Company_Ref", Coding_Company_Ref);
            // The branch follows the same rule as elsewhere: left out when null, so the
            // procedure's default for it applies.
            if (Coding_Branch_Ref != null)
                com.Parameters.AddWithValue("@Coding_Branch_Ref", Coding_Branch_Ref);
            com.Parameters.AddWithValue("@Coding_Code", Coding_Code);
            com.Parameters.AddWithValue("@Coding_ID", Coding_ID);
            con.Open();
            SqlDataReader reader = com.ExecuteReader();
            if (reader.Read())
            {
                // Reads the first column of the first row; Convert.ToBoolean maps a bit directly,
                // maps a nonzero number to true, parses "True" or "False" text, and throws
                // InvalidCastException if that column is NULL.
                result = Convert.ToBoolean(reader[0]);
            }
            reader.Close();
            con.Close();
            return result;
        }
        /// <summary>
        /// Same single-value check as ExistsCodingCode but without a Coding_ID argument, so the
        /// procedure gets only company, code and optional branch.
        /// </summary>
        public static Boolean ExistsCodingCodeExpired(Int64 Coding_Company_Ref, Int64 Coding_Code, Int64? Coding_Branch_Ref = null)
        {
            Boolean result = false;
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("ExistsCodingCodeExpired", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Coding_Company_Ref", Coding_Company_Ref);
            if (Coding_Branch_Ref != null)
                com.Parameters.AddWithValue("@Coding_Branch_Ref", Coding_Branch_Ref);
            com.Parameters.AddWithValue("@Coding_Code", Coding_Code);
            con.Open();
            SqlDataReader reader = com.ExecuteReader();
            if (reader.Read())
            {
                result = Convert.ToBoolean(reader[0]);
            }
            reader.Close();
            con.Close();
            return result;
        }
        /// <summary>
        /// Returns the first column of the first row as text; the procedure decides what that text
        /// means for the caller.
        /// </summary>
        public static String CanDeleteCoding(Int64 Coding_ID)
        {
            // Stays the empty string when no row comes back, and Convert.ToString turns a NULL
            // first column into the empty string as well, so the caller gets the same result in
            // both cases.
            String result = "";
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("CanDeleteCoding", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Coding_ID", Coding_ID);
            con.Open();
            SqlDataReader reader = com.ExecuteReader();
            if (reader.Read())
            {
                // Convert.ToString formats a non-string column with the current culture, so a
                // numeric result comes back as its text form.
                result = Convert.ToString(reader[0]);
            }
            reader.Close();
            con.Close();
            return result;
        }
    }
}
