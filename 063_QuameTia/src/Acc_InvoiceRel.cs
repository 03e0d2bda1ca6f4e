using System;
using System.Configuration;
using System.Web;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
/// <summary>
/// Links a document to a debit (Bed) and a credit (Bes) reference through InsertAcc_InvoiceRel and
/// ExistsAcc_InvoiceRel.
/// </summary>
public class Acc_InvoiceRel
{
    #region Properties

    public Int64 InvoiceRel_ID { get; set; }
    public Int64 InvoiceRel_Document_Ref { get; set; }
    public Int64 InvoiceRel_Bed_Ref { get; set; }
    public Int64 InvoiceRel_Bes_Ref { get; set; }
    #endregion

     #region Functions

     /// <summary>
    /// A function for excuting insert query on Acc_InvoiceRel by passing stored procedure parameters.
    /// <param name="InvoiceRel_Document_Ref">Represents the InvoiceRel_Document_Ref parameter of type Int64 of stored procedure InsertAcc_InvoiceRel.</param>
    /// <param name="InvoiceRel_Bed_Ref">Represents the InvoiceRel_Bed_Ref parameter of type Int64 of stored procedure InsertAcc_InvoiceRel.</param>
    /// <param name="InvoiceRel_Bes_Ref">Represents the InvoiceRel_Bes_Ref parameter of type Int64 of stored procedure InsertAcc_InvoiceRel.</param>
    /// </summary>
    public static void  InsertAcc_InvoiceRel(ref Acc_InvoiceRel relation)
    {
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("InsertAcc_InvoiceRel", cnn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@InvoiceRel_Document_Ref", relation.InvoiceRel_Document_Ref);
        cmd.Parameters.AddWithValue("@InvoiceRel_Bed_Ref", relation.InvoiceRel_Bed_Ref);
        cmd.Parameters.AddWithValue("@InvoiceRel_Bes_Ref", relation.InvoiceRel_Bes_Ref);
        cnn.Open();
        cmd.ExecuteNonQuery();
        cnn.Close();
    }

      /// <summary>
     /// A function for excuting Select query on Acc_InvoiceRel by passing stored procedure parameters.
     /// <param name="InvoiceRel_Document_Ref">Represents the InvoiceRel_Document_Ref parameter of type Int64 of stored procedure ExistsAcc_InvoiceRel.</param>
     /// </summary>
     public static bool ExistsAcc_InvoiceRel(Int64 InvoiceRel_Document_Ref)
     {
         bool result = false;
         SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
         SqlCommand cmd = new SqlCommand("ExistsAcc_InvoiceRel", cnn);
         cmd.CommandType = CommandType.StoredProcedure;
         cmd.Parameters.AddWithValue("@InvoiceRel_Document_Ref", InvoiceRel_Document_Ref);
         
         cnn.Open();
         SqlDataReader dr = cmd.ExecuteReader();
         // Only the first row is looked at; any further rows are ignored.
         if(dr.Read())
         {
             result = Convert.ToBoolean(dr[0]);
         }

         dr.Close();
         cnn.Close();

         return result;
     }

     #endregion
}
}
