/*
 * Reads workbook ID-and-name pairs through three stored procedures that share the same row
 * mapping. Each method opens a connection from "DefaultConnection", streams rows into a new list
 * and closes the connection. The two cheque variants differ from the plain listing only in the
 * procedure name and the @WorkBook_ID argument they pass.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    public class Csh_WorkBook
    {
        #region [ Properties ]

        public Int64 WorkBook_ID { get; set; }
        public string WorkBook_Name { get; set; }

        #endregion

        #region [ Select Methods ]

        /// <summary>
        /// Returns every row the procedure yields, or an empty list when there are none.
        /// </summary>
        public static List<Csh_WorkBook> SelectAllCsh_WorkBook()
        {
            List<Csh_WorkBook> list = new List<Csh_WorkBook>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllCsh_WorkBook", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            conn.Open();
            SqlDataReader DataReader = cmd.ExecuteReader();
            while (DataReader.Read())
            {
                Csh_WorkBook workBook = new Csh_WorkBook();
                if (DataReader["WorkBook_ID"] != DBNull.Value)
                    workBook.WorkBook_ID = Convert.ToInt64(DataReader["WorkBook_ID"]);
                // A NULL name leaves WorkBook_Name null rather than an empty string, so code
                // displaying it must allow for null.
                if (DataReader["WorkBook_Name"] != DBNull.Value)
                    workBook.WorkBook_Name = Convert.ToString(DataReader["WorkBook_Name"]);
                list.Add(workBook);
            }
            DataReader.Close();
            conn.Close();
            return list;
        }

        /// <summary>
        /// The WorkBook_ID argument is passed unchanged to the procedure, which alone decides which
        /// rows come back; each row is mapped to the same two fields as the plain listing.
        /// </summary>
        public static List<Csh_WorkBook> SelectAllCsh_WorkBookExportCheque(Int64 WorkBook_ID)
        {
            List<Csh_WorkBook> list = new List<Csh_WorkBook>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllCsh_WorkBookExportCheque", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@WorkBook_ID", WorkBook_ID);
            conn.Open();
            SqlDataReader DataReader = cmd.ExecuteReader();
            while (DataReader.Read())
            {
                Csh_WorkBook workBook = new Csh_WorkBook();
                if (DataReader["WorkBook_ID"] != DBNull.Value)
                    workBook.WorkBook_ID = Convert.ToInt64(DataReader["WorkBook_ID"]);
                if (DataReader["WorkBook_Name"] != DBNull.Value)
                    workBook.WorkBook_Name = Convert.ToString(DataReader["WorkBook_Name"]);
                list.Add(workBook);
            }
            DataReader.Close();
            conn.Close();
            return list;
        }

        /// <summary>
        /// Same flow as the export variant, differing only in the procedure called.
        /// </summary>
        public static List<Csh_WorkBook> SelectAllCsh_WorkBookImportCheque(Int64 WorkBook_ID)
        {
            List<Csh_WorkBook> list = new List<Csh_WorkBook>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllCsh_WorkBookImportCheque", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@WorkBook_ID", WorkBook_ID);
            conn.Open();
            SqlDataReader DataReader = cmd.ExecuteReader();
            while (DataReader.Read())
            {
                Csh_WorkBook workBook = new Csh_WorkBook();
                if (DataReader["WorkBook_ID"] != DBNull.Value)
                    workBook.WorkBook_ID = Convert.ToInt64(DataReader["WorkBook_ID"]);
                if (DataReader["WorkBook_Name"] != DBNull.Value)
                    workBook.WorkBook_Name = Convert.ToString(DataReader["WorkBook_Name"]);
                list.Add(workBook);
            }
            DataReader.Close();
            conn.Close();
            return list;
        }

        #endregion
    }
}
