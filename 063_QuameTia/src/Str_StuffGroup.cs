/*
 * Maps rows of a stuff-group table to objects and runs every database operation through a named
 * stored procedure on the "DefaultConnection" connection string. Each static method builds, opens
 * and closes its own SqlConnection, so calls share no connection or state and can be made in any
 * order. Groups belong to a company and may carry a nullable branch and parent reference, which
 * the listing method can use as optional filters. Insert writes the newly created ID back into the
 * caller's object, while the delete check, max-code and code-exists helpers read only the first
 * column of the first returned row.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;

namespace QuameTia
{
    /// <summary>
    /// One instance is one group row; the static methods below do all reading and writing, and
    /// unset nullable references stay null rather than 0.
    /// </summary>
    public class Str_StuffGroup
    {
        public long StuffGroup_ID { get; set; }
        public long StuffGroup_Company_Ref { get; set; }
        public long? StuffGroup_Branch_Ref { get; set; }
        public long? StuffGroup_Parent_Ref { get; set; }
        public string StuffGroup_Name { get; set; }
        public int StuffGroup_Code { get; set; }

        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery, which SQL Server reports as -1 when
        /// the procedure runs with NOCOUNT ON, so callers should not rely on it being exactly 1.
        /// </summary>
        public static int DeleteStr_StuffGroup(long StuffGroup_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeleteStr_StuffGroup", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@StuffGroup_ID", StuffGroup_ID);
            myConnection.Open();
            int count = myCommand.ExecuteNonQuery();
            myConnection.Close();
            return count;
        }

        /// <summary>
        /// Taken by ref so the caller's instance receives the new ID; the ID is the procedure's
        /// RETURN value, not a result row.
        /// </summary>
        public static void InsertStr_StuffGroup(ref Str_StuffGroup group)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertStr_StuffGroup", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@StuffGroup_Company_Ref", group.StuffGroup_Company_Ref);
            myCommand.Parameters.AddWithValue("@StuffGroup_Branch_Ref", group.StuffGroup_Branch_Ref);
            myCommand.Parameters.AddWithValue("@StuffGroup_Parent_Ref", group.StuffGroup_Parent_Ref);
            myCommand.Parameters.AddWithValue("@StuffGroup_Name", group.StuffGroup_Name);
            myCommand.Parameters.AddWithValue("@StuffGroup_Code", group.StuffGroup_Code);

            // Declared as BigInt so the returned ID fits the long StuffGroup_ID property.
            SqlParameter _parReturnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            _parReturnValue.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(_parReturnValue);

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            // Read only after ExecuteNonQuery, because ADO.NET fills return-value parameters once
            // the command has finished executing.
            group.StuffGroup_ID = Convert.ToInt64(_parReturnValue.Value);
            myConnection.Close();
        }

        /// <summary>
        /// Sends only ID, name and code, so company, branch and parent are never passed to the
        /// procedure by this method.
        /// </summary>
        public static void UpdateStr_StuffGroup(Str_StuffGroup group)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdateStr_StuffGroup", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@StuffGroup_ID", group.StuffGroup_ID);
            myCommand.Parameters.AddWithValue("@StuffGroup_Name", group.StuffGroup_Name);
            myCommand.Parameters.AddWithValue("@StuffGroup_Code", group.StuffGroup_Code);

            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        public static List<Str_StuffGroup> SelectAllStr_StuffGroup(long StuffGroup_Company_Ref, long? StuffGroup_Branch_Ref = null, long? StuffGroup_Parent_Ref = null)
        {
            List<Str_StuffGroup> groupList = new List<Str_StuffGroup>();

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllStr_StuffGroup", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@StuffGroup_Company_Ref", StuffGroup_Company_Ref);
            if (StuffGroup_Branch_Ref != null)
                myCommand.Parameters.AddWithValue("@StuffGroup_Branch_Ref", StuffGroup_Branch_Ref);
            if (StuffGroup_Parent_Ref != null)
                myCommand.Parameters.AddWithValue("@StuffGroup_Parent_Ref", StuffGroup_Parent_Ref);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            while (myReader.Read())
            {
                // Each column is copied only when it is not DBNull, so a NULL column leaves the
                // property at its default: 0 for ID, company and code, null for branch, parent and
                // name.
                var group = new Str_StuffGroup();
                if (myReader["StuffGroup_ID"] != DBNull.Value)
                    group.StuffGroup_ID = Convert.ToInt64(myReader["StuffGroup_ID"]);
                if (myReader["StuffGroup_Company_Ref"] != DBNull.Value)
                    group.StuffGroup_Company_Ref = Convert.ToInt64(myReader["StuffGroup_Company_Ref"]);
                if (myReader["StuffGroup_Branch_Ref"] != DBNull.Value)
                    group.StuffGroup_Branch_Ref = Convert.ToInt64(myReader["StuffGroup_Branch_Ref"]);
                if (myReader["StuffGroup_Parent_Ref"] != DBNull.Value)
                    group.StuffGroup_Parent_Ref = Convert.ToInt64(myReader["StuffGroup_Parent_Ref"]);
                if (myReader["StuffGroup_Code"] != DBNull.Value)
                    group.StuffGroup_Code = Convert.ToInt32(myReader["StuffGroup_Code"]);
                if (myReader["StuffGroup_Name"] != DBNull.Value)
                    group.StuffGroup_Name = Convert.ToString(myReader["StuffGroup_Name"]);

                // Rows are added in the order the procedure returns them; an empty result gives an
                // empty list, never null.
                groupList.Add(group);
            }

            myReader.Close();
            myConnection.Close();

            return groupList;
        }

        /// <summary>
        /// Returns the first column of the first row as a string, or an empty string when the
        /// procedure returns no row; any meaning of the text is set by the procedure.
        /// </summary>
        public static string CanDeleteStuffGroup(long StuffGroup_ID)
        {
            string result = "";

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeleteStuffGroup", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@StuffGroup_ID", StuffGroup_ID);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
                result = Convert.ToString(myReader[0]);

            myReader.Close();
            myConnection.Close();

            return result;
        }

        /// <summary>
        /// Returns 0 when the procedure yields no row; otherwise the first column of the first row
        /// is converted to int.
        /// </summary>
        public static int SelectStr_StuffGroupMaxCode(long StuffGroup_Company_Ref)
        {
            int result = 0;

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectStr_StuffGroupMaxCode", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@StuffGroup_Company_Ref", StuffGroup_Company_Ref);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
                result = Convert.ToInt32(myReader[0]);

            myConnection.Close();
            return result;
        }

        /// <summary>
        /// Sends the group's own ID together with the company and candidate code; the answer comes
        /// back as a result row rather than a return value.
        /// </summary>
        public static bool ExistsStuffGroupCode(long StuffGroup_Company_Ref, long StuffGroup_ID, int StuffGroup_Code)
        {
            bool result = false;

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("ExistsStuffGroupCode", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@StuffGroup_Company_Ref", StuffGroup_Company_Ref);
            myCommand.Parameters.AddWithValue("@StuffGroup_ID", StuffGroup_ID);
            myCommand.Parameters.AddWithValue("@StuffGroup_Code", StuffGroup_Code);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            // No row means false; otherwise Convert.ToBoolean turns a bit value, a nonzero number
            // or the text "True" into true.
            if (myReader.Read())
                result = Convert.ToBoolean(myReader[0]);

            myReader.Close();
            myConnection.Close();

            return result;
        }
    }
}
