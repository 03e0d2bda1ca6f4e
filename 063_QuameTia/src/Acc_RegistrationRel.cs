using System;
using System.Configuration;
using System.Web;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
/// <summary>
/// Links a registration to a debit (Bed) and a credit (Bes) reference, with a confirmed flag,
/// through InsertAcc_RegistrationRel and ExistsAcc_RegistrationRel.
/// </summary>
public class Acc_RegistrationRel
{
    #region Properties

    public Int64 RegistrationRel_ID { get; set; }
    public Int64 RegistrationRel_Registration_Ref { get; set; }
    public Int64 RegistrationRel_Bed_Ref { get; set; }
    public Int64 RegistrationRel_Bes_Ref { get; set; }
    public bool RegistrationRel_Confirmed { get; set; }
    #endregion

     #region Functions

     /// <summary>
    /// A function for excuting insert query on Acc_RegistrationRel by passing stored procedure parameters.
    /// <param name="RegistrationRel_Registration_Ref">Represents the RegistrationRel_Registration_Ref parameter of type Int64 of stored procedure InsertAcc_RegistrationRel.</param>
    /// <param name="RegistrationRel_Bed_Ref">Represents the RegistrationRel_Bed_Ref parameter of type Int64 of stored procedure InsertAcc_RegistrationRel.</param>
    /// <param name="RegistrationRel_Bes_Ref">Represents the RegistrationRel_Bes_Ref parameter of type Int64 of stored procedure InsertAcc_RegistrationRel.</param>
    /// <param name="RegistrationRel_Confirmed">Represents the RegistrationRel_Confirmed parameter of type bool of stored procedure InsertAcc_RegistrationRel.</param>
    /// <returns>The identity for the affected row.</returns>
    /// </summary>
    public static void  InsertAcc_RegistrationRel(ref Acc_RegistrationRel relation)
    {
        using (SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
        {
        SqlCommand cmd = new SqlCommand("InsertAcc_RegistrationRel", cnn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@RegistrationRel_Registration_Ref", relation.RegistrationRel_Registration_Ref);
        cmd.Parameters.AddWithValue("@RegistrationRel_Bed_Ref", relation.RegistrationRel_Bed_Ref);
        cmd.Parameters.AddWithValue("@RegistrationRel_Bes_Ref", relation.RegistrationRel_Bes_Ref);
        cmd.Parameters.AddWithValue("@RegistrationRel_Confirmed", relation.RegistrationRel_Confirmed);
        // The id comes from the procedure's RETURN value, which SQL Server limits to int even
        // though the parameter here is declared BigInt.
        SqlParameter outputIdParam = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt) { Direction = ParameterDirection.ReturnValue };
        cmd.Parameters.Add(outputIdParam);
        cnn.Open();
        cmd.ExecuteNonQuery();
        // Must stay after ExecuteNonQuery, because the return value is only filled once the
        // command completes.
        relation.RegistrationRel_ID = Convert.ToInt64( outputIdParam.Value);
        cnn.Close();
        }
    }
    
    /// <summary>
       /// A function for excuting Select query on Acc_RegistrationRel by passing stored procedure parameters.
       /// <param name="RegistrationRel_Registration_Ref">Represents the RegistrationRel_Registration_Ref parameter of type Int64 of stored procedure ExistsAcc_RegistrationRel.</param>
       /// </summary>
       public static bool ExistsAcc_RegistrationRel(Int64 RegistrationRel_Registration_Ref)
       {
           bool result = false;
           using (SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
           {
           SqlCommand cmd = new SqlCommand("ExistsAcc_RegistrationRel", cnn);
           cmd.CommandType = CommandType.StoredProcedure;
           cmd.Parameters.AddWithValue("@RegistrationRel_Registration_Ref", RegistrationRel_Registration_Ref);
           
           cnn.Open();
           SqlDataReader dr = cmd.ExecuteReader();
           if(dr.Read())
           {
               result = Convert.ToBoolean(dr[0]);
           }

           dr.Close();
           cnn.Close();
           }

           return result;
       }

       #endregion
}
}
