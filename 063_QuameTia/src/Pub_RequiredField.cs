/*
 * Keeps per-company entries that pair a byte type with a field name, and reads and writes them
 * through SQL Server stored procedures. Each static method opens its own connection from the
 * DefaultConnection string for one command and closes it afterwards. The class offers only adding,
 * deleting by ID, and listing by company with an optional type filter. Adding copies the generated
 * ID into the caller's object.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;

namespace QuameTia
{
    public class Pub_RequiredField
    {

        public long RequiredField_ID
        {
            get;
            set;
        }

        public long RequiredField_Company_Ref
        {
            get;
            set;
        }

        /// <summary>
        /// A byte, so a stored value outside 0 to 255 makes Convert.ToByte throw while listing. The
        /// same type doubles as the optional filter in SelectAllPub_RequiredField.
        /// </summary>
        public byte RequiredField_Type
        {
            get;
            set;
        }

        public String RequiredField_Field
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery, or -1 if the procedure suppresses
        /// row counts.
        /// </summary>
        public static int DeletePub_RequiredField(long RequiredField_ID)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeletePub_RequiredField", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@RequiredField_ID", RequiredField_ID);

            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return result;
        }

        public static void InsertPub_RequiredField(ref Pub_RequiredField field)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertPub_RequiredField", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@RequiredField_Company_Ref", field.RequiredField_Company_Ref);
            myCommand.Parameters.AddWithValue("@RequiredField_Type", field.RequiredField_Type);
            myCommand.Parameters.AddWithValue("@RequiredField_Field", field.RequiredField_Field);

            // The new ID arrives as the procedure's RETURN value, which is readable only after
            // ExecuteNonQuery has run.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(returnValue);

            myConnection.Open();
            myCommand.ExecuteNonQuery();

            // After this assignment the caller's object carries the ID of the inserted entry.
            field.RequiredField_ID = Convert.ToInt64(returnValue.Value);
            myConnection.Close();
        }

        public static List<Pub_RequiredField> SelectAllPub_RequiredField(long RequiredField_Company_Ref, byte? RequiredField_Type = null)
        {

            List<Pub_RequiredField> retLst = new List<Pub_RequiredField>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPub_RequiredField", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@RequiredField_Company_Ref", RequiredField_Company_Ref);

            if (RequiredField_Type != null)
            { myCommand.Parameters.AddWithValue("@RequiredField_Type", RequiredField_Type); }


            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            while (myReader.Read())
            {
                // NULL columns are skipped, leaving 0 for the numeric properties and null for the
                // field name.
                Pub_RequiredField field = new Pub_RequiredField();

                if (myReader["RequiredField_Type"] != DBNull.Value)
                    field.RequiredField_Type = Convert.ToByte(myReader["RequiredField_Type"]);

                if (myReader["RequiredField_ID"] != DBNull.Value)
                    field.RequiredField_ID = Convert.ToInt64(myReader["RequiredField_ID"]);
                if (myReader["RequiredField_Company_Ref"] != DBNull.Value)
                    field.RequiredField_Company_Ref = Convert.ToInt64(myReader["RequiredField_Company_Ref"]);

                if (myReader["RequiredField_Field"] != DBNull.Value)
                    field.RequiredField_Field = Convert.ToString(myReader["RequiredField_Field"]);

                retLst.Add(field);
            }
            myReader.Close();
            myConnection.Close();
            return retLst;
        }


    }
}
