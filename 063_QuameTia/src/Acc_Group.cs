using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
/// <summary>
/// One row of Acc_Group as returned by SelectAllAcc_Group, plus static helpers that call the
/// matching stored procedures on the "DefaultConnection" connection string.
/// </summary>
public class Acc_Group
{
    #region Properties

    public Int64 Group_ID { get; set; }
    public Int64 Group_Company_Ref { get; set; }
    /// <summary>
    /// Nullable, so a group can be stored without a parent reference. SelectAllAcc_Group leaves
    /// this null when the column is DBNull.
    /// </summary>
    public Nullable<Int64> Group_Parent_Ref { get; set; }
    public string Group_Des { get; set; }
    /// <summary>
    /// Stays false when the column comes back as DBNull, so a null kind cannot be told apart from
    /// false.
    /// </summary>
    public bool Group_Kind { get; set; }
    #endregion

     #region Functions

     /// <summary>
     /// A function for excuting delete query on Acc_Group by passing stored procedure parameters.
     /// <param name="Group_ID">Represents the Group_ID parameter of type Int64 of stored procedure DeleteAcc_Group.</param>
     /// <returns>The number of affected rows.</returns>
     /// </summary>
     public static int DeleteAcc_Group(Int64 Group_ID)
    {
        // Each call opens its own connection and closes it before returning. Nothing is shared
        // between calls.
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("DeleteAcc_Group",cnn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@Group_ID", Group_ID);
        cnn.Open();
        // ExecuteNonQuery reports the rows counted by the procedure. It returns -1 if the
        // procedure turns row counts off, so a caller testing for greater than zero depends on the
        // procedure body.
        int result = cmd.ExecuteNonQuery();
        cnn.Close();
        return result;
    }

    /// <summary>
    /// A function for excuting insert query on Acc_Group by passing stored procedure parameters.
    /// <param name="Group_Company_Ref">Represents the Group_Company_Ref parameter of type Int64 of stored procedure InsertAcc_Group.</param>
    /// <param name="Group_Parent_Ref">Represents the Group_Parent_Ref parameter of type Int64 of stored procedure InsertAcc_Group.</param>
    /// <param name="Group_Des">Represents the Group_Des parameter of type string of stored procedure InsertAcc_Group.</param>
    /// <param name="Group_Kind">Represents the Group_Kind parameter of type bool of stored procedure InsertAcc_Group.</param>
    /// <returns>The identity for the affected row.</returns>
    /// </summary>
    public static void  InsertAcc_Group(ref Acc_Group group)
    {
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("InsertAcc_Group", cnn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@Group_Company_Ref", group.Group_Company_Ref);
        cmd.Parameters.AddWithValue("@Group_Parent_Ref", (object)group.Group_Parent_Ref ?? DBNull.Value);
        cmd.Parameters.AddWithValue("@Group_Des", group.Group_Des);
        cmd.Parameters.AddWithValue("@Group_Kind", group.Group_Kind);
        // Reads the procedure's RETURN value, not an OUTPUT parameter. SQL Server return values
        // are int, so ids above Int32.MaxValue cannot come back this way even though the parameter
        // is BigInt.
        SqlParameter outputIdParam = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt) { Direction = ParameterDirection.ReturnValue };
        cmd.Parameters.Add(outputIdParam);
        cnn.Open();
        cmd.ExecuteNonQuery();
        // The return value is only filled after the command has finished, so this read must stay
        // after ExecuteNonQuery.
        group.Group_ID = Convert.ToInt64( outputIdParam.Value);
        cnn.Close();
    }

    /// <summary>
    /// A function for excuting Select query on Acc_Group by passing stored procedure parameters  and returning list of Acc_Group class.
    /// <param name="Group_Company_Ref">Represents the Group_Company_Ref parameter of type Int64 of stored procedure SelectAllAcc_Group.</param>
    /// <param name="Group_Parent_Ref">Represents the Group_Parent_Ref parameter of type Int64 of stored procedure SelectAllAcc_Group.</param>
    /// <returns>List of Acc_Group class with a count of 0 if no rows effected.</returns>
    /// </summary>
     public static List<Acc_Group> SelectAllAcc_Group(Int64 Group_Company_Ref, Nullable<Int64> Group_Parent_Ref = null)
    {
        List<Acc_Group> result =  new List<Acc_Group>();
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("SelectAllAcc_Group", cnn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@Group_Company_Ref", Group_Company_Ref);
        // When no parent is given, the parameter is left out entirely so the procedure's own
        // default applies, instead of sending NULL.
        if(Group_Parent_Ref.HasValue)
        {
            cmd.Parameters.AddWithValue("@Group_Parent_Ref", Group_Parent_Ref);
        }

        cnn.Open();
        SqlDataReader dr = cmd.ExecuteReader();
        while (dr.Read())
        {
            Acc_Group acc_group = new Acc_Group();
            if (dr["Group_Kind"] != DBNull.Value)
            {
                acc_group.Group_Kind = Convert.ToBoolean(dr["Group_Kind"]);
            }
            if (dr["Group_ID"] != DBNull.Value)
            {
                acc_group.Group_ID = Convert.ToInt64(dr["Group_ID"]);
            }
            if (dr["Group_Company_Ref"] != DBNull.Value)
            {
                acc_group.Group_Company_Ref = Convert.ToInt64(dr["Group_Company_Ref"]);
            }
            if (dr["Group_Parent_Ref"] != DBNull.Value)
            {
                acc_group.Group_Parent_Ref = Convert.ToInt64(dr["Group_Parent_Ref"]);
            }
            if (dr["Group_Des"] != DBNull.Value)
            {
                // Stays null, not empty, when the description is DBNull.
                acc_group.Group_Des = Convert.ToString(dr["Group_Des"]);
            }
            result.Add(acc_group);
        }

        dr.Close();
        cnn.Close();

        return result;
    }

    /// <summary>
    /// A function for excuting update query on Acc_Group by passing stored procedure parameters.
    /// <param name="Group_ID">Represents the Group_ID parameter of type Int64 of stored procedure UpdateAcc_Group.</param>
    /// <param name="Group_Parent_Ref">Represents the Group_Parent_Ref parameter of type Int64 of stored procedure UpdateAcc_Group.</param>
    /// <param name="Group_Des">Represents the Group_Des parameter of type string of stored procedure UpdateAcc_Group.</param>
    /// <param name="Group_Kind">Represents the Group_Kind parameter of type bool of stored procedure UpdateAcc_Group.</param>
    /// </summary>
     public static void UpdateAcc_Group(Acc_Group group)
    {
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("UpdateAcc_Group",cnn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@Group_ID", group.Group_ID);
        cmd.Parameters.AddWithValue("@Group_Parent_Ref", (object)group.Group_Parent_Ref ?? DBNull.Value);
        cmd.Parameters.AddWithValue("@Group_Des", group.Group_Des);
        cmd.Parameters.AddWithValue("@Group_Kind", group.Group_Kind);
        cnn.Open();
        cmd.ExecuteNonQuery();
        cnn.Close();
    }

     /// <summary>
     /// A function for excuting Select query on Acc_Group by passing stored procedure parameters .
     /// <param name="Group_ID">Represents the Group_ID parameter of type Int64 of stored procedure CanDeleteGroup.</param>
     /// <returns>The first column of the first row returned by the stored procedure, or an empty string.</returns>
     /// </summary>
     public static string CanDeleteGroup(Int64 Group_ID)
     {
         string result = "";
         SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
         SqlCommand cmd = new SqlCommand("CanDeleteGroup", cnn);
         cmd.CommandType = CommandType.StoredProcedure;
         cmd.Parameters.AddWithValue("@Group_ID", Group_ID);
         cnn.Open();
         SqlDataReader dr = cmd.ExecuteReader();
         if(dr.Read())
         {
             result = Convert.ToString(dr[0]);
         }

         dr.Close();
         cnn.Close();

         return result;
     }
     #endregion

}
}
