/*
 * Maps one document row between a SQL Server database and an in-memory object, and runs the stored
 * procedures and scalar functions that act on that row. Every static method builds its own
 * SqlConnection from the "DefaultConnection" connection string, adds its parameters by name, opens
 * the connection only around a single execute call and closes it before returning, so calls share
 * no connection or state. InsertStr_Document fills Document_ID from the procedure's return value.
 * That ID is then the key for update, delete, select, the Ok flag update and the two
 * scalar-function reads. The reader methods copy each non-NULL column into a fresh instance and
 * leave the property at its default otherwise.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    /// <summary>
    /// A property bag plus static data-access methods. Instances hold no connection, so an object
    /// filled by a reader method can be changed and passed straight to UpdateStr_Document.
    /// </summary>
    public class Str_Document
    {
        /// <summary>
        /// The primary key. InsertStr_Document never sends this value and overwrites it with the
        /// procedure's return value, while UpdateStr_Document uses it to pick the row. A single-row
        /// reader that finds no row leaves it at 0.
        /// </summary>
        public Int64 Document_ID { get; set; }
        /// <summary>
        /// These non-nullable references are always sent, so an unset one goes out as 0 rather than
        /// NULL; Document_DocumentKind_Ref behaves the same way.
        /// </summary>
        public Int64 Document_Branch_Ref { get; set; }
        public Int64 Document_Year_Ref { get; set; }
        /// <summary>
        /// The nullable references are optional links. A null here is sent to the procedures as a
        /// database NULL, and it is read back as null when the column is NULL.
        /// </summary>
        public Int64? Document_Storage_Ref { get; set; }
        public Int64 Document_DocumentKind_Ref { get; set; }
        public Int64? Document_Customer_Ref { get; set; }
        public Int64? Document_Department_Ref { get; set; }
        public Int64? Document_Term_Ref { get; set; }
        public Int64? Document_Registration_Ref { get; set; }
        public Int64? Document_WaitingList_Ref { get; set; }
        public Int64? Document_User_Ref { get; set; }
        public Int64? Document_Document_Ref { get; set; }
        public Int64? Document_Order_Ref { get; set; }
        /// <summary>
        /// AddWithValue infers a TinyInt parameter from Byte. On read, Convert.ToByte throws
        /// OverflowException for a column value above 255. Document_ReceiveType and
        /// Document_ReceiveStatus behave the same way.
        /// </summary>
        public Byte Document_Kind { get; set; }
        public Int64 Document_Number { get; set; }
        public Int64 Document_FNumber { get; set; }
        /// <summary>
        /// Not nullable, so an object that never had this set still holds DateTime.MinValue.
        /// AddWithValue types a DateTime as SqlDbType.DateTime, whose range does not reach that
        /// value, so Insert and Update fail for such an object.
        /// </summary>
        public DateTime Document_Date { get; set; }
        /// <summary>
        /// A null Description is sent as NULL, and a NULL column leaves the property null on read
        /// rather than an empty string; Document_TrackingCode follows the same rule.
        /// </summary>
        public String Document_Description { get; set; }
        public Boolean Document_Cancel { get; set; }
        public Boolean Document_Archive { get; set; }
        /// <summary>
        /// The money fields stay Decimal end to end: they are sent as Decimal parameters and read
        /// back with Convert.ToDecimal.
        /// </summary>
        public Decimal Document_Fare { get; set; }
        public Decimal Document_Prepayment { get; set; }
        public Decimal Document_Discount { get; set; }
        public Int32 Document_PercDiscount { get; set; }
        public Byte Document_ReceiveType { get; set; }
        public Byte Document_ReceiveStatus { get; set; }
        public String Document_TrackingCode { get; set; }
        /// <summary>
        /// Only SelectStr_Document reads this column. Neither Insert nor Update sends it, and the
        /// list readers and SelectStr_DocumentFirstStock leave it at 0. fncGetRemainDocument is a
        /// separate call that asks the database for a figure at call time.
        /// </summary>
        public Decimal Document_Remain { get; set; }
        /// <summary>
        /// Insert sends this flag but UpdateStr_Document does not, so changing it on an existing
        /// row goes through UpdateStr_Document_Ok. Only the two list readers copy it back;
        /// SelectStr_Document and SelectStr_DocumentFirstStock leave it false.
        /// </summary>
        public Boolean Document_Ok { get; set; }
        /// <summary>
        /// Written only by InsertStr_Document and read back only by the two list readers; no update
        /// method in this class sends it.
        /// </summary>
        public Boolean Document_FromWeb { get; set; }

        /// <summary>
        /// Deletes by key and returns whatever ExecuteNonQuery reports. That is normally the number
        /// of rows the procedure affected, but it is -1 when the procedure suppresses row counts
        /// with SET NOCOUNT ON. CanDeleteStr_Document is not consulted here.
        /// </summary>
        public static Int32 DeleteStr_Document(Int64 Document_ID)
        {
            // A connection string name missing from configuration makes the indexer return null,
            // and reading .ConnectionString then throws NullReferenceException before any SQL
            // runs.
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteStr_Document", cnn);
            // With StoredProcedure the command text is the procedure name, and SqlClient passes
            // the parameters by name, so their order in the collection does not matter.
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Document_ID", Document_ID);

            cnn.Open();
            // The value held here is the count from ExecuteNonQuery, despite the local name.
            Int32 Document_Remain = cmd.ExecuteNonQuery();
            cnn.Close();
            return Document_Remain;
        }

        /// <summary>
        /// Sends every property except Document_ID and Document_Remain, then writes the procedure's
        /// return value into document.Document_ID, so afterwards the caller's object identifies the
        /// inserted row. Because Str_Document is a class, the caller already holds the object being
        /// changed; ref would only matter if the method replaced the variable, which it does not.
        /// </summary>
        public static void InsertStr_Document(ref Str_Document document)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertStr_Document", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Document_Branch_Ref", document.Document_Branch_Ref);
            cmd.Parameters.AddWithValue("@Document_Year_Ref", document.Document_Year_Ref);
            // The (object) cast is what lets ?? choose DBNull.Value: a null Int64? boxes to a null
            // reference. For example, Document_Storage_Ref = 7 sends a BigInt 7, and
            // Document_Storage_Ref = null sends NULL. Passing a bare null as the value would leave
            // the parameter unsent.
            cmd.Parameters.AddWithValue("@Document_Storage_Ref", (object)document.Document_Storage_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_DocumentKind_Ref", document.Document_DocumentKind_Ref);
            cmd.Parameters.AddWithValue("@Document_Customer_Ref", (object)document.Document_Customer_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_Department_Ref", (object)document.Document_Department_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_Term_Ref", (object)document.Document_Term_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_Registration_Ref", (object)document.Document_Registration_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_WaitingList_Ref", (object)document.Document_WaitingList_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_User_Ref", (object)document.Document_User_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_Document_Ref", (object)document.Document_Document_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_Order_Ref", (object)document.Document_Order_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_Kind", document.Document_Kind);
            cmd.Parameters.AddWithValue("@Document_Number", document.Document_Number);
            cmd.Parameters.AddWithValue("@Document_FNumber", document.Document_FNumber);
            cmd.Parameters.AddWithValue("@Document_Date", document.Document_Date);
            // A string property is a reference, so it needs no cast before ??; a null description
            // becomes NULL in the row.
            cmd.Parameters.AddWithValue("@Document_Description", (object)document.Document_Description ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_Cancel", document.Document_Cancel);
            cmd.Parameters.AddWithValue("@Document_Archive", document.Document_Archive);
            cmd.Parameters.AddWithValue("@Document_Fare", document.Document_Fare);
            cmd.Parameters.AddWithValue("@Document_Prepayment", document.Document_Prepayment);
            cmd.Parameters.AddWithValue("@Document_Discount", document.Document_Discount);
            cmd.Parameters.AddWithValue("@Document_PercDiscount", document.Document_PercDiscount);
            cmd.Parameters.AddWithValue("@Document_ReceiveType", document.Document_ReceiveType);
            cmd.Parameters.AddWithValue("@Document_ReceiveStatus", document.Document_ReceiveStatus);
            cmd.Parameters.AddWithValue("@Document_TrackingCode", (object)document.Document_TrackingCode ?? DBNull.Value);
            // Ok and FromWeb are the two fields Insert sends that UpdateStr_Document never sends.
            cmd.Parameters.AddWithValue("@Document_Ok", document.Document_Ok);
            cmd.Parameters.AddWithValue("@Document_FromWeb", document.Document_FromWeb);

            // A ReturnValue parameter captures the integer the procedure hands to RETURN. It must
            // be in the collection before execution, and its Value is filled only after
            // ExecuteNonQuery completes.
            SqlParameter outputPar = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            outputPar.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(outputPar);

            cnn.Open();
            cmd.ExecuteNonQuery();
            // This is the only place a new document's key is obtained; Convert.ToInt64 brings the
            // returned number into the Int64 key type.
            document.Document_ID = Convert.ToInt64(outputPar.Value);
            cnn.Close();
        }

        /// <summary>
        /// Overwrites the row keyed by Document_ID with every property except Document_Remain,
        /// Document_Ok and Document_FromWeb. The object must hold a full, current copy, because any
        /// property left at its default is written as that default. For example, a null
        /// Document_Customer_Ref clears the stored link to NULL.
        /// </summary>
        public static void UpdateStr_Document(Str_Document document)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateStr_Document", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            // Document_ID selects the row to change; it is the one field here that Insert does not
            // send.
            cmd.Parameters.AddWithValue("@Document_ID", document.Document_ID);
            cmd.Parameters.AddWithValue("@Document_Branch_Ref", document.Document_Branch_Ref);
            cmd.Parameters.AddWithValue("@Document_Year_Ref", document.Document_Year_Ref);
            cmd.Parameters.AddWithValue("@Document_Storage_Ref", (object)document.Document_Storage_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_DocumentKind_Ref", document.Document_DocumentKind_Ref);
            cmd.Parameters.AddWithValue("@Document_Customer_Ref", (object)document.Document_Customer_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_Department_Ref", (object)document.Document_Department_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_Term_Ref", (object)document.Document_Term_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_Registration_Ref", (object)document.Document_Registration_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_WaitingList_Ref", (object)document.Document_WaitingList_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_User_Ref", (object)document.Document_User_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_Document_Ref", (object)document.Document_Document_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_Order_Ref", (object)document.Document_Order_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_Kind", document.Document_Kind);
            cmd.Parameters.AddWithValue("@Document_Number", document.Document_Number);
            cmd.Parameters.AddWithValue("@Document_FNumber", document.Document_FNumber);
            cmd.Parameters.AddWithValue("@Document_Date", document.Document_Date);
            cmd.Parameters.AddWithValue("@Document_Description", (object)document.Document_Description ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Document_Cancel", document.Document_Cancel);
            cmd.Parameters.AddWithValue("@Document_Archive", document.Document_Archive);
            cmd.Parameters.AddWithValue("@Document_Fare", document.Document_Fare);
            cmd.Parameters.AddWithValue("@Document_Prepayment", document.Document_Prepayment);
            cmd.Parameters.AddWithValue("@Document_Discount", document.Document_Discount);
            cmd.Parameters.AddWithValue("@Document_PercDiscount", document.Document_PercDiscount);
            cmd.Parameters.AddWithValue("@Document_ReceiveType", document.Document_ReceiveType);
            cmd.Parameters.AddWithValue("@Document_ReceiveStatus", document.Document_ReceiveStatus);
            cmd.Parameters.AddWithValue("@Document_TrackingCode", (object)document.Document_TrackingCode ?? DBNull.Value);


            cnn.Open();
            // The affected-row count is not returned, so a caller cannot tell from this method
            // whether a row with that key existed.
            Int32 rowAffected = cmd.ExecuteNonQuery();
            cnn.Close();
        }

        /// <summary>
        /// Reads one document by key. The object is created before the query and returned even when
        /// no row comes back, so "not found" shows up as Document_ID 0 with every other property at
        /// its default, never as null.
        /// </summary>
        public static Str_Document SelectStr_Document(Int64 Document_ID)
        {
            Str_Document model = new Str_Document();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectStr_Document", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Document_ID", Document_ID);


            cnn.Open();
            SqlDataReader reader;
            reader = cmd.ExecuteReader();
            // Only the first row is read; any further rows the procedure returns are ignored.
            if (reader.Read())
            {
                // Each column is looked up by name, so the result set must contain every name read
                // below. A missing column makes the indexer throw IndexOutOfRangeException, while
                // a NULL value just skips the assignment.
                if (reader["Document_Kind"] != DBNull.Value)
                {
                    model.Document_Kind = Convert.ToByte(reader["Document_Kind"]);
                }
                if (reader["Document_ReceiveType"] != DBNull.Value)
                {
                    model.Document_ReceiveType = Convert.ToByte(reader["Document_ReceiveType"]);
                }
                if (reader["Document_ReceiveStatus"] != DBNull.Value)
                {
                    model.Document_ReceiveStatus = Convert.ToByte(reader["Document_ReceiveStatus"]);
                }
                if (reader["Document_PercDiscount"] != DBNull.Value)
                {
                    model.Document_PercDiscount = Convert.ToInt32(reader["Document_PercDiscount"]);
                }
                if (reader["Document_Fare"] != DBNull.Value)
                {
                    model.Document_Fare = Convert.ToDecimal(reader["Document_Fare"]);
                }
                // Document_Remain is read only in this method; the list readers and
                // SelectStr_DocumentFirstStock do not ask for this column.
                if (reader["Document_Remain"] != DBNull.Value)
                {
                    model.Document_Remain = Convert.ToDecimal(reader["Document_Remain"]);
                }
                if (reader["Document_Prepayment"] != DBNull.Value)
                {
                    model.Document_Prepayment = Convert.ToDecimal(reader["Document_Prepayment"]);
                }
                if (reader["Document_Discount"] != DBNull.Value)
                {
                    model.Document_Discount = Convert.ToDecimal(reader["Document_Discount"]);
                }
                if (reader["Document_Date"] != DBNull.Value)
                {
                    model.Document_Date = Convert.ToDateTime(reader["Document_Date"]);
                }
                if (reader["Document_Cancel"] != DBNull.Value)
                {
                    model.Document_Cancel = Convert.ToBoolean(reader["Document_Cancel"]);
                }
                if (reader["Document_Archive"] != DBNull.Value)
                {
                    model.Document_Archive = Convert.ToBoolean(reader["Document_Archive"]);
                }
                if (reader["Document_ID"] != DBNull.Value)
                {
                    model.Document_ID = Convert.ToInt64(reader["Document_ID"]);
                }
                if (reader["Document_Branch_Ref"] != DBNull.Value)
                {
                    model.Document_Branch_Ref = Convert.ToInt64(reader["Document_Branch_Ref"]);
                }
                if (reader["Document_Year_Ref"] != DBNull.Value)
                {
                    model.Document_Year_Ref = Convert.ToInt64(reader["Document_Year_Ref"]);
                }
                // A new object starts with every nullable reference null, and the assignment is
                // skipped for NULL, so NULL columns come back as null rather than 0.
                if (reader["Document_Storage_Ref"] != DBNull.Value)
                {
                    model.Document_Storage_Ref = Convert.ToInt64(reader["Document_Storage_Ref"]);
                }
                if (reader["Document_DocumentKind_Ref"] != DBNull.Value)
                {
                    model.Document_DocumentKind_Ref = Convert.ToInt64(reader["Document_DocumentKind_Ref"]);
                }
                if (reader["Document_Customer_Ref"] != DBNull.Value)
                {
                    model.Document_Customer_Ref = Convert.ToInt64(reader["Document_Customer_Ref"]);
                }
                if (reader["Document_Department_Ref"] != DBNull.Value)
                {
                    model.Document_Department_Ref = Convert.ToInt64(reader["Document_Department_Ref"]);
                }
                if (reader["Document_Term_Ref"] != DBNull.Value)
                {
                    model.Document_Term_Ref = Convert.ToInt64(reader["Document_Term_Ref"]);
                }
                if (reader["Document_Registration_Ref"] != DBNull.Value)
                {
                    model.Document_Registration_Ref = Convert.ToInt64(reader["Document_Registration_Ref"]);
                }
                if (reader["Document_WaitingList_Ref"] != DBNull.Value)
                {
                    model.Document_WaitingList_Ref = Convert.ToInt64(reader["Document_WaitingList_Ref"]);
                }
                if (reader["Document_User_Ref"] != DBNull.Value)
                {
                    model.Document_User_Ref = Convert.ToInt64(reader["Document_User_Ref"]);
                }
                if (reader["Document_Document_Ref"] != DBNull.Value)
                {
                    model.Document_Document_Ref = Convert.ToInt64(reader["Document_Document_Ref"]);
                }
                if (reader["Document_Order_Ref"] != DBNull.Value)
                {
                    model.Document_Order_Ref = Convert.ToInt64(reader["Document_Order_Ref"]);
                }
                if (reader["Document_Number"] != DBNull.Value)
                {
                    model.Document_Number = Convert.ToInt64(reader["Document_Number"]);
                }
                if (reader["Document_FNumber"] != DBNull.Value)
                {
                    model.Document_FNumber = Convert.ToInt64(reader["Document_FNumber"]);
                }
                if (reader["Document_Description"] != DBNull.Value)
                {
                    model.Document_Description = Convert.ToString(reader["Document_Description"]);
                }
                // Document_Ok and Document_FromWeb are not read here, so they stay false whatever
                // the row holds.
                if (reader["Document_TrackingCode"] != DBNull.Value)
                {
                    model.Document_TrackingCode = Convert.ToString(reader["Document_TrackingCode"]);
                }
            }
            reader.Close();
            cnn.Close();

            return model;
        }

        /// <summary>
        /// Builds one new object per row the procedure returns for the given waiting list, keeping
        /// the procedure's row order. An empty result gives an empty list, not null.
        /// </summary>
        public static List<Str_Document> SelectStr_DocumentWaitingList(Int64 WaitingList_ID)
        {
            List<Str_Document> list = new List<Str_Document>();

            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectStr_DocumentWaitingList", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@WaitingList_ID", WaitingList_ID);


            cnn.Open();
            SqlDataReader reader;
            reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                // A new instance per row is required; reusing one object would make every list
                // entry the same reference, holding the last row's values.
                Str_Document model = new Str_Document();
                if (reader["Document_Kind"] != DBNull.Value)
                {
                    model.Document_Kind = Convert.ToByte(reader["Document_Kind"]);
                }
                if (reader["Document_ReceiveType"] != DBNull.Value)
                {
                    model.Document_ReceiveType = Convert.ToByte(reader["Document_ReceiveType"]);
                }
                if (reader["Document_ReceiveStatus"] != DBNull.Value)
                {
                    model.Document_ReceiveStatus = Convert.ToByte(reader["Document_ReceiveStatus"]);
                }
                if (reader["Document_PercDiscount"] != DBNull.Value)
                {
                    model.Document_PercDiscount = Convert.ToInt32(reader["Document_PercDiscount"]);
                }
                if (reader["Document_Fare"] != DBNull.Value)
                {
                    model.Document_Fare = Convert.ToDecimal(reader["Document_Fare"]);
                }
                if (reader["Document_Prepayment"] != DBNull.Value)
                {
                    model.Document_Prepayment = Convert.ToDecimal(reader["Document_Prepayment"]);
                }
                if (reader["Document_Discount"] != DBNull.Value)
                {
                    model.Document_Discount = Convert.ToDecimal(reader["Document_Discount"]);
                }
                if (reader["Document_Date"] != DBNull.Value)
                {
                    model.Document_Date = Convert.ToDateTime(reader["Document_Date"]);
                }
                if (reader["Document_Cancel"] != DBNull.Value)
                {
                    model.Document_Cancel = Convert.ToBoolean(reader["Document_Cancel"]);
                }
                if (reader["Document_Archive"] != DBNull.Value)
                {
                    model.Document_Archive = Convert.ToBoolean(reader["Document_Archive"]);
                }
                // Unlike SelectStr_Document, this reader copies Document_Ok and Document_FromWeb
                // and does not read Document_Remain, so Remain is 0 on every returned object.
                if (reader["Document_Ok"] != DBNull.Value)
                {
                    model.Document_Ok = Convert.ToBoolean(reader["Document_Ok"]);
                }
                if (reader["Document_FromWeb"] != DBNull.Value)
                {
                    model.Document_FromWeb = Convert.ToBoolean(reader["Document_FromWeb"]);
                }
                if (reader["Document_ID"] != DBNull.Value)
                {
                    model.Document_ID = Convert.ToInt64(reader["Document_ID"]);
                }
                if (reader["Document_Branch_Ref"] != DBNull.Value)
                {
                    model.Document_Branch_Ref = Convert.ToInt64(reader["Document_Branch_Ref"]);
                }
                if (reader["Document_Year_Ref"] != DBNull.Value)
                {
                    model.Document_Year_Ref = Convert.ToInt64(reader["Document_Year_Ref"]);
                }
                if (reader["Document_Storage_Ref"] != DBNull.Value)
                {
                    model.Document_Storage_Ref = Convert.ToInt64(reader["Document_Storage_Ref"]);
                }
                if (reader["Document_DocumentKind_Ref"] != DBNull.Value)
                {
                    model.Document_DocumentKind_Ref = Convert.ToInt64(reader["Document_DocumentKind_Ref"]);
                }
                if (reader["Document_Customer_Ref"] != DBNull.Value)
                {
                    model.Document_Customer_Ref = Convert.ToInt64(reader["Document_Customer_Ref"]);
                }
                if (reader["Document_Order_Ref"] != DBNull.Value)
                {
                    model.Document_Order_Ref = Convert.ToInt64(reader["Document_Order_Ref"]);
                }
                if (reader["Document_Number"] != DBNull.Value)
                {
                    model.Document_Number = Convert.ToInt64(reader["Document_Number"]);
                }
                if (reader["Document_FNumber"] != DBNull.Value)
                {
                    model.Document_FNumber = Convert.ToInt64(reader["Document_FNumber"]);
                }
                if (reader["Document_Department_Ref"] != DBNull.Value)
                {
                    model.Document_Department_Ref = Convert.ToInt64(reader["Document_Department_Ref"]);
                }
                if (reader["Document_Term_Ref"] != DBNull.Value)
                {
                    model.Document_Term_Ref = Convert.ToInt64(reader["Document_Term_Ref"]);
                }
                if (reader["Document_Registration_Ref"] != DBNull.Value)
                {
                    model.Document_Registration_Ref = Convert.ToInt64(reader["Document_Registration_Ref"]);
                }
                if (reader["Document_WaitingList_Ref"] != DBNull.Value)
                {
                    model.Document_WaitingList_Ref = Convert.ToInt64(reader["Document_WaitingList_Ref"]);
                }
                if (reader["Document_User_Ref"] != DBNull.Value)
                {
                    model.Document_User_Ref = Convert.ToInt64(reader["Document_User_Ref"]);
                }
                if (reader["Document_Document_Ref"] != DBNull.Value)
                {
                    model.Document_Document_Ref = Convert.ToInt64(reader["Document_Document_Ref"]);
                }
                if (reader["Document_Description"] != DBNull.Value)
                {
                    model.Document_Description = Convert.ToString(reader["Document_Description"]);
                }
                if (reader["Document_TrackingCode"] != DBNull.Value)
                {
                    model.Document_TrackingCode = Convert.ToString(reader["Document_TrackingCode"]);
                }
                // The object is added only after all its columns are copied. A conversion
                // exception part-way through ends the method without returning the rows gathered
                // so far.
                list.Add(model);
            }
            reader.Close();
            cnn.Close();

            return list;
        }

        /// <summary>
        /// Same column mapping as SelectStr_DocumentWaitingList, but the procedure filters by
        /// registration. Both readers expect the same column names, so a column change must be made
        /// in both.
        /// </summary>
        public static List<Str_Document> SelectStr_DocumentRegistration(Int64 Registration_ID)
        {
            List<Str_Document> list = new List<Str_Document>();

            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectStr_DocumentRegistration", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Registration_ID", Registration_ID);


            cnn.Open();
            SqlDataReader reader;
            reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                // A fresh object per row keeps the list entries independent of each other.
                Str_Document model = new Str_Document();
                if (reader["Document_Kind"] != DBNull.Value)
                {
                    model.Document_Kind = Convert.ToByte(reader["Document_Kind"]);
                }
                if (reader["Document_ReceiveType"] != DBNull.Value)
                {
                    model.Document_ReceiveType = Convert.ToByte(reader["Document_ReceiveType"]);
                }
                if (reader["Document_ReceiveStatus"] != DBNull.Value)
                {
                    model.Document_ReceiveStatus = Convert.ToByte(reader["Document_ReceiveStatus"]);
                }
                if (reader["Document_PercDiscount"] != DBNull.Value)
                {
                    model.Document_PercDiscount = Convert.ToInt32(reader["Document_PercDiscount"]);
                }
                if (reader["Document_Fare"] != DBNull.Value)
                {
                    model.Document_Fare = Convert.ToDecimal(reader["Document_Fare"]);
                }
                if (reader["Document_Prepayment"] != DBNull.Value)
                {
                    model.Document_Prepayment = Convert.ToDecimal(reader["Document_Prepayment"]);
                }
                if (reader["Document_Discount"] != DBNull.Value)
                {
                    model.Document_Discount = Convert.ToDecimal(reader["Document_Discount"]);
                }
                if (reader["Document_Date"] != DBNull.Value)
                {
                    model.Document_Date = Convert.ToDateTime(reader["Document_Date"]);
                }
                if (reader["Document_Cancel"] != DBNull.Value)
                {
                    model.Document_Cancel = Convert.ToBoolean(reader["Document_Cancel"]);
                }
                if (reader["Document_Archive"] != DBNull.Value)
                {
                    model.Document_Archive = Convert.ToBoolean(reader["Document_Archive"]);
                }
                // As in the waiting-list reader, Ok and FromWeb are copied here and
                // Document_Remain is not read.
                if (reader["Document_Ok"] != DBNull.Value)
                {
                    model.Document_Ok = Convert.ToBoolean(reader["Document_Ok"]);
                }
                if (reader["Document_FromWeb"] != DBNull.Value)
                {
                    model.Document_FromWeb = Convert.ToBoolean(reader["Document_FromWeb"]);
                }
                if (reader["Document_ID"] != DBNull.Value)
                {
                    model.Document_ID = Convert.ToInt64(reader["Document_ID"]);
                }
                if (reader["Document_Branch_Ref"] != DBNull.Value)
                {
                    model.Document_Branch_Ref = Convert.ToInt64(reader["Document_Branch_Ref"]);
                }
                if (reader["Document_Year_Ref"] != DBNull.Value)
                {
                    model.Document_Year_Ref = Convert.ToInt64(reader["Document_Year_Ref"]);
                }
                if (reader["Document_Storage_Ref"] != DBNull.Value)
                {
                    model.Document_Storage_Ref = Convert.ToInt64(reader["Document_Storage_Ref"]);
                }
                if (reader["Document_DocumentKind_Ref"] != DBNull.Value)
                {
                    model.Document_DocumentKind_Ref = Convert.ToInt64(reader["Document_DocumentKind_Ref"]);
                }
                if (reader["Document_Customer_Ref"] != DBNull.Value)
                {
                    model.Document_Customer_Ref = Convert.ToInt64(reader["Document_Customer_Ref"]);
                }
                if (reader["Document_Order_Ref"] != DBNull.Value)
                {
                    model.Document_Order_Ref = Convert.ToInt64(reader["Document_Order_Ref"]);
                }
                if (reader["Document_Number"] != DBNull.Value)
                {
                    model.Document_Number = Convert.ToInt64(reader["Document_Number"]);
                }
                if (reader["Document_FNumber"] != DBNull.Value)
                {
                    model.Document_FNumber = Convert.ToInt64(reader["Document_FNumber"]);
                }
                if (reader["Document_Department_Ref"] != DBNull.Value)
                {
                    model.Document_Department_Ref = Convert.ToInt64(reader["Document_Department_Ref"]);
                }
                if (reader["Document_Term_Ref"] != DBNull.Value)
                {
                    model.Document_Term_Ref = Convert.ToInt64(reader["Document_Term_Ref"]);
                }
                if (reader["Document_Registration_Ref"] != DBNull.Value)
                {
                    model.Document_Registration_Ref = Convert.ToInt64(reader["Document_Registration_Ref"]);
                }
                if (reader["Document_WaitingList_Ref"] != DBNull.Value)
                {
                    model.Document_WaitingList_Ref = Convert.ToInt64(reader["Document_WaitingList_Ref"]);
                }
                if (reader["Document_User_Ref"] != DBNull.Value)
                {
                    model.Document_User_Ref = Convert.ToInt64(reader["Document_User_Ref"]);
                }
                if (reader["Document_Document_Ref"] != DBNull.Value)
                {
                    model.Document_Document_Ref = Convert.ToInt64(reader["Document_Document_Ref"]);
                }
                if (reader["Document_Description"] != DBNull.Value)
                {
                    model.Document_Description = Convert.ToString(reader["Document_Description"]);
                }
                if (reader["Document_TrackingCode"] != DBNull.Value)
                {
                    model.Document_TrackingCode = Convert.ToString(reader["Document_TrackingCode"]);
                }
                // The list grows in the order rows arrive; no sorting or de-duplication happens in
                // this method.
                list.Add(model);
            }
            reader.Close();
            cnn.Close();

            return list;
        }

        /// <summary>
        /// Changes only the Ok flag of one row, which is the one flag UpdateStr_Document leaves
        /// out. The affected-row count is dropped, so a key that matches no row is not reported.
        /// </summary>
        public static void UpdateStr_Document_Ok(Int64 Document_ID, Boolean Document_Ok)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateStr_Document_Ok", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Document_ID", Document_ID);
            cmd.Parameters.AddWithValue("@Document_Ok", Document_Ok);


            cnn.Open();
            Int32 rowAffected = cmd.ExecuteNonQuery();
            cnn.Close();
        }

        /// <summary>
        /// Returns one document the procedure selects for a year and storage pair. It uses the same
        /// one-row mapping as SelectStr_Document, except that Document_Remain, Document_Ok and
        /// Document_FromWeb are not read. With no match it returns an empty object, so a caller can
        /// test Document_ID for 0.
        /// </summary>
        public static Str_Document SelectStr_DocumentFirstStock(Int64 Year_ID, Int64 Storage_ID)
        {
            Str_Document model = new Str_Document();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectStr_DocumentFirstStock", cnn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Year_ID", Year_ID);
            cmd.Parameters.AddWithValue("@Storage_ID", Storage_ID);


            cnn.Open();
            SqlDataReader reader;
            reader = cmd.ExecuteReader();
            // Only the first row counts; if the procedure returns several, the one that arrives
            // first is whatever its own ordering puts first.
            if (reader.Read())
            {
                if (reader["Document_Kind"] != DBNull.Value)
                {
                    model.Document_Kind = Convert.ToByte(reader["Document_Kind"]);
                }
                if (reader["Document_ReceiveType"] != DBNull.Value)
                {
                    model.Document_ReceiveType = Convert.ToByte(reader["Document_ReceiveType"]);
                }
                if (reader["Document_ReceiveStatus"] != DBNull.Value)
                {
                    model.Document_ReceiveStatus = Convert.ToByte(reader["Document_ReceiveStatus"]);
                }
                if (reader["Document_PercDiscount"] != DBNull.Value)
                {
                    model.Document_PercDiscount = Convert.ToInt32(reader["Document_PercDiscount"]);
                }
                if (reader["Document_Fare"] != DBNull.Value)
                {
                    model.Document_Fare = Convert.ToDecimal(reader["Document_Fare"]);
                }
                if (reader["Document_Prepayment"] != DBNull.Value)
                {
                    model.Document_Prepayment = Convert.ToDecimal(reader["Document_Prepayment"]);
                }
                if (reader["Document_Discount"] != DBNull.Value)
                {
                    model.Document_Discount = Convert.ToDecimal(reader["Document_Discount"]);
                }
                if (reader["Document_Date"] != DBNull.Value)
                {
                    model.Document_Date = Convert.ToDateTime(reader["Document_Date"]);
                }
                if (reader["Document_Cancel"] != DBNull.Value)
                {
                    model.Document_Cancel = Convert.ToBoolean(reader["Document_Cancel"]);
                }
                if (reader["Document_Archive"] != DBNull.Value)
                {
                    model.Document_Archive = Convert.ToBoolean(reader["Document_Archive"]);
                }
                if (reader["Document_ID"] != DBNull.Value)
                {
                    model.Document_ID = Convert.ToInt64(reader["Document_ID"]);
                }
                if (reader["Document_Branch_Ref"] != DBNull.Value)
                {
                    model.Document_Branch_Ref = Convert.ToInt64(reader["Document_Branch_Ref"]);
                }
                if (reader["Document_Year_Ref"] != DBNull.Value)
                {
                    model.Document_Year_Ref = Convert.ToInt64(reader["Document_Year_Ref"]);
                }
                if (reader["Document_Storage_Ref"] != DBNull.Value)
                {
                    model.Document_Storage_Ref = Convert.ToInt64(reader["Document_Storage_Ref"]);
                }
                if (reader["Document_DocumentKind_Ref"] != DBNull.Value)
                {
                    model.Document_DocumentKind_Ref = Convert.ToInt64(reader["Document_DocumentKind_Ref"]);
                }
                if (reader["Document_Customer_Ref"] != DBNull.Value)
                {
                    model.Document_Customer_Ref = Convert.ToInt64(reader["Document_Customer_Ref"]);
                }
                if (reader["Document_Department_Ref"] != DBNull.Value)
                {
                    model.Document_Department_Ref = Convert.ToInt64(reader["Document_Department_Ref"]);
                }
                if (reader["Document_Term_Ref"] != DBNull.Value)
                {
                    model.Document_Term_Ref = Convert.ToInt64(reader["Document_Term_Ref"]);
                }
                if (reader["Document_Registration_Ref"] != DBNull.Value)
                {
                    model.Document_Registration_Ref = Convert.ToInt64(reader["Document_Registration_Ref"]);
                }
                if (reader["Document_WaitingList_Ref"] != DBNull.Value)
                {
                    model.Document_WaitingList_Ref = Convert.ToInt64(reader["Document_WaitingList_Ref"]);
                }
                if (reader["Document_User_Ref"] != DBNull.Value)
                {
                    model.Document_User_Ref = Convert.ToInt64(reader["Document_User_Ref"]);
                }
                if (reader["Document_Document_Ref"] != DBNull.Value)
                {
                    model.Document_Document_Ref = Convert.ToInt64(reader["Document_Document_Ref"]);
                }
                if (reader["Document_Order_Ref"] != DBNull.Value)
                {
                    model.Document_Order_Ref = Convert.ToInt64(reader["Document_Order_Ref"]);
                }
                if (reader["Document_Number"] != DBNull.Value)
                {
                    model.Document_Number = Convert.ToInt64(reader["Document_Number"]);
                }
                if (reader["Document_FNumber"] != DBNull.Value)
                {
                    model.Document_FNumber = Convert.ToInt64(reader["Document_FNumber"]);
                }
                if (reader["Document_Description"] != DBNull.Value)
                {
                    model.Document_Description = Convert.ToString(reader["Document_Description"]);
                }
                if (reader["Document_TrackingCode"] != DBNull.Value)
                {
                    model.Document_TrackingCode = Convert.ToString(reader["Document_TrackingCode"]);
                }
            }
            reader.Close();
            cnn.Close();

            return model;
        }


        /// <summary>
        /// Returns the first column of the first row the procedure produces for a year, document
        /// kind and branch, optionally narrowed by storage. For example, a returned row holding 41
        /// gives 41, and no rows at all gives 0.
        /// </summary>
        public static Int64 SelectStr_DocumentMaxNumber(Int64 Document_Year_Ref, Int64 Document_DocumentKind_Ref, Int64 Document_Branch_Ref, Int64? Document_Storage_Ref = null)
        {
            Int64 result = 0;
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectStr_DocumentMaxNumber", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            cmd.Parameters.AddWithValue("@Document_DocumentKind_Ref", Document_DocumentKind_Ref);
            cmd.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref);
            // The storage parameter is added only when a value is given. With null, the procedure
            // receives no @Document_Storage_Ref at all and must declare a default for it, unlike
            // the other methods here, which send DBNull.Value.
            if (Document_Storage_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Document_Storage_Ref", Document_Storage_Ref);
            }
            cnn.Open();
            SqlDataReader reader;
            reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                // Convert.ToInt64 throws InvalidCastException when this column is NULL, so any
                // returned row must carry a number; only an empty result falls back to 0.
                result = Convert.ToInt64(reader[0]);
            }
            // The reader is not closed by its own call; closing the connection closes it as well.
            cnn.Close();
            return result;
        }


        /// <summary>
        /// Returns the procedure's answer as text: the first column of the first row, or an empty
        /// string when there is no row. A NULL value also becomes an empty string, because
        /// Convert.ToString(DBNull.Value) returns String.Empty. What a non-empty text means is
        /// decided by the procedure.
        /// </summary>
        public static String CanDeleteStr_Document(Int64 Document_ID)
        {
            String result = "";
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CanDeleteStr_Document", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Document_ID", Document_ID);
            cnn.Open();
            SqlDataReader reader;
            reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                // Any column type is accepted here, since Convert.ToString turns numbers and other
                // values into their text form.
                result = Convert.ToString(reader[0]);
            }
            reader.Close();
            cnn.Close();
            return result;
        }

        /// <summary>
        /// Calls the scalar SQL function dbo.fncGetDocumentFinalPrice with a text command, because
        /// CommandType is left at its default. The ID still goes in as a parameter rather than
        /// being pasted into the SQL string.
        /// </summary>
        public static Decimal fncGetDocumentFinalPrice(Int64 Document_ID)
        {
            Decimal result;
            result = 0;
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // A SELECT of a scalar function with no FROM clause yields exactly one row, so the 0
            // default only survives if Read returns false. A NULL result makes Convert.ToDecimal
            // throw InvalidCastException.
            SqlCommand cmd = new SqlCommand("Select dbo.fncGetDocumentFinalPrice(@Document_ID)", cnn);
            cmd.Parameters.AddWithValue("@Document_ID", Document_ID);
            cnn.Open();
            SqlDataReader reader;
            reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                result = Convert.ToDecimal(reader[0]);
            }
            cnn.Close();
            return result;
        }


        /// <summary>
        /// Same pattern as fncGetDocumentFinalPrice, for dbo.fncGetRemainDocument. The figure is
        /// computed in the database at call time and is independent of any Document_Remain value an
        /// object may hold.
        /// </summary>
        public static Decimal fncGetRemainDocument(Int64 Document_ID)
        {
            Decimal result;
            result = 0;
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // The function name is schema-qualified with dbo, which SQL Server requires when
            // calling a scalar user-defined function.
            SqlCommand cmd = new SqlCommand("Select dbo.fncGetRemainDocument(@Document_ID)", cnn);
            cmd.Parameters.AddWithValue("@Document_ID", Document_ID);
            cnn.Open();
            SqlDataReader reader;
            reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                result = Convert.ToDecimal(reader[0]);
            }
            // As in the other scalar reads, closing the connection also closes the reader that is
            // still open.
            cnn.Close();
            return result;
        }


    }
}
