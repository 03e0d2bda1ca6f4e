/*
 * Maps two record types, Acc_Tafsily and Acc_TafsilyGroup, onto SQL Server stored procedures, with
 * one procedure per method and the procedure named like the method. Every method is static and
 * builds its own SqlConnection from the "DefaultConnection" entry. It then adds parameters, opens,
 * executes and closes before returning, so calls share no connection object or other state. Reader
 * methods copy columns into new instances and skip DBNull columns, which leaves those properties
 * at their defaults. Insert methods write the new ID back onto the passed object from the
 * procedure's return value, and Tafsily rows carry a Tafsily_TafsilyGroup_Ref that
 * SelectAllAcc_Tafsily and SelectAcc_TafsilyMaxCode filter on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
namespace QuameTia
{
    #region Classes
    /// <summary>
    /// Plain data holder for one row, plus static methods that each run a single stored procedure;
    /// an instance holds no connection and is filled or read only by those methods.
    /// </summary>
    public class Acc_Tafsily
    {
        #region Properties
            /// <summary>
            /// Set by InsertAcc_Tafsily from the procedure's return value and sent as the key by
            /// UpdateAcc_Tafsily; a new instance holds 0 until one of the readers or the insert
            /// fills it.
            /// </summary>
            public Int64 Tafsily_ID { get; set; }
            public Int64 Tafsily_Company_Ref { get; set; }
            /// <summary>
            /// Null means no branch: InsertAcc_Tafsily sends it as SQL NULL, and the readers leave
            /// it null when the column is DBNull.
            /// </summary>
            public Nullable<Int64> Tafsily_Branch_Ref { get; set; }
            public Int64 Tafsily_TafsilyGroup_Ref { get; set; }
            /// <summary>
            /// Supplied by the caller and not generated here; SelectAcc_TafsilyMaxCode and
            /// ExistsTafsilyCode are the methods that query existing codes.
            /// </summary>
            public Int64 Tafsily_Code { get; set; }
            public String Tafsily_Des { get; set; }
        #region Methods
        /// <summary>
        /// حذف کردن تفصیلی
        /// </summary>
        public static Int32 DeleteAcc_Tafsily(Int64 Tafsily_ID)
        {
            // Each call opens a fresh connection from the DefaultConnection entry; if that entry
            // is absent the indexer returns null and reading ConnectionString throws
            // NullReferenceException.
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeleteAcc_Tafsily", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.AddWithValue("@Tafsily_ID", Tafsily_ID);
            myConnection.Open();
            // ExecuteNonQuery gives the row count reported by the server, or -1 when the procedure
            // turns row counts off, and that number is returned to the caller as is.
            int val = myCommand.ExecuteNonQuery();
            myConnection.Close();
            return val;
        }
        /// <summary>
        /// ایجاد تفصیلی جدید 
        /// </summary>
        public static void InsertAcc_Tafsily(ref Acc_Tafsily tafsily ,Int32 Year_No)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertAcc_Tafsily", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Tafsily_Company_Ref", tafsily.Tafsily_Company_Ref);
            // Null is turned into DBNull.Value so the parameter is sent as SQL NULL; the select
            // methods instead leave a null branch out of the command altogether.
            myCommand.Parameters.AddWithValue("@Tafsily_Branch_Ref", (object)tafsily.Tafsily_Branch_Ref ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Tafsily_TafsilyGroup_Ref", tafsily.Tafsily_TafsilyGroup_Ref);
            myCommand.Parameters.AddWithValue("@Tafsily_Code", tafsily.Tafsily_Code);
            myCommand.Parameters.AddWithValue("@Tafsily_Des", tafsily.Tafsily_Des);
            // Year_No is passed to the procedure only; no property of the object stores it.
            myCommand.Parameters.AddWithValue("@Year_No", Year_No);
            // Captures the procedure's RETURN value, which is the only route by which the new
            // row's ID comes back.
            SqlParameter returnParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnParameter.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(returnParameter);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // Read after execution because a ReturnValue parameter is filled when the command
            // completes; Convert.ToInt64 turns a null value into 0. The property is set on the
            // object the caller passed, so the caller's instance now carries the ID.
            tafsily.Tafsily_ID = Convert.ToInt64(returnParameter.Value);
            myConnection.Close();
        }
        /// <summary>
        /// خواندن اطلاعات تفصیلی 
        /// </summary>
        public static Acc_Tafsily SelectAcc_Tafsily(Int64 Tafsily_Company_Ref, Nullable<Int64> Tafsily_Branch_Ref = null
            , Nullable<Int64> Tafsily_ID = null, Nullable<Int64> Tafsily_Code = null)
        {
            // Created before the query so that when no row comes back the caller gets an empty
            // instance with ID 0 and a null description instead of null.
            Acc_Tafsily Tafsily = new Acc_Tafsily();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAcc_Tafsily", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Tafsily_Company_Ref", Tafsily_Company_Ref);
            // Optional filters are added only when given, so the procedure sees just what the
            // caller set; for example SelectAcc_Tafsily(5, Tafsily_Code: 1203) sends
            // @Tafsily_Company_Ref = 5 and @Tafsily_Code = 1203 and nothing for branch or ID.
            if (Tafsily_Branch_Ref != null)
                myCommand.Parameters.AddWithValue("@Tafsily_Branch_Ref", Tafsily_Branch_Ref);
            if(Tafsily_ID != null)
                myCommand.Parameters.AddWithValue("@Tafsily_ID", Tafsily_ID);
            if (Tafsily_Code != null)
                myCommand.Parameters.AddWithValue("@Tafsily_Code", Tafsily_Code);
            myConnection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();

            // Only the first row is read; any further rows from the procedure are ignored.
            if (myDataReader.Read())
            {
                // Each column is copied only when it is not DBNull, otherwise the property keeps
                // its default; a column absent from the result set makes the reader's indexer
                // throw IndexOutOfRangeException.
                if (myDataReader["Tafsily_Code"] != DBNull.Value)
                    Tafsily.Tafsily_Code = Convert.ToInt64(myDataReader["Tafsily_Code"]);
                if (myDataReader["Tafsily_ID"] != DBNull.Value)
                    Tafsily.Tafsily_ID = Convert.ToInt64(myDataReader["Tafsily_ID"]);
                if (myDataReader["Tafsily_Branch_Ref"] != DBNull.Value)
                    Tafsily.Tafsily_Branch_Ref = Convert.ToInt64(myDataReader["Tafsily_Branch_Ref"]);
                if (myDataReader["Tafsily_Company_Ref"] != DBNull.Value)
                    Tafsily.Tafsily_Company_Ref = Convert.ToInt64(myDataReader["Tafsily_Company_Ref"]);
                if (myDataReader["Tafsily_TafsilyGroup_Ref"] != DBNull.Value)
                    Tafsily.Tafsily_TafsilyGroup_Ref = Convert.ToInt64(myDataReader["Tafsily_TafsilyGroup_Ref"]);
                if (myDataReader["Tafsily_Des"] != DBNull.Value)
                    Tafsily.Tafsily_Des = Convert.ToString(myDataReader["Tafsily_Des"]);
            }
            myDataReader.Close();
            myConnection.Close();
            return Tafsily;
        }
        /// <summary>
        /// بازگرداندن تمامی تفصیلی های گروه
        /// </summary>
        public static List<Acc_Tafsily> SelectAllAcc_Tafsily(Int64 Tafsily_TafsilyGroup_Ref
            , Nullable<Int64> Tafsily_Branch_Ref = null)
        {
            // Returned empty, not null, when no rows match.
            List<Acc_Tafsily> TafsilyList = new List<Acc_Tafsily>();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllAcc_Tafsily", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Tafsily_TafsilyGroup_Ref", Tafsily_TafsilyGroup_Ref);
            // Without a branch the parameter is omitted, so how a missing @Tafsily_Branch_Ref
            // filters rows is decided inside the procedure.
            if (Tafsily_Branch_Ref != null)
                myCommand.Parameters.AddWithValue("@Tafsily_Branch_Ref", Tafsily_Branch_Ref);
            myConnection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();

            // A new instance is made for every row, so list entries never share an object; columns
            // are mapped with the same DBNull checks as SelectAcc_Tafsily.
            while (myDataReader.Read())
            {
                Acc_Tafsily Tafsily = new Acc_Tafsily();
                if (myDataReader["Tafsily_Code"] != DBNull.Value)
                    Tafsily.Tafsily_Code = Convert.ToInt64(myDataReader["Tafsily_Code"]);
                if (myDataReader["Tafsily_ID"] != DBNull.Value)
                    Tafsily.Tafsily_ID = Convert.ToInt64(myDataReader["Tafsily_ID"]);
                if (myDataReader["Tafsily_Branch_Ref"] != DBNull.Value)
                    Tafsily.Tafsily_Branch_Ref = Convert.ToInt64(myDataReader["Tafsily_Branch_Ref"]);
                if (myDataReader["Tafsily_Company_Ref"] != DBNull.Value)
                    Tafsily.Tafsily_Company_Ref = Convert.ToInt64(myDataReader["Tafsily_Company_Ref"]);
                if (myDataReader["Tafsily_TafsilyGroup_Ref"] != DBNull.Value)
                    Tafsily.Tafsily_TafsilyGroup_Ref = Convert.ToInt64(myDataReader["Tafsily_TafsilyGroup_Ref"]);
                if (myDataReader["Tafsily_Des"] != DBNull.Value)
                    Tafsily.Tafsily_Des = Convert.ToString(myDataReader["Tafsily_Des"]);

                TafsilyList.Add(Tafsily);
            }
            myDataReader.Close();
            myConnection.Close();
            return TafsilyList;
        }
        /// <summary>
        /// جستجو در تفصیلی ها
        /// </summary>
        public static List<Acc_Tafsily> SearchAcc_Tafsily(Int32 Year_No, Int64 Relation_Coding_Ref,
            Nullable<Int64> Relation_Branch_Ref = null, string Keyword = null)
        {
            List<Acc_Tafsily> TafsilyList = new List<Acc_Tafsily>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SearchAcc_Tafsily", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // Added even when Keyword is null; the parameter then carries a null Value, which
            // SqlClient treats as not supplied rather than as SQL NULL, unlike the DBNull mapping
            // in InsertAcc_Tafsily.
            myCommand.Parameters.AddWithValue("@Keyword", Keyword);
            myCommand.Parameters.AddWithValue("@Year_No", Year_No);
            // Search filters on Year_No and Relation_Coding_Ref, not on company or group as the
            // other readers do.
            myCommand.Parameters.AddWithValue("@Relation_Coding_Ref", Relation_Coding_Ref);
            if (Relation_Branch_Ref != null)
                myCommand.Parameters.AddWithValue("@Relation_Branch_Ref", Relation_Branch_Ref);
            myConnection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();

            while (myDataReader.Read())
            {
                Acc_Tafsily Tafsily = new Acc_Tafsily();
                // Only code, ID and description are mapped, so every result has Company_Ref and
                // TafsilyGroup_Ref at 0 and Branch_Ref null whatever the row holds.
                if (myDataReader["Tafsily_Code"] != DBNull.Value)
                    Tafsily.Tafsily_Code = Convert.ToInt64(myDataReader["Tafsily_Code"]);
                if (myDataReader["Tafsily_ID"] != DBNull.Value)
                    Tafsily.Tafsily_ID = Convert.ToInt64(myDataReader["Tafsily_ID"]);
                if (myDataReader["Tafsily_Des"] != DBNull.Value)
                    Tafsily.Tafsily_Des = Convert.ToString(myDataReader["Tafsily_Des"]);

                TafsilyList.Add(Tafsily);
            }
            myDataReader.Close();
            myConnection.Close();
            return TafsilyList;
        }
        /// <summary>
        /// خواندن آخرین کد تفصیلی گروه
        /// </summary>
        public static Int64 SelectAcc_TafsilyMaxCode(Int64 Tafsily_TafsilyGroup_Ref
            , Nullable<Int64> Tafsily_Branch_Ref = null)
        {
            // Stays 0 when the procedure returns no row.
            Int64 val = 0;

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAcc_TafsilyMaxCode", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Tafsily_TafsilyGroup_Ref", Tafsily_TafsilyGroup_Ref);
            if (Tafsily_Branch_Ref != null)
                myCommand.Parameters.AddWithValue("@Tafsily_Branch_Ref", Tafsily_Branch_Ref);
            myConnection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();

            // Takes the first column of the first row by position; a DBNull value there makes
            // Convert.ToInt64 throw InvalidCastException rather than yield 0.
            if (myDataReader.Read())
                val = Convert.ToInt64(myDataReader[0]);

            myDataReader.Close();
            myConnection.Close();
            return val;
        }
        /// <summary>
        /// ویرایش اطلاعات تفصیلی
        /// </summary>
        public static void UpdateAcc_Tafsily(Acc_Tafsily tafsily)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdateAcc_Tafsily", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // Only ID, code and description are passed; the company, branch and group properties
            // of the object are not sent to the procedure.
            myCommand.Parameters.AddWithValue("@Tafsily_ID", tafsily.Tafsily_ID);
            myCommand.Parameters.AddWithValue("@Tafsily_Code", tafsily.Tafsily_Code);
            myCommand.Parameters.AddWithValue("@Tafsily_Des", tafsily.Tafsily_Des);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }
        /// <summary>
        /// آیا کد تفصیلی تکراری است
        /// </summary>
        public static bool ExistsTafsilyCode(Int64 Tafsily_Company_Ref, Int64 Tafsily_ID, Int64 Tafsily_Code,
            Nullable<Int64> Tafsily_Branch_Ref = null)
        {
            // Stays false when the procedure returns no row.
            bool val = false;

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("ExistsTafsilyCode", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Tafsily_Company_Ref", Tafsily_Company_Ref);
            if (Tafsily_Branch_Ref != null)
                myCommand.Parameters.AddWithValue("@Tafsily_Branch_Ref", Tafsily_Branch_Ref);
            // Tafsily_ID and the code are sent on every call, while the branch is sent only when
            // given.
            myCommand.Parameters.AddWithValue("@Tafsily_ID", Tafsily_ID);
            myCommand.Parameters.AddWithValue("@Tafsily_Code", Tafsily_Code);
            myConnection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();

            if (myDataReader.Read())
                val = Convert.ToBoolean(myDataReader[0]);

            myDataReader.Close();
            myConnection.Close();
            return val;
        }

        /// <summary>
        /// Runs CanDeleteTafsily for one ID and returns the first column of the first row as text;
        /// with no row the initial value is returned, and Convert.ToString on DBNull yields the
        /// same empty text.
        /// </summary>
        public static string CanDeleteTafsily(Int64 Tafsily_ID)
        {
            string val = "";
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeleteTafsily", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Tafsily_ID", Tafsily_ID);
            myConnection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();

            if (myDataReader.Read())
                val = Convert.ToString(myDataReader[0]);

            myDataReader.Close();
            myConnection.Close();

            return val;
        }

        #endregion
        #endregion
    }

    /// <summary>
    /// Same pattern as Acc_Tafsily for group records: a data holder with static methods, each
    /// running one stored procedure on its own connection.
    /// </summary>
    public class Acc_TafsilyGroup
    {
        #region Properties
            public Int64 TafsilyGroup_ID { get; set; }
            public Int64 TafsilyGroup_Company_Ref { get; set; }
            /// <summary>
            /// Null means no branch; InsertAcc_TafsilyGroup maps it to SQL NULL and the readers
            /// leave it null for a DBNull column.
            /// </summary>
            public Nullable<Int64> TafsilyGroup_Branch_Ref { get; set; }
            public string TafsilyGroup_Name { get; set; }

        #region Methods
        /// <summary>
        /// حذف کردن گروه تفصیلی
        /// </summary>
        public static Int32 DeleteAcc_TafsilyGroup(Int64 TafsilyGroup_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeleteAcc_TafsilyGroup", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@TafsilyGroup_ID", TafsilyGroup_ID);
            myConnection.Open();
            // Row count as reported by ExecuteNonQuery, or -1 when the procedure turns row counts
            // off.
            int val = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return val;
        }
        /// <summary>
        /// ایجاد کردن گروه تفصیلی جدید
        /// </summary>
        public static void InsertAcc_TafsilyGroup(ref Acc_TafsilyGroup group)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertAcc_TafsilyGroup", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@TafsilyGroup_Company_Ref", group.TafsilyGroup_Company_Ref);
            // Null becomes DBNull.Value so the parameter is sent as SQL NULL instead of being left
            // out.
            myCommand.Parameters.AddWithValue("@TafsilyGroup_Branch_Ref", (object)group.TafsilyGroup_Branch_Ref ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@TafsilyGroup_Name", group.TafsilyGroup_Name);

            // The procedure's RETURN value carries the new group's ID back to the caller.
            SqlParameter returnParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnParameter.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(returnParameter);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // Read after execution; a null return value converts to 0. The ID is set on the
            // caller's own instance.
            group.TafsilyGroup_ID = Convert.ToInt64(returnParameter.Value);
            myConnection.Close();
        }
        /// <summary>
        /// خواندن اطلاعات گروه تفصیلی
        /// </summary>
        public static Acc_TafsilyGroup SelectAcc_TafsilyGroup(Int64 TafsilyGroup_ID)
        {
            // Created up front so a missing row yields an instance with ID 0 and a null name, not
            // null.
            Acc_TafsilyGroup group = new Acc_TafsilyGroup();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAcc_TafsilyGroup", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // Looked up by ID alone, with no company or branch filter.
            myCommand.Parameters.AddWithValue("@TafsilyGroup_ID", TafsilyGroup_ID);
            myConnection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();

            // Only the first row is read, and each column is copied only when it is not DBNull.
            if (myDataReader.Read())
            {
                if (myDataReader["TafsilyGroup_ID"] != DBNull.Value)
                    group.TafsilyGroup_ID = Convert.ToInt64(myDataReader["TafsilyGroup_ID"]);
                if (myDataReader["TafsilyGroup_Company_Ref"] != DBNull.Value)
                    group.TafsilyGroup_Company_Ref = Convert.ToInt64(myDataReader["TafsilyGroup_Company_Ref"]);
                if (myDataReader["TafsilyGroup_Branch_Ref"] != DBNull.Value)
                    group.TafsilyGroup_Branch_Ref = Convert.ToInt64(myDataReader["TafsilyGroup_Branch_Ref"]);
                if (myDataReader["TafsilyGroup_Name"] != DBNull.Value)
                    group.TafsilyGroup_Name = Convert.ToString(myDataReader["TafsilyGroup_Name"]);
            }
            myDataReader.Close();
            myConnection.Close();
            return group;
        }
        /// <summary>
        /// بازگرداندن تمامی گروه های تفصیلی
        /// </summary>
        public static List<Acc_TafsilyGroup> SelectAllAcc_TafsilyGroup(Int64 TafsilyGroup_Company_Ref
            , Nullable<Int64> TafsilyGroup_Branch_Ref = null)
        {
            List<Acc_TafsilyGroup> GroupList = new List<Acc_TafsilyGroup>();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllAcc_TafsilyGroup", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@TafsilyGroup_Company_Ref", TafsilyGroup_Company_Ref);
            // The branch filter is omitted unless given, leaving the procedure to decide what a
            // missing branch means.
            if (TafsilyGroup_Branch_Ref != null)
                myCommand.Parameters.AddWithValue("@TafsilyGroup_Branch_Ref", TafsilyGroup_Branch_Ref);
            myConnection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();

            // One new instance per row, so the list holds distinct objects; an empty list is
            // returned when nothing matches.
            while (myDataReader.Read())
            {
                Acc_TafsilyGroup group = new Acc_TafsilyGroup();
                if (myDataReader["TafsilyGroup_ID"] != DBNull.Value)
                    group.TafsilyGroup_ID = Convert.ToInt64(myDataReader["TafsilyGroup_ID"]);
                if (myDataReader["TafsilyGroup_Branch_Ref"] != DBNull.Value)
                    group.TafsilyGroup_Branch_Ref = Convert.ToInt64(myDataReader["TafsilyGroup_Branch_Ref"]);
                if (myDataReader["TafsilyGroup_Company_Ref"] != DBNull.Value)
                    group.TafsilyGroup_Company_Ref = Convert.ToInt64(myDataReader["TafsilyGroup_Company_Ref"]);
                if (myDataReader["TafsilyGroup_Name"] != DBNull.Value)
                    group.TafsilyGroup_Name = Convert.ToString(myDataReader["TafsilyGroup_Name"]);

                GroupList.Add(group);
            }
            myDataReader.Close();
            myConnection.Close();
            return GroupList;
        }
        /// <summary>
        /// ویرایش گروه تفصیلی
        /// </summary>
        public static void UpdateAcc_TafsilyGroup(Acc_TafsilyGroup group)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdateAcc_TafsilyGroup", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // Only ID and name are sent, so company and branch on the object do not reach the
            // procedure.
            myCommand.Parameters.AddWithValue("@TafsilyGroup_ID", group.TafsilyGroup_ID);
            myCommand.Parameters.AddWithValue("@TafsilyGroup_Name", group.TafsilyGroup_Name);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Runs CanDeleteTafsilyGroup for one group ID and returns the first column of the first
        /// row as text, or the initial value when no row comes back; DBNull also converts to empty
        /// text.
        /// </summary>
        public static string CanDeleteTafsilyGroup(Int64 TafsilyGroup_ID)
        {
            string val = "";
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeleteTafsilyGroup", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@TafsilyGroup_ID", TafsilyGroup_ID);
            myConnection.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();

            if (myDataReader.Read())
                val = Convert.ToString(myDataReader[0]);

            myDataReader.Close();
            myConnection.Close();

            return val;
        }
        #endregion
        #endregion
    }
    #endregion
}
