/*
 * Loads links between classes and organisations, with per-link pay settings and joined class,
 * course and customer text, through the SelectAllOrganizationClass stored procedure. The one
 * method sends only the optional filters that are non-null and reads every row into an
 * OrganizationClass. It skips NULL columns so their properties keep their defaults, and closes the
 * reader and connection before returning the list.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;
namespace QuameTia
{
    /// <summary>
    /// One instance per result row: the OrganizationClassRel_ properties come from the link itself,
    /// and the rest are joined display fields.
    /// </summary>
    public class OrganizationClass
    {
        public Int64 OrganizationClassRel_ID { get; set; }
        public Int64 OrganizationClassRel_Class_Ref { get; set; }
        public Int64 OrganizationClassRel_Organization_Ref { get; set; }
        /// <summary>
        /// Held in a byte, so a column value above 255 makes Convert.ToByte throw
        /// OverflowException; this class never branches on its value.
        /// </summary>
        public byte OrganizationClassRel_CalcType { get; set; }
        /// <summary>
        /// Salary and SessionSalary are both read as decimals and stay 0 when NULL; nothing in this
        /// class combines them or applies CalcType to them.
        /// </summary>
        public decimal OrganizationClassRel_Salary { get; set; }
        public decimal OrganizationClassRel_SessionSalary { get; set; }

        // Joined Fields
        public string Class_Title { get; set; }
        public string Class_Property { get; set; }
        public string Course_Name { get; set; }
        public string Customer_NCode { get; set; }
        public string Customer_FName { get; set; }


        public static List<OrganizationClass> SelectAllOrganizationClass(
            Int64? OrganizationClassRel_Class_Ref = null,
            Int64? OrganizationClassRel_Organization_Ref = null
            )
        {
            List<OrganizationClass> lst = new List<OrganizationClass>();

            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Command = new SqlCommand("SelectAllOrganizationClass", Conn);
            Command.CommandType = CommandType.StoredProcedure;
            if (OrganizationClassRel_Class_Ref != null)
            {
                Command.Parameters.AddWithValue("@OrganizationClassRel_Class_Ref", OrganizationClassRel_Class_Ref);
            }
            if (OrganizationClassRel_Organization_Ref != null)
            {
                Command.Parameters.AddWithValue("@OrganizationClassRel_Organization_Ref", OrganizationClassRel_Organization_Ref);
            }
            Conn.Open();

            // Every column name read below must appear in the result set, because the name indexer
            // throws IndexOutOfRangeException for an absent one.
            SqlDataReader Reader = Command.ExecuteReader();

            while (Reader.Read())
            {
                OrganizationClass r = new OrganizationClass();

                // A NULL column leaves its property unassigned, so a NULL salary reads as 0 and a
                // NULL joined name stays null.
                if (Reader["OrganizationClassRel_CalcType"] != DBNull.Value)
                {
                    r.OrganizationClassRel_CalcType = Convert.ToByte(Reader["OrganizationClassRel_CalcType"]);
                }
                if (Reader["OrganizationClassRel_Salary"] != DBNull.Value)
                {
                    r.OrganizationClassRel_Salary = Convert.ToDecimal(Reader["OrganizationClassRel_Salary"]);
                }
                if (Reader["OrganizationClassRel_SessionSalary"] != DBNull.Value)
                {
                    r.OrganizationClassRel_SessionSalary = Convert.ToDecimal(Reader["OrganizationClassRel_SessionSalary"]);
                }
                if (Reader["OrganizationClassRel_ID"] != DBNull.Value)
                {
                    r.OrganizationClassRel_ID = Convert.ToInt64(Reader["OrganizationClassRel_ID"]);
                }
                if (Reader["OrganizationClassRel_Class_Ref"] != DBNull.Value)
                {
                    r.OrganizationClassRel_Class_Ref = Convert.ToInt64(Reader["OrganizationClassRel_Class_Ref"]);
                }
                if (Reader["OrganizationClassRel_Organization_Ref"] != DBNull.Value)
                {
                    r.OrganizationClassRel_Organization_Ref = Convert.ToInt64(Reader["OrganizationClassRel_Organization_Ref"]);
                }


                // Joined Fields
                if (Reader["Class_Title"] != DBNull.Value)
                {
                    r.Class_Title = Convert.ToString(Reader["Class_Title"]);
                }
                if (Reader["Class_Property"] != DBNull.Value)
                {
                    r.Class_Property = Convert.ToString(Reader["Class_Property"]);
                }
                if (Reader["Course_Name"] != DBNull.Value)
                {
                    r.Course_Name = Convert.ToString(Reader["Course_Name"]);
                }
                if (Reader["Customer_NCode"] != DBNull.Value)
                {
                    r.Customer_NCode = Convert.ToString(Reader["Customer_NCode"]);
                }
                if (Reader["Customer_FName"] != DBNull.Value)
                {
                    r.Customer_FName = Convert.ToString(Reader["Customer_FName"]);
                }

                // Rows keep the procedure's order, and an empty result gives an empty list, not
                // null.
                lst.Add(r);
            }

            Reader.Close();

            Conn.Close();

            return lst;
        }


    }
}
