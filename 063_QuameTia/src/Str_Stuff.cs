/*
 * Moves stuff records between the Str_Stuff class and SQL Server. Each static method opens its own
 * connection from "DefaultConnection", runs one stored procedure or scalar function call, and
 * closes the connection before returning normally. Write methods send the object's properties as
 * parameters, turning nullable references and optional strings into SQL NULL, and the insert
 * writes the generated ID back onto the object it was given. Read methods map columns by name into
 * new objects and leave a property at its default when its column is NULL. Helper lookups return
 * the first column of the first row, or a fixed default when no row comes back.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace QuameTia
{
    /// <summary>
    /// One stuff row. Non-nullable properties fall back to 0, false or null when the matching
    /// column is NULL, because the readers only assign non-NULL columns.
    /// </summary>
    public class Str_Stuff
    {
        public Int64 Stuff_ID { get; set; }
        /// <summary>
        /// Company and group references are non-nullable, while branch and parent are nullable; the
        /// insert and the readers treat the two kinds differently for NULL.
        /// </summary>
        public Int64 Stuff_Company_Ref { get; set; }
        public Int64? Stuff_Branch_Ref { get; set; }
        public Int64 Stuff_StuffGroup_Ref { get; set; }
        public Int64? Stuff_Parent_Ref { get; set; }
        public String Stuff_Code { get; set; }
        public String Stuff_Name { get; set; }
        public String Stuff_BarCode { get; set; }
        public String Stuff_Picture { get; set; }
        public Boolean Stuff_IsPublic { get; set; }

        public Decimal Stuff_SaleAmount { get; set; }
        public Boolean Stuff_CheckStock { get; set; }
        public Boolean Stuff_Archive { get; set; }
        public String Stuff_Description { get; set; }
        /// <summary>
        /// Filled only by SelectAllBranchStuff. Objects from every other reader keep 0 here
        /// whatever the stock is.
        /// </summary>
        public Int32 Stuff_Stock { get; set; }
        public Boolean Stuff_IsAsset { get; set; }

        /// <summary>
        /// Returns whatever ExecuteNonQuery reports, for example 1 when one row was removed and 0
        /// when no row matched the ID. It can also be -1 if the procedure suppresses row counts.
        /// </summary>
        public static Int32 DeleteStr_Stuff(Int64 Stuff_ID)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeleteStr_Stuff", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Stuff_ID", Stuff_ID);
            
            // Declared outside the try so the count is still in scope after the finally block. An
            // exception skips the return and propagates after the connection is closed.
            Int32 rowsaffected;
            try
            {
                myConnection.Open();
                rowsaffected = myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConnection.Close();
            }

            return rowsaffected;
        }

        /// <summary>
        /// The object is both the source of the parameters and the target of the new ID. After the
        /// call, stuff.Stuff_ID holds the value the procedure returned.
        /// </summary>
        public static void InsertStr_Stuff(ref Str_Stuff stuff)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertStr_Stuff", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            // Non-nullable values are sent directly; boxing a value type never yields null.
            myCommand.Parameters.AddWithValue("@Stuff_Company_Ref", stuff.Stuff_Company_Ref);
            // Stuff_Branch_Ref and Stuff_Parent_Ref are nullable. A null here, and in the optional
            // string fields below, is sent as SQL NULL.
            myCommand.Parameters.AddWithValue("@Stuff_Branch_Ref", (object)stuff.Stuff_Branch_Ref ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Stuff_StuffGroup_Ref", stuff.Stuff_StuffGroup_Ref);
            myCommand.Parameters.AddWithValue("@Stuff_Parent_Ref", (object)stuff.Stuff_Parent_Ref ?? DBNull.Value);
            // Code and name get no DBNull fallback. A null property leaves the parameter value
            // null, which SqlClient treats as not supplied, so the procedure sees the parameter as
            // missing.
            myCommand.Parameters.AddWithValue("@Stuff_Code", stuff.Stuff_Code);
            myCommand.Parameters.AddWithValue("@Stuff_Name", stuff.Stuff_Name);
            myCommand.Parameters.AddWithValue("@Stuff_BarCode", (object)stuff.Stuff_BarCode ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Stuff_Picture", (object)stuff.Stuff_Picture ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Stuff_IsPublic", stuff.Stuff_IsPublic);
            myCommand.Parameters.AddWithValue("@Stuff_SaleAmount", stuff.Stuff_SaleAmount);
            myCommand.Parameters.AddWithValue("@Stuff_CheckStock", stuff.Stuff_CheckStock);
            myCommand.Parameters.AddWithValue("@Stuff_Archive", stuff.Stuff_Archive);
            myCommand.Parameters.AddWithValue("@Stuff_Description", (object)stuff.Stuff_Description ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Stuff_IsAsset", stuff.Stuff_IsAsset);


            // A ReturnValue parameter captures the integer from the procedure's RETURN statement
            // rather than a result set. Its name does not have to match anything in the procedure.
            SqlParameter Stuff_ID = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            Stuff_ID.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(Stuff_ID);

            try
            {
            myConnection.Open();

            myCommand.ExecuteNonQuery();

            // The return value is only populated after execution completes, so it must be read
            // after ExecuteNonQuery and not before.
            stuff.Stuff_ID = Convert.ToInt64(Stuff_ID.Value);
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// Sends the ID plus the editable columns. The object's company, branch and parent
        /// references are not passed, so this call supplies no new values for them.
        /// </summary>
        public static void UpdateStr_Stuff(Str_Stuff stuff)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdateStr_Stuff", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Stuff_ID", stuff.Stuff_ID);
            myCommand.Parameters.AddWithValue("@Stuff_StuffGroup_Ref", stuff.Stuff_StuffGroup_Ref);
            myCommand.Parameters.AddWithValue("@Stuff_Code", stuff.Stuff_Code);
            myCommand.Parameters.AddWithValue("@Stuff_Name", stuff.Stuff_Name);
            myCommand.Parameters.AddWithValue("@Stuff_BarCode", (object)stuff.Stuff_BarCode ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Stuff_Picture", (object)stuff.Stuff_Picture ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Stuff_IsPublic", stuff.Stuff_IsPublic);
            myCommand.Parameters.AddWithValue("@Stuff_SaleAmount", stuff.Stuff_SaleAmount);
            myCommand.Parameters.AddWithValue("@Stuff_CheckStock", stuff.Stuff_CheckStock);
            myCommand.Parameters.AddWithValue("@Stuff_Archive", stuff.Stuff_Archive);

            // Description is optional, so a null property becomes SQL NULL here, unlike code and
            // name.
            myCommand.Parameters.AddWithValue("@Stuff_Description", (object)stuff.Stuff_Description ?? DBNull.Value);
            myCommand.Parameters.AddWithValue("@Stuff_IsAsset", stuff.Stuff_IsAsset);


            try
            {
                myConnection.Open();

                myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// Company is required and always sent. The other five filters are optional, and each one
        /// that is null is left out of the call so the procedure falls back on its own default for
        /// it.
        /// </summary>
        public static List<Str_Stuff> SelectAllStr_Stuff(
        Int64 Stuff_Company_Ref,
        Int64? Stuff_Branch_Ref = null,
            Int64? Stuff_StuffGroup_Ref = null,
        Int64? Stuff_Parent_Ref = null,
        Boolean? Stuff_Archive = null,
            Boolean? Stuff_IsAsset = null)
        {
            List<Str_Stuff> list = new List<Str_Stuff>();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllStr_Stuff", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Stuff_Company_Ref", Stuff_Company_Ref);

            // For example, SelectAllStr_Stuff(1, Stuff_Archive: false) sends only
            // @Stuff_Company_Ref and @Stuff_Archive.
            if (Stuff_StuffGroup_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@Stuff_StuffGroup_Ref", Stuff_StuffGroup_Ref);
            }
            if (Stuff_Branch_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@Stuff_Branch_Ref", Stuff_Branch_Ref);
            }

            if (Stuff_Parent_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@Stuff_Parent_Ref", Stuff_Parent_Ref);
            }

            if (Stuff_Archive != null)
            {
                myCommand.Parameters.AddWithValue("@Stuff_Archive", Stuff_Archive);
            }

            if (Stuff_IsAsset != null)
            {
                myCommand.Parameters.AddWithValue("@Stuff_IsAsset", Stuff_IsAsset);
            }



            try
            {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // A new object is made per row and added in reader order, so the list keeps whatever
            // ordering the procedure returns.
            while (myReader.Read())
            {
                Str_Stuff stuff = new Str_Stuff();

                // Columns are fetched by name, so the result set must contain every column read
                // here. A missing name makes the reader's indexer throw.
                if (myReader["Stuff_SaleAmount"] != DBNull.Value)
                {
                    stuff.Stuff_SaleAmount = Convert.ToDecimal(myReader["Stuff_SaleAmount"]);
                }
                if (myReader["Stuff_IsPublic"] != DBNull.Value)
                {
                    stuff.Stuff_IsPublic = Convert.ToBoolean(myReader["Stuff_IsPublic"]);
                }
                if (myReader["Stuff_CheckStock"] != DBNull.Value)
                {
                    stuff.Stuff_CheckStock = Convert.ToBoolean(myReader["Stuff_CheckStock"]);
                }

                if (myReader["Stuff_Archive"] != DBNull.Value)
                {
                    stuff.Stuff_Archive = Convert.ToBoolean(myReader["Stuff_Archive"]);
                }

                if (myReader["Stuff_IsAsset"] != DBNull.Value)
                {
                    stuff.Stuff_IsAsset = Convert.ToBoolean(myReader["Stuff_IsAsset"]);
                }

                if (myReader["Stuff_ID"] != DBNull.Value)
                {
                    stuff.Stuff_ID = Convert.ToInt64(myReader["Stuff_ID"]);
                }
                if (myReader["Stuff_Company_Ref"] != DBNull.Value)
                {
                    stuff.Stuff_Company_Ref = Convert.ToInt64(myReader["Stuff_Company_Ref"]);
                }

                if (myReader["Stuff_Branch_Ref"] != DBNull.Value)
                {
                    stuff.Stuff_Branch_Ref = Convert.ToInt64(myReader["Stuff_Branch_Ref"]);
                }
                if (myReader["Stuff_StuffGroup_Ref"] != DBNull.Value)
                {
                    stuff.Stuff_StuffGroup_Ref = Convert.ToInt64(myReader["Stuff_StuffGroup_Ref"]);
                }
                if (myReader["Stuff_Parent_Ref"] != DBNull.Value)
                {
                    stuff.Stuff_Parent_Ref = Convert.ToInt64(myReader["Stuff_Parent_Ref"]);
                }
                if (myReader["Stuff_Code"] != DBNull.Value)
                {
                    stuff.Stuff_Code = Convert.ToString(myReader["Stuff_Code"]);
                }
                if (myReader["Stuff_Name"] != DBNull.Value)
                {
                    stuff.Stuff_Name = Convert.ToString(myReader["Stuff_Name"]);
                }
                if (myReader["Stuff_BarCode"] != DBNull.Value)
                {
                    stuff.Stuff_BarCode = Convert.ToString(myReader["Stuff_BarCode"]);
                }
                if (myReader["Stuff_Picture"] != DBNull.Value)
                {
                    stuff.Stuff_Picture = Convert.ToString(myReader["Stuff_Picture"]);
                }
                if (myReader["Stuff_Description"] != DBNull.Value)
                {
                    stuff.Stuff_Description = Convert.ToString(myReader["Stuff_Description"]);
                }

                list.Add(stuff);
            }


            // The reader is closed inside the try, while the connection is closed in finally, so
            // an exception during reading still releases the connection.
            myReader.Close();
            }
            finally
            {
                myConnection.Close();
            }

            return list;

        }

        /// <summary>
        /// Company and branch are both required here. YearID and StorageID are only forwarded as
        /// filters and never stored on the objects. Unlike SelectAllStr_Stuff, this reader also
        /// reads a Stuff_Stock column, so the procedure's result set must include it.
        /// </summary>
        public static List<Str_Stuff> SelectAllBranchStuff(
          Int64 Stuff_Company_Ref,
          Int64 Stuff_Branch_Ref,
          Int64? YearID = null,
          Int64? StorageID = null,
          Boolean? Stuff_Archive = null,
          Boolean? Stuff_IsPublic = null,
            Boolean? Stuff_IsAsset = null)
        {
            List<Str_Stuff> list = new List<Str_Stuff>();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllBranchStuff", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Stuff_Company_Ref", Stuff_Company_Ref);
            myCommand.Parameters.AddWithValue("@Stuff_Branch_Ref", Stuff_Branch_Ref);

            // Same rule as the other list reader: a null filter is omitted and the procedure's
            // default applies.
            if (YearID != null)
            {
                myCommand.Parameters.AddWithValue("@YearID", YearID);
            }
            if (StorageID != null)
            {
                myCommand.Parameters.AddWithValue("@StorageID", StorageID);
            }

            if (Stuff_Archive != null)
            {
                myCommand.Parameters.AddWithValue("@Stuff_Archive", Stuff_Archive);
            }

            if (Stuff_IsPublic != null)
            {
                myCommand.Parameters.AddWithValue("@Stuff_IsPublic", Stuff_IsPublic);
            }

            if (Stuff_IsAsset != null)
            {
                myCommand.Parameters.AddWithValue("@Stuff_IsAsset", Stuff_IsAsset);
            }



            try
            {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                Str_Stuff stuff = new Str_Stuff();

                if (myReader["Stuff_SaleAmount"] != DBNull.Value)
                {
                    stuff.Stuff_SaleAmount = Convert.ToDecimal(myReader["Stuff_SaleAmount"]);
                }
                if (myReader["Stuff_IsPublic"] != DBNull.Value)
                {
                    stuff.Stuff_IsPublic = Convert.ToBoolean(myReader["Stuff_IsPublic"]);
                }
                if (myReader["Stuff_CheckStock"] != DBNull.Value)
                {
                    stuff.Stuff_CheckStock = Convert.ToBoolean(myReader["Stuff_CheckStock"]);
                }

                if (myReader["Stuff_Archive"] != DBNull.Value)
                {
                    stuff.Stuff_Archive = Convert.ToBoolean(myReader["Stuff_Archive"]);
                }

                if (myReader["Stuff_IsAsset"] != DBNull.Value)
                {
                    stuff.Stuff_IsAsset = Convert.ToBoolean(myReader["Stuff_IsAsset"]);
                }

                if (myReader["Stuff_ID"] != DBNull.Value)
                {
                    stuff.Stuff_ID = Convert.ToInt64(myReader["Stuff_ID"]);
                }
                if (myReader["Stuff_Company_Ref"] != DBNull.Value)
                {
                    stuff.Stuff_Company_Ref = Convert.ToInt64(myReader["Stuff_Company_Ref"]);
                }

                if (myReader["Stuff_Branch_Ref"] != DBNull.Value)
                {
                    stuff.Stuff_Branch_Ref = Convert.ToInt64(myReader["Stuff_Branch_Ref"]);
                }
                if (myReader["Stuff_StuffGroup_Ref"] != DBNull.Value)
                {
                    stuff.Stuff_StuffGroup_Ref = Convert.ToInt64(myReader["Stuff_StuffGroup_Ref"]);
                }
                if (myReader["Stuff_Parent_Ref"] != DBNull.Value)
                {
                    stuff.Stuff_Parent_Ref = Convert.ToInt64(myReader["Stuff_Parent_Ref"]);
                }
                if (myReader["Stuff_Code"] != DBNull.Value)
                {
                    stuff.Stuff_Code = Convert.ToString(myReader["Stuff_Code"]);
                }
                if (myReader["Stuff_Name"] != DBNull.Value)
                {
                    stuff.Stuff_Name = Convert.ToString(myReader["Stuff_Name"]);
                }
                if (myReader["Stuff_BarCode"] != DBNull.Value)
                {
                    stuff.Stuff_BarCode = Convert.ToString(myReader["Stuff_BarCode"]);
                }
                if (myReader["Stuff_Picture"] != DBNull.Value)
                {
                    stuff.Stuff_Picture = Convert.ToString(myReader["Stuff_Picture"]);
                }
                if (myReader["Stuff_Description"] != DBNull.Value)
                {
                    stuff.Stuff_Description = Convert.ToString(myReader["Stuff_Description"]);
                }

                // Read as Int32, so the stock column has to fit in that range for the conversion
                // to succeed.
                if (myReader["Stuff_Stock"] != DBNull.Value)
                {
                    stuff.Stuff_Stock = Convert.ToInt32(myReader["Stuff_Stock"]);
                }



                list.Add(stuff);
            }


            myReader.Close();
            }
            finally
            {
                myConnection.Close();
            }

            return list;

        }

        /// <summary>
        /// Loads one record by ID. If no row matches, the returned object has Stuff_ID 0 and
        /// default values, not null. Stuff_Stock is not read here and stays 0.
        /// </summary>
        public static Str_Stuff SelectStr_Stuff(Int64 Stuff_ID)
        {
            Str_Stuff stuff = new Str_Stuff();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectStr_Stuff", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Stuff_ID", Stuff_ID);

            try
            {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // Only the first row is used.
            if (myReader.Read())
            {

                if (myReader["Stuff_SaleAmount"] != DBNull.Value)
                {
                    stuff.Stuff_SaleAmount = Convert.ToDecimal(myReader["Stuff_SaleAmount"]);
                }
                if (myReader["Stuff_IsPublic"] != DBNull.Value)
                {
                    stuff.Stuff_IsPublic = Convert.ToBoolean(myReader["Stuff_IsPublic"]);
                }
                if (myReader["Stuff_CheckStock"] != DBNull.Value)
                {
                    stuff.Stuff_CheckStock = Convert.ToBoolean(myReader["Stuff_CheckStock"]);
                }

                if (myReader["Stuff_Archive"] != DBNull.Value)
                {
                    stuff.Stuff_Archive = Convert.ToBoolean(myReader["Stuff_Archive"]);
                }

                if (myReader["Stuff_IsAsset"] != DBNull.Value)
                {
                    stuff.Stuff_IsAsset = Convert.ToBoolean(myReader["Stuff_IsAsset"]);
                }

                if (myReader["Stuff_ID"] != DBNull.Value)
                {
                    stuff.Stuff_ID = Convert.ToInt64(myReader["Stuff_ID"]);
                }
                if (myReader["Stuff_Company_Ref"] != DBNull.Value)
                {
                    stuff.Stuff_Company_Ref = Convert.ToInt64(myReader["Stuff_Company_Ref"]);
                }

                if (myReader["Stuff_Branch_Ref"] != DBNull.Value)
                {
                    stuff.Stuff_Branch_Ref = Convert.ToInt64(myReader["Stuff_Branch_Ref"]);
                }
                if (myReader["Stuff_StuffGroup_Ref"] != DBNull.Value)
                {
                    stuff.Stuff_StuffGroup_Ref = Convert.ToInt64(myReader["Stuff_StuffGroup_Ref"]);
                }
                if (myReader["Stuff_Parent_Ref"] != DBNull.Value)
                {
                    stuff.Stuff_Parent_Ref = Convert.ToInt64(myReader["Stuff_Parent_Ref"]);
                }
                if (myReader["Stuff_Code"] != DBNull.Value)
                {
                    stuff.Stuff_Code = Convert.ToString(myReader["Stuff_Code"]);
                }
                if (myReader["Stuff_Name"] != DBNull.Value)
                {
                    stuff.Stuff_Name = Convert.ToString(myReader["Stuff_Name"]);
                }
                if (myReader["Stuff_BarCode"] != DBNull.Value)
                {
                    stuff.Stuff_BarCode = Convert.ToString(myReader["Stuff_BarCode"]);
                }
                if (myReader["Stuff_Picture"] != DBNull.Value)
                {
                    stuff.Stuff_Picture = Convert.ToString(myReader["Stuff_Picture"]);
                }
                if (myReader["Stuff_Description"] != DBNull.Value)
                {
                    stuff.Stuff_Description = Convert.ToString(myReader["Stuff_Description"]);
                }

            }


            myReader.Close();
            }
            finally
            {
                myConnection.Close();
            }

            return stuff;
        }

        /// <summary>
        /// Runs a scalar SQL function through plain command text, since CommandType is left at its
        /// default of Text. The method's arguments are ordered (stuff, storage, year) but the
        /// function is called as (stuff, year, storage). This still lines up because SqlClient
        /// binds parameters by name, not by the order they are added.
        /// </summary>
        public static Int32 fncGetStuffCount(Int64 Stuff_ID, Int64 Storage_ID, Int64 Year_ID)
        {
            Int32 Count = 0;

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // The function name is fixed in the text, and every value goes in through parameters.
            SqlCommand myCommand = new SqlCommand("Select dbo.fncGetStuffCount(@Stuff_ID,@Year_ID,@Storage_ID)", myConnection);
            myCommand.Parameters.AddWithValue("@Stuff_ID", Stuff_ID);
            myCommand.Parameters.AddWithValue("@Storage_ID", Storage_ID);
            myCommand.Parameters.AddWithValue("@Year_ID", Year_ID);

            try
            {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // With no row the count stays 0. Otherwise it is the first column converted to Int32.
            if (myReader.Read())
            {
                Count = Convert.ToInt32(myReader[0]);
            }

            myReader.Close();
            }
            finally
            {
                myConnection.Close();
            }

            return Count;
        }

        /// <summary>
        /// Returns the first column of the first row as text, or an empty string when the procedure
        /// returns no row. The method does not interpret that text.
        /// </summary>
        public static String CanDeleteStuff(Int64 Stuff_ID)
        {
            String StrCanDelete = "";

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeleteStuff", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Stuff_ID", Stuff_ID);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                StrCanDelete = Convert.ToString(myReader[0]);
            }

            myReader.Close();
            myConnection.Close();

            return StrCanDelete;
        }

        /// <summary>
        /// The code and the record's own ID are both sent. The result is the first column of the
        /// first row converted to Boolean, and false when no row comes back.
        /// </summary>
        public static Boolean ExistsStuffCode(String Stuff_Code, Int64 Stuff_ID, Int64 Stuff_Company_Ref, Int64? Stuff_Branch_Ref = null)
        {
            Boolean Result = false;

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("ExistsStuffCode", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Stuff_Company_Ref", Stuff_Company_Ref);

            // Branch is optional here too; when null, the parameter is omitted and the procedure's
            // default applies.
            if (Stuff_Branch_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@Stuff_Branch_Ref", Stuff_Branch_Ref);
            }
            myCommand.Parameters.AddWithValue("@Stuff_Code", Stuff_Code);
            myCommand.Parameters.AddWithValue("@Stuff_ID", Stuff_ID);

            try
            {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                Result = Convert.ToBoolean(myReader[0]);
            }

            myReader.Close();
            }
            finally
            {
                myConnection.Close();
            }

            return Result;
        }

        /// <summary>
        /// Returns the first column of the first row as a string. It starts as "0", so when the
        /// procedure returns no row the caller gets "0". The value stays a string, and callers must
        /// convert it themselves if they need a number.
        /// </summary>
        public static String SelectStuffMaxCode(Int64 Stuff_Company_Ref, Int64? Stuff_Branch_Ref = null)
        {
            String LastStuffCode = "0";

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectStuffMaxCode", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Stuff_Company_Ref", Stuff_Company_Ref);

            // Same optional branch rule as ExistsStuffCode: a null branch is not sent.
            if (Stuff_Branch_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@Stuff_Branch_Ref", Stuff_Branch_Ref);
            }

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                LastStuffCode = Convert.ToString(myReader[0]);
            }

            myReader.Close();
            myConnection.Close();

            return LastStuffCode;
        }
    }
}
