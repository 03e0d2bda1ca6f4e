/*
 * Moves religion records between plain objects and SQL Server stored procedures, one procedure per
 * operation. Every static method builds its own connection from the DefaultConnection entry in the
 * configuration file and opens it only around a single command. It closes that connection once the
 * command finishes, so calls share no connection or other state. Inserting copies the new row's ID
 * into the caller's object from the procedure's return value, and listing is filtered by a company
 * reference and rebuilds objects column by column.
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
    /// <summary>
    /// Each instance carries the values of one row; it holds no connection and does no database
    /// work itself.
    /// </summary>
    public class Pub_Religion
    {

        public long Religion_ID
        {
            get;
            set;
        }

        /// <summary>
        /// SelectAllPub_Religion filters by this value. UpdatePub_Religion does not send it, so
        /// this class supplies it only through InsertPub_Religion.
        /// </summary>
        public long Religion_Company_Ref
        {
            get;
            set;
        }

        public String Religion_Name
        {
            get;
            set;
        }

        /// <summary>
        /// Returns what ExecuteNonQuery reports: the number of affected rows, or -1 when the
        /// procedure turns row counting off.
        /// </summary>
        public static int DeletePub_Religion(long? Religion_ID = null)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeletePub_Religion", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;

            // A null ID adds no parameter at all, so the procedure sees @Religion_ID as missing
            // rather than receiving a SQL NULL.
            if (Religion_ID != null)
            { myCommand.Parameters.AddWithValue("@Religion_ID", Religion_ID); }

            myConnection.Open();
            int result = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return result;
        }

        public static void InsertPub_Religion(ref Pub_Religion religion)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertPub_Religion", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Religion_Company_Ref", religion.Religion_Company_Ref);
            myCommand.Parameters.AddWithValue("@Religion_Name", religion.Religion_Name);

            // Declared with ReturnValue direction so the procedure's RETURN value reaches the
            // client; its Value is filled only after ExecuteNonQuery completes.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(returnValue);

            myConnection.Open();
            myCommand.ExecuteNonQuery();

            // After this assignment the caller's object identifies the row just inserted.
            religion.Religion_ID = Convert.ToInt64(returnValue.Value);
            myConnection.Close();
        }

        public static void UpdatePub_Religion(Pub_Religion religion)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdatePub_Religion", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            // Only the ID and the name are sent: the ID selects the row and the name is the one
            // value this call can change.
            myCommand.Parameters.AddWithValue("@Religion_ID", religion.Religion_ID);
            myCommand.Parameters.AddWithValue("@Religion_Name", religion.Religion_Name);


            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        public static List<Pub_Religion> SelectAllPub_Religion(long Religion_Company_Ref)
        {

            List<Pub_Religion> retLst = new List<Pub_Religion>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllPub_Religion", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Religion_Company_Ref", Religion_Company_Ref);


            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            // Each row becomes a new object. A NULL column is skipped, leaving that property at
            // its default: 0 for the IDs and null for the name.
            while (myReader.Read())
            {
                Pub_Religion religion = new Pub_Religion();

                if (myReader["Religion_ID"] != DBNull.Value)
                    religion.Religion_ID = Convert.ToInt64(myReader["Religion_ID"]);

                if (myReader["Religion_Company_Ref"] != DBNull.Value)
                    religion.Religion_Company_Ref = Convert.ToInt64(myReader["Religion_Company_Ref"]);

                if (myReader["Religion_Name"] != DBNull.Value)
                    religion.Religion_Name = Convert.ToString(myReader["Religion_Name"]);

                retLst.Add(religion);
            }
            myReader.Close();
            myConnection.Close();
            return retLst;
        }

        /// <summary>
        /// Returns the first column of the first row as text. An empty string comes back both when
        /// no row is returned and when that column is NULL, because Convert.ToString turns DBNull
        /// into an empty string.
        /// </summary>
        public static String CanDeleteReligion(long Religion_ID)
        {

            string retVal = "";

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeleteReligion", myConnection);

            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Religion_ID", Religion_ID);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                retVal = Convert.ToString(myReader[0]);
            }
            myReader.Close();
            myConnection.Close();

            return retVal;
        }


    }
}
