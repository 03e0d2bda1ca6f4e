/*
 * Moves document detail lines between SQL Server stored procedures and this class, in both
 * directions. Each static method builds its own connection from the "DefaultConnection" connection
 * string, runs one stored procedure, and closes the connection, so calls share no state and need
 * no set order. The insert writes a new line and puts the returned identity back on the passed
 * object. The update rewrites a line's editable fields by its ID. The select methods return typed
 * objects or DataTables for one document, one line, or one registration. FinalPrice, Return,
 * Stuff_Name and Stuff_Code are filled only when reading and are never sent on insert or update.
 */
using System;
using System.Web.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;

namespace QuameTia
{
    /// <summary>
    /// One line of a document, holding its own columns plus the item name and code that the select
    /// procedures return with it.
    /// </summary>
    public class DocumentDetails
    {
        /// <summary>
        /// Key of the line; zero on a new object until InsertStr_DocumentDtl copies in the value
        /// returned by the procedure.
        /// </summary>
        public long DocumentDtl_ID { get; set; }

        /// <summary>
        /// Owning document; SelectAllDocumentDetails filters on it, and UpdateStr_DocumentDtl does
        /// not send it, so an update cannot move a line to another document.
        /// </summary>
        public long DocumentDtl_Document_Ref { get; set; }

        /// <summary>
        /// Nullable references are sent as DBNull when null, and reads leave them null when the
        /// column is NULL.
        /// </summary>
        public long? DocumentDtl_Storage_Ref { get; set; }

        public long? DocumentDtl_DocumentDtl_Ref { get; set; }

        public long? DocumentDtl_OrderDtl_Ref { get; set; }

        public long DocumentDtl_Stuff_Ref { get; set; }

        /// <summary>
        /// Whole-number quantity; a NULL column on read leaves it at 0.
        /// </summary>
        public int DocumentDtl_Count { get; set; }

        public decimal DocumentDtl_UnitPrice { get; set; }

        public decimal DocumentDtl_Discount { get; set; }

        public string DocumentDtl_Description { get; set; }

        public int DocumentDtl_AddedTax { get; set; }

        /// <summary>
        /// Read-only here: it is filled from the procedure results and never passed to the insert
        /// or update procedures.
        /// </summary>
        public decimal DocumentDtl_FinalPrice { get; set; }

        /// <summary>
        /// Filled only by the select methods; neither write method sends it.
        /// </summary>
        public int DocumentDtl_Return { get; set; }

        /// <summary>
        /// Comes from the select procedures' result set and is not stored through this class.
        /// </summary>
        public string Stuff_Name { get; set; }

        public string Stuff_Code { get; set; }

        /// <summary>
        /// SelectAllDocumentDetails sets this to false for every loaded row; no method in this
        /// class reads it.
        /// </summary>
        public bool isNew { get; set; }

