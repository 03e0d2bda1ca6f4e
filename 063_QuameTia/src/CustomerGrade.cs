/*
 * Stores and loads CustomerGradeRel rows through stored procedures, and each call opens and closes
 * its own connection. Each row ties a teacher reference to a grade reference, with a date and
 * three flags. The insert writes the new row's key back onto the object, and the update rewrites
 * the row chosen by that key. Two select methods build lists of CustomerGrade objects, one
 * filtered by customer and one by branch. Both also fill the grade's title, code, percent and
 * session and hour prices. Dates are held as strings made by GlobalFunctions.PersianDate on read
 * and passed through GlobalFunctions.ConvertPersianDate on write.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;


namespace QuameTia
{
    public class CustomerGrade
    {
        /// <summary>
        /// This is the row key. The insert sets it from the procedure's return value and the
        /// selects set it from each row. The update uses it to choose which row to rewrite.
        /// </summary>
        public long CustomerGradeRel_ID { get; set; }
        public long CustomerGradeRel_Teacher_Ref { get; set; }
        public long CustomerGradeRel_Grade_Ref { get; set; }
        public string CustomerGradeRel_Date { get; set; }
        /// <summary>
        /// These are three independent flags, sent and read as booleans. Nothing here makes them
        /// exclusive, so any mix of the three can be stored.
        /// </summary>
        public bool CustomerGradeRel_Session { get; set; }
        public bool CustomerGradeRel_Hour { get; set; }
        public bool CustomerGradeRel_Percent { get; set; }
        /// <summary>
        /// The Grade_ properties are joined grade columns that only the select methods fill. The
        /// insert and update send none of them.
        /// </summary>
        public string Grade_Title { get; set; }
        public string Grade_Code { get; set; }
        public double Grade_Percent { get; set; }
        public decimal Grade_PriceSession { get; set; }
        public decimal Grade_PriceHour { get; set; }

        /// <summary>
        /// No method here sets it, so it keeps its default of false on every object this class
        /// builds.
        /// </summary>
        public bool isNew { get; set; }
    
        /// <summary>
        /// Inserts one row and puts the procedure's RETURN value into relation.CustomerGradeRel_ID,
        /// changing the caller's object in place.
        /// </summary>
        public static void InsertPub_CustomerGradeRel(ref CustomerGrade relation)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPub_CustomerGradeRel", conn);

            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CustomerGradeRel_Teacher_Ref", relation.CustomerGradeRel_Teacher_Ref);
            cmd.Parameters.AddWithValue("@CustomerGradeRel_Grade_Ref", relation.CustomerGradeRel_Grade_Ref);
            // Unlike the discount methods, this has no empty-string skip: the date is always
            // passed through ConvertPersianDate and sent.
            cmd.Parameters.AddWithValue("@CustomerGradeRel_Date", GlobalFunctions.ConvertPersianDate(relation.CustomerGradeRel_Date));
            cmd.Parameters.AddWithValue("@CustomerGradeRel_Session", relation.CustomerGradeRel_Session);
            cmd.Parameters.AddWithValue("@CustomerGradeRel_Hour", relation.CustomerGradeRel_Hour);
            cmd.Parameters.AddWithValue("@CustomerGradeRel_Percent", relation.CustomerGradeRel_Percent);
            
            SqlParameter ret = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            ret.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(ret);

            conn.Open();
            cmd.ExecuteNonQuery();
            relation.CustomerGradeRel_ID = Convert.ToInt64(ret.Value);
            conn.Close();
        }
        
        /// <summary>
        /// Rewrites the row chosen by CustomerGradeRel_ID, which must already be set by the insert
        /// or by a select. All six columns are sent every time, the date included.
        /// </summary>
        public static void UpdatePub_CustomerGradeRel(CustomerGrade relation)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePub_CustomerGradeRel", conn);

            cmd.CommandType = CommandType.StoredProcedure;
           
            cmd.Parameters.AddWithValue("@CustomerGradeRel_ID", relation.CustomerGradeRel_ID);
            cmd.Parameters.AddWithValue("@CustomerGradeRel_Teacher_Ref", relation.CustomerGradeRel_Teacher_Ref);
            cmd.Parameters.AddWithValue("@CustomerGradeRel_Grade_Ref", relation.CustomerGradeRel_Grade_Ref);
            cmd.Parameters.AddWithValue("@CustomerGradeRel_Date", GlobalFunctions.ConvertPersianDate(relation.CustomerGradeRel_Date));
            cmd.Parameters.AddWithValue("@CustomerGradeRel_Session", relation.CustomerGradeRel_Session);
            cmd.Parameters.AddWithValue("@CustomerGradeRel_Hour", relation.CustomerGradeRel_Hour);
            cmd.Parameters.AddWithValue("@CustomerGradeRel_Percent", relation.CustomerGradeRel_Percent);
            
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }
        
        public static List<CustomerGrade> SelectAllCustomerGrade(long Customer_ID)
        {
            List<CustomerGrade> relations = new List<CustomerGrade>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllCustomerGrade", conn);

            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);

            conn.Open();

            SqlDataReader dr = cmd.ExecuteReader();

            // One CustomerGrade is built per returned row, in the order the procedure gives. An
            // empty result yields an empty list, not null.
            while (dr.Read())
            {
                CustomerGrade relation = new CustomerGrade();
                // A NULL date leaves CustomerGradeRel_Date null, whereas the discount select uses
                // an empty string. If such an object is passed to the update, that null is still
                // sent through ConvertPersianDate.
                if (dr["CustomerGradeRel_Date"] != DBNull.Value)
                {
                    relation.CustomerGradeRel_Date = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["CustomerGradeRel_Date"]));
                }
                // A NULL percent or price leaves the property at 0, so a grade with no session
                // price cannot be told apart from one priced at zero.
                if (dr["Grade_Percent"] != DBNull.Value)
                {
                    relation.Grade_Percent = Convert.ToDouble(dr["Grade_Percent"]);
                }
                if (dr["Grade_PriceSession"] != DBNull.Value)
                {
                    relation.Grade_PriceSession = Convert.ToDecimal(dr["Grade_PriceSession"]);
                }
                if (dr["Grade_PriceHour"] != DBNull.Value)
                {
                    relation.Grade_PriceHour = Convert.ToDecimal(dr["Grade_PriceHour"]);
                }
                // A NULL flag reads as false, the bool default.
                if (dr["CustomerGradeRel_Session"] != DBNull.Value)
                {
                    relation.CustomerGradeRel_Session = Convert.ToBoolean(dr["CustomerGradeRel_Session"]);
                }
                if (dr["CustomerGradeRel_Hour"] != DBNull.Value)
                {
                    relation.CustomerGradeRel_Hour = Convert.ToBoolean(dr["CustomerGradeRel_Hour"]);
                }
                if (dr["CustomerGradeRel_Percent"] != DBNull.Value)
                {
                    relation.CustomerGradeRel_Percent = Convert.ToBoolean(dr["CustomerGradeRel_Percent"]);
                }
                // The key and both references fall back to 0 when NULL. An object with key 0 given
                // to the update would target row 0.
                if (dr["CustomerGradeRel_ID"] != DBNull.Value)
                {
                    relation.CustomerGradeRel_ID = Convert.ToInt64(dr["CustomerGradeRel_ID"]);
                }
                if (dr["CustomerGradeRel_Teacher_Ref"] != DBNull.Value)
                {
                    relation.CustomerGradeRel_Teacher_Ref = Convert.ToInt64(dr["CustomerGradeRel_Teacher_Ref"]);
                }
                if (dr["CustomerGradeRel_Grade_Ref"] != DBNull.Value)
                {
                    relation.CustomerGradeRel_Grade_Ref = Convert.ToInt64(dr["CustomerGradeRel_Grade_Ref"]);
                }
                if (dr["Grade_Title"] != DBNull.Value)
                {
                    relation.Grade_Title = Convert.ToString(dr["Grade_Title"]);
                }
                if (dr["Grade_Code"] != DBNull.Value)
                {
                    relation.Grade_Code = Convert.ToString(dr["Grade_Code"]);
                }

                relations.Add(relation);
            }

            dr.Close();
            conn.Close();

            return relations;
        }

        public static List<CustomerGrade> SelectAllBranchCustomerGrade(long Branch_ID)
        {
            List<CustomerGrade> relations = new List<CustomerGrade>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllBranchCustomerGrade", conn);

            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);

            conn.Open();

            SqlDataReader dr = cmd.ExecuteReader();

            while (dr.Read())
            {
                CustomerGrade relation = new CustomerGrade();
                // The date handling matches the customer select: it is converted with PersianDate
                // when present and left null when the column is NULL.
                if (dr["CustomerGradeRel_Date"] != DBNull.Value)
                {
                    relation.CustomerGradeRel_Date = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["CustomerGradeRel_Date"]));
                }
                if (dr["Grade_Percent"] != DBNull.Value)
                {
                    relation.Grade_Percent = Convert.ToDouble(dr["Grade_Percent"]);
                }
                if (dr["Grade_PriceSession"] != DBNull.Value)
                {
                    relation.Grade_PriceSession = Convert.ToDecimal(dr["Grade_PriceSession"]);
                }
                if (dr["Grade_PriceHour"] != DBNull.Value)
                {
                    relation.Grade_PriceHour = Convert.ToDecimal(dr["Grade_PriceHour"]);
                }
                if (dr["CustomerGradeRel_Session"] != DBNull.Value)
                {
                    relation.CustomerGradeRel_Session = Convert.ToBoolean(dr["CustomerGradeRel_Session"]);
                }
                if (dr["CustomerGradeRel_Hour"] != DBNull.Value)
                {
                    relation.CustomerGradeRel_Hour = Convert.ToBoolean(dr["CustomerGradeRel_Hour"]);
                }
                if (dr["CustomerGradeRel_Percent"] != DBNull.Value)
                {
                    relation.CustomerGradeRel_Percent = Convert.ToBoolean(dr["CustomerGradeRel_Percent"]);
                }
                if (dr["CustomerGradeRel_ID"] != DBNull.Value)
                {
                    relation.CustomerGradeRel_ID = Convert.ToInt64(dr["CustomerGradeRel_ID"]);
                }
                if (dr["CustomerGradeRel_Teacher_Ref"] != DBNull.Value)
                {
                    relation.CustomerGradeRel_Teacher_Ref = Convert.ToInt64(dr["CustomerGradeRel_Teacher_Ref"]);
                }
                if (dr["CustomerGradeRel_Grade_Ref"] != DBNull.Value)
                {
                    relation.CustomerGradeRel_Grade_Ref = Convert.ToInt64(dr["CustomerGradeRel_Grade_Ref"]);
                }
                if (dr["Grade_Title"] != DBNull.Value)
                {
                    relation.Grade_Title = Convert.ToString(dr["Grade_Title"]);
                }
                if (dr["Grade_Code"] != DBNull.Value)
                {
                    relation.Grade_Code = Convert.ToString(dr["Grade_Code"]);
                }

                relations.Add(relation);
            }

            dr.Close();
            conn.Close();

            return relations;
        }
    }
}
