/*
 * Loads placeholder field definitions through a stored procedure and uses them to fill a message
 * text from an object's properties. ReplaceFields calls SelectAllSms_Field once for the given
 * type. For each field it looks up a property named by Field_Name on the object and puts that
 * property's text in place of every occurrence of the Field_Title in square brackets.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.ComponentModel;

namespace QuameTia
{
    public class Sms_Field
    {
        public long Field_ID { get; set; }
        public long Field_Type_Ref { get; set; }
        public string Field_Title { get; set; }
        public string Field_Name { get; set; }
        public string Field_Sample { get; set; }

        public static List<Sms_Field> SelectAllSms_Field(long? Field_Type_Ref = null)
        {
            List<Sms_Field> lstSms_Fields = new List<Sms_Field>();
            SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("SelectAllSms_Field", connection);
            command.CommandType = CommandType.StoredProcedure;
            if (Field_Type_Ref.HasValue)
            {
                command.Parameters.AddWithValue("@Field_Type_Ref", Field_Type_Ref);
            }
            connection.Open();
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                Sms_Field objSms_Field = new Sms_Field();
                if (reader["Field_ID"] != DBNull.Value)
                {
                    objSms_Field.Field_ID = Convert.ToInt64(reader["Field_ID"]);
                }
                if (reader["Field_Type_Ref"] != DBNull.Value)
                {
                    objSms_Field.Field_Type_Ref = Convert.ToInt64(reader["Field_Type_Ref"]);
                }
                if (reader["Field_Title"] != DBNull.Value)
                {
                    objSms_Field.Field_Title = Convert.ToString(reader["Field_Title"]);
                }
                if (reader["Field_Name"] != DBNull.Value)
                {
                    objSms_Field.Field_Name = Convert.ToString(reader["Field_Name"]);
                }
                if (reader["Field_Sample"] != DBNull.Value)
                {
                    objSms_Field.Field_Sample = Convert.ToString(reader["Field_Sample"]);
                }
                lstSms_Fields.Add(objSms_Field);
            }
            reader.Close();
            connection.Close();
            return lstSms_Fields;
        }
        /// <summary>
        /// Example: a field with Field_Title "Name" and Field_Name "Customer_Name" turns "Hi
        /// [Name]" into "Hi Ali" when obj.Customer_Name is "Ali". A field whose Field_Name is
        /// empty, or matches no property in a case-sensitive search, leaves its placeholder
        /// untouched.
        /// </summary>
        public static string ReplaceFields(long Field_Type_Ref, string Message, object obj)
        {
            string result = Message;
            foreach (Sms_Field f in SelectAllSms_Field(Field_Type_Ref))
            {
                if (!String.IsNullOrEmpty(f.Field_Name))
                {
                    // Properties are found on obj's runtime type, so a null obj throws here as
                    // soon as any field has a name.
                    PropertyDescriptor pd = TypeDescriptor.GetProperties(obj.GetType()).Find(f.Field_Name, false);
                    if (pd != null)
                    {
                        object o = pd.GetValue(obj);
                        // A null property value removes the placeholder instead of leaving it.
                        // Replacements run in the order the rows arrive, and each works on text
                        // that earlier fields have already changed.
                        string v = o == null ? "" : o.ToString();
                        result = result.Replace("[" + f.Field_Title + "]", v);
                    }
                }
            }
            return result;
        }
    }
}