        /// <summary>
        /// Callers must set DocumentDtl_Document_Ref and DocumentDtl_Stuff_Ref beforehand. After
        /// the call, the same object carries the new DocumentDtl_ID read from the procedure's
        /// return value.
        /// </summary>
        public static void InsertStr_DocumentDtl(ref DocumentDetails documentDetails, long? Year_ID = null)
        {
            SqlConnection myConn = new SqlConnection(
            ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand selectCmd = new SqlCommand("InsertStr_DocumentDtl", myConn);
            selectCmd.CommandType = CommandType.StoredProcedure;

            selectCmd.Parameters.AddWithValue("@DocumentDtl_Document_Ref", documentDetails.DocumentDtl_Document_Ref);
            // Casting to object first lets a null long? become a null reference, so ?? can swap in
            // DBNull.Value; without DBNull the parameter would not be sent at all.
            selectCmd.Parameters.AddWithValue("@DocumentDtl_Storage_Ref", (object)documentDetails.DocumentDtl_Storage_Ref ?? DBNull.Value);
            selectCmd.Parameters.AddWithValue("@DocumentDtl_DocumentDtl_Ref", (object)documentDetails.DocumentDtl_DocumentDtl_Ref ?? DBNull.Value);
            selectCmd.Parameters.AddWithValue("@DocumentDtl_OrderDtl_Ref", (object)documentDetails.DocumentDtl_OrderDtl_Ref ?? DBNull.Value);
            selectCmd.Parameters.AddWithValue("@DocumentDtl_Stuff_Ref", documentDetails.DocumentDtl_Stuff_Ref);
            selectCmd.Parameters.AddWithValue("@DocumentDtl_Count", documentDetails.DocumentDtl_Count);
            selectCmd.Parameters.AddWithValue("@DocumentDtl_UnitPrice", documentDetails.DocumentDtl_UnitPrice);
            selectCmd.Parameters.AddWithValue("@DocumentDtl_Discount", documentDetails.DocumentDtl_Discount);
            // A null description is stored as NULL, while an empty string is sent as given.
            selectCmd.Parameters.AddWithValue("@DocumentDtl_Description", (object)documentDetails.DocumentDtl_Description ?? DBNull.Value);
            selectCmd.Parameters.AddWithValue("@DocumentDtl_AddedTax", documentDetails.DocumentDtl_AddedTax);
            // Unlike the fields above, a null Year_ID is not mapped to DBNull.Value. ADO.NET
            // treats a parameter whose Value is null as not supplied, so the procedure's own
            // default for @Year_ID must cover that case.
            selectCmd.Parameters.AddWithValue("@Year_ID", Year_ID);

            // A ReturnValue parameter captures the integer the procedure hands back with RETURN,
            // and the code takes that as the new line's ID.
            SqlParameter outPutId = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            outPutId.Direction = ParameterDirection.ReturnValue;
            selectCmd.Parameters.Add(outPutId);
            myConn.Open();
            // The return value is filled in only after the command has run, so the ID is read
            // after this call and not before.
            selectCmd.ExecuteNonQuery();

            // If the procedure returned nothing usable, Convert.ToInt64 gives 0 for a null value.
            documentDetails.DocumentDtl_ID = Convert.ToInt64(outPutId.Value);

            myConn.Close();
        }

        /// <summary>
        /// Looks the row up by DocumentDtl_ID and overwrites storage, links, item, count, prices,
        /// description and tax with the object's values. Nulls are sent as NULL, so clearing a
        /// property clears the column.
        /// </summary>
        public static void UpdateStr_DocumentDtl(DocumentDetails documentDetail, long? Year_ID = null)
        {
            SqlConnection myConn = new SqlConnection(
            ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand selectCmd = new SqlCommand("UpdateStr_DocumentDtl", myConn);
            selectCmd.CommandType = CommandType.StoredProcedure;

            selectCmd.Parameters.AddWithValue("@DocumentDtl_ID", documentDetail.DocumentDtl_ID);
            selectCmd.Parameters.AddWithValue("@DocumentDtl_Storage_Ref", (object)documentDetail.DocumentDtl_Storage_Ref ?? DBNull.Value);
            selectCmd.Parameters.AddWithValue("@DocumentDtl_DocumentDtl_Ref", (object)documentDetail.DocumentDtl_DocumentDtl_Ref ?? DBNull.Value);
            selectCmd.Parameters.AddWithValue("@DocumentDtl_OrderDtl_Ref", (object)documentDetail.DocumentDtl_OrderDtl_Ref ?? DBNull.Value);
            selectCmd.Parameters.AddWithValue("@DocumentDtl_Stuff_Ref", documentDetail.DocumentDtl_Stuff_Ref);
            selectCmd.Parameters.AddWithValue("@DocumentDtl_Count", documentDetail.DocumentDtl_Count);
            selectCmd.Parameters.AddWithValue("@DocumentDtl_UnitPrice", documentDetail.DocumentDtl_UnitPrice);
            selectCmd.Parameters.AddWithValue("@DocumentDtl_Discount", documentDetail.DocumentDtl_Discount);
            selectCmd.Parameters.AddWithValue("@DocumentDtl_Description", (object)documentDetail.DocumentDtl_Description ?? DBNull.Value);
            selectCmd.Parameters.AddWithValue("@DocumentDtl_AddedTax", documentDetail.DocumentDtl_AddedTax);
            // The same null handling as in the insert applies here: a null Year_ID leaves @Year_ID
            // unsent.
            selectCmd.Parameters.AddWithValue("@Year_ID", Year_ID);

            myConn.Open();
            selectCmd.ExecuteNonQuery();

            myConn.Close();
        }

        /// <summary>
        /// Returns one object per row the procedure yields for the document, in the order the
        /// procedure returns them. If there are no rows, the list is empty, never null.
        /// </summary>
        public static List<DocumentDetails> SelectAllDocumentDetails(long DocumentDtl_Document_Ref)
        {
            List<DocumentDetails> documentDetaillist = new List<DocumentDetails>();
            SqlConnection myConn = new SqlConnection(
            ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand selectCmd = new SqlCommand("SelectAllDocumentDetails", myConn);
            selectCmd.CommandType = CommandType.StoredProcedure;

            selectCmd.Parameters.AddWithValue("@DocumentDtl_Document_Ref", DocumentDtl_Document_Ref);

            myConn.Open();

            // The reader keeps the connection busy until it is closed, which is why dr.Close comes
            // before myConn.Close below.
            SqlDataReader dr = selectCmd.ExecuteReader();

            while (dr.Read())
            {
                DocumentDetails documentDetail = new DocumentDetails();
                // Each column is checked for DBNull before conversion, so a NULL leaves the
                // property at its default (0, null or false). Every named column must be in the
                // result set, or the indexer throws IndexOutOfRangeException.
                if (dr["DocumentDtl_Return"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_Return = Convert.ToInt32(dr["DocumentDtl_Return"]);
                }
                if (dr["DocumentDtl_Count"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_Count = Convert.ToInt32(dr["DocumentDtl_Count"]);
                }
                if (dr["DocumentDtl_AddedTax"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_AddedTax = Convert.ToInt32(dr["DocumentDtl_AddedTax"]);
                }
                if (dr["DocumentDtl_UnitPrice"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_UnitPrice = Convert.ToDecimal(dr["DocumentDtl_UnitPrice"]);
                }
                if (dr["DocumentDtl_Discount"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_Discount = Convert.ToDecimal(dr["DocumentDtl_Discount"]);
                }
                if (dr["DocumentDtl_ID"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_ID = Convert.ToInt64(dr["DocumentDtl_ID"]);
                }
                if (dr["DocumentDtl_Document_Ref"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_Document_Ref = Convert.ToInt64(dr["DocumentDtl_Document_Ref"]);
                }
                if (dr["DocumentDtl_Storage_Ref"] != DBNull.Value)
                {
                    // Storage, parent-line and order-line links keep null when the column is NULL,
                    // unlike the non-nullable refs, which fall back to 0.
                    documentDetail.DocumentDtl_Storage_Ref = Convert.ToInt64(dr["DocumentDtl_Storage_Ref"]);
                }
                if (dr["DocumentDtl_DocumentDtl_Ref"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_DocumentDtl_Ref = Convert.ToInt64(dr["DocumentDtl_DocumentDtl_Ref"]);
                }
                if (dr["DocumentDtl_OrderDtl_Ref"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_OrderDtl_Ref = Convert.ToInt64(dr["DocumentDtl_OrderDtl_Ref"]);
                }
                if (dr["DocumentDtl_Stuff_Ref"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_Stuff_Ref = Convert.ToInt64(dr["DocumentDtl_Stuff_Ref"]);
                }
                if (dr["DocumentDtl_Description"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_Description = Convert.ToString(dr["DocumentDtl_Description"]);
                }
                if (dr["DocumentDtl_FinalPrice"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_FinalPrice = Convert.ToDecimal(dr["DocumentDtl_FinalPrice"]);
                }
                if (dr["Stuff_Name"] != DBNull.Value)
                {
                    documentDetail.Stuff_Name = Convert.ToString(dr["Stuff_Name"]);
                }
                if (dr["Stuff_Code"] != DBNull.Value)
                {
                    documentDetail.Stuff_Code = Convert.ToString(dr["Stuff_Code"]);
                }
                // Marks rows loaded from the database so they can be told apart from lines built
                // in memory.
                documentDetail.isNew = false;
                documentDetaillist.Add(documentDetail);
            }

            dr.Close();
            myConn.Close();

            return documentDetaillist;
        }

        /// <summary>
        /// Runs the same procedure as SelectAllDocumentDetails but returns the raw rows. Column
        /// names and types are whatever the procedure produces, with no DBNull handling.
        /// </summary>
        public static DataTable SelectAllDocumentDetailsDT(long DocumentDtl_Document_Ref)
        {
            DataTable dt = new DataTable("SelectAllDocumentDetails");
            SqlConnection myConn = new SqlConnection(
            ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand selectCmd = new SqlCommand("SelectAllDocumentDetails", myConn);
            selectCmd.CommandType = CommandType.StoredProcedure;

            selectCmd.Parameters.AddWithValue("@DocumentDtl_Document_Ref", DocumentDtl_Document_Ref);

            SqlDataAdapter a = new SqlDataAdapter(selectCmd);
            // Fill leaves a connection open if it found it open, so the explicit Close below is
            // needed after this explicit Open.
            myConn.Open();

            a.Fill(dt);

            myConn.Close();

            return dt;
        }

        /// <summary>
        /// Reads only the first row the procedure returns. When there is none, it returns a new
        /// object with default values (DocumentDtl_ID 0) instead of null.
        /// </summary>
        public static DocumentDetails SelectDocumentDetails(long DocumentDtl_ID)
        {
            DocumentDetails documentDetail = new DocumentDetails();
            SqlConnection myConn = new SqlConnection(
            ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand selectCmd = new SqlCommand("SelectDocumentDetails", myConn);
            selectCmd.CommandType = CommandType.StoredProcedure;

            selectCmd.Parameters.AddWithValue("@DocumentDtl_ID", DocumentDtl_ID);

            myConn.Open();

            SqlDataReader dr = selectCmd.ExecuteReader();

            // Uses if instead of while, so any further rows are ignored.
            if (dr.Read())
            {
                if (dr["DocumentDtl_Return"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_Return = Convert.ToInt32(dr["DocumentDtl_Return"]);
                }
                if (dr["DocumentDtl_Count"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_Count = Convert.ToInt32(dr["DocumentDtl_Count"]);
                }
                if (dr["DocumentDtl_AddedTax"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_AddedTax = Convert.ToInt32(dr["DocumentDtl_AddedTax"]);
                }
                if (dr["DocumentDtl_UnitPrice"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_UnitPrice = Convert.ToDecimal(dr["DocumentDtl_UnitPrice"]);
                }
                if (dr["DocumentDtl_Discount"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_Discount = Convert.ToDecimal(dr["DocumentDtl_Discount"]);
                }
                if (dr["DocumentDtl_ID"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_ID = Convert.ToInt64(dr["DocumentDtl_ID"]);
                }
                if (dr["DocumentDtl_Document_Ref"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_Document_Ref = Convert.ToInt64(dr["DocumentDtl_Document_Ref"]);
                }
                if (dr["DocumentDtl_Storage_Ref"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_Storage_Ref = Convert.ToInt64(dr["DocumentDtl_Storage_Ref"]);
                }
                if (dr["DocumentDtl_DocumentDtl_Ref"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_DocumentDtl_Ref = Convert.ToInt64(dr["DocumentDtl_DocumentDtl_Ref"]);
                }
                if (dr["DocumentDtl_OrderDtl_Ref"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_OrderDtl_Ref = Convert.ToInt64(dr["DocumentDtl_OrderDtl_Ref"]);
                }
                if (dr["DocumentDtl_Stuff_Ref"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_Stuff_Ref = Convert.ToInt64(dr["DocumentDtl_Stuff_Ref"]);
                }
                if (dr["DocumentDtl_Description"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_Description = Convert.ToString(dr["DocumentDtl_Description"]);
                }
                if (dr["DocumentDtl_FinalPrice"] != DBNull.Value)
                {
                    documentDetail.DocumentDtl_FinalPrice = Convert.ToDecimal(dr["DocumentDtl_FinalPrice"]);
                }
                if (dr["Stuff_Name"] != DBNull.Value)
                {
                    documentDetail.Stuff_Name = Convert.ToString(dr["Stuff_Name"]);
                }
                if (dr["Stuff_Code"] != DBNull.Value)
                {
                    documentDetail.Stuff_Code = Convert.ToString(dr["Stuff_Code"]);
                }
            }

            dr.Close();
            myConn.Close();

            return documentDetail;
        }
        /// <summary>
        /// Returns the raw detail rows the procedure gives for one registration, as a DataTable
        /// named after that procedure. No rows produce an empty table.
        /// </summary>
        public static DataTable SelectRegistrationDocumentDetailsDT(long Registration_ID)
        {
            DataTable dt = new DataTable("SelectRegistrationDocumentDetails");
            SqlConnection myConn = new SqlConnection(
            ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand selectCmd = new SqlCommand("SelectRegistrationDocumentDetails", myConn);
            selectCmd.CommandType = CommandType.StoredProcedure;

            // The only filter is the registration key; any link between registrations and document
            // lines is resolved inside the procedure.
            selectCmd.Parameters.AddWithValue("@Registration_ID", Registration_ID);

            SqlDataAdapter a = new SqlDataAdapter(selectCmd);
            myConn.Open();

            a.Fill(dt);

            myConn.Close();

            return dt;
        }
    }
}
