/*
 * Reads message templates through the SelectAllSmsTemplate stored procedure and returns them as
 * SmsTemplate objects, each also carrying type and branch names. The one static method builds the
 * command from whichever filters are non-null. It then streams the rows with a data reader and
 * copies each column onto a new object.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    /// <summary>
    /// Row object for one template. Type_Name, Branch_Name and Branch_LName are display columns
    /// returned alongside the template's own fields. NULL columns leave their property at its
    /// default of 0, false or null.
    /// </summary>
    public class SmsTemplate
    {

        public Int64 Template_ID { get; set; }

        public Int64 Template_Type_Ref { get; set; }

        public Int64 Template_Branch_Ref { get; set; }

        public String Template_Text { get; set; }

        public Boolean Template_SmsEnabled { get; set; }

        public Boolean Template_MessageEnabled { get; set; }

        public String Type_Name { get; set; }

        public String Branch_Name { get; set; }

        public String Branch_LName { get; set; }



        /// <summary>
        /// All four filters are optional: a null argument adds no parameter, so the procedure's
        /// default applies. The two Boolean? filters are passed as bool, which AddWithValue maps to
        /// SQL bit. Passing false therefore sends 0 as a real filter, which is not the same as
        /// leaving it null.
        /// </summary>
        public static System.Collections.Generic.List<SmsTemplate> SelectAllSmsTemplate(Int64? Template_Type_Ref = null, Int64? Template_Branch_Ref = null, Boolean? Template_SmsEnabled = null, Boolean? Template_MessageEnabled = null)
        {
            System.Collections.Generic.List<SmsTemplate> newList = new System.Collections.Generic.List<SmsTemplate>();
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand comm = new System.Data.SqlClient.SqlCommand("SelectAllSmsTemplate", conn);
            comm.CommandType = System.Data.CommandType.StoredProcedure;

            if (Template_Type_Ref != null)
            {
                comm.Parameters.AddWithValue("@Template_Type_Ref", Template_Type_Ref);
            }
            if (Template_Branch_Ref != null)
            {
                comm.Parameters.AddWithValue("@Template_Branch_Ref", Template_Branch_Ref);
            }
            if (Template_SmsEnabled != null)
            {
                comm.Parameters.AddWithValue("@Template_SmsEnabled", Template_SmsEnabled);
            }
            if (Template_MessageEnabled != null)
            {
                comm.Parameters.AddWithValue("@Template_MessageEnabled", Template_MessageEnabled);
            }




            conn.Open();
            System.Data.SqlClient.SqlDataReader dr = comm.ExecuteReader();
            while (dr.Read())
            {
                SmsTemplate obj = new SmsTemplate();


                if (dr["Template_ID"] != DBNull.Value)
                {
                    obj.Template_ID = Convert.ToInt64(dr["Template_ID"]);
                }

                if (dr["Template_Type_Ref"] != DBNull.Value)
                {
                    obj.Template_Type_Ref = Convert.ToInt64(dr["Template_Type_Ref"]);
                }

                if (dr["Template_Branch_Ref"] != DBNull.Value)
                {
                    obj.Template_Branch_Ref = Convert.ToInt64(dr["Template_Branch_Ref"]);
                }

                if (dr["Template_Text"] != DBNull.Value)
                {
                    obj.Template_Text = Convert.ToString(dr["Template_Text"]);
                }

                // A NULL flag column stays false here, so a row with no flag set looks the same as
                // one that is explicitly disabled.
                if (dr["Template_SmsEnabled"] != DBNull.Value)
                {
                    obj.Template_SmsEnabled = Convert.ToBoolean(dr["Template_SmsEnabled"]);
                }

                if (dr["Template_MessageEnabled"] != DBNull.Value)
                {
                    obj.Template_MessageEnabled = Convert.ToBoolean(dr["Template_MessageEnabled"]);
                }

                if (dr["Type_Name"] != DBNull.Value)
                {
                    obj.Type_Name = Convert.ToString(dr["Type_Name"]);
                }

                if (dr["Branch_Name"] != DBNull.Value)
                {
                    obj.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                }

                if (dr["Branch_LName"] != DBNull.Value)
                {
                    obj.Branch_LName = Convert.ToString(dr["Branch_LName"]);
                }


                // Rows are added in the order the procedure returns them; no sorting or
                // de-duplication happens here.
                newList.Add(obj);
            }
            dr.Close();
            conn.Close();
            return newList;
        }

    }
}
