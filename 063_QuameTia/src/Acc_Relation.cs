using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
/// <summary>
/// Links a Coding reference to a Tafsily reference, optionally by branch and group. Debit
/// (Relation_Debt) and credit (Relation_Demand) totals are filled only by SelectAcc_RelationReview
/// and SelectAllAcc_RelationBalance.
/// </summary>
public class Acc_Relation
{
    #region Properties

    public Int64 Relation_ID { get; set; }
    public Nullable<Int64> Relation_Branch_Ref { get; set; }
    public Int64 Relation_Coding_Ref { get; set; }
    public Int64 Relation_Tafsily_Ref { get; set; }
    public Nullable<Int64> Relation_TafsilyGroup_Ref { get; set; }
    /// <summary>
    /// Relation_Create and Relation_Expire are nullable ints and stay null when the column is
    /// DBNull.
    /// </summary>
    public Nullable<int> Relation_Create { get; set; }
    public Nullable<int> Relation_Expire { get; set; }
    public Int64 Tafsily_Code { get; set; }
    public string Tafsily_Des { get; set; }
    public string TafsilyGroup_Name { get; set; }
    /// <summary>
    /// Relation_Debt and Relation_Demand stay 0 in rows from SelectAllAcc_Relation, because that
    /// method never reads them.
    /// </summary>
    public decimal Relation_Debt { get; set; }
    public decimal Relation_Demand { get; set; }
    public byte Coding_Type { get; set; }
    public bool Coding_IsInformation { get; set; }
    public bool Coding_IsClass { get; set; }
    #endregion

     #region Functions

