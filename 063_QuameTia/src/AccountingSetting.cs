/*
 * Loads and saves per-company or per-branch account references through two stored procedures.
 * AccountingSetting holds four groups of seven long values, plus the company and branch refs that
 * choose which setting is meant. The groups are GainLoss, Tumped, Storage and CostOf, and each has
 * Coll, Moin, Joz and T1 to T4. SelectAccountingSetting fills an object from its procedure's
 * result, and UpdateAccountingSetting sends every field of an object to its procedure. Each call
 * opens and closes its own connection from the DefaultConnection string.
 */
using System;
using System.Data.SqlClient;

namespace QuameTia
{
    /// <summary>
    /// Plain data holder. The 28 long fields start at 0 and the two refs start at null until they
    /// are set.
    /// </summary>
    public class AccountingSetting
    {


        /// <summary>
        /// The company and branch refs are nullable, so an object can leave them unset.
        /// SelectAccountingSetting does not fill these two from its result, so a loaded object
        /// holds null here until the caller assigns them.
        /// </summary>
        public Nullable<long> Setting_Company_Ref { get; set; }
        public Nullable<long> Setting_Branch_Ref { get; set; }
        /// <summary>
        /// In each group the seven values are Coll, Moin, Joz, T1, T2, T3 and T4. Each maps one to
        /// one onto a parameter and a result column of the same name.
        /// </summary>
        public long GainLoss_Coll { get; set; }
        public long GainLoss_Moin { get; set; }
        public long GainLoss_Joz { get; set; }
        public long GainLoss_T1 { get; set; }
        public long GainLoss_T2 { get; set; }
        public long GainLoss_T3 { get; set; }
        public long GainLoss_T4 { get; set; }

        public long Tumped_Coll { get; set; }
        public long Tumped_Moin { get; set; }
        public long Tumped_Joz { get; set; }
        public long Tumped_T1 { get; set; }
        public long Tumped_T2 { get; set; }
        public long Tumped_T3 { get; set; }
        public long Tumped_T4 { get; set; }


        public long Storage_Coll { get; set; }
        public long Storage_Moin { get; set; }
        public long Storage_Joz { get; set; }
        public long Storage_T1 { get; set; }
        public long Storage_T2 { get; set; }
        public long Storage_T3 { get; set; }
        public long Storage_T4 { get; set; }

        public long CostOf_Coll { get; set; }
        public long CostOf_Moin { get; set; }
        public long CostOf_Joz { get; set; }
        public long CostOf_T1 { get; set; }
        public long CostOf_T2 { get; set; }
        public long CostOf_T3 { get; set; }
        public long CostOf_T4 { get; set; }



