/*
 * Loads the pay-premium rows for employ types, each joined with its premium type, into plain
 * objects. Each EmployPremiums object holds one result row, so the link columns and the
 * premium-type columns sit side by side on it. SelectAllEmployPremiums runs the
 * SelectAllEmployPremiums stored procedure and passes only the filters the caller gave. It then
 * copies every non-null column into a new object and returns the objects as a list. The method
 * opens and closes its own connection, so calls share no state.
 */
using System;
using System.Collections.Generic;

namespace QuameTia
{
    /// <summary>
    /// One instance stands for one row of the procedure's result. There is no constructor, so any
    /// column that comes back null leaves its property at the type default: 0, false or a null
    /// string.
    /// </summary>
    public class EmployPremiums
    {

        #region Properties

        /// <summary>
        /// EmployPremium_* properties come from the employ-premium columns of a row, and the
        /// PremiumType_* group below comes from the joined premium-type columns of the same row.
        /// Both groups are filled by column name in SelectAllEmployPremiums.
        /// </summary>
        public long EmployPremium_ID { get; set; }
        public long EmployPremium_EmployType_Ref { get; set; }
        public long EmployPremium_PremiumType_Ref { get; set; }
        public bool EmployPremium_Type { get; set; }
        /// <summary>
        /// Formula and FormulaDes keep the stored text unchanged and stay null when the column is
        /// null.
        /// </summary>
        public string EmployPremium_Formula { get; set; }
        public string EmployPremium_FormulaDes { get; set; }
        public bool EmployPremium_IsImpost { get; set; }
        public bool EmployPremium_IsAssure { get; set; }
        public bool EmployPremium_IsSanavat { get; set; }
        public bool EmployPremium_IsHandsel { get; set; }
        public int EmployPremium_TimeType { get; set; }


