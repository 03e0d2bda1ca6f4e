/*
 * Reads statements for a branch and customer, and returns a single statement as a DataTable.
 * SelectAllStatements calls its stored procedure with both keys, copies each returned column onto
 * a new Statements object and returns the list. SelectStatementsDT runs SelectStatements for one
 * Statement_ID and fills a DataTable with the result. Neither method keeps state; each opens and
 * closes its own connection from the DefaultConnection string.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Statements
    {

        public Int64 Statement_ID { get; set; }

        public Int64 Statement_Branch_Ref { get; set; }

        public Int64 Statement_Customer_Ref { get; set; }

        public Int64 Statement_EmployType_Ref { get; set; }

        public Boolean Statement_IsAssure { get; set; }

        public Int32 Statement_AssureType { get; set; }

        public String Statement_AssureName { get; set; }

        /// <summary>
        /// The only nullable property: a NULL Statement_Assure_Ref leaves it null, whereas the
        /// other reference IDs fall back to 0.
        /// </summary>
        public Nullable<Int64> Statement_Assure_Ref { get; set; }

        public Int32 Statement_Number { get; set; }

        /// <summary>
        /// A NULL date column leaves DateTime.MinValue here rather than null, and the same applies
        /// to Statement_ToDate.
        /// </summary>
        public DateTime Statement_FromDate { get; set; }

        public DateTime Statement_ToDate { get; set; }

        public String Statement_Des { get; set; }

        public String EmployType_Name { get; set; }

        public String Assure_Name { get; set; }

        /// <summary>
        /// Both keys are required and always sent, so this method cannot return all statements. A
        /// branch and customer pair with no statements returns an empty list.
        /// </summary>
        public static System.Collections.Generic.List<Statements> SelectAllStatements(Int64 Statement_Branch_Ref, Int64 Statement_Customer_Ref)
        {
            System.Collections.Generic.List<Statements> newList = new System.Collections.Generic.List<Statements>();
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand comm = new System.Data.SqlClient.SqlCommand("SelectAllStatements", conn) { CommandType = System.Data.CommandType.StoredProcedure };
            comm.Parameters.AddWithValue("@Statement_Branch_Ref", Statement_Branch_Ref);
            comm.Parameters.AddWithValue("@Statement_Customer_Ref", Statement_Customer_Ref);


            conn.Open();
            System.Data.SqlClient.SqlDataReader dr = comm.ExecuteReader();
            while (dr.Read())
            {
                Statements obj = new Statements();

                // Columns are read by name, so their order in the result set does not matter. Each
                // one must still exist in the result set, or the reader's indexer throws.
                if (dr["Statement_AssureType"] != DBNull.Value)
                {
                    obj.Statement_AssureType = Convert.ToInt32(dr["Statement_AssureType"]);
                }

                if (dr["Statement_Number"] != DBNull.Value)
                {
                    obj.Statement_Number = Convert.ToInt32(dr["Statement_Number"]);
                }

                if (dr["Statement_FromDate"] != DBNull.Value)
                {
                    // The value is taken as the reader returns it; no time-zone adjustment is
                    // applied here.
                    obj.Statement_FromDate = Convert.ToDateTime(dr["Statement_FromDate"]);
                }

                if (dr["Statement_ToDate"] != DBNull.Value)
                {
                    obj.Statement_ToDate = Convert.ToDateTime(dr["Statement_ToDate"]);
                }

                if (dr["Statement_IsAssure"] != DBNull.Value)
                {
                    obj.Statement_IsAssure = Convert.ToBoolean(dr["Statement_IsAssure"]);
                }

                if (dr["Statement_ID"] != DBNull.Value)
                {
                    obj.Statement_ID = Convert.ToInt64(dr["Statement_ID"]);
                }

                if (dr["Statement_Branch_Ref"] != DBNull.Value)
                {
                    obj.Statement_Branch_Ref = Convert.ToInt64(dr["Statement_Branch_Ref"]);
                }

                if (dr["Statement_Customer_Ref"] != DBNull.Value)
                {
                    obj.Statement_Customer_Ref = Convert.ToInt64(dr["Statement_Customer_Ref"]);
                }

                if (dr["Statement_EmployType_Ref"] != DBNull.Value)
                {
                    obj.Statement_EmployType_Ref = Convert.ToInt64(dr["Statement_EmployType_Ref"]);
                }

                if (dr["Statement_Assure_Ref"] != DBNull.Value)
                {
                    obj.Statement_Assure_Ref = Convert.ToInt64(dr["Statement_Assure_Ref"]);
                }

                if (dr["Statement_AssureName"] != DBNull.Value)
                {
                    obj.Statement_AssureName = Convert.ToString(dr["Statement_AssureName"]);
                }

                if (dr["Statement_Des"] != DBNull.Value)
                {
                    obj.Statement_Des = Convert.ToString(dr["Statement_Des"]);
                }

                if (dr["EmployType_Name"] != DBNull.Value)
                {
                    obj.EmployType_Name = Convert.ToString(dr["EmployType_Name"]);
                }

                if (dr["Assure_Name"] != DBNull.Value)
                {
                    obj.Assure_Name = Convert.ToString(dr["Assure_Name"]);
                }


                newList.Add(obj);
            }
            dr.Close();
            conn.Close();
            return newList;
        }

        public static System.Data.DataTable SelectStatementsDT(Int64 Statement_ID)
        {
            // The table is named after the procedure, and its columns come straight from the
            // result set, so callers index them by column name.
            System.Data.DataTable newDT = new System.Data.DataTable("SelectStatements");
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand comm = new System.Data.SqlClient.SqlCommand("SelectStatements", conn) { CommandType = System.Data.CommandType.StoredProcedure };
            comm.Parameters.AddWithValue("@Statement_ID", Statement_ID);
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(comm);
            conn.Open();
            // The connection was opened explicitly, so Fill leaves it open, and the Close below is
            // what releases it.
            da.Fill(newDT);
            conn.Close();
            return newDT;
        }

    }
}
