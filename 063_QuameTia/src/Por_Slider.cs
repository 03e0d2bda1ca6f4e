/*
 * Stores, reads, deletes and reorders slider rows in SQL Server through stored procedures, one
 * static method per procedure. Por_Slider is both the row object and the data-access class. Every
 * method builds its own connection from the "DefaultConnection" connection string, so no state is
 * shared between calls. InsertPor_Slider writes the new ID back into the caller's object, and an
 * UpdatePor_Slider call needs that ID. Reads copy each result column into a new instance, and any
 * column that is NULL keeps the property's default value.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Collections.Generic;

namespace QuameTia
{
    /// <summary>
    /// One instance holds one slider row; the static methods below load and save these instances,
    /// and all of them need the columns and parameter names used here to match the procedures.
    /// </summary>
    public class Por_Slider
    {
        #region Properties
        /// <summary>
        /// Stays 0 until InsertPor_Slider fills it from the procedure's return value or a select
        /// reads it from a row.
        /// </summary>
        public long Slider_ID { get; set; }
        public long Slider_Company_Ref { get; set; }
        /// <summary>
        /// Nullable, so a NULL Slider_Branch_Ref column in a read row leaves this null rather than
        /// 0.
        /// </summary>
        public long? Slider_Branch_Ref { get; set; }
        public string Slider_Image { get; set; }
        public string Slider_Title { get; set; }
        public string Slider_Link { get; set; }
        /// <summary>
        /// Only UpdatePor_Slider sends this value; InsertPor_Slider does not pass it, and the two
        /// order methods change it on the database side by ID alone.
        /// </summary>
        public int Slider_Sort { get; set; }
        public bool Slider_IsVisible { get; set; }

    	#endregion

        #region Functions

        public static int DeletePor_Slider(long Slider_ID)
        {
            // A missing "DefaultConnection" entry makes the indexer return null, so the
            // ConnectionString access throws before any command is built.
            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("DeletePor_Slider", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Slider_ID", Slider_ID);

            myConnection.Open();
            // ExecuteNonQuery returns the rows-affected count reported by SQL Server, or -1 when
            // the procedure turns counting off, and this value goes back to the caller unchanged.
            int retValue = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return retValue;
        }
        /// <summary>
        /// Only the slider ID is sent; the result is the rows-affected count, which can be more
        /// than one if the procedure also shifts other rows.
        /// </summary>
        public static int DecreasePor_SliderOrder(long Slider_ID)
        {
            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("DecreasePor_SliderOrder", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Slider_ID", Slider_ID);

            myConnection.Open();
            int retValue = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return retValue;
        }
        /// <summary>
        /// Mirrors DecreasePor_SliderOrder but calls the "IncreasePor_SliderOrder" procedure with
        /// the same single ID parameter.
        /// </summary>
        public static int IncreasePor_SliderOrder(long Slider_ID)
        {
            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("IncreasePor_SliderOrder", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Slider_ID", Slider_ID);

            myConnection.Open();
            int retValue = myCommand.ExecuteNonQuery();
            myConnection.Close();

            return retValue;
        }
        /// <summary>
        /// Sends every field except Slider_ID and Slider_Sort, then copies the procedure's RETURN
        /// value into slider.Slider_ID, so the caller's object carries the new key after the call.
        /// </summary>
        public static void InsertPor_Slider( ref Por_Slider slider)
        {
            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("InsertPor_Slider", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Slider_Company_Ref", slider.Slider_Company_Ref);
            // The nullable reference is passed as is; when it has a value it goes to the procedure
            // as a bigint.
            myCommand.Parameters.AddWithValue("@Slider_Branch_Ref", slider.Slider_Branch_Ref);
            myCommand.Parameters.AddWithValue("@Slider_Image", slider.Slider_Image);
            myCommand.Parameters.AddWithValue("@Slider_Title", slider.Slider_Title);
            myCommand.Parameters.AddWithValue("@Slider_Link", slider.Slider_Link);
            myCommand.Parameters.AddWithValue("@Slider_IsVisible", slider.Slider_IsVisible);

            // A ReturnValue-direction parameter captures the procedure's RETURN statement rather
            // than a result set, and it is added after the input parameters.
            System.Data.SqlClient.SqlParameter outputIdParam = new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt) { Direction = System.Data.ParameterDirection.ReturnValue };
            myCommand.Parameters.Add(outputIdParam);

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // This value can only be read after ExecuteNonQuery has finished; a return value of 42
            // gives Slider_ID = 42L through Convert.ToInt64.
            slider.Slider_ID = Convert.ToInt64(outputIdParam.Value);
            myConnection.Close();
        }
        /// <summary>
        /// Slider_Company_Ref and Slider_Branch_Ref are not sent, so changing them on the object
        /// has no effect through this call; the row is found by Slider_ID.
        /// </summary>
        public static void UpdatePor_Slider(Por_Slider slider)
        {
            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("UpdatePor_Slider", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Slider_ID", slider.Slider_ID);
            myCommand.Parameters.AddWithValue("@Slider_Image", slider.Slider_Image);
            myCommand.Parameters.AddWithValue("@Slider_Title", slider.Slider_Title);
            myCommand.Parameters.AddWithValue("@Slider_Link", slider.Slider_Link);
            myCommand.Parameters.AddWithValue("@Slider_Sort", slider.Slider_Sort);
            myCommand.Parameters.AddWithValue("@Slider_IsVisible", slider.Slider_IsVisible);

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        
        public static List<Por_Slider> SelectAllPor_Slider(long Slider_Company_Ref,long? Slider_Branch_Ref =null, bool? Slider_IsVisible = null)
        {
            List<Por_Slider> retList = new List<Por_Slider>();

            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("SelectAllPor_Slider", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Slider_Company_Ref", Slider_Company_Ref);
            // When no value is given, the parameter is left off the command entirely rather than
            // sent as NULL.
            if (Slider_Branch_Ref.HasValue)
            {
                myCommand.Parameters.AddWithValue("@Slider_Branch_Ref", Slider_Branch_Ref);
            }
            if (Slider_IsVisible.HasValue)
            {
                myCommand.Parameters.AddWithValue("@Slider_IsVisible", Slider_IsVisible);
            }
            myConnection.Open();
            System.Data.SqlClient.SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                Por_Slider newPor_Slider = new Por_Slider();
                // Each column is checked for DBNull before conversion, so a NULL leaves the
                // default (0, false or null). A column missing from the result set makes the
                // indexer throw.
                if (myReader["Slider_Sort"] != DBNull.Value)
                    newPor_Slider.Slider_Sort = Convert.ToInt32(myReader["Slider_Sort"]);
                if (myReader["Slider_IsVisible"] != DBNull.Value)
                    newPor_Slider.Slider_IsVisible = Convert.ToBoolean(myReader["Slider_IsVisible"]);
                if (myReader["Slider_ID"] != DBNull.Value)
                    newPor_Slider.Slider_ID = Convert.ToInt64(myReader["Slider_ID"]);
                if (myReader["Slider_Company_Ref"] != DBNull.Value)
                    newPor_Slider.Slider_Company_Ref = Convert.ToInt64(myReader["Slider_Company_Ref"]);
                if (myReader["Slider_Branch_Ref"] != DBNull.Value)
                    newPor_Slider.Slider_Branch_Ref = Convert.ToInt64(myReader["Slider_Branch_Ref"]);
                if (myReader["Slider_Image"] != DBNull.Value)
                    newPor_Slider.Slider_Image = Convert.ToString(myReader["Slider_Image"]);
                if (myReader["Slider_Title"] != DBNull.Value)
                    newPor_Slider.Slider_Title = Convert.ToString(myReader["Slider_Title"]);
                if (myReader["Slider_Link"] != DBNull.Value)
                    newPor_Slider.Slider_Link = Convert.ToString(myReader["Slider_Link"]);
                retList.Add(newPor_Slider);
            }
            myReader.Close();
            myConnection.Close();

            return retList;
        }
        /// <summary>
        /// Returns a new, default-filled instance rather than null when no row matches, so a
        /// Slider_ID of 0 on the result is how a caller can tell that nothing was found.
        /// </summary>
        public static Por_Slider SelectPor_Slider(long Slider_ID)
        {
            Por_Slider retPor_Slider = new Por_Slider();

            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("SelectPor_Slider", myConnection);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Slider_ID", Slider_ID);
            myConnection.Open();
            System.Data.SqlClient.SqlDataReader myReader = myCommand.ExecuteReader();
            // Only the first row is read; any further rows from the procedure are ignored.
            if (myReader.Read())
            {
                if (myReader["Slider_Sort"] != DBNull.Value)
                    retPor_Slider.Slider_Sort = Convert.ToInt32(myReader["Slider_Sort"]);
                if (myReader["Slider_IsVisible"] != DBNull.Value)
                    retPor_Slider.Slider_IsVisible = Convert.ToBoolean(myReader["Slider_IsVisible"]);
                if (myReader["Slider_ID"] != DBNull.Value)
                    retPor_Slider.Slider_ID = Convert.ToInt64(myReader["Slider_ID"]);
                if (myReader["Slider_Company_Ref"] != DBNull.Value)
                    retPor_Slider.Slider_Company_Ref = Convert.ToInt64(myReader["Slider_Company_Ref"]);
                if (myReader["Slider_Branch_Ref"] != DBNull.Value)
                    retPor_Slider.Slider_Branch_Ref = Convert.ToInt64(myReader["Slider_Branch_Ref"]);
                if (myReader["Slider_Image"] != DBNull.Value)
                    retPor_Slider.Slider_Image = Convert.ToString(myReader["Slider_Image"]);
                if (myReader["Slider_Title"] != DBNull.Value)
                    retPor_Slider.Slider_Title = Convert.ToString(myReader["Slider_Title"]);
                if (myReader["Slider_Link"] != DBNull.Value)
                    retPor_Slider.Slider_Link = Convert.ToString(myReader["Slider_Link"]);
            }
            myReader.Close();
            myConnection.Close();

            return retPor_Slider;
        }
        
        #endregion
    }
}
