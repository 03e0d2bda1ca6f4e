/*
 * Reads and writes the payment lines of a statement through four stored-procedure calls. Each line
 * ties a premium type to a statement with an amount. InsertPay_StatementDtl creates a line and
 * writes the new ID back onto the object, while UpdatePay_StatementDtl changes only the amount of
 * an existing line by ID. Two select methods return all lines of one statement, either as objects
 * or as a DataTable. Each method opens and closes its own connection, so an insert must complete
 * before its ID is available for an update.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class StatementDetails
    {

        public Int64 StatementDtl_ID { get; set; }

        public Int64 StatementDtl_PremiumType_Ref { get; set; }

        public Int64 StatementDtl_Statement_Ref { get; set; }

        public Decimal StatementDtl_Payment { get; set; }

        public String PremiumType_Name { get; set; }
        /// <summary>
        /// Set false on every row loaded by SelectAllStatementDetails, and a newly constructed
        /// object also starts false. Nothing in these methods sets it true.
        /// </summary>
        public bool isNew { get; set; }

        /// <summary>
        /// Sends the premium type, statement and payment, but not the ID. The new row's ID is taken
        /// from the procedure's RETURN value, declared here as bigint.
        /// </summary>
        public static void InsertPay_StatementDtl(ref StatementDetails detail )
        {
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand comm = new System.Data.SqlClient.SqlCommand("InsertPay_StatementDtl", conn) { CommandType = System.Data.CommandType.StoredProcedure };
            comm.Parameters.AddWithValue("@StatementDtl_PremiumType_Ref", detail.StatementDtl_PremiumType_Ref);
            comm.Parameters.AddWithValue("@StatementDtl_Statement_Ref", detail.StatementDtl_Statement_Ref);
            comm.Parameters.AddWithValue("@StatementDtl_Payment", detail.StatementDtl_Payment);

            SqlParameter p = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            p.Direction = System.Data.ParameterDirection.ReturnValue;
            comm.Parameters.Add(p);
            conn.Open();
            comm.ExecuteNonQuery();
            // The return value is filled in only after ExecuteNonQuery completes, so it has to be
            // read after that call. If the procedure ends without an explicit RETURN, SQL Server
            // reports 0, and 0 becomes the ID.
            detail.StatementDtl_ID = Convert.ToInt64(p.Value);
            conn.Close();
        }

        /// <summary>
        /// Only StatementDtl_ID and StatementDtl_Payment are sent. Changing the premium type or
        /// statement on the object therefore has no effect in the database through this call.
        /// </summary>
        public static void UpdatePay_StatementDtl(StatementDetails detail)
        {
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand comm = new System.Data.SqlClient.SqlCommand("UpdatePay_StatementDtl", conn) { CommandType = System.Data.CommandType.StoredProcedure };
            comm.Parameters.AddWithValue("@StatementDtl_ID", detail.StatementDtl_ID);
            comm.Parameters.AddWithValue("@StatementDtl_Payment", detail.StatementDtl_Payment);

            conn.Open();
            comm.ExecuteNonQuery();
            conn.Close();
        }

        public static System.Collections.Generic.List<StatementDetails> SelectAllStatementDetails(Int64 StatementDtl_Statement_Ref)
        {
            System.Collections.Generic.List<StatementDetails> newList = new System.Collections.Generic.List<StatementDetails>();
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand comm = new System.Data.SqlClient.SqlCommand("SelectAllStatementDetails", conn) { CommandType = System.Data.CommandType.StoredProcedure };
            comm.Parameters.AddWithValue("@StatementDtl_Statement_Ref", StatementDtl_Statement_Ref);


            conn.Open();
            System.Data.SqlClient.SqlDataReader dr = comm.ExecuteReader();
            while (dr.Read())
            {
                // Columns that come back NULL leave their defaults; for example, a NULL payment
                // reads as 0m.
                StatementDetails obj = new StatementDetails();

                if (dr["StatementDtl_Payment"] != DBNull.Value)
                {
                    obj.StatementDtl_Payment = Convert.ToDecimal(dr["StatementDtl_Payment"]);
                }

                if (dr["StatementDtl_ID"] != DBNull.Value)
                {
                    obj.StatementDtl_ID = Convert.ToInt64(dr["StatementDtl_ID"]);
                }

                if (dr["StatementDtl_PremiumType_Ref"] != DBNull.Value)
                {
                    obj.StatementDtl_PremiumType_Ref = Convert.ToInt64(dr["StatementDtl_PremiumType_Ref"]);
                }

                if (dr["StatementDtl_Statement_Ref"] != DBNull.Value)
                {
                    obj.StatementDtl_Statement_Ref = Convert.ToInt64(dr["StatementDtl_Statement_Ref"]);
                }

                if (dr["PremiumType_Name"] != DBNull.Value)
                {
                    obj.PremiumType_Name = Convert.ToString(dr["PremiumType_Name"]);
                }

                obj.isNew = false;
                newList.Add(obj);
            }
            dr.Close();
            conn.Close();
            return newList;
        }

        /// <summary>
        /// Uses the same procedure and parameter as SelectAllStatementDetails, but returns the raw
        /// result as a DataTable named after the procedure, with whatever columns it yields.
        /// </summary>
        public static System.Data.DataTable SelectAllStatementDetailsDT(Int64 StatementDtl_Statement_Ref)
        {
            System.Data.DataTable newDT = new System.Data.DataTable("SelectAllStatementDetails");
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand comm = new System.Data.SqlClient.SqlCommand("SelectAllStatementDetails", conn) { CommandType = System.Data.CommandType.StoredProcedure };
            comm.Parameters.AddWithValue("@StatementDtl_Statement_Ref", StatementDtl_Statement_Ref);
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(comm);
            conn.Open();
            // Fill leaves an already-open connection open, so it is the explicit Close after it
            // that releases the connection.
            da.Fill(newDT);
            conn.Close();
            return newDT;
        }

    }
}
