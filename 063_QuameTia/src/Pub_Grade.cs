/*
 * Reads and writes a company's grades through stored procedures, one static method per action, and
 * each call opens and closes its own connection from the DefaultConnection string. A grade carries
 * a title, a code, a session price, an hour price and a percent. Insert puts the new ID on the
 * passed object, and Update and Delete key on Grade_ID. CanDeleteGrade returns the text a
 * procedure gives for that same ID, and nothing here acts on that text.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    public class Pub_Grade
    {
        public Int64 Grade_ID { get; set; }
        /// <summary>
        /// Company key. Insert and SelectAll use it, but Update leaves it out, so a grade stays
        /// with the company it was inserted under.
        /// </summary>
        public Int64 Grade_Company_Ref { get; set; }
        public string Grade_Title { get; set; }
        public string Grade_Code { get; set; }
        /// <summary>
        /// Kept as decimal, and AddWithValue sends a decimal as SqlDbType.Decimal, so a price such
        /// as 150000.50 keeps its exact digits in transit.
        /// </summary>
        public decimal Grade_PriceSession { get; set; }
        public decimal Grade_PriceHour { get; set; }
        /// <summary>
        /// A double, which AddWithValue sends as SqlDbType.Float; for example, 12.5 goes out as a
        /// float value.
        /// </summary>
        public double Grade_Percent { get; set; }

        /// <summary>
        /// Returns the count ExecuteNonQuery reports, which is -1 when the procedure turns off row
        /// counting.
        /// </summary>
        public static int DeletePub_Grade(Int64 Grade_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("DeletePub_Grade", conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Grade_ID", Grade_ID);
            conn.Open();

            int rowsAffected = Cmd.ExecuteNonQuery();
            conn.Close();
            return rowsAffected;
        }

        /// <summary>
        /// Sends the company key and all editable fields. Afterwards it writes the procedure's
        /// RETURN value onto grade.Grade_ID, which is limited to int range because RETURN yields an
        /// int.
        /// </summary>
        public static void InsertPub_Grade(ref Pub_Grade grade)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("InsertPub_Grade", conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Grade_Company_Ref", grade.Grade_Company_Ref);
            Cmd.Parameters.AddWithValue("@Grade_Title", grade.Grade_Title);
            Cmd.Parameters.AddWithValue("@Grade_Code", grade.Grade_Code);
            Cmd.Parameters.AddWithValue("@Grade_PriceSession", grade.Grade_PriceSession);
            Cmd.Parameters.AddWithValue("@Grade_PriceHour", grade.Grade_PriceHour);
            Cmd.Parameters.AddWithValue("@Grade_Percent", grade.Grade_Percent);
            SqlParameter retVal = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            retVal.Direction = ParameterDirection.ReturnValue;
            Cmd.Parameters.Add(retVal);
            conn.Open();

            Cmd.ExecuteNonQuery();
            // Read only after execution, because the return-value parameter is filled when the
            // procedure ends.
            grade.Grade_ID = Convert.ToInt64(retVal.Value);
            conn.Close();
        }

        /// <summary>
        /// Keyed by Grade_ID and sends title, code, both prices and the percent, but not the
        /// company reference.
        /// </summary>
        public static void UpdatePub_Grade(Pub_Grade grade)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("UpdatePub_Grade", conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Grade_ID", grade.Grade_ID);
            Cmd.Parameters.AddWithValue("@Grade_Title", grade.Grade_Title);
            Cmd.Parameters.AddWithValue("@Grade_Code", grade.Grade_Code);
            Cmd.Parameters.AddWithValue("@Grade_PriceSession", grade.Grade_PriceSession);
            Cmd.Parameters.AddWithValue("@Grade_PriceHour", grade.Grade_PriceHour);
            Cmd.Parameters.AddWithValue("@Grade_Percent", grade.Grade_Percent);
            conn.Open();

            Cmd.ExecuteNonQuery();
            conn.Close();
        }

        /// <summary>
        /// Returns every grade the procedure gives for the company, or an empty list. A field whose
        /// column is null keeps its default: 0 for prices, percent and keys, null for title and
        /// code.
        /// </summary>
        public static List<Pub_Grade> SelectAllPub_Grade(Int64 Grade_Company_Ref)
        {
            List<Pub_Grade> Objs = new List<Pub_Grade>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectAllPub_Grade", conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Grade_Company_Ref", Grade_Company_Ref);
            conn.Open();
            SqlDataReader rdr = Cmd.ExecuteReader();
            while (rdr.Read())
            {
                Pub_Grade grade = new Pub_Grade();
                if (rdr["Grade_Percent"] != DBNull.Value)
                {
                    grade.Grade_Percent = Convert.ToDouble(rdr["Grade_Percent"]);
                }
                if (rdr["Grade_PriceSession"] != DBNull.Value)
                {
                    grade.Grade_PriceSession = Convert.ToDecimal(rdr["Grade_PriceSession"]);
                }
                if (rdr["Grade_PriceHour"] != DBNull.Value)
                {
                    grade.Grade_PriceHour = Convert.ToDecimal(rdr["Grade_PriceHour"]);
                }
                if (rdr["Grade_ID"] != DBNull.Value)
                {
                    grade.Grade_ID = Convert.ToInt64(rdr["Grade_ID"]);
                }
                if (rdr["Grade_Company_Ref"] != DBNull.Value)
                {
                    grade.Grade_Company_Ref = Convert.ToInt64(rdr["Grade_Company_Ref"]);
                }
                if (rdr["Grade_Title"] != DBNull.Value)
                {
                    grade.Grade_Title = Convert.ToString(rdr["Grade_Title"]);
                }
                if (rdr["Grade_Code"] != DBNull.Value)
                {
                    grade.Grade_Code = Convert.ToString(rdr["Grade_Code"]);
                }
                Objs.Add(grade);
            }
            rdr.Close();
            conn.Close();
            return Objs;
        }

        /// <summary>
        /// Returns the first column of the first row as text, or an empty string when no row comes
        /// back. Convert.ToString turns a null column into an empty string too, so those two cases
        /// look the same to the caller.
        /// </summary>
        public static string CanDeleteGrade(Int64 Grade_ID)
        {
            string message = "";
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("CanDeleteGrade", conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Grade_ID", Grade_ID);
            conn.Open();
            SqlDataReader rdr = Cmd.ExecuteReader();
            if (rdr.Read())
            {
                // Only rdr[0] of the first row is used, and any other columns or rows are ignored.
                message = Convert.ToString(rdr[0]);
            }
            rdr.Close();
            conn.Close();
            return message;
        }
    }
}
