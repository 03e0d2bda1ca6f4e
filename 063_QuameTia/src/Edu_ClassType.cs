/*
 * Wraps five stored procedures on the "DefaultConnection" connection string for insert, update,
 * delete, listing and a delete check, and maps result rows to Edu_ClassType objects. Each static
 * method opens its own connection, adds named parameters, runs one command and closes the
 * connection, so calls share no state. Insert writes the new key back into the caller's object
 * from the procedure's return value, which Update and Delete later use.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Data;

namespace QuameTia
{
    public class Edu_ClassType
    {
        #region Fields (6)

        public long ClassType_ID { get; set; }
        public long ClassType_Company_Ref { get; set; }
        public Nullable<long> ClassType_Branch_Ref { get; set; }
        public Nullable<long> ClassType_Parent_Ref { get; set; }

        public string ClassType_Name { get; set; }
        public bool ClassType_Archive { get; set; }

        #endregion Fields

        #region Methods (5)

        // Public Methods (5) 

        public static int DeleteEdu_ClassType(long ClassType_ID)
        {
            // Returns the count that ExecuteNonQuery reports for the procedure, which ADO.NET
            // gives as -1 when the procedure suppresses row counts.
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("DeleteEdu_ClassType", cn);
            cm.CommandType = CommandType.StoredProcedure;

            cm.Parameters.AddWithValue("@ClassType_ID", ClassType_ID);

            cn.Open();
            int result = cm.ExecuteNonQuery();
            cn.Close();
            return result;
        }

        /// <summary>
        /// The passed object is read for its parameters and then gets its ClassType_ID set in
        /// place.
        /// </summary>
        public static void InsertEdu_ClassType(ref Edu_ClassType type)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("InsertEdu_ClassType", cn);
            cm.CommandType = CommandType.StoredProcedure;

            cm.Parameters.AddWithValue("@ClassType_Company_Ref", type.ClassType_Company_Ref);
            cm.Parameters.AddWithValue("@ClassType_Branch_Ref", type.ClassType_Branch_Ref);
            cm.Parameters.AddWithValue("@ClassType_Parent_Ref", type.ClassType_Parent_Ref);
            cm.Parameters.AddWithValue("@ClassType_Name", type.ClassType_Name);
            cm.Parameters.AddWithValue("@ClassType_Archive", type.ClassType_Archive);

            // Catches the value the procedure passes to RETURN, which this method treats as the
            // new row's key.
            SqlParameter retval = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            retval.Direction = ParameterDirection.ReturnValue;
            cm.Parameters.Add(retval);

            cn.Open();
            cm.ExecuteNonQuery();
            // The return value is only filled in after the command has run, so it is read after
            // ExecuteNonQuery.
            type.ClassType_ID = Convert.ToInt64(retval.Value);
            cn.Close();
        }

        /// <summary>
        /// Only the ID, name and archive flag are sent, so company, branch and parent references
        /// are not passed to the procedure by this call.
        /// </summary>
        public static void UpdateEdu_ClassType(Edu_ClassType type)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("UpdateEdu_ClassType", cn);
            cm.CommandType = CommandType.StoredProcedure;

            cm.Parameters.AddWithValue("@ClassType_ID", type.ClassType_ID);
            cm.Parameters.AddWithValue("@ClassType_Name", type.ClassType_Name);
            cm.Parameters.AddWithValue("@ClassType_Archive", type.ClassType_Archive);
            
            cn.Open();
            cm.ExecuteNonQuery();
            cn.Close();
        }

        public static List<Edu_ClassType> SelectAllEdu_ClassType(
            long ClassType_Company_Ref,
            Nullable<long> ClassType_Branch_Ref = null,
            Nullable<bool> ClassType_Archive = null)
        {
            List<Edu_ClassType> result = new List<Edu_ClassType>();
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cm = new SqlCommand("SelectAllEdu_ClassType", cn);
            cm.CommandType = CommandType.StoredProcedure;

            cm.Parameters.AddWithValue("@ClassType_Company_Ref", ClassType_Company_Ref);

            // A filter is added only when it has a value, so a null argument omits the parameter
            // instead of sending NULL.
            if (ClassType_Branch_Ref.HasValue)
            {
                cm.Parameters.AddWithValue("@ClassType_Branch_Ref", ClassType_Branch_Ref);
            }

            if (ClassType_Archive.HasValue)
            {
                cm.Parameters.AddWithValue("@ClassType_Archive", ClassType_Archive);
            }

            cn.Open();
            SqlDataReader dr = cm.ExecuteReader();
            while (dr.Read())
            {
                Edu_ClassType temp = new Edu_ClassType();
                // Each column is checked for DBNull first, so a null column leaves the property at
                // its default: false, 0 or null.
                if (dr["ClassType_Archive"] != DBNull.Value) temp.ClassType_Archive = Convert.ToBoolean(dr["ClassType_Archive"]);
                if (dr["ClassType_ID"] != DBNull.Value) temp.ClassType_ID = Convert.ToInt64(dr["ClassType_ID"]);
                if (dr["ClassType_Company_Ref"] != DBNull.Value) temp.ClassType_Company_Ref = Convert.ToInt64(dr["ClassType_Company_Ref"]);
                if (dr["ClassType_Branch_Ref"] != DBNull.Value) temp.ClassType_Branch_Ref = Convert.ToInt64(dr["ClassType_Branch_Ref"]);
                if (dr["ClassType_Parent_Ref"] != DBNull.Value) temp.ClassType_Parent_Ref = Convert.ToInt64(dr["ClassType_Parent_Ref"]);
                if (dr["ClassType_Name"] != DBNull.Value) temp.ClassType_Name = Convert.ToString(dr["ClassType_Name"]);

                result.Add(temp);
            }
            // The reader is closed before its connection.
            dr.Close();
            cn.Close();
            return result;
        }

        public static string CanDeleteClassType(long ClassType_ID)
        {
            // Stays empty when the procedure returns no row.
            string reason = "";
            SqlConnection cnSql = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmSql = new SqlCommand("CanDeleteClassType", cnSql);
            cmSql.CommandType = CommandType.StoredProcedure;

            cmSql.Parameters.AddWithValue("@ClassType_ID", ClassType_ID);

            cnSql.Open();
            SqlDataReader dr = cmSql.ExecuteReader();
            // Only the first column of the first row is read. Any further rows or columns are
            // ignored.
            if (dr.Read())
                reason = Convert.ToString(dr[0]);
            dr.Close();
            cnSql.Close();

            return reason;
        }
        #endregion Methods
    }
}
