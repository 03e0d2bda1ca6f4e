/*
 * Reads storage records from SQL Server through three stored procedures. Each call opens its own
 * connection from the "DefaultConnection" connection string and closes it before returning
 * normally. Two lookups return a single storage, one keyed by branch and one by company. The third
 * returns a list filtered by optional branch and company references. Every reader maps the same
 * five columns by name onto the same five properties and skips NULL columns, so a property left
 * unset keeps its C# default.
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
    /// One storage row; instances are only created and filled by the static readers below, each row
    /// getting its own new object.
    /// </summary>
    public class Str_Storage
    {
        public Int64 Storage_ID { get; set; }
        /// <summary>
        /// Nullable, so a NULL column in the row leaves this as null instead of 0.
        /// </summary>
        public Int64? Storage_Company_Ref { get; set; }
        public Int64? Storage_Branch_Ref { get; set; }
        public String Storage_Name { get; set; }
        public Boolean Storage_Default { get; set; }

        /// <summary>
        /// Returns the first row the procedure yields for the branch. If no row comes back, the
        /// result is still a new object rather than null, with Storage_ID 0, Storage_Default false
        /// and the other fields null, so callers must test the ID rather than the reference.
        /// </summary>
        public static Str_Storage SelectBranch_DefaultStorage(Int64 Storage_Branch_Ref)
        {
            Str_Storage storage = new Str_Storage();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectBranch_DefaultStorage", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Storage_Branch_Ref", Storage_Branch_Ref);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // Only the first row is read; any further rows from the procedure are ignored.
            if (myReader.Read())
            {
                // Each column is tested against DBNull before conversion, because
                // Convert.ToBoolean and Convert.ToInt64 would throw on a DBNull value.
                if (myReader["Storage_Default"] != DBNull.Value)
                {
                    storage.Storage_Default = Convert.ToBoolean(myReader["Storage_Default"]);
                }
                if (myReader["Storage_ID"] != DBNull.Value)
                {
                    storage.Storage_ID = Convert.ToInt64(myReader["Storage_ID"]);
                }
                if (myReader["Storage_Company_Ref"] != DBNull.Value)
                {
                    storage.Storage_Company_Ref = Convert.ToInt64(myReader["Storage_Company_Ref"]);
                }

                if (myReader["Storage_Branch_Ref"] != DBNull.Value)
                {
                    storage.Storage_Branch_Ref = Convert.ToInt64(myReader["Storage_Branch_Ref"]);
                }

                if (myReader["Storage_Name"] != DBNull.Value)
                {
                    storage.Storage_Name = Convert.ToString(myReader["Storage_Name"]);
                }
            }

            // Reader is closed before the connection, the order ADO.NET expects.
            myReader.Close();
            myConnection.Close();

            return storage;
        }

        /// <summary>
        /// Same mapping as the branch lookup, but keyed by company. With no matching row it returns
        /// an object whose Storage_ID is 0.
        /// </summary>
        public static Str_Storage SelectCompany_DefaultStorage(Int64 Storage_Company_Ref)
        {
            Str_Storage storage = new Str_Storage();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectCompany_DefaultStorage", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@Storage_Company_Ref", Storage_Company_Ref);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                if (myReader["Storage_Default"] != DBNull.Value)
                {
                    storage.Storage_Default = Convert.ToBoolean(myReader["Storage_Default"]);
                }
                if (myReader["Storage_ID"] != DBNull.Value)
                {
                    storage.Storage_ID = Convert.ToInt64(myReader["Storage_ID"]);
                }
                if (myReader["Storage_Company_Ref"] != DBNull.Value)
                {
                    storage.Storage_Company_Ref = Convert.ToInt64(myReader["Storage_Company_Ref"]);
                }

                if (myReader["Storage_Branch_Ref"] != DBNull.Value)
                {
                    storage.Storage_Branch_Ref = Convert.ToInt64(myReader["Storage_Branch_Ref"]);
                }

                if (myReader["Storage_Name"] != DBNull.Value)
                {
                    storage.Storage_Name = Convert.ToString(myReader["Storage_Name"]);
                }
            }

            myReader.Close();
            myConnection.Close();

            return storage;
        }

        /// <summary>
        /// Both filters are optional and independent: pass either, both or neither. For example,
        /// (5, null) sends only the branch filter.
        /// </summary>
        public static List<Str_Storage> SelectAllStr_Storage(Int64? Storage_Branch_Ref = null, Int64? Storage_Company_Ref = null)
        {
            List<Str_Storage> list = new List<Str_Storage>();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllStr_Storage", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            // A null argument leaves the parameter out of the call entirely, so the stored
            // procedure uses whatever default it declares for it.
            if (Storage_Branch_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@Storage_Branch_Ref", Storage_Branch_Ref);
            }


            if (Storage_Company_Ref != null)
            {
                myCommand.Parameters.AddWithValue("@Storage_Company_Ref", Storage_Company_Ref);
            }


            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // A fresh object is built for each row, so list entries never share state; an empty
            // result gives an empty list, not null.
            while (myReader.Read())
            {
                Str_Storage storage = new Str_Storage();
                if (myReader["Storage_Default"] != DBNull.Value)
                {
                    storage.Storage_Default = Convert.ToBoolean(myReader["Storage_Default"]);
                }
                if (myReader["Storage_ID"] != DBNull.Value)
                {
                    storage.Storage_ID = Convert.ToInt64(myReader["Storage_ID"]);
                }
                if (myReader["Storage_Company_Ref"] != DBNull.Value)
                {
                    storage.Storage_Company_Ref = Convert.ToInt64(myReader["Storage_Company_Ref"]);
                }

                if (myReader["Storage_Branch_Ref"] != DBNull.Value)
                {
                    storage.Storage_Branch_Ref = Convert.ToInt64(myReader["Storage_Branch_Ref"]);
                }

                if (myReader["Storage_Name"] != DBNull.Value)
                {
                    storage.Storage_Name = Convert.ToString(myReader["Storage_Name"]);
                }

                list.Add(storage);
            }


            myReader.Close();
            myConnection.Close();

            return list;

        }


    }
}