        //---------
        public long PremiumType_ID { get; set; }
        public long PremiumType_Company_Ref { get; set; }
        /// <summary>
        /// This is the only nullable property here. A null Branch_Ref column leaves it null, so "no
        /// branch" stays distinct from a branch id of 0. Every other numeric property would read 0
        /// in that case.
        /// </summary>
        public long? PremiumType_Branch_Ref { get; set; }
        public string PremiumType_Name { get; set; }
        public string PremiumType_Parameter { get; set; }
        public int PremiumType_Kind { get; set; }
        public int PremiumType_Effect { get; set; }
        public int PremiumType_Operation { get; set; }
        public bool PremiumType_IsAssure { get; set; }
        public bool PremiumType_IsImpost { get; set; }
        public bool PremiumType_IsSanavat { get; set; }
        public bool PremiumType_IsHandsel { get; set; }
        public int PremiumType_TypeCode { get; set; }
        public bool PremiumType_IsPay { get; set; }
        public int PremiumType_Coll { get; set; }
        public int PremiumType_Moin { get; set; }
        public int PremiumType_Joz1 { get; set; }
        public int PremiumType_Joz2 { get; set; }
        public int PremiumType_Joz3 { get; set; }
        public int PremiumType_Joz4 { get; set; }
        public bool PremiumType_IsTafsily { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Each filter left null adds no parameter at all, so the procedure falls back to its own
        /// default for it. For example, a call with only PremiumType_Company_Ref = 5 sends that
        /// single parameter. PremiumType_Kind is taken as long? here, although the matching
        /// property is an int.
        /// </summary>
        public static List<EmployPremiums> SelectAllEmployPremiums(long? EmployPremium_EmployType_Ref = null,
                                                                   long? PremiumType_Kind = null,
                                                                   long? PremiumType_Company_Ref = null)
        {
            List<EmployPremiums> EmployPremiumsList = new List<EmployPremiums>();

            // The connection string is read from the "DefaultConnection" entry on every call. If
            // that entry is missing, the indexer yields null and reading ConnectionString throws
            // before any query runs.
            System.Data.SqlClient.SqlConnection Con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand Cmd = new System.Data.SqlClient.SqlCommand("SelectAllEmployPremiums", Con);
            Cmd.CommandType = System.Data.CommandType.StoredProcedure;

            // AddWithValue works out the SQL type from the boxed value, so a long? with a value is
            // sent as a bigint.
            if (EmployPremium_EmployType_Ref != null)
                Cmd.Parameters.AddWithValue("@EmployPremium_EmployType_Ref", EmployPremium_EmployType_Ref);

            if (PremiumType_Kind != null)
                Cmd.Parameters.AddWithValue("@PremiumType_Kind", PremiumType_Kind);

            if (PremiumType_Company_Ref != null)
                Cmd.Parameters.AddWithValue("@PremiumType_Company_Ref", PremiumType_Company_Ref);

            System.Data.SqlClient.SqlDataReader reader;
            // The connection must be open before ExecuteReader. The reader then holds it until it
            // is closed below.
            Con.Open();
            reader = Cmd.ExecuteReader();
            // Each Read moves to the next row and returns false after the last one. An empty
            // result therefore gives an empty list, not null.
            while (reader.Read())
            {
                EmployPremiums EmployPremiums = new EmployPremiums();

                // Every column is looked up by name. A name missing from the result set makes the
                // indexer throw, so the procedure must return every column read below. The DBNull
                // test only skips columns whose value is null.
                if (reader["EmployPremium_TimeType"] != DBNull.Value)
                    EmployPremiums.EmployPremium_TimeType = Convert.ToInt32(reader["EmployPremium_TimeType"]);

                if (reader["PremiumType_Kind"] != DBNull.Value)
                    EmployPremiums.PremiumType_Kind = Convert.ToInt32(reader["PremiumType_Kind"]);

                if (reader["PremiumType_Effect"] != DBNull.Value)
                    EmployPremiums.PremiumType_Effect = Convert.ToInt32(reader["PremiumType_Effect"]);

                if (reader["PremiumType_Operation"] != DBNull.Value)
                    EmployPremiums.PremiumType_Operation = Convert.ToInt32(reader["PremiumType_Operation"]);

                if (reader["PremiumType_TypeCode"] != DBNull.Value)
                    EmployPremiums.PremiumType_TypeCode = Convert.ToInt32(reader["PremiumType_TypeCode"]);

                if (reader["PremiumType_Coll"] != DBNull.Value)
                    EmployPremiums.PremiumType_Coll = Convert.ToInt32(reader["PremiumType_Coll"]);

                if (reader["PremiumType_Moin"] != DBNull.Value)
                    EmployPremiums.PremiumType_Moin = Convert.ToInt32(reader["PremiumType_Moin"]);

                if (reader["PremiumType_Joz1"] != DBNull.Value)
                    EmployPremiums.PremiumType_Joz1 = Convert.ToInt32(reader["PremiumType_Joz1"]);

                if (reader["PremiumType_Joz2"] != DBNull.Value)
                    EmployPremiums.PremiumType_Joz2 = Convert.ToInt32(reader["PremiumType_Joz2"]);

                if (reader["PremiumType_Joz3"] != DBNull.Value)
                    EmployPremiums.PremiumType_Joz3 = Convert.ToInt32(reader["PremiumType_Joz3"]);

                if (reader["PremiumType_Joz4"] != DBNull.Value)
                    EmployPremiums.PremiumType_Joz4 = Convert.ToInt32(reader["PremiumType_Joz4"]);

                // Convert.ToBoolean turns a bit column into true or false. A numeric value would
                // map any non-zero number to true.
                if (reader["EmployPremium_Type"] != DBNull.Value)
                    EmployPremiums.EmployPremium_Type = Convert.ToBoolean(reader["EmployPremium_Type"]);

                if (reader["EmployPremium_IsImpost"] != DBNull.Value)
                    EmployPremiums.EmployPremium_IsImpost = Convert.ToBoolean(reader["EmployPremium_IsImpost"]);

                if (reader["EmployPremium_IsAssure"] != DBNull.Value)
                    EmployPremiums.EmployPremium_IsAssure = Convert.ToBoolean(reader["EmployPremium_IsAssure"]);

                if (reader["EmployPremium_IsSanavat"] != DBNull.Value)
                    EmployPremiums.EmployPremium_IsSanavat = Convert.ToBoolean(reader["EmployPremium_IsSanavat"]);

                if (reader["EmployPremium_IsHandsel"] != DBNull.Value)
                    EmployPremiums.EmployPremium_IsHandsel = Convert.ToBoolean(reader["EmployPremium_IsHandsel"]);

                if (reader["PremiumType_IsAssure"] != DBNull.Value)
                    EmployPremiums.PremiumType_IsAssure = Convert.ToBoolean(reader["PremiumType_IsAssure"]);

                if (reader["PremiumType_IsImpost"] != DBNull.Value)
                    EmployPremiums.PremiumType_IsImpost = Convert.ToBoolean(reader["PremiumType_IsImpost"]);

                if (reader["PremiumType_IsSanavat"] != DBNull.Value)
                    EmployPremiums.PremiumType_IsSanavat = Convert.ToBoolean(reader["PremiumType_IsSanavat"]);

                if (reader["PremiumType_IsHandsel"] != DBNull.Value)
                    EmployPremiums.PremiumType_IsHandsel = Convert.ToBoolean(reader["PremiumType_IsHandsel"]);

                if (reader["PremiumType_IsPay"] != DBNull.Value)
                    EmployPremiums.PremiumType_IsPay = Convert.ToBoolean(reader["PremiumType_IsPay"]);

                if (reader["PremiumType_IsTafsily"] != DBNull.Value)
                    EmployPremiums.PremiumType_IsTafsily = Convert.ToBoolean(reader["PremiumType_IsTafsily"]);


                // Id and reference columns are read as Int64 to match the long properties.
                if (reader["EmployPremium_ID"] != DBNull.Value)
                    EmployPremiums.EmployPremium_ID = Convert.ToInt64(reader["EmployPremium_ID"]);

                if (reader["EmployPremium_EmployType_Ref"] != DBNull.Value)
                    EmployPremiums.EmployPremium_EmployType_Ref = Convert.ToInt64(reader["EmployPremium_EmployType_Ref"]);

                if (reader["EmployPremium_PremiumType_Ref"] != DBNull.Value)
                    EmployPremiums.EmployPremium_PremiumType_Ref = Convert.ToInt64(reader["EmployPremium_PremiumType_Ref"]);

                if (reader["PremiumType_ID"] != DBNull.Value)
                    EmployPremiums.PremiumType_ID = Convert.ToInt64(reader["PremiumType_ID"]);

                if (reader["PremiumType_Company_Ref"] != DBNull.Value)
                    EmployPremiums.PremiumType_Company_Ref = Convert.ToInt64(reader["PremiumType_Company_Ref"]);

                // The value is assigned only when present, which keeps the nullable property null
                // for rows without a branch.
                if (reader["PremiumType_Branch_Ref"] != DBNull.Value)
                    EmployPremiums.PremiumType_Branch_Ref = Convert.ToInt64(reader["PremiumType_Branch_Ref"]);


                // Convert.ToString copies the text column as it is. Empty strings are kept and not
                // turned into null.
                if (reader["PremiumType_Parameter"] != DBNull.Value)
                    EmployPremiums.PremiumType_Parameter = Convert.ToString(reader["PremiumType_Parameter"]);

                if (reader["EmployPremium_Formula"] != DBNull.Value)
                    EmployPremiums.EmployPremium_Formula = Convert.ToString(reader["EmployPremium_Formula"]);

                if (reader["EmployPremium_FormulaDes"] != DBNull.Value)
                    EmployPremiums.EmployPremium_FormulaDes = Convert.ToString(reader["EmployPremium_FormulaDes"]);

                if (reader["PremiumType_Name"] != DBNull.Value)
                    EmployPremiums.PremiumType_Name = Convert.ToString(reader["PremiumType_Name"]);


                // The object is added only after all of its columns are copied, so the list never
                // holds a row that is partly filled.
                EmployPremiumsList.Add(EmployPremiums);
            }
            // The reader is closed first because it holds the connection. Closing the connection
            // afterwards ends the call's use of it.
            reader.Close();
            Con.Close();
            return EmployPremiumsList;
        }

        #endregion
    }
}
