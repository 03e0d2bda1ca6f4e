/*
 * Maps one row that ties a course-teacher link to a class type with a session price, an hourly
 * price and a percent. The row is exchanged with the database through static delete, insert and
 * update calls and two list queries, each opening its own DefaultConnection connection around one
 * stored procedure. The two queries share one row-to-object mapping: every column is checked for
 * DBNull, and a NULL leaves the property at its default. They differ in scope and in one extra
 * field: the list by course-teacher link fills ClassType_Name, while the list by class fills
 * CourseTeacherRel_Customer_Ref. Insert writes the procedure-assigned ID back onto the passed
 * object, and update and delete later send that ID.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;



namespace QuameTia
{
    public class Edu_CourseTeacherClassTypeRel
    {
        public Int64 CourseTeacherClassTypeRel_ID { get; set; }

        public Int64 CourseTeacherClassTypeRel_CourseTeacherRel_Ref { get; set; }

        public Int64 CourseTeacherClassTypeRel_ClassType_Ref { get; set; }

        /// <summary>
        /// Nullable; the selects set it only when the column is not NULL, and neither insert nor
        /// update sends it.
        /// </summary>
        public Nullable<Int64> CourseTeacherClassTypeRel_Branch_Ref { get; set; }

        public decimal CourseTeacherClassTypeRel_PriceSession { get; set; }

        public decimal CourseTeacherClassTypeRel_PriceHour { get; set; }

        /// <summary>
        /// Both selects read this column with Convert.ToSingle and then widen the float to double.
        /// </summary>
        public double CourseTeacherClassTypeRel_Percent { get; set; }

        /// <summary>
        /// Only SelectAllEdu_CourseTeacherClassTypeForClass fills this; insert and update never
        /// send it.
        /// </summary>
        public Int64 CourseTeacherRel_Customer_Ref { get; set; }

        /// <summary>
        /// Filled only by SelectAllEdu_CourseTeacherClassTypeRel; objects from the by-class query
        /// keep it null.
        /// </summary>
        public String ClassType_Name { get; set; }


        /// <summary>
        /// Returns ExecuteNonQuery's count: the rows affected as reported by the server, or -1 when
        /// none is reported.
        /// </summary>
        public static int DeleteEdu_CourseTeacherClassTypeRel(Int64 CourseTeacherClassTypeRel_ID)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteEdu_CourseTeacherClassTypeRel", cn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CourseTeacherClassTypeRel_ID", CourseTeacherClassTypeRel_ID);
            cn.Open();
            int result = cmd.ExecuteNonQuery();
            cn.Close();
            return result;
        }


        /// <summary>
        /// Sends the link, the class type, both prices and the percent; the branch reference is not
        /// passed. The new ID is then set on the caller's object.
        /// </summary>
        public static void InsertEdu_CourseTeacherClassTypeRel(ref Edu_CourseTeacherClassTypeRel relation)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertEdu_CourseTeacherClassTypeRel", cn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CourseTeacherClassTypeRel_CourseTeacherRel_Ref", relation.CourseTeacherClassTypeRel_CourseTeacherRel_Ref);
            cmd.Parameters.AddWithValue("@CourseTeacherClassTypeRel_ClassType_Ref", relation.CourseTeacherClassTypeRel_ClassType_Ref);
            cmd.Parameters.AddWithValue("@CourseTeacherClassTypeRel_PriceSession", relation.CourseTeacherClassTypeRel_PriceSession);
            cmd.Parameters.AddWithValue("@CourseTeacherClassTypeRel_PriceHour", relation.CourseTeacherClassTypeRel_PriceHour);
            cmd.Parameters.AddWithValue("@CourseTeacherClassTypeRel_Percent", relation.CourseTeacherClassTypeRel_Percent);

            // Reads the procedure's RETURN value, which is filled only after ExecuteNonQuery
            // completes, so the conversion below must follow that call. A null value converts to
            // 0.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(returnValue);

            cn.Open();
            cmd.ExecuteNonQuery();
            relation.CourseTeacherClassTypeRel_ID = Convert.ToInt64(returnValue.Value);
            cn.Close();
        }

        /// <summary>
        /// Returns every row the procedure yields for one course-teacher link, in reader order; an
        /// empty result gives an empty list, never null.
        /// </summary>
        public static List<Edu_CourseTeacherClassTypeRel> SelectAllEdu_CourseTeacherClassTypeRel(Int64 CourseTeacherClassTypeRel_CourseTeacherRel_Ref)
        {
            List<Edu_CourseTeacherClassTypeRel> list = new List<Edu_CourseTeacherClassTypeRel>();
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllEdu_CourseTeacherClassTypeRel", cn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CourseTeacherClassTypeRel_CourseTeacherRel_Ref", CourseTeacherClassTypeRel_CourseTeacherRel_Ref);

            cn.Open();
            // The reader's indexer throws if a named column is absent from the result set, so the
            // procedure must return each column read below.
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                Edu_CourseTeacherClassTypeRel relation = new Edu_CourseTeacherClassTypeRel();

                // Each column is copied only when it is not NULL. For example, a row with
                // PriceHour NULL and PriceSession 150 yields PriceSession 150m and PriceHour 0m,
                // and a NULL branch leaves Branch_Ref null.
                if (dr["CourseTeacherClassTypeRel_PriceSession"] != DBNull.Value)
                {
                    relation.CourseTeacherClassTypeRel_PriceSession = Convert.ToDecimal(dr["CourseTeacherClassTypeRel_PriceSession"]);
                }
                if (dr["CourseTeacherClassTypeRel_PriceHour"] != DBNull.Value)
                {
                    relation.CourseTeacherClassTypeRel_PriceHour = Convert.ToDecimal(dr["CourseTeacherClassTypeRel_PriceHour"]);
                }
                if (dr["CourseTeacherClassTypeRel_Percent"] != DBNull.Value)
                {
                    relation.CourseTeacherClassTypeRel_Percent = Convert.ToSingle(dr["CourseTeacherClassTypeRel_Percent"]);
                }
                if (dr["CourseTeacherClassTypeRel_ID"] != DBNull.Value)
                {
                    relation.CourseTeacherClassTypeRel_ID = Convert.ToInt64(dr["CourseTeacherClassTypeRel_ID"]);
                }
                if (dr["CourseTeacherClassTypeRel_CourseTeacherRel_Ref"] != DBNull.Value)
                {
                    relation.CourseTeacherClassTypeRel_CourseTeacherRel_Ref = Convert.ToInt64(dr["CourseTeacherClassTypeRel_CourseTeacherRel_Ref"]);
                }
                if (dr["CourseTeacherClassTypeRel_ClassType_Ref"] != DBNull.Value)
                {
                    relation.CourseTeacherClassTypeRel_ClassType_Ref = Convert.ToInt64(dr["CourseTeacherClassTypeRel_ClassType_Ref"]);
                }
                if (dr["CourseTeacherClassTypeRel_Branch_Ref"] != DBNull.Value)
                {
                    relation.CourseTeacherClassTypeRel_Branch_Ref = Convert.ToInt64(dr["CourseTeacherClassTypeRel_Branch_Ref"]);
                }
                if (dr["ClassType_Name"] != DBNull.Value)
                {
                    relation.ClassType_Name = Convert.ToString(dr["ClassType_Name"]);
                }

                list.Add(relation);
            }
            // The reader is closed before its connection, and the list is returned only after both
            // are closed.
            dr.Close();
            cn.Close();

            return list;
        }

        /// <summary>
        /// Uses the same mapping as the by-link list, but is scoped by a class ID and reads
        /// CourseTeacherRel_Customer_Ref instead of ClassType_Name, so ClassType_Name stays null on
        /// every returned object.
        /// </summary>
        public static List<Edu_CourseTeacherClassTypeRel> SelectAllEdu_CourseTeacherClassTypeForClass(Int64 Class_ID)
        {
            List<Edu_CourseTeacherClassTypeRel> list = new List<Edu_CourseTeacherClassTypeRel>();
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllEdu_CourseTeacherClassTypeForClass", cn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Class_ID", Class_ID);

            cn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                Edu_CourseTeacherClassTypeRel relation = new Edu_CourseTeacherClassTypeRel();

                if (dr["CourseTeacherClassTypeRel_PriceSession"] != DBNull.Value)
                {
                    relation.CourseTeacherClassTypeRel_PriceSession = Convert.ToDecimal(dr["CourseTeacherClassTypeRel_PriceSession"]);
                }
                if (dr["CourseTeacherClassTypeRel_PriceHour"] != DBNull.Value)
                {
                    relation.CourseTeacherClassTypeRel_PriceHour = Convert.ToDecimal(dr["CourseTeacherClassTypeRel_PriceHour"]);
                }
                if (dr["CourseTeacherClassTypeRel_Percent"] != DBNull.Value)
                {
                    relation.CourseTeacherClassTypeRel_Percent = Convert.ToSingle(dr["CourseTeacherClassTypeRel_Percent"]);
                }
                if (dr["CourseTeacherClassTypeRel_ID"] != DBNull.Value)
                {
                    relation.CourseTeacherClassTypeRel_ID = Convert.ToInt64(dr["CourseTeacherClassTypeRel_ID"]);
                }
                if (dr["CourseTeacherClassTypeRel_CourseTeacherRel_Ref"] != DBNull.Value)
                {
                    relation.CourseTeacherClassTypeRel_CourseTeacherRel_Ref = Convert.ToInt64(dr["CourseTeacherClassTypeRel_CourseTeacherRel_Ref"]);
                }
                if (dr["CourseTeacherClassTypeRel_ClassType_Ref"] != DBNull.Value)
                {
                    relation.CourseTeacherClassTypeRel_ClassType_Ref = Convert.ToInt64(dr["CourseTeacherClassTypeRel_ClassType_Ref"]);
                }
                if (dr["CourseTeacherClassTypeRel_Branch_Ref"] != DBNull.Value)
                {
                    relation.CourseTeacherClassTypeRel_Branch_Ref = Convert.ToInt64(dr["CourseTeacherClassTypeRel_Branch_Ref"]);
                }
                // Only this query reads this column, so its result set must include it.
                if (dr["CourseTeacherRel_Customer_Ref"] != DBNull.Value)
                {
                    relation.CourseTeacherRel_Customer_Ref = Convert.ToInt64(dr["CourseTeacherRel_Customer_Ref"]);
                }

                list.Add(relation);
            }
            dr.Close();
            cn.Close();

            return list;
        }


        /// <summary>
        /// Sends the ID plus the class type, both prices and the percent; the course-teacher link
        /// and branch references are not passed to the update procedure.
        /// </summary>
        public static void UpdateEdu_CourseTeacherClassTypeRel(Edu_CourseTeacherClassTypeRel relation)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_CourseTeacherClassTypeRel", cn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CourseTeacherClassTypeRel_ID", relation.CourseTeacherClassTypeRel_ID);
            cmd.Parameters.AddWithValue("@CourseTeacherClassTypeRel_ClassType_Ref", relation.CourseTeacherClassTypeRel_ClassType_Ref);
            cmd.Parameters.AddWithValue("@CourseTeacherClassTypeRel_PriceSession", relation.CourseTeacherClassTypeRel_PriceSession);
            cmd.Parameters.AddWithValue("@CourseTeacherClassTypeRel_PriceHour", relation.CourseTeacherClassTypeRel_PriceHour);
            cmd.Parameters.AddWithValue("@CourseTeacherClassTypeRel_Percent", relation.CourseTeacherClassTypeRel_Percent);

            cn.Open();
            cmd.ExecuteNonQuery();
            cn.Close();
            
        }

    }

}