        /// <summary>
        /// Update AccountingSetting for each company or branch
        /// </summary>
        public static void UpdateAccountingSetting(AccountingSetting setting)
        {
            // All 30 parameters are always added: the two refs plus the 28 group values. A long
            // that was never set is sent as 0, not left out, so a partly filled object sends zeros
            // for every field it did not set.
            SqlConnection Conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("UpdateAccountingSetting", Conn);
            Cmd.CommandType = System.Data.CommandType.StoredProcedure;

            // The refs are added even when null. A null Nullable<long> reaches AddWithValue as a
            // null object, not as DBNull.Value.
            Cmd.Parameters.AddWithValue("@Setting_Company_Ref", setting.Setting_Company_Ref);
            Cmd.Parameters.AddWithValue("@Setting_Branch_Ref", setting.Setting_Branch_Ref);

            Cmd.Parameters.AddWithValue("@GainLoss_Coll", setting.GainLoss_Coll);
            Cmd.Parameters.AddWithValue("@GainLoss_Moin", setting.GainLoss_Moin);
            Cmd.Parameters.AddWithValue("@GainLoss_Joz", setting.GainLoss_Joz);
            Cmd.Parameters.AddWithValue("@GainLoss_T1", setting.GainLoss_T1);
            Cmd.Parameters.AddWithValue("@GainLoss_T2", setting.GainLoss_T2);
            Cmd.Parameters.AddWithValue("@GainLoss_T3", setting.GainLoss_T3);
            Cmd.Parameters.AddWithValue("@GainLoss_T4", setting.GainLoss_T4);
   

            Cmd.Parameters.AddWithValue("@Tumped_Coll", setting.Tumped_Coll);
            Cmd.Parameters.AddWithValue("@Tumped_Moin", setting.Tumped_Moin);
            Cmd.Parameters.AddWithValue("@Tumped_Joz", setting.Tumped_Joz);
            Cmd.Parameters.AddWithValue("@Tumped_T1", setting.Tumped_T1);
            Cmd.Parameters.AddWithValue("@Tumped_T2", setting.Tumped_T2);
            Cmd.Parameters.AddWithValue("@Tumped_T3", setting.Tumped_T3);
            Cmd.Parameters.AddWithValue("@Tumped_T4", setting.Tumped_T4);

            Cmd.Parameters.AddWithValue("@Storage_Coll", setting.Storage_Coll);
            Cmd.Parameters.AddWithValue("@Storage_Moin", setting.Storage_Moin);
            Cmd.Parameters.AddWithValue("@Storage_Joz", setting.Storage_Joz);
            Cmd.Parameters.AddWithValue("@Storage_T1", setting.Storage_T1);
            Cmd.Parameters.AddWithValue("@Storage_T2", setting.Storage_T2);
            Cmd.Parameters.AddWithValue("@Storage_T3", setting.Storage_T3);
            Cmd.Parameters.AddWithValue("@Storage_T4", setting.Storage_T4);

            Cmd.Parameters.AddWithValue("@CostOf_Coll", setting.CostOf_Coll);
            Cmd.Parameters.AddWithValue("@CostOf_Moin", setting.CostOf_Moin);
            Cmd.Parameters.AddWithValue("@CostOf_Joz", setting.CostOf_Joz);
            Cmd.Parameters.AddWithValue("@CostOf_T1", setting.CostOf_T1);
            Cmd.Parameters.AddWithValue("@CostOf_T2", setting.CostOf_T2);
            Cmd.Parameters.AddWithValue("@CostOf_T3", setting.CostOf_T3);
            Cmd.Parameters.AddWithValue("@CostOf_T4", setting.CostOf_T4);

            Conn.Open();
            Cmd.ExecuteNonQuery();
            Conn.Close();
        }

