/*
 * Stores the link between a class and an organization, together with a calculation-type byte and
 * two decimal amounts, through stored procedures. Each static method opens its own connection,
 * runs one procedure and closes the connection in a finally block, so the connection is released
 * even when opening or executing throws. An insert writes the procedure's return value into the
 * passed object as its key, and update and delete find the row by that key.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Edu_OrganizationClassRel
    {

        #region "Properties"

        public System.Int64 OrganizationClassRel_ID { get; set; }

        public System.Int64 OrganizationClassRel_Class_Ref { get; set; }

        public System.Int64 OrganizationClassRel_Organization_Ref { get; set; }

        public System.Byte OrganizationClassRel_CalcType { get; set; }

        public System.Decimal OrganizationClassRel_Salary { get; set; }

        public System.Decimal OrganizationClassRel_SessionSalary { get; set; }

        #endregion

        /// <summary>
        /// Returns the row count reported by ExecuteNonQuery, 0 when no row has the given ID,
        /// rather than a new ID.
        /// </summary>
        public static int DeleteEdu_OrganizationClassRel(System.Int64 OrganizationClassRel_ID)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteEdu_OrganizationClassRel", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@OrganizationClassRel_ID", OrganizationClassRel_ID);
            // Declared outside the try so it can be returned after the finally; if execution
            // throws, the exception skips the return, so the value is never read unassigned.
            int newID;
            try
            {
                con.Open();
                newID = cmd.ExecuteNonQuery(); ;
            }
            finally
            {
                con.Close();
            }
            return newID;
        }

        /// <summary>
        /// The key comes back as the procedure's RETURN status and is stored in the passed object,
        /// as in the other insert methods.
        /// </summary>
        public static void InsertEdu_OrganizationClassRel(ref Edu_OrganizationClassRel orgClass)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertEdu_OrganizationClassRel", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@OrganizationClassRel_Class_Ref", orgClass.OrganizationClassRel_Class_Ref);
            cmd.Parameters.AddWithValue("@OrganizationClassRel_Organization_Ref", orgClass.OrganizationClassRel_Organization_Ref);
            cmd.Parameters.AddWithValue("@OrganizationClassRel_CalcType", orgClass.OrganizationClassRel_CalcType);
            cmd.Parameters.AddWithValue("@OrganizationClassRel_Salary", orgClass.OrganizationClassRel_Salary);
            cmd.Parameters.AddWithValue("@OrganizationClassRel_SessionSalary", orgClass.OrganizationClassRel_SessionSalary);
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            returnValue.Direction = System.Data.ParameterDirection.ReturnValue;
            cmd.Parameters.Add(returnValue);
            try
            {
                con.Open();
                cmd.ExecuteNonQuery();
                // Assigned inside the try, so the object's ID changes only after the procedure has
                // succeeded; on an exception it keeps its old value.
                orgClass.OrganizationClassRel_ID = Convert.ToInt64(returnValue.Value);
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// Sends every column, so the stored row is overwritten with all five values from the
        /// object, matched on OrganizationClassRel_ID.
        /// </summary>
        public static void UpdateEdu_OrganizationClassRel(Edu_OrganizationClassRel orgClass)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_OrganizationClassRel", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@OrganizationClassRel_ID", orgClass.OrganizationClassRel_ID);
            cmd.Parameters.AddWithValue("@OrganizationClassRel_Class_Ref", orgClass.OrganizationClassRel_Class_Ref);
            cmd.Parameters.AddWithValue("@OrganizationClassRel_Organization_Ref", orgClass.OrganizationClassRel_Organization_Ref);
            cmd.Parameters.AddWithValue("@OrganizationClassRel_CalcType", orgClass.OrganizationClassRel_CalcType);
            cmd.Parameters.AddWithValue("@OrganizationClassRel_Salary", orgClass.OrganizationClassRel_Salary);
            cmd.Parameters.AddWithValue("@OrganizationClassRel_SessionSalary", orgClass.OrganizationClassRel_SessionSalary);
            try
            {
                con.Open();
                cmd.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
        }

    }
}
