/*
 * Stores per-class-type prices for a grade: each row links a grade to a class type and holds its
 * own session price, hour price and percent. Each static method runs one stored procedure on a
 * fresh connection from DefaultConnection and closes it afterwards. Besides the link's own
 * columns, the list read returns the class type name and the grade's title and code, which the
 * writes never send. That read is scoped to a company and can be narrowed to one grade.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Pub_GradeClassTypeRel
    {
        public Int64 GradeClassTypeRel_ID { get; set; }
        public Int64 GradeClassTypeRel_Grade_Ref { get; set; }
        public Int64 GradeClassTypeRel_ClassType_Ref { get; set; }
        /// <summary>
        /// The link's own prices and percent are separate from the Grade_PriceSession,
        /// Grade_PriceHour and Grade_Percent fields on a grade, and they are sent and read with the
        /// same decimal, decimal and double types.
        /// </summary>
        public decimal GradeClassTypeRel_PriceSession { get; set; }
        public decimal GradeClassTypeRel_PriceHour { get; set; }
        public double GradeClassTypeRel_Percent { get; set; }
        /// <summary>
        /// This and the two grade fields below are filled only by SelectAll from the result set.
        /// Insert and Update never send them, so changing them on an object changes nothing stored.
        /// </summary>
        public string ClassType_Name { get; set; }
        public string Grade_Title { get; set; }
        public string Grade_Code { get; set; }

        /// <summary>
        /// Returns the ExecuteNonQuery count, which is -1 when the procedure turns off row
        /// counting.
        /// </summary>
        public static int DeletePub_GradeClassTypeRel(Int64 GradeClassTypeRel_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("DeletePub_GradeClassTypeRel", conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@GradeClassTypeRel_ID", GradeClassTypeRel_ID);
            conn.Open();

            int rowsAffected = Cmd.ExecuteNonQuery();
            conn.Close();
            return rowsAffected;
        }

        /// <summary>
        /// Sends both references along with the prices and percent. The procedure's RETURN value
        /// then becomes the object's ID, so that ID stays within int range.
        /// </summary>
        public static void InsertPub_GradeClassTypeRel(ref Pub_GradeClassTypeRel relation)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("InsertPub_GradeClassTypeRel", conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@GradeClassTypeRel_Grade_Ref", relation.GradeClassTypeRel_Grade_Ref);
            Cmd.Parameters.AddWithValue("@GradeClassTypeRel_ClassType_Ref", relation.GradeClassTypeRel_ClassType_Ref);
            Cmd.Parameters.AddWithValue("@GradeClassTypeRel_PriceSession", relation.GradeClassTypeRel_PriceSession);
            Cmd.Parameters.AddWithValue("@GradeClassTypeRel_PriceHour", relation.GradeClassTypeRel_PriceHour);
            Cmd.Parameters.AddWithValue("@GradeClassTypeRel_Percent", relation.GradeClassTypeRel_Percent);
            SqlParameter retVal = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            retVal.Direction = ParameterDirection.ReturnValue;
            Cmd.Parameters.Add(retVal);
            conn.Open();

            Cmd.ExecuteNonQuery();
            // Read after ExecuteNonQuery, because the return value exists only once the procedure
            // has ended. A DBNull here makes Convert.ToInt64 throw.
            relation.GradeClassTypeRel_ID = Convert.ToInt64(retVal.Value);
            conn.Close();
        }

        /// <summary>
        /// The company key is always sent. The grade filter is optional: with no value the call
        /// returns what the procedure gives for the company alone.
        /// </summary>
        public static List<Pub_GradeClassTypeRel> SelectAllPub_GradeClassTypeRel(Int64 ClassType_Company_Ref, long? GradeClassTypeRel_Grade_Ref = null)
        {
            List<Pub_GradeClassTypeRel> Objs = new List<Pub_GradeClassTypeRel>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectAllPub_GradeClassTypeRel", conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@ClassType_Company_Ref", ClassType_Company_Ref);
            // A null grade reference adds no parameter at all, rather than sending NULL, so the
            // procedure sees it as missing. A value such as 7 adds @GradeClassTypeRel_Grade_Ref =
            // 7.
            if (GradeClassTypeRel_Grade_Ref != null)
            {
                // The long? with a value boxes to a plain long, so AddWithValue sends it as
                // BigInt.
                Cmd.Parameters.AddWithValue("@GradeClassTypeRel_Grade_Ref", GradeClassTypeRel_Grade_Ref);
            }
            conn.Open();
            SqlDataReader rdr = Cmd.ExecuteReader();
            while (rdr.Read())
            {
                Pub_GradeClassTypeRel relation = new Pub_GradeClassTypeRel();
                // A null column leaves its field at the default: 0 for numbers, null for strings.
                // Every named column, the joined ones included, must be in the result set, or the
                // indexer throws.
                if (rdr["GradeClassTypeRel_Percent"] != DBNull.Value)
                {
                    relation.GradeClassTypeRel_Percent = Convert.ToDouble(rdr["GradeClassTypeRel_Percent"]);
                }
                if (rdr["GradeClassTypeRel_PriceSession"] != DBNull.Value)
                {
                    relation.GradeClassTypeRel_PriceSession = Convert.ToDecimal(rdr["GradeClassTypeRel_PriceSession"]);
                }
                if (rdr["GradeClassTypeRel_PriceHour"] != DBNull.Value)
                {
                    relation.GradeClassTypeRel_PriceHour = Convert.ToDecimal(rdr["GradeClassTypeRel_PriceHour"]);
                }
                if (rdr["GradeClassTypeRel_ID"] != DBNull.Value)
                {
                    relation.GradeClassTypeRel_ID = Convert.ToInt64(rdr["GradeClassTypeRel_ID"]);
                }
                if (rdr["GradeClassTypeRel_Grade_Ref"] != DBNull.Value)
                {
                    relation.GradeClassTypeRel_Grade_Ref = Convert.ToInt64(rdr["GradeClassTypeRel_Grade_Ref"]);
                }
                if (rdr["GradeClassTypeRel_ClassType_Ref"] != DBNull.Value)
                {
                    relation.GradeClassTypeRel_ClassType_Ref = Convert.ToInt64(rdr["GradeClassTypeRel_ClassType_Ref"]);
                }
                // These three columns come from outside the link's own fields. The result set must
                // supply them under these exact names.
                if (rdr["ClassType_Name"] != DBNull.Value)
                {
                    relation.ClassType_Name = Convert.ToString(rdr["ClassType_Name"]);
                }
                if (rdr["Grade_Title"] != DBNull.Value)
                {
                    relation.Grade_Title = Convert.ToString(rdr["Grade_Title"]);
                }
                if (rdr["Grade_Code"] != DBNull.Value)
                {
                    relation.Grade_Code = Convert.ToString(rdr["Grade_Code"]);
                }
                Objs.Add(relation);
            }
            rdr.Close();
            conn.Close();
            return Objs;
        }

        /// <summary>
        /// Keyed by GradeClassTypeRel_ID. Unlike the grade update, it sends both references, so it
        /// can point an existing link at a different grade or class type, as well as change its
        /// prices and percent.
        /// </summary>
        public static void UpdatePub_GradeClassTypeRel(Pub_GradeClassTypeRel relation)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("UpdatePub_GradeClassTypeRel", conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@GradeClassTypeRel_ID", relation.GradeClassTypeRel_ID);
            Cmd.Parameters.AddWithValue("@GradeClassTypeRel_Grade_Ref", relation.GradeClassTypeRel_Grade_Ref);
            Cmd.Parameters.AddWithValue("@GradeClassTypeRel_ClassType_Ref", relation.GradeClassTypeRel_ClassType_Ref);
            Cmd.Parameters.AddWithValue("@GradeClassTypeRel_PriceSession", relation.GradeClassTypeRel_PriceSession);
            Cmd.Parameters.AddWithValue("@GradeClassTypeRel_PriceHour", relation.GradeClassTypeRel_PriceHour);
            Cmd.Parameters.AddWithValue("@GradeClassTypeRel_Percent", relation.GradeClassTypeRel_Percent);
            conn.Open();

            Cmd.ExecuteNonQuery();
            conn.Close();
        }
    }
}