     /// <summary>
     /// A function for excuting delete query on Acc_Relation by passing stored procedure parameters.
     /// <param name="Relation_ID">Represents the Relation_ID parameter of type Int64 of stored procedure DeleteAcc_Relation.</param>
     /// <param name="Year_No">Represents the Year_No parameter of type Int64 of stored procedure DeleteAcc_Relation.</param>
     /// <param name="GroupDelete">Represents the GroupDelete parameter of type bool of stored procedure DeleteAcc_Relation.</param>
     /// <returns>The number of affected rows.</returns>
     /// </summary>
     public static int DeleteAcc_Relation(Int64 Relation_ID, Int64 Year_No, bool GroupDelete)
    {
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("DeleteAcc_Relation",cnn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@Relation_ID", Relation_ID);
        cmd.Parameters.AddWithValue("@Year_No", Year_No);
        cmd.Parameters.AddWithValue("@GroupDelete", GroupDelete);
        cnn.Open();
        // Can be -1 rather than a row count if the procedure turns row counts off.
        int result = cmd.ExecuteNonQuery();
        cnn.Close();
        return result;
    }

    /// <summary>
    /// A function for excuting insert query on Acc_Relation by passing stored procedure parameters.
    /// <param name="Relation_Branch_Ref">Represents the Relation_Branch_Ref parameter of type Int64 of stored procedure InsertAcc_Relation.</param>
    /// <param name="Relation_Coding_Ref">Represents the Relation_Coding_Ref parameter of type Int64 of stored procedure InsertAcc_Relation.</param>
    /// <param name="Relation_Tafsily_Ref">Represents the Relation_Tafsily_Ref parameter of type Int64 of stored procedure InsertAcc_Relation.</param>
    /// <param name="Relation_TafsilyGroup_Ref">Represents the Relation_TafsilyGroup_Ref parameter of type Int64 of stored procedure InsertAcc_Relation.</param>
    /// <param name="Relation_Create">Represents the Relation_Create parameter of type int of stored procedure InsertAcc_Relation.</param>
    /// </summary>
    public static void  InsertAcc_Relation(ref Acc_Relation relation)
    {
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("InsertAcc_Relation", cnn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@Relation_Branch_Ref", relation.Relation_Branch_Ref);
        cmd.Parameters.AddWithValue("@Relation_Coding_Ref", relation.Relation_Coding_Ref);
        cmd.Parameters.AddWithValue("@Relation_Tafsily_Ref", relation.Relation_Tafsily_Ref);
        cmd.Parameters.AddWithValue("@Relation_TafsilyGroup_Ref", relation.Relation_TafsilyGroup_Ref);
        cmd.Parameters.AddWithValue("@Relation_Create", relation.Relation_Create);
        cnn.Open();
        cmd.ExecuteNonQuery();
        cnn.Close();
    }

    /// <summary>
    /// A function for excuting Select query on Acc_Relation by passing stored procedure parameters  and returning list of Acc_Relation class.
    /// <param name="Year_No">Represents the Year_No parameter of type int of stored procedure SelectAllAcc_Relation.</param>
    /// <param name="Tafsily_Company_Ref">Represents the Tafsily_Company_Ref parameter of type Int64 of stored procedure SelectAllAcc_Relation.</param>
    /// <param name="Relation_Branch_Ref">Represents the Relation_Branch_Ref parameter of type Int64 of stored procedure SelectAllAcc_Relation.</param>
    /// <param name="Relation_Coding_Ref">Represents the Relation_Coding_Ref parameter of type Int64 of stored procedure SelectAllAcc_Relation.</param>
    /// <returns>List of Acc_Relation class with a count of 0 if no rows effected.</returns>
    /// </summary>
     public static List<Acc_Relation> SelectAllAcc_Relation(int Year_No, Int64 Tafsily_Company_Ref, Nullable<Int64> Relation_Branch_Ref = null, Nullable<Int64> Relation_Coding_Ref = null)
    {
        List<Acc_Relation> result =  new List<Acc_Relation>();
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("SelectAllAcc_Relation", cnn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@Year_No", Year_No);
        cmd.Parameters.AddWithValue("@Tafsily_Company_Ref", Tafsily_Company_Ref);
        if(Relation_Branch_Ref.HasValue)
        {
            cmd.Parameters.AddWithValue("@Relation_Branch_Ref", Relation_Branch_Ref);
        }
        if(Relation_Coding_Ref.HasValue)
        {
            cmd.Parameters.AddWithValue("@Relation_Coding_Ref", Relation_Coding_Ref);
        }

        cnn.Open();
        SqlDataReader dr = cmd.ExecuteReader();
        // Every named column must be in the result set, or reading the row throws. Balance columns
        // are not expected here.
        while (dr.Read())
        {
            Acc_Relation acc_relation = new Acc_Relation();
            if (dr["Relation_Create"] != DBNull.Value)
            {
                acc_relation.Relation_Create = Convert.ToInt32(dr["Relation_Create"]);
            }
            if (dr["Relation_Expire"] != DBNull.Value)
            {
                acc_relation.Relation_Expire = Convert.ToInt32(dr["Relation_Expire"]);
            }
            if (dr["Tafsily_Code"] != DBNull.Value)
            {
                acc_relation.Tafsily_Code = Convert.ToInt64(dr["Tafsily_Code"]);
            }
            if (dr["Relation_ID"] != DBNull.Value)
            {
                acc_relation.Relation_ID = Convert.ToInt64(dr["Relation_ID"]);
            }
            if (dr["Relation_Branch_Ref"] != DBNull.Value)
            {
                acc_relation.Relation_Branch_Ref = Convert.ToInt64(dr["Relation_Branch_Ref"]);
            }
            if (dr["Relation_Coding_Ref"] != DBNull.Value)
            {
                acc_relation.Relation_Coding_Ref = Convert.ToInt64(dr["Relation_Coding_Ref"]);
            }
            if (dr["Relation_Tafsily_Ref"] != DBNull.Value)
            {
                acc_relation.Relation_Tafsily_Ref = Convert.ToInt64(dr["Relation_Tafsily_Ref"]);
            }
            if (dr["Relation_TafsilyGroup_Ref"] != DBNull.Value)
            {
                acc_relation.Relation_TafsilyGroup_Ref = Convert.ToInt64(dr["Relation_TafsilyGroup_Ref"]);
            }
            if (dr["Tafsily_Des"] != DBNull.Value)
            {
                acc_relation.Tafsily_Des = Convert.ToString(dr["Tafsily_Des"]);
            }
            if (dr["TafsilyGroup_Name"] != DBNull.Value)
            {
                acc_relation.TafsilyGroup_Name = Convert.ToString(dr["TafsilyGroup_Name"]);
            }
            result.Add(acc_relation);
        }

        dr.Close();
        cnn.Close();

        return result;
    }

     /// <summary>
     /// A function for excuting Select query on Acc_Relation by passing stored procedure parameters  and returning an Acc_Relation with its debt and demand.
     /// <param name="Tafsily_ID">Represents the Tafsily_ID parameter of type Int64 of stored procedure SelectAcc_RelationReview.</param>
     /// <param name="Coding_ID">Represents the Coding_ID parameter of type Int64 of stored procedure SelectAcc_RelationReview.</param>
     /// <param name="Document_Year_Ref">Represents the Document_Year_Ref parameter of type Int64 of stored procedure SelectAcc_RelationReview.</param>
     /// <param name="Document_Branch_Ref">Represents the Document_Branch_Ref parameter of type Int64 of stored procedure SelectAcc_RelationReview.</param>
     /// <param name="Document_BeginDate">Represents the Document_BeginDate parameter of type DateTime of stored procedure SelectAcc_RelationReview.</param>
     /// <param name="Document_EndDate">Represents the Document_EndDate parameter of type DateTime of stored procedure SelectAcc_RelationReview.</param>
     /// <returns>An Acc_Relation with zero debt and demand if no rows found.</returns>
     /// </summary>
     public static Acc_Relation SelectAcc_RelationReview(Int64 Tafsily_ID, Int64 Coding_ID, Int64 Document_Year_Ref, Nullable<Int64> Document_Branch_Ref = null, Nullable<DateTime> Document_BeginDate = null, Nullable<DateTime> Document_EndDate = null)
    {
        // Only Relation_Debt and Relation_Demand are filled on the returned object. Its ids and
        // descriptions keep their defaults.
        Acc_Relation result =  new Acc_Relation();
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("SelectAcc_RelationReview", cnn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@Tafsily_ID", Tafsily_ID);
        cmd.Parameters.AddWithValue("@Coding_ID", Coding_ID);
        cmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
        // Branch and the two date bounds are left out when null, so the procedure applies its own
        // defaults. For example, giving only Document_BeginDate sends a lower bound with no upper
        // bound.
        if(Document_Branch_Ref.HasValue)
        {
            cmd.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref);
        }
        if(Document_BeginDate.HasValue)
        {
            cmd.Parameters.AddWithValue("@Document_BeginDate", Document_BeginDate);
        }
        if(Document_EndDate.HasValue)
        {
            cmd.Parameters.AddWithValue("@Document_EndDate", Document_EndDate);
        }

        cnn.Open();
        SqlDataReader dr = cmd.ExecuteReader();
        // Only the first row is read; any further rows are ignored.
        if(dr.Read())
        {
            if (dr["Relation_Debt"] != DBNull.Value)
            {
                result.Relation_Debt = Convert.ToDecimal(dr["Relation_Debt"]);
            }
            if (dr["Relation_Demand"] != DBNull.Value)
            {
                result.Relation_Demand = Convert.ToDecimal(dr["Relation_Demand"]);
            }
        }

        dr.Close();
        cnn.Close();

        return result;
    }

    /// <summary>
    /// A function for excuting Select query on Acc_Relation by passing stored procedure parameters  and returning list of Acc_Relation class.
    /// <param name="Document_Year_Ref">Represents the Document_Year_Ref parameter of type Int64 of stored procedure SelectAllAcc_RelationBalance.</param>
    /// <param name="Document_Branch_Ref">Represents the Document_Branch_Ref parameter of type Int64 of stored procedure SelectAllAcc_RelationBalance.</param>
    /// <param name="Relation_Coding_Ref">Represents the Relation_Coding_Ref parameter of type Int64 of stored procedure SelectAllAcc_RelationBalance.</param>
    /// <param name="Document_BeginDate">Represents the Document_BeginDate parameter of type DateTime of stored procedure SelectAllAcc_RelationBalance.</param>
    /// <param name="Document_EndDate">Represents the Document_EndDate parameter of type DateTime of stored procedure SelectAllAcc_RelationBalance.</param>
    /// <param name="Document_Finish">Represents the Document_Finish parameter of type bool of stored procedure SelectAllAcc_RelationBalance.</param>
    /// <param name="Document_ProfitLoss">Represents the Document_ProfitLoss parameter of type bool of stored procedure SelectAllAcc_RelationBalance.</param>
    /// <returns>List of Acc_Relation class with a count of 0 if no rows effected.</returns>
    /// </summary>
    public static List<Acc_Relation> SelectAllAcc_RelationBalance(Int64 Relation_Coding_Ref, Int64 Document_Year_Ref, Nullable<Int64> Document_Branch_Ref = null, Nullable<DateTime> Document_BeginDate = null, Nullable<DateTime> Document_EndDate = null, bool Document_Finish = true, bool Document_ProfitLoss = true)
    {
        List<Acc_Relation> result =  new List<Acc_Relation>();
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("SelectAllAcc_RelationBalance", cnn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@Relation_Coding_Ref", Relation_Coding_Ref);
        cmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
        if(Document_Branch_Ref.HasValue)
        {
            cmd.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref);
        }
        if(Document_BeginDate.HasValue)
        {
            cmd.Parameters.AddWithValue("@Document_BeginDate", Document_BeginDate);
        }
        if(Document_EndDate.HasValue)
        {
            cmd.Parameters.AddWithValue("@Document_EndDate", Document_EndDate);
        }
        cmd.Parameters.AddWithValue("@Document_Finish", Document_Finish);
        cmd.Parameters.AddWithValue("@Document_ProfitLoss", Document_ProfitLoss);

        cnn.Open();
        SqlDataReader dr = cmd.ExecuteReader();
        // One Acc_Relation is built per row. Unlike SelectAllAcc_Relation, this one also reads
        // Relation_Debt and Relation_Demand, so the procedure must return both columns.
        while (dr.Read())
        {
            Acc_Relation acc_relation = new Acc_Relation();
            if (dr["Relation_Create"] != DBNull.Value)
            {
                acc_relation.Relation_Create = Convert.ToInt32(dr["Relation_Create"]);
            }
            if (dr["Relation_Expire"] != DBNull.Value)
            {
                acc_relation.Relation_Expire = Convert.ToInt32(dr["Relation_Expire"]);
            }
            if (dr["Tafsily_Code"] != DBNull.Value)
            {
                acc_relation.Tafsily_Code = Convert.ToInt64(dr["Tafsily_Code"]);
            }
            if (dr["Relation_Debt"] != DBNull.Value)
            {
                acc_relation.Relation_Debt = Convert.ToDecimal(dr["Relation_Debt"]);
            }
            if (dr["Relation_Demand"] != DBNull.Value)
            {
                acc_relation.Relation_Demand = Convert.ToDecimal(dr["Relation_Demand"]);
            }
            if (dr["Relation_ID"] != DBNull.Value)
            {
                acc_relation.Relation_ID = Convert.ToInt64(dr["Relation_ID"]);
            }
            if (dr["Relation_Branch_Ref"] != DBNull.Value)
            {
                acc_relation.Relation_Branch_Ref = Convert.ToInt64(dr["Relation_Branch_Ref"]);
            }
            if (dr["Relation_Coding_Ref"] != DBNull.Value)
            {
                acc_relation.Relation_Coding_Ref = Convert.ToInt64(dr["Relation_Coding_Ref"]);
            }
            if (dr["Relation_Tafsily_Ref"] != DBNull.Value)
            {
                acc_relation.Relation_Tafsily_Ref = Convert.ToInt64(dr["Relation_Tafsily_Ref"]);
            }
            if (dr["Relation_TafsilyGroup_Ref"] != DBNull.Value)
            {
                acc_relation.Relation_TafsilyGroup_Ref = Convert.ToInt64(dr["Relation_TafsilyGroup_Ref"]);
            }
            if (dr["Tafsily_Des"] != DBNull.Value)
            {
                acc_relation.Tafsily_Des = Convert.ToString(dr["Tafsily_Des"]);
            }
            if (dr["TafsilyGroup_Name"] != DBNull.Value)
            {
                acc_relation.TafsilyGroup_Name = Convert.ToString(dr["TafsilyGroup_Name"]);
            }
            result.Add(acc_relation);
        }

        dr.Close();
        cnn.Close();

        return result;
    }
     #endregion

}
}
