/*
 * Maps contact messages between SQL Server stored procedures and plain objects, one procedure per
 * method, each named after its method. Every static method builds its own connection from the
 * "DefaultConnection" connection string, runs a single command and closes the connection, so no
 * state is shared between calls. The insert reads the new ID from the procedure's return value and
 * writes it into the caller's object. Two partial updates send only the ID plus the read flag or
 * the answer fields. The count and list methods take the same company, branch and type filters, so
 * a caller can size a pager with one and fetch pages with the other.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;

namespace QuameTia
{
    /// <summary>
    /// Holds one contact message; its property names match both the column names the select methods
    /// read and the parameter names, without the @, that the write methods send.
    /// </summary>
    public class Por_Contact
    {
        public Int64 Contact_ID { get; set; }
        public Int64 Contact_Company_Ref { get; set; }
        /// <summary>
        /// Nullable because a contact need not belong to a branch; in the count and list methods a
        /// null branch means no branch filter rather than a search for NULL.
        /// </summary>
        public Int64? Contact_Branch_Ref { get; set; }
        public String Contact_FullName { get; set; }
        public String Contact_Email { get; set; }
        public String Contact_Phone { get; set; }
        public String Contact_Subject { get; set; }
        public String Contact_Text { get; set; }
        public DateTime Contact_Date { get; set; }
        public Boolean Contact_Read { get; set; }
        public Boolean Contact_Answered { get; set; }
        /// <summary>
        /// Stays null until a select finds a non-NULL column or the caller sets it; the full update
        /// sends null as DBNull.
        /// </summary>
        public DateTime? Contact_AnswerDate { get; set; }
        public String Contact_AnswerText { get; set; }
        /// <summary>
        /// Also serves as an optional filter in the count and list methods.
        /// </summary>
        public byte Contact_Type { get; set; }

        /// <summary>
        /// Returns ExecuteNonQuery's affected-row count, which ADO.NET reports as -1 when the
        /// procedure suppresses row counts, so only a positive value clearly shows that a row was
        /// removed.
        /// </summary>
        public static int DeletePor_Contact(Int64 Contact_ID)
        {
            // The connection string is looked up on every call; if "DefaultConnection" is absent
            // from configuration, the indexer yields null and reading ConnectionString throws
            // before any database work starts.
            SqlConnection sqlcon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcom = new SqlCommand("DeletePor_Contact", sqlcon);
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@Contact_ID", Contact_ID);
            sqlcon.Open();
            int result= sqlcom.ExecuteNonQuery();
            sqlcon.Close();
            return result;
        }

        /// <summary>
        /// Sends every field except Contact_ID, which the procedure supplies through its return
        /// value and which is then stored into the object passed in.
        /// </summary>
        public static void InsertPor_Contact(ref Por_Contact contact)
        {
            SqlConnection sqlcon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcom = new SqlCommand("InsertPor_Contact", sqlcon);
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@Contact_Company_Ref", contact.Contact_Company_Ref);
            // Contact_Branch_Ref is nullable; AddWithValue with a C# null adds a parameter with no
            // value, so a null is sent as DBNull.Value instead.
            sqlcom.Parameters.AddWithValue("@Contact_Branch_Ref", (object)contact.Contact_Branch_Ref ?? DBNull.Value);
            sqlcom.Parameters.AddWithValue("@Contact_FullName", contact.Contact_FullName);
            sqlcom.Parameters.AddWithValue("@Contact_Email", contact.Contact_Email);
            sqlcom.Parameters.AddWithValue("@Contact_Phone", contact.Contact_Phone);
            sqlcom.Parameters.AddWithValue("@Contact_Subject", contact.Contact_Subject);
            sqlcom.Parameters.AddWithValue("@Contact_Text", contact.Contact_Text);
            sqlcom.Parameters.AddWithValue("@Contact_Date", contact.Contact_Date);
            sqlcom.Parameters.AddWithValue("@Contact_Read", contact.Contact_Read);
            sqlcom.Parameters.AddWithValue("@Contact_Answered", contact.Contact_Answered);
            // A new contact usually has no answer yet, so the answer date and text go through the
            // same DBNull substitution as the branch.
            sqlcom.Parameters.AddWithValue("@Contact_AnswerDate", (object)contact.Contact_AnswerDate ?? DBNull.Value);
            sqlcom.Parameters.AddWithValue("@Contact_AnswerText", (object)contact.Contact_AnswerText ?? DBNull.Value);
            sqlcom.Parameters.AddWithValue("@Contact_Type", contact.Contact_Type);
            // A ReturnValue parameter receives the integer from the procedure's RETURN statement;
            // its Value is only populated once execution has finished.
            SqlParameter p = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            p.Direction = ParameterDirection.ReturnValue;
            sqlcom.Parameters.Add(p);
            sqlcon.Open();
            // The open comes before the try, so a failed Open leaves nothing to close, while the
            // finally closes the connection even when execution or the ID conversion throws.
            try
            {
                sqlcom.ExecuteNonQuery();
                // Read only after ExecuteNonQuery returns, when the return value has been filled
                // in; the new ID is written into the caller's object.
                contact.Contact_ID = Convert.ToInt64(p.Value);
            }
            finally
            {
                sqlcon.Close();
            }
        }

        /// <summary>
        /// Identifies the row by Contact_ID and sends the remaining fields; the company and branch
        /// references are not among the parameters, so this call passes no new values for them.
        /// </summary>
        public static void UpdatePor_Contact(Por_Contact contact)
        {
            SqlConnection sqlcon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcom = new SqlCommand("UpdatePor_Contact", sqlcon);
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@Contact_ID", contact.Contact_ID);
            sqlcom.Parameters.AddWithValue("@Contact_FullName", contact.Contact_FullName);
            sqlcom.Parameters.AddWithValue("@Contact_Email", contact.Contact_Email);
            sqlcom.Parameters.AddWithValue("@Contact_Phone", contact.Contact_Phone);
            sqlcom.Parameters.AddWithValue("@Contact_Subject", contact.Contact_Subject);
            sqlcom.Parameters.AddWithValue("@Contact_Text", contact.Contact_Text);
            sqlcom.Parameters.AddWithValue("@Contact_Date", contact.Contact_Date);
            sqlcom.Parameters.AddWithValue("@Contact_Read", contact.Contact_Read);
            sqlcom.Parameters.AddWithValue("@Contact_Answered", contact.Contact_Answered);
            sqlcom.Parameters.AddWithValue("@Contact_AnswerDate", (object)contact.Contact_AnswerDate ?? DBNull.Value);
            sqlcom.Parameters.AddWithValue("@Contact_AnswerText", (object)contact.Contact_AnswerText ?? DBNull.Value);
            sqlcom.Parameters.AddWithValue("@Contact_Type", contact.Contact_Type);
            sqlcon.Open();
            sqlcom.ExecuteNonQuery();
            sqlcon.Close();
        }

        /// <summary>
        /// Sends only the ID and the read flag, so a caller can mark a message read with an object
        /// that has just those two properties set.
        /// </summary>
        public static void UpdatePor_Contact_Read(Por_Contact contact)
        {
            SqlConnection sqlcon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcom = new SqlCommand("UpdatePor_Contact_Read", sqlcon);
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@Contact_ID", contact.Contact_ID);
            sqlcom.Parameters.AddWithValue("@Contact_Read", contact.Contact_Read);
            sqlcon.Open();
            sqlcom.ExecuteNonQuery();
            sqlcon.Close();
        }

        /// <summary>
        /// Sends the ID, answer date and answer text; the Contact_Answered flag is not among the
        /// parameters of this call.
        /// </summary>
        public static void UpdatePor_Contact_Answer(Por_Contact contact)
        {
            SqlConnection sqlcon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcom = new SqlCommand("UpdatePor_Contact_Answer", sqlcon);
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@Contact_ID", contact.Contact_ID);
            sqlcom.Parameters.AddWithValue("@Contact_AnswerDate", contact.Contact_AnswerDate);
            sqlcom.Parameters.AddWithValue("@Contact_AnswerText", contact.Contact_AnswerText);
            sqlcon.Open();
            sqlcom.ExecuteNonQuery();
            sqlcon.Close();
        }

        /// <summary>
        /// Counts with the same filters as SelectAllPor_Contact, so passing the same company,
        /// branch and type to both keeps the total consistent with the pages. It reads the first
        /// column of the first row and returns 0 when the procedure yields no rows.
        /// </summary>
        public static int SelectAllPor_ContactCount(Int64 Contact_Company_Ref, Int64? Contact_Branch_Ref = null, byte? Contact_Type = null)
        {
            int resultValue = 0;
            SqlConnection sqlcon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcom = new SqlCommand("SelectAllPor_ContactCount", sqlcon);
            sqlcom.CommandType = CommandType.StoredProcedure;

            sqlcom.Parameters.AddWithValue("@Contact_Company_Ref", Contact_Company_Ref);
            // A null filter is not added at all, which leaves the procedure's own default for that
            // parameter; for example, SelectAllPor_ContactCount(5) sends only @Contact_Company_Ref
            // = 5, while SelectAllPor_ContactCount(5, 2, 1) also sends the branch 2 and the type
            // 1.
            if (Contact_Branch_Ref != null)
            {
                sqlcom.Parameters.AddWithValue("@Contact_Branch_Ref", Contact_Branch_Ref);
            }

             if (Contact_Type != null)
            {
                sqlcom.Parameters.AddWithValue("@Contact_Type", Contact_Type);
            }

            sqlcon.Open();
            SqlDataReader reader = sqlcom.ExecuteReader();
            if (reader.Read())
            {
                resultValue = Convert.ToInt32(reader[0]);
            }
            reader.Close();
            sqlcon.Close();
            return resultValue;
        }

        /// <summary>
        /// Sends PageNo and RowCount unchanged, so the procedure does the paging; each returned row
        /// becomes a new Por_Contact, added in reader order.
        /// </summary>
        public static List<Por_Contact> SelectAllPor_Contact(int PageNo, int RowCount, Int64 Contact_Company_Ref, Int64? Contact_Branch_Ref = null, byte? Contact_Type = null)
        {
            List<Por_Contact> result = new List<Por_Contact>();
            SqlConnection sqlcon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcom = new SqlCommand("SelectAllPor_Contact", sqlcon);
            sqlcom.CommandType = CommandType.StoredProcedure;

            sqlcom.Parameters.AddWithValue("@Contact_Company_Ref", Contact_Company_Ref);
            if (Contact_Branch_Ref != null)
            {
                sqlcom.Parameters.AddWithValue("@Contact_Branch_Ref", Contact_Branch_Ref);
            }

             if (Contact_Type != null)
            {
                sqlcom.Parameters.AddWithValue("@Contact_Type", Contact_Type);
            }

            sqlcom.Parameters.AddWithValue("@PageNo", PageNo);
            sqlcom.Parameters.AddWithValue("@RowCount", RowCount);
            sqlcon.Open();
            SqlDataReader reader = sqlcom.ExecuteReader();
            while (reader.Read())
            {
                Por_Contact temp = new Por_Contact();
                // Each column is copied only when it is not NULL, so a NULL leaves the default:
                // false for the flags, DateTime.MinValue for Contact_Date, 0 for the type and IDs,
                // and null for the strings and nullable fields. Every column named here must
                // appear in the result set, since indexing a reader by a missing name throws.
                if (reader["Contact_Type"] != DBNull.Value)
                {
                temp.Contact_Type = Convert.ToByte(reader["Contact_Type"]);
                }
                if (reader["Contact_Date"] != DBNull.Value)
                {
                temp.Contact_Date = Convert.ToDateTime(reader["Contact_Date"]);
                }
                if (reader["Contact_AnswerDate"] != DBNull.Value)
                {
                temp.Contact_AnswerDate = Convert.ToDateTime(reader["Contact_AnswerDate"]);
                }
                if (reader["Contact_Read"] != DBNull.Value)
                {
                temp.Contact_Read = Convert.ToBoolean(reader["Contact_Read"]);
                }
                if (reader["Contact_Answered"] != DBNull.Value)
                {
                temp.Contact_Answered = Convert.ToBoolean(reader["Contact_Answered"]);
                }
                if (reader["Contact_ID"] != DBNull.Value)
                {
                temp.Contact_ID = Convert.ToInt64(reader["Contact_ID"]);
                }
                if (reader["Contact_Company_Ref"] != DBNull.Value)
                {
                temp.Contact_Company_Ref = Convert.ToInt64(reader["Contact_Company_Ref"]);
                }
                if (reader["Contact_Branch_Ref"] != DBNull.Value)
                {
                    temp.Contact_Branch_Ref = Convert.ToInt64(reader["Contact_Branch_Ref"]);
                }
                if (reader["Contact_FullName"] != DBNull.Value)
                {
                temp.Contact_FullName = Convert.ToString(reader["Contact_FullName"]);
                }
                if (reader["Contact_Email"] != DBNull.Value)
                {
                temp.Contact_Email = Convert.ToString(reader["Contact_Email"]);
                }
                if (reader["Contact_Phone"] != DBNull.Value)
                {
                temp.Contact_Phone = Convert.ToString(reader["Contact_Phone"]);
                }
                if (reader["Contact_Subject"] != DBNull.Value)
                {
                temp.Contact_Subject = Convert.ToString(reader["Contact_Subject"]);
                }
                if (reader["Contact_Text"] != DBNull.Value)
                {
                temp.Contact_Text = Convert.ToString(reader["Contact_Text"]);
                }
                if (reader["Contact_AnswerText"] != DBNull.Value)
                {
                temp.Contact_AnswerText = Convert.ToString(reader["Contact_AnswerText"]);
                }
                result.Add(temp);
            }
            reader.Close();
            sqlcon.Close();
            return result;
        }

        /// <summary>
        /// Returns a new object even when no row matches; in that case every property keeps its
        /// default, so a Contact_ID of 0, not a null result, signals that nothing was found.
        /// </summary>
        public static Por_Contact SelectPor_Contact(Int64 Contact_ID)
        {
            Por_Contact result = new Por_Contact();
            SqlConnection sqlcon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlcom = new SqlCommand("SelectPor_Contact", sqlcon);
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@Contact_ID", Contact_ID);
            sqlcon.Open();
            SqlDataReader reader = sqlcom.ExecuteReader();
            if (reader.Read())
            {
                if (reader["Contact_Type"] != DBNull.Value)
                {
                    result.Contact_Type = Convert.ToByte(reader["Contact_Type"]);
                }
                if (reader["Contact_Date"] != DBNull.Value)
                {
                    result.Contact_Date = Convert.ToDateTime(reader["Contact_Date"]);
                }
                if (reader["Contact_AnswerDate"] != DBNull.Value)
                {
                    result.Contact_AnswerDate = Convert.ToDateTime(reader["Contact_AnswerDate"]);
                }
                if (reader["Contact_Read"] != DBNull.Value)
                {
                    result.Contact_Read = Convert.ToBoolean(reader["Contact_Read"]);
                }
                if (reader["Contact_Answered"] != DBNull.Value)
                {
                    result.Contact_Answered = Convert.ToBoolean(reader["Contact_Answered"]);
                }
                if (reader["Contact_ID"] != DBNull.Value)
                {
                    result.Contact_ID = Convert.ToInt64(reader["Contact_ID"]);
                }
                if (reader["Contact_Company_Ref"] != DBNull.Value)
                {
                    result.Contact_Company_Ref = Convert.ToInt64(reader["Contact_Company_Ref"]);
                }
                if (reader["Contact_Branch_Ref"] != DBNull.Value)
                {
                    result.Contact_Branch_Ref = Convert.ToInt64(reader["Contact_Branch_Ref"]);
                }
                if (reader["Contact_FullName"] != DBNull.Value)
                {
                    result.Contact_FullName = Convert.ToString(reader["Contact_FullName"]);
                }
                if (reader["Contact_Email"] != DBNull.Value)
                {
                    result.Contact_Email = Convert.ToString(reader["Contact_Email"]);
                }
                if (reader["Contact_Phone"] != DBNull.Value)
                {
                    result.Contact_Phone = Convert.ToString(reader["Contact_Phone"]);
                }
                if (reader["Contact_Subject"] != DBNull.Value)
                {
                    result.Contact_Subject = Convert.ToString(reader["Contact_Subject"]);
                }
                if (reader["Contact_Text"] != DBNull.Value)
                {
                    result.Contact_Text = Convert.ToString(reader["Contact_Text"]);
                }
                if (reader["Contact_AnswerText"] != DBNull.Value)
                {
                    result.Contact_AnswerText = Convert.ToString(reader["Contact_AnswerText"]);
                }
            }
            reader.Close();
            sqlcon.Close();
            return result;
        }
    }
}
