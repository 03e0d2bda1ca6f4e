/*
 * Reads and writes accounting document records through SQL Server stored procedures. Each static
 * method creates its own SqlConnection from the "DefaultConnection" connection string and calls
 * the one procedure whose name matches the method. It fills parameters from its arguments or from
 * an Acc_Document instance, runs the call, and closes the connection. Select methods copy result
 * columns into new Acc_Document instances and skip DBNull values, so those properties keep their
 * CLR defaults. Paging uses two calls: SelectAllAcc_Document returns a page of rows, and
 * SelectAllAcc_DocumentCount returns the total for the same filters. The two insert methods write
 * the procedure's return value back into Document_ID.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Data;

namespace QuameTia
{
    /// <summary>
    /// The same type serves as the parameter bag for inserts and updates and as the row shape for
    /// selects. No instance state is shared between the static methods; each call stands alone.
    /// </summary>
    public class Acc_Document
    {
        /// <summary>Document_Type: 0 a temporary voucher.</summary>
        public enum TypeEnum { Temporary = 0 }
        /// <summary>
        /// Returns the raw ExecuteNonQuery result, which ADO.NET gives as the server's affected-row
        /// count, or -1 when the server reports no count. This method does not call
        /// CanDeleteDocument, so any check before deleting is up to the caller.
        /// </summary>
        public static int DeleteAcc_Document(
            long Document_ID)
        {
            // ConnectionStrings returns null for an unknown name, so a missing "DefaultConnection"
            // entry ends in a NullReferenceException here, before any SQL is sent.
            SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand sqlcmd = new SqlCommand("DeleteAcc_Document", sqlcon);
            sqlcmd.CommandType = CommandType.StoredProcedure;

            // AddWithValue infers the SQL type from the CLR type, so a long becomes a BigInt
            // parameter.
            sqlcmd.Parameters.AddWithValue("@Document_ID", Document_ID);

            sqlcon.Open();

            int i = sqlcmd.ExecuteNonQuery();

            sqlcon.Close();

            return i;
        }

        /// <summary>
        /// Sends the company, branch, user, year, year number, date, description, the three flags
        /// and the type. It does not send Document_Number, Document_TurningNo, Debt or Demand, so
        /// any values for those are set by the procedure, not by this call. The new key comes back
        /// through the ref argument's Document_ID.
        /// </summary>
        public static void InsertAcc_Document(
            ref Acc_Document document)
        {
            SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand sqlcmd = new SqlCommand("InsertAcc_Document", sqlcon);
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@Document_Company_Ref", document.Document_Company_Ref);
            sqlcmd.Parameters.AddWithValue("@Document_Branch_Ref", document.Document_Branch_Ref);
            sqlcmd.Parameters.AddWithValue("@Document_User_Ref", document.Document_User_Ref);
            sqlcmd.Parameters.AddWithValue("@Document_Year_Ref", document.Document_Year_Ref);
            sqlcmd.Parameters.AddWithValue("@Document_Year_No", document.Document_Year_No);
            sqlcmd.Parameters.AddWithValue("@Document_Date", document.Document_Date);
            sqlcmd.Parameters.AddWithValue("@Document_Des", document.Document_Des);
            sqlcmd.Parameters.AddWithValue("@Document_Archive", document.Document_Archive);
            sqlcmd.Parameters.AddWithValue("@Document_Cancel", document.Document_Cancel);
            sqlcmd.Parameters.AddWithValue("@Document_Control", document.Document_Control);
            sqlcmd.Parameters.AddWithValue("@Document_Type", document.Document_Type);

            // A ReturnValue parameter holds the integer from the procedure's RETURN statement. SQL
            // Server returns 0 when the procedure has no explicit RETURN, and in that case
            // Document_ID ends up as 0.
            SqlParameter outputIdParam = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt)
            {
                Direction = ParameterDirection.ReturnValue
            };
            // The return parameter must be in the collection before execution, or the value is
            // never captured.
            sqlcmd.Parameters.Add(outputIdParam);
            sqlcon.Open();

            sqlcmd.ExecuteNonQuery();

            // Return values are only filled in after the command finishes, so this read has to
            // follow ExecuteNonQuery.
            document.Document_ID = Convert.ToInt64(outputIdParam.Value);

            sqlcon.Close();
        }

        /// <summary>
        /// Works like InsertAcc_Document, but sends a caller-chosen Document_Number. It does not
        /// send description, flags or type. Set Document_Number on the instance before calling, and
        /// read the new Document_ID from it afterwards.
        /// </summary>
        public static void InsertAcc_DocumentNumber(
            ref Acc_Document document)
        {
            SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand sqlcmd = new SqlCommand("InsertAcc_DocumentNumber", sqlcon);
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@Document_Company_Ref", document.Document_Company_Ref);
            sqlcmd.Parameters.AddWithValue("@Document_Branch_Ref", document.Document_Branch_Ref);
            sqlcmd.Parameters.AddWithValue("@Document_User_Ref", document.Document_User_Ref);
            sqlcmd.Parameters.AddWithValue("@Document_Year_Ref", document.Document_Year_Ref);
            sqlcmd.Parameters.AddWithValue("@Document_Year_No", document.Document_Year_No);
            sqlcmd.Parameters.AddWithValue("@Document_Date", document.Document_Date);
            sqlcmd.Parameters.AddWithValue("@Document_Number", document.Document_Number);

            SqlParameter outputIdParam = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt)
            {
                Direction = ParameterDirection.ReturnValue
            };
            sqlcmd.Parameters.Add(outputIdParam);
            sqlcon.Open();

            sqlcmd.ExecuteNonQuery();

            document.Document_ID = Convert.ToInt64(outputIdParam.Value);

            sqlcon.Close();
        }

        /// <summary>
        /// Always returns an instance, even when no row matches. In that case every property keeps
        /// its default, for example Document_ID stays 0 and Document_Des stays null, so callers
        /// must check the key instead of testing for null. Only the first row is read.
        /// </summary>
        public static Acc_Document SelectAcc_Document(
            long Document_ID)
        {
            Acc_Document item = new Acc_Document();

            SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand sqlcmd = new SqlCommand("SelectAcc_Document", sqlcon);
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@Document_ID", Document_ID);


            sqlcon.Open();
            SqlDataReader dr = sqlcmd.ExecuteReader();

            if (dr.Read())
            {
                // The name indexer throws IndexOutOfRangeException if a column is missing, so the
                // procedure's result must include every column named below. A DBNull value leaves
                // the property untouched.
                if (dr["Document_Debt"] != DBNull.Value) { item.Document_Debt = Convert.ToDecimal(dr["Document_Debt"]); }
                if (dr["Document_Demand"] != DBNull.Value) { item.Document_Demand = Convert.ToDecimal(dr["Document_Demand"]); }
                // Convert.ToInt32 throws OverflowException if the stored number does not fit in an
                // int, for example a value of 3000000000.
                if (dr["Document_Number"] != DBNull.Value) { item.Document_Number = Convert.ToInt32(dr["Document_Number"]); }
                if (dr["Document_Type"] != DBNull.Value) { item.Document_Type = Convert.ToInt32(dr["Document_Type"]); }
                if (dr["Document_TurningNo"] != DBNull.Value) { item.Document_TurningNo = Convert.ToInt32(dr["Document_TurningNo"]); }
                if (dr["Document_Date"] != DBNull.Value) { item.Document_Date = Convert.ToDateTime(dr["Document_Date"]); }
                if (dr["Document_Archive"] != DBNull.Value) { item.Document_Archive = Convert.ToBoolean(dr["Document_Archive"]); }
                if (dr["Document_Cancel"] != DBNull.Value) { item.Document_Cancel = Convert.ToBoolean(dr["Document_Cancel"]); }
                if (dr["Document_Control"] != DBNull.Value) { item.Document_Control = Convert.ToBoolean(dr["Document_Control"]); }
                // The key comes from the row itself, so the returned Document_ID matches the
                // argument only when a row was found.
                if (dr["Document_ID"] != DBNull.Value) { item.Document_ID = Convert.ToInt64(dr["Document_ID"]); }
                if (dr["Document_Company_Ref"] != DBNull.Value) { item.Document_Company_Ref = Convert.ToInt64(dr["Document_Company_Ref"]); }
                if (dr["Document_Branch_Ref"] != DBNull.Value) { item.Document_Branch_Ref = Convert.ToInt64(dr["Document_Branch_Ref"]); }
                if (dr["Document_User_Ref"] != DBNull.Value) { item.Document_User_Ref = Convert.ToInt64(dr["Document_User_Ref"]); }
                if (dr["Document_Year_Ref"] != DBNull.Value) { item.Document_Year_Ref = Convert.ToInt64(dr["Document_Year_Ref"]); }
                if (dr["Document_Year_No"] != DBNull.Value) { item.Document_Year_No = Convert.ToInt64(dr["Document_Year_No"]); }
                if (dr["Document_Des"] != DBNull.Value) { item.Document_Des = dr["Document_Des"].ToString(); }
            }

            dr.Close();
            sqlcon.Close();

            return item;
        }

        /// <summary>
        /// PageNo and RowCount go to the procedure unchanged; whether pages start at 0 or 1 is
        /// decided there. The Row column is mapped only in this method, so callers can use it as
        /// the row's position in the full filtered list.
        /// </summary>
        public static List<Acc_Document> SelectAllAcc_Document(
            int PageNo,
            int RowCount,

            long Document_Company_Ref,
            long Document_Year_Ref,
            long? Document_Branch_Ref = null,
            string Keyword = "")
        {
            List<Acc_Document> coll = new List<Acc_Document>();

            SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand sqlcmd = new SqlCommand("SelectAllAcc_Document", sqlcon);

            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@Document_Company_Ref", Document_Company_Ref);
            sqlcmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            // When no branch is given, the parameter is left out entirely, so the procedure's own
            // default applies. Keyword is different: it is always sent, as "" by default.
            if (Document_Branch_Ref != null)
            {
                sqlcmd.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref);
            }

            sqlcmd.Parameters.AddWithValue("@Keyword", Keyword);

            sqlcmd.Parameters.AddWithValue("@PageNo", PageNo);
            sqlcmd.Parameters.AddWithValue("@RowCount", RowCount);

            sqlcon.Open();
            SqlDataReader dr = sqlcmd.ExecuteReader();

            while (dr.Read())
            {
                // A fresh instance per row, so no value carries over when a later row has DBNull
                // in a column.
                Acc_Document item = new Acc_Document();

                if (dr["Document_Debt"] != DBNull.Value) { item.Document_Debt = Convert.ToDecimal(dr["Document_Debt"]); }
                if (dr["Document_Demand"] != DBNull.Value) { item.Document_Demand = Convert.ToDecimal(dr["Document_Demand"]); }
                if (dr["Document_Number"] != DBNull.Value) { item.Document_Number = Convert.ToInt32(dr["Document_Number"]); }
                if (dr["Document_Type"] != DBNull.Value) { item.Document_Type = Convert.ToInt32(dr["Document_Type"]); }
                if (dr["Document_TurningNo"] != DBNull.Value) { item.Document_TurningNo = Convert.ToInt32(dr["Document_TurningNo"]); }
                if (dr["Document_Date"] != DBNull.Value) { item.Document_Date = Convert.ToDateTime(dr["Document_Date"]); }
                if (dr["Document_Archive"] != DBNull.Value) { item.Document_Archive = Convert.ToBoolean(dr["Document_Archive"]); }
                if (dr["Document_Cancel"] != DBNull.Value) { item.Document_Cancel = Convert.ToBoolean(dr["Document_Cancel"]); }
                if (dr["Document_Control"] != DBNull.Value) { item.Document_Control = Convert.ToBoolean(dr["Document_Control"]); }
                if (dr["Document_ID"] != DBNull.Value) { item.Document_ID = Convert.ToInt64(dr["Document_ID"]); }
                if (dr["Document_Company_Ref"] != DBNull.Value) { item.Document_Company_Ref = Convert.ToInt64(dr["Document_Company_Ref"]); }
                if (dr["Document_Branch_Ref"] != DBNull.Value) { item.Document_Branch_Ref = Convert.ToInt64(dr["Document_Branch_Ref"]); }
                if (dr["Document_User_Ref"] != DBNull.Value) { item.Document_User_Ref = Convert.ToInt64(dr["Document_User_Ref"]); }
                if (dr["Document_Year_Ref"] != DBNull.Value) { item.Document_Year_Ref = Convert.ToInt64(dr["Document_Year_Ref"]); }
                if (dr["Document_Year_No"] != DBNull.Value) { item.Document_Year_No = Convert.ToInt64(dr["Document_Year_No"]); }
                if (dr["Document_Des"] != DBNull.Value) { item.Document_Des = dr["Document_Des"].ToString(); }
                // Only this select maps Row. Instances from other methods leave Row at 0.
                if (dr["Row"] != DBNull.Value) { item.Row = Convert.ToInt64(dr["Row"]); }
                
                coll.Add(item);
            }

            dr.Close();
            sqlcon.Close();

            return coll;
        }

        /// <summary>
        /// Takes the same company, year, branch and keyword filters as SelectAllAcc_Document,
        /// without paging, so the two results agree. Example: a count of 45 with RowCount 20 means
        /// pages of 20, 20 and 5.
        /// </summary>
        public static int SelectAllAcc_DocumentCount(
            long Document_Company_Ref,
            long Document_Year_Ref,
            long? Document_Branch_Ref = null,
            string Keyword = "")
        {
            int rowcount = 0;

            SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand sqlcmd = new SqlCommand("SelectAllAcc_DocumentCount", sqlcon);

            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@Document_Company_Ref", Document_Company_Ref);
            sqlcmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            if (Document_Branch_Ref != null)
            {
                sqlcmd.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref);
            }

            sqlcmd.Parameters.AddWithValue("@Keyword", Keyword);

            sqlcon.Open();
            SqlDataReader dr = sqlcmd.ExecuteReader();

            // Returns 0 when no row comes back. A NULL in the first column makes Convert.ToInt32
            // throw InvalidCastException instead.
            if (dr.Read())
            {
                rowcount = Convert.ToInt32(dr[0]);
            }

            dr.Close();
            sqlcon.Close();

            return rowcount;
        }

        /// <summary>
        /// Sends the key plus date, description, archive and cancel flags, type and turning number.
        /// Document_Control, Document_Number and the company, branch, user and year references are
        /// not sent, so this method cannot change them.
        /// </summary>
        public static void UpdateAcc_Document(
            Acc_Document document)
        {
            SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand sqlcmd = new SqlCommand("UpdateAcc_Document", sqlcon);
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@Document_ID", document.Document_ID);
            sqlcmd.Parameters.AddWithValue("@Document_Date", document.Document_Date);
            sqlcmd.Parameters.AddWithValue("@Document_Des", document.Document_Des);
            sqlcmd.Parameters.AddWithValue("@Document_Archive", document.Document_Archive);
            sqlcmd.Parameters.AddWithValue("@Document_Cancel", document.Document_Cancel);
            sqlcmd.Parameters.AddWithValue("@Document_Type", document.Document_Type);

            // Document_TurningNo is sent here even though neither insert method sends it, so this
            // is the place where a caller can set it.
            sqlcmd.Parameters.AddWithValue("@Document_TurningNo", document.Document_TurningNo);

            sqlcon.Open();

            sqlcmd.ExecuteNonQuery();

            sqlcon.Close();
        }

        /// <summary>
        /// Finds a document by its number within a year and company, plus a branch when one is
        /// given. As with SelectAcc_Document, a miss returns an empty instance with Document_ID 0,
        /// and Row is not mapped.
        /// </summary>
        public static Acc_Document SelectAcc_DocumentByNumber(
            long Document_Year_Ref,
            int Document_Number,
            long Document_Company_Ref,
            long? Document_Branch_Ref = null)
        {
            Acc_Document item = new Acc_Document();

            SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand sqlcmd = new SqlCommand("SelectAcc_DocumentByNumber", sqlcon);
            sqlcmd.CommandType = CommandType.StoredProcedure;

            // The procedure binds parameters by name, so their order in the collection does not
            // matter.
            sqlcmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            sqlcmd.Parameters.AddWithValue("@Document_Number", Document_Number);
            sqlcmd.Parameters.AddWithValue("@Document_Company_Ref", Document_Company_Ref);
            if (Document_Branch_Ref != null)
            {
                sqlcmd.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref);
            }

            sqlcon.Open();
            SqlDataReader dr = sqlcmd.ExecuteReader();

            if (dr.Read())
            {
                if (dr["Document_Date"] != DBNull.Value) { item.Document_Date = Convert.ToDateTime(dr["Document_Date"]); }
                if (dr["Document_Number"] != DBNull.Value) { item.Document_Number = Convert.ToInt32(dr["Document_Number"]); }
                if (dr["Document_Type"] != DBNull.Value) { item.Document_Type = Convert.ToInt32(dr["Document_Type"]); }
                if (dr["Document_TurningNo"] != DBNull.Value) { item.Document_TurningNo = Convert.ToInt32(dr["Document_TurningNo"]); }
                if (dr["Document_Debt"] != DBNull.Value) { item.Document_Debt = Convert.ToDecimal(dr["Document_Debt"]); }
                if (dr["Document_Demand"] != DBNull.Value) { item.Document_Demand = Convert.ToDecimal(dr["Document_Demand"]); }
                if (dr["Document_Archive"] != DBNull.Value) { item.Document_Archive = Convert.ToBoolean(dr["Document_Archive"]); }
                if (dr["Document_Cancel"] != DBNull.Value) { item.Document_Cancel = Convert.ToBoolean(dr["Document_Cancel"]); }
                if (dr["Document_Control"] != DBNull.Value) { item.Document_Control = Convert.ToBoolean(dr["Document_Control"]); }
                if (dr["Document_ID"] != DBNull.Value) { item.Document_ID = Convert.ToInt64(dr["Document_ID"]); }
                if (dr["Document_Company_Ref"] != DBNull.Value) { item.Document_Company_Ref = Convert.ToInt64(dr["Document_Company_Ref"]); }
                if (dr["Document_Branch_Ref"] != DBNull.Value) { item.Document_Branch_Ref = Convert.ToInt64(dr["Document_Branch_Ref"]); }
                if (dr["Document_User_Ref"] != DBNull.Value) { item.Document_User_Ref = Convert.ToInt64(dr["Document_User_Ref"]); }
                if (dr["Document_Year_Ref"] != DBNull.Value) { item.Document_Year_Ref = Convert.ToInt64(dr["Document_Year_Ref"]); }
                if (dr["Document_Year_No"] != DBNull.Value) { item.Document_Year_No = Convert.ToInt64(dr["Document_Year_No"]); }
                if (dr["Document_Des"] != DBNull.Value) { item.Document_Des = dr["Document_Des"].ToString(); }
            }

            dr.Close();
            sqlcon.Close();

            return item;
        }

        /// <summary>
        /// Changes only the archive flag of one document and leaves every other column to the
        /// procedure.
        /// </summary>
        public static void UpdateAcc_Document_Archive(
            long Document_ID,
            bool Document_Archive)
        {
            SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand sqlcmd = new SqlCommand("UpdateAcc_Document_Archive", sqlcon);
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@Document_ID", Document_ID);
            sqlcmd.Parameters.AddWithValue("@Document_Archive", Document_Archive);

            sqlcon.Open();

            sqlcmd.ExecuteNonQuery();

            sqlcon.Close();
        }

        /// <summary>
        /// Changes only the cancel flag. The same flag is also written by UpdateAcc_Document.
        /// </summary>
        public static void UpdateAcc_Document_Cancel(
            long Document_ID,
            bool Document_Cancel)
        {
            SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand sqlcmd = new SqlCommand("UpdateAcc_Document_Cancel", sqlcon);
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@Document_ID", Document_ID);
            sqlcmd.Parameters.AddWithValue("@Document_Cancel", Document_Cancel);

            sqlcon.Open();

            sqlcmd.ExecuteNonQuery();

            sqlcon.Close();
        }

        /// <summary>
        /// The only method here that writes Document_Control after insert, because
        /// UpdateAcc_Document does not send it.
        /// </summary>
        public static void UpdateAcc_Document_Control(
            long Document_ID,
            bool Document_Control)
        {
            SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand sqlcmd = new SqlCommand("UpdateAcc_Document_Control", sqlcon);
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@Document_ID", Document_ID);
            sqlcmd.Parameters.AddWithValue("@Document_Control", Document_Control);

            sqlcon.Open();

            sqlcmd.ExecuteNonQuery();

            sqlcon.Close();
        }

        /// <summary>
        /// Reads the first column of the first row as the earliest document date for the year,
        /// company and optional branch.
        /// </summary>
        public static DateTime SelectAcc_DocumentMinDate(
            long Document_Year_Ref,
            long Document_Company_Ref,
            long? Document_Branch_Ref = null)
        {
            // The current local time is returned only when the procedure sends back no row at all.
            DateTime datetime = DateTime.Now;

            SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand sqlcmd = new SqlCommand("SelectAcc_DocumentMinDate", sqlcon);
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            sqlcmd.Parameters.AddWithValue("@Document_Company_Ref", Document_Company_Ref);
            if (Document_Branch_Ref != null)
            {
                sqlcmd.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref);
            }

            sqlcon.Open();
            SqlDataReader dr = sqlcmd.ExecuteReader();

            // If a row comes back with a NULL first column, Convert.ToDateTime throws
            // InvalidCastException, so the DateTime.Now fallback does not cover that case.
            if (dr.Read())
            {
                datetime =
                    Convert.ToDateTime(dr[0]);
            }

            dr.Close();
            sqlcon.Close();

            return datetime;
        }

        /// <summary>
        /// Mirrors SelectAcc_DocumentMinDate with the same filters and fallback, but returns the
        /// latest date. The NULL-column case throws here too.
        /// </summary>
        public static DateTime SelectAcc_DocumentMaxDate(
            long Document_Year_Ref,
            long Document_Company_Ref,
            long? Document_Branch_Ref = null)
        {
            DateTime datetime = DateTime.Now;

            SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand sqlcmd = new SqlCommand("SelectAcc_DocumentMaxDate", sqlcon);
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            sqlcmd.Parameters.AddWithValue("@Document_Company_Ref", Document_Company_Ref);
            if (Document_Branch_Ref != null)
            {
                sqlcmd.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref);
            }

            sqlcon.Open();
            SqlDataReader dr = sqlcmd.ExecuteReader();

            if (dr.Read())
            {
                datetime =
                    Convert.ToDateTime(dr[0]);
            }

            dr.Close();
            sqlcon.Close();

            return datetime;
        }

        /// <summary>
        /// Returns the first column of the first row as text. The meaning of the text is set by the
        /// procedure.
        /// </summary>
        public static string CanDeleteDocument(long Document_ID)
        {
            string result = "";

            SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand sqlcmd = new SqlCommand("CanDeleteDocument", sqlcon);
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@Document_ID", Document_ID);

            sqlcon.Open();
            SqlDataReader dr = sqlcmd.ExecuteReader();

            if (dr.Read())
            {
                // Convert.ToString turns DBNull into an empty string, so a NULL value and a
                // missing row both give "".
                result =
                    Convert.ToString(dr[0]);
            }

            dr.Close();
            sqlcon.Close();

            return result;
        }

        /// <summary>
        /// Runs the procedure over one company and year, plus a branch when given. It returns the
        /// first column of the first row as an int, or 0 when no row comes back.
        /// </summary>
        public static int SortAcc_Document(
            long Document_Company_Ref,
            long Document_Year_Ref,
            long? Document_Branch_Ref = null)
        {
            int i = 0;
            SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand sqlcmd = new SqlCommand("SortAcc_Document", sqlcon);
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@Document_Company_Ref", Document_Company_Ref);
            // The branch parameter is added before the year, unlike in the other methods.
            // Parameters bind by name, so the order has no effect.
            if (Document_Branch_Ref != null)
            {
                sqlcmd.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref);
            }
            sqlcmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);

            sqlcon.Open();
            SqlDataReader dr = sqlcmd.ExecuteReader();
            if (dr.Read())
            {
                i = Convert.ToInt32(dr[0]);
            }

            dr.Close();
            sqlcon.Close();
            return i;
        }

        /// <summary>
        /// Returns the raw result table instead of mapped objects. Only the year is required; each
        /// number and date bound is sent only when it has a value. Unlike the other filtered
        /// methods, no company parameter is sent here.
        /// </summary>
        public static DataTable SelectAllDocumentPrintDT(
            long Document_Year_Ref,
            long? Document_Branch_Ref = null,
            int? Document_NumberFrom = null,
            int? Document_NumberTo = null,
            DateTime? Document_DateFrom = null,
            DateTime? Document_DateTo = null)
        {
            // The table takes the procedure's name. Its columns are whatever the procedure
            // returns, with no mapping done here.
            DataTable dataTable = new DataTable("SelectAllDocumentPrint");

            SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand sqlcmd = new SqlCommand("SelectAllDocumentPrint", sqlcon);
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            if (Document_Branch_Ref != null)
            {
                sqlcmd.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref);
            }
            if (Document_NumberFrom != null)
            {
                sqlcmd.Parameters.AddWithValue("@Document_NumberFrom", Document_NumberFrom);
            }
            if (Document_NumberTo != null)
            {
                sqlcmd.Parameters.AddWithValue("@Document_NumberTo", Document_NumberTo);
            }
            if (Document_DateFrom != null)
            {
                sqlcmd.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom);
            }
            if (Document_DateTo != null)
            {
                sqlcmd.Parameters.AddWithValue("@Document_DateTo", Document_DateTo);
            }

            // The adapter wraps the command that already holds the parameters and connection, so
            // Fill uses the same filters.
            SqlDataAdapter sqlda = new SqlDataAdapter(sqlcmd);

            // Fill leaves an open connection open, so the explicit Close that follows is needed to
            // release it.
            sqlcon.Open();

            sqlda.Fill(dataTable);

            sqlcon.Close();

            return dataTable;
        }

        /// <summary>
        /// Passes a source and a destination document number within one company and year, plus a
        /// branch when given. The procedure decides what is copied. Nothing comes back to the
        /// caller.
        /// </summary>
        public static void CopyAcc_Document(
            int Document_NumberSource,
            int Document_NumberDestination,
            long Document_Company_Ref,
            long Document_Year_Ref,
            long? Document_Branch_Ref = null)
        {
            SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand sqlcmd = new SqlCommand("CopyAcc_Document", sqlcon);
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@Document_Company_Ref", Document_Company_Ref);
            if (Document_Branch_Ref != null)
            {
                sqlcmd.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref);
            }
            sqlcmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            // The source and destination numbers are ints, matching Document_Number, not the long
            // Document_ID.
            sqlcmd.Parameters.AddWithValue("@Document_NumberSource", Document_NumberSource);
            sqlcmd.Parameters.AddWithValue("@Document_NumberDestination", Document_NumberDestination);

            sqlcon.Open();

            sqlcmd.ExecuteNonQuery();

            sqlcon.Close();
        }

        #region Properties

        /// <summary>
        /// Filled by the inserts from the return value and by the selects from the row. It is 0 on
        /// a new instance and stays 0 when a lookup finds nothing.
        /// </summary>
        public long Document_ID { get; set; }

        public long Document_Company_Ref { get; set; }

        /// <summary>
        /// Nullable, and left null when the row's column is DBNull. The filtered methods take the
        /// same nullable form and omit the parameter when it is null.
        /// </summary>
        public long? Document_Branch_Ref { get; set; }

        /// <summary>
        /// Nullable, and sent by both inserts. No update method here changes it.
        /// </summary>
        public long? Document_User_Ref { get; set; }

        public long Document_Year_Ref { get; set; }

        /// <summary>
        /// Sent by both inserts, read by every single-row and list select, and never sent by an
        /// update.
        /// </summary>
        public long Document_Year_No { get; set; }

        /// <summary>
        /// Set by InsertAcc_DocumentNumber, used as a lookup key by SelectAcc_DocumentByNumber, and
        /// the unit of numbering for CopyAcc_Document.
        /// </summary>
        public int Document_Number { get; set; }

        /// <summary>
        /// Not nullable, so it stays DateTime.MinValue when a select leaves it unassigned.
        /// </summary>
        public DateTime Document_Date { get; set; }

        /// <summary>
        /// Stays null when a select reads DBNull or finds no row.
        /// </summary>
        public string Document_Des { get; set; }

        public Boolean Document_Archive { get; set; }

        public Boolean Document_Cancel { get; set; }

        /// <summary>
        /// Sent by InsertAcc_Document. After that it changes only through
        /// UpdateAcc_Document_Control.
        /// </summary>
        public Boolean Document_Control { get; set; }

        /// <summary>
        /// Kept as a plain Int32, not as TypeEnum, so any integer the procedures return is
        /// accepted.
        /// </summary>
        public Int32 Document_Type { get; set; }

        /// <summary>
        /// Nullable. It is sent only by UpdateAcc_Document and read by the three single- and
        /// multi-row selects.
        /// </summary>
        public Int32? Document_TurningNo { get; set; }

        /// <summary>
        /// Only ever read from results; no insert or update here sends Debt.
        /// </summary>
        public Decimal Document_Debt { get; set; }

        /// <summary>
        /// Like Document_Debt, filled only by selects and never written back.
        /// </summary>
        public Decimal Document_Demand { get; set; }

        /// <summary>
        /// Set only by SelectAllAcc_Document from the procedure's "Row" column.
        /// </summary>
        public long Row { get; set; }

        #endregion
    }
}
