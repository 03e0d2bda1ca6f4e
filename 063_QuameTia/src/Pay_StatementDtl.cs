/*
 * Holds one statement detail line, linking a premium type to a statement with a payment amount,
 * and removes detail lines by statement.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    public class Pay_StatementDtl
    {
        public Int64 StatementDtl_ID { get; set; }
        public Int64 StatementDtl_PremiumType_Ref{ get; set; }
        public Int64 StatementDtl_Statement_Ref { get; set; }
        public decimal StatementDtl_Payment { get; set; }
        
        /// <summary>
        /// Deletes by the parent statement key, not by StatementDtl_ID, so one call can remove
        /// several detail rows; the return value is whatever count ExecuteNonQuery reports.
        /// </summary>
        public static int DeletePay_StatementDtl(Int64 StatementDtl_Statement_Ref)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeletePay_StatementDtl", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@StatementDtl_Statement_Ref", StatementDtl_Statement_Ref);

            myConnection.Open();
            int RecordCount = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return RecordCount;
        }
    }
}