        /// <summary>
        /// Get AccountingSetting for each company or branch
        /// </summary>
        public static AccountingSetting SelectAccountingSetting(long Setting_Company_Ref, long? Setting_Branch_Ref = null)
        {
            // The method starts from an all-default object. When the procedure returns no row, the
            // caller gets a non-null object with 0 in every value and null refs.
            AccountingSetting setting = new AccountingSetting();
            SqlConnection Conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectAccountingSetting", Conn); Cmd.CommandType = System.Data.CommandType.StoredProcedure;
            
            Cmd.Parameters.AddWithValue("@Setting_Company_Ref", Setting_Company_Ref);
            // Branch is optional here. When it is null, its parameter is left off and only the
            // company ref is sent.
            if (Setting_Branch_Ref != null) Cmd.Parameters.AddWithValue("@Setting_Branch_Ref", Setting_Branch_Ref);

            Conn.Open();
            SqlDataReader dr = Cmd.ExecuteReader();

            // Each row read writes into the same object. If the procedure returns several rows,
            // the last row's non-NULL values win, and a column that is NULL in that row keeps
            // whatever an earlier row set.
            while (dr.Read())
            {
                // Columns are read by name, so all 28 must be present in the result. A NULL column
                // leaves its field at 0, or at the value a previous row gave it.
                if (dr["GainLoss_Coll"] != DBNull.Value) setting.GainLoss_Coll = Convert.ToInt64(dr["GainLoss_Coll"]);
                if (dr["GainLoss_Moin"] != DBNull.Value) setting.GainLoss_Moin = Convert.ToInt64(dr["GainLoss_Moin"]); 
                if (dr["GainLoss_Joz"] != DBNull.Value) setting.GainLoss_Joz = Convert.ToInt64(dr["GainLoss_Joz"]);
                if (dr["GainLoss_T1"] != DBNull.Value) setting.GainLoss_T1 = Convert.ToInt64(dr["GainLoss_T1"]); 
                if (dr["GainLoss_T2"] != DBNull.Value) setting.GainLoss_T2 = Convert.ToInt64(dr["GainLoss_T2"]);
                if (dr["GainLoss_T3"] != DBNull.Value) setting.GainLoss_T3 = Convert.ToInt64(dr["GainLoss_T3"]);
                if (dr["GainLoss_T4"] != DBNull.Value) setting.GainLoss_T4 = Convert.ToInt64(dr["GainLoss_T4"]);

                if (dr["Tumped_Coll"] != DBNull.Value) setting.Tumped_Coll = Convert.ToInt64(dr["Tumped_Coll"]);
                if (dr["Tumped_Moin"] != DBNull.Value) setting.Tumped_Moin = Convert.ToInt64(dr["Tumped_Moin"]); 
                if (dr["Tumped_Joz"] != DBNull.Value) setting.Tumped_Joz = Convert.ToInt64(dr["Tumped_Joz"]);
                if (dr["Tumped_T1"] != DBNull.Value) setting.Tumped_T1 = Convert.ToInt64(dr["Tumped_T1"]); 
                if (dr["Tumped_T2"] != DBNull.Value) setting.Tumped_T2 = Convert.ToInt64(dr["Tumped_T2"]);
                if (dr["Tumped_T3"] != DBNull.Value) setting.Tumped_T3 = Convert.ToInt64(dr["Tumped_T3"]);
                if (dr["Tumped_T4"] != DBNull.Value) setting.Tumped_T4 = Convert.ToInt64(dr["Tumped_T4"]);

                if (dr["Storage_Coll"] != DBNull.Value) setting.Storage_Coll = Convert.ToInt64(dr["Storage_Coll"]);
                if (dr["Storage_Moin"] != DBNull.Value) setting.Storage_Moin = Convert.ToInt64(dr["Storage_Moin"]);
                if (dr["Storage_Joz"] != DBNull.Value) setting.Storage_Joz = Convert.ToInt64(dr["Storage_Joz"]);
                if (dr["Storage_T1"] != DBNull.Value) setting.Storage_T1 = Convert.ToInt64(dr["Storage_T1"]);
                if (dr["Storage_T2"] != DBNull.Value) setting.Storage_T2 = Convert.ToInt64(dr["Storage_T2"]);
                if (dr["Storage_T3"] != DBNull.Value) setting.Storage_T3 = Convert.ToInt64(dr["Storage_T3"]);
                if (dr["Storage_T4"] != DBNull.Value) setting.Storage_T4 = Convert.ToInt64(dr["Storage_T4"]);

                if (dr["CostOf_Coll"] != DBNull.Value) setting.CostOf_Coll = Convert.ToInt64(dr["CostOf_Coll"]);
                if (dr["CostOf_Moin"] != DBNull.Value) setting.CostOf_Moin = Convert.ToInt64(dr["CostOf_Moin"]);
                if (dr["CostOf_Joz"] != DBNull.Value) setting.CostOf_Joz = Convert.ToInt64(dr["CostOf_Joz"]); 
                if (dr["CostOf_T1"] != DBNull.Value) setting.CostOf_T1 = Convert.ToInt64(dr["CostOf_T1"]); 
                if (dr["CostOf_T2"] != DBNull.Value) setting.CostOf_T2 = Convert.ToInt64(dr["CostOf_T2"]); 
                if (dr["CostOf_T3"] != DBNull.Value) setting.CostOf_T3 = Convert.ToInt64(dr["CostOf_T3"]); 
                if (dr["CostOf_T4"] != DBNull.Value) setting.CostOf_T4 = Convert.ToInt64(dr["CostOf_T4"]); 
             }
            dr.Close();
            Conn.Close();

            return setting;
        }
    }
}
