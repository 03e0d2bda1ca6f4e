/*
 * Holds one customer attachment row and moves it to and from SQL Server through three stored
 * procedures on the DefaultConnection connection string. InsertPub_Attachment sends the new row's
 * fields and writes the procedure's return value back into the caller's object as Attachment_ID,
 * so a later UpdatePub_Attachment on that same object targets the inserted row.
 * SelectAllCustomerAttachment loads every attachment for one customer, with its type name and
 * isNew set to false. Each method opens and closes its own connection.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace QuameTia
{
    /// <summary>
    /// AttachmentType_Name is filled when rows are read, but neither insert nor update sends it
    /// back.
    /// </summary>
    public class CustomerAttachment
    {
        public Int64 Attachment_ID { get; set; }
        public Int64 Attachment_AttachmentType_Ref { get; set; }
        public Int64 Attachment_Customer_Ref { get; set; }
        public string Attachment_FileName { get; set; }

        public string AttachmentType_Name { get; set; }

        /// <summary>
        /// Set to false for every row that SelectAllCustomerAttachment loads; no code here sets it
        /// to true.
        /// </summary>
        public bool isNew { get; set; }

        /// <summary>
        /// Attachment_ID is not sent; the procedure's RETURN_VALUE, declared as BigInt, becomes the
        /// new ID. Example: if the procedure ends with RETURN 17, attachment.Attachment_ID is 17
        /// after the call.
        /// </summary>
        public static void InsertPub_Attachment(ref CustomerAttachment attachment)
        {
            SqlConnection _Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand _Command = new SqlCommand("InsertPub_Attachment", _Connection) { CommandType = CommandType.StoredProcedure };

            _Command.Parameters.AddWithValue("@Attachment_AttachmentType_Ref", attachment.Attachment_AttachmentType_Ref);
            _Command.Parameters.AddWithValue("@Attachment_Customer_Ref", attachment.Attachment_Customer_Ref);
            _Command.Parameters.AddWithValue("@Attachment_FileName", attachment.Attachment_FileName);

            SqlParameter _Parameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            _Parameter.Direction = ParameterDirection.ReturnValue;
            _Command.Parameters.Add(_Parameter);

            _Connection.Open();
            _Command.ExecuteNonQuery();
            // The return value is filled only once ExecuteNonQuery has finished, so it is read
            // after execution.
            attachment.Attachment_ID = System.Convert.ToInt64(_Parameter.Value);
            _Connection.Close();
        }

        /// <summary>
        /// Selects the row by Attachment_ID and sends only the type reference and file name as new
        /// values, so an update never changes Attachment_Customer_Ref.
        /// </summary>
        public static void UpdatePub_Attachment(CustomerAttachment attachment)
        {
            SqlConnection _Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand _Command = new SqlCommand("UpdatePub_Attachment", _Connection) { CommandType = CommandType.StoredProcedure };
            _Command.Parameters.AddWithValue("@Attachment_ID", attachment.Attachment_ID);
            _Command.Parameters.AddWithValue("@Attachment_AttachmentType_Ref", attachment.Attachment_AttachmentType_Ref);
            _Command.Parameters.AddWithValue("@Attachment_FileName", attachment.Attachment_FileName);

            _Connection.Open();
            _Command.ExecuteNonQuery();
            _Connection.Close();
        }

        public static List<CustomerAttachment> SelectAllCustomerAttachment(Int64 Attachment_Customer_Ref)
        {
            List<CustomerAttachment> _ListReturn = new List<CustomerAttachment>();

            SqlConnection _Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand _Command = new SqlCommand("SelectAllCustomerAttachment", _Connection) { CommandType = CommandType.StoredProcedure };

            _Command.Parameters.AddWithValue("@Attachment_Customer_Ref", Attachment_Customer_Ref);

            _Connection.Open();
            SqlDataReader _DataReader = _Command.ExecuteReader();

            while (_DataReader.Read())
            {
                CustomerAttachment _Class = new CustomerAttachment();

                // A DBNull column leaves the Int64 fields at 0 and the string fields null.
                if (_DataReader["Attachment_ID"] != DBNull.Value)
                {
                    _Class.Attachment_ID = System.Convert.ToInt64(_DataReader["Attachment_ID"]);
                }

                if (_DataReader["Attachment_AttachmentType_Ref"] != DBNull.Value)
                {
                    _Class.Attachment_AttachmentType_Ref = System.Convert.ToInt64(_DataReader["Attachment_AttachmentType_Ref"]);
                }

                if (_DataReader["Attachment_Customer_Ref"] != DBNull.Value)
                {
                    _Class.Attachment_Customer_Ref = System.Convert.ToInt64(_DataReader["Attachment_Customer_Ref"]);
                }

                if (_DataReader["Attachment_FileName"] != DBNull.Value)
                {
                    _Class.Attachment_FileName = System.Convert.ToString(_DataReader["Attachment_FileName"]);
                }

                if (_DataReader["AttachmentType_Name"] != DBNull.Value)
                {
                    _Class.AttachmentType_Name = System.Convert.ToString(_DataReader["AttachmentType_Name"]);
                }

                _Class.isNew = false;

                // A customer with no attachments gets an empty list, never null.
                _ListReturn.Add(_Class);
            }

            _DataReader.Close();
            _Connection.Close();

            return _ListReturn;
        }
    }
}
