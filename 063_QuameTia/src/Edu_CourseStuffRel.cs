/*
 * Maps one course-stuff link row (company, optional branch, course, stuff, price, a type byte and
 * a force flag) and moves it to and from the database through three static calls: delete, insert
 * and update. Each call opens its own connection from the DefaultConnection string, runs one
 * stored procedure and closes the connection. Insert is the call here that puts the
 * procedure-assigned ID on the object, and update and delete then send that ID to target the row.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;



namespace QuameTia
{
    public class Edu_CourseStuffRel
    {

        public Int64 CourseStuffRel_ID { set; get; }
        public Int64 CourseStuffRel_Company_Ref { set; get; }
        /// <summary>
        /// Nullable, so a row can carry no branch; the other references are plain Int64 and default
        /// to 0.
        /// </summary>
        public Nullable<Int64> CourseStuffRel_Branch_Ref { set; get; }
        public Int64 CourseStuffRel_Course_Ref { set; get; }
        public Int64 CourseStuffRel_Stuff_Ref { set; get; }
        public decimal CourseStuffRel_Price { set; get; }

        public byte CourseStuffRel_Type { set; get; }

        public bool CourseStuffRel_Force { set; get; }




        /// <summary>
        /// Returns the count from ExecuteNonQuery: the rows affected as reported by the server, or
        /// -1 when the procedure reports none.
        /// </summary>
        public static int DeleteEdu_CourseStuffRel(Int64 CourseStuffRel_ID)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteEdu_CourseStuffRel", cn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CourseStuffRel_ID", CourseStuffRel_ID);
            cn.Open();
            int result = cmd.ExecuteNonQuery();
            cn.Close();
            return result;
        }



        public static void InsertEdu_CourseStuffRel(ref Edu_CourseStuffRel courseStuff)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertEdu_CourseStuffRel", cn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CourseStuffRel_Company_Ref", courseStuff.CourseStuffRel_Company_Ref);
            cmd.Parameters.AddWithValue("@CourseStuffRel_Branch_Ref", courseStuff.CourseStuffRel_Branch_Ref);
            cmd.Parameters.AddWithValue("@CourseStuffRel_Course_Ref", courseStuff.CourseStuffRel_Course_Ref);
            cmd.Parameters.AddWithValue("@CourseStuffRel_Stuff_Ref", courseStuff.CourseStuffRel_Stuff_Ref);
            cmd.Parameters.AddWithValue("@CourseStuffRel_Price", courseStuff.CourseStuffRel_Price);
            cmd.Parameters.AddWithValue("@CourseStuffRel_Type", courseStuff.CourseStuffRel_Type);
            cmd.Parameters.AddWithValue("@CourseStuffRel_Force", courseStuff.CourseStuffRel_Force);

            // The procedure's RETURN value comes back through this parameter. After
            // ExecuteNonQuery it becomes the new row ID written onto the caller's object; for
            // example, a return of 57 sets CourseStuffRel_ID to 57.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(returnValue);

            cn.Open();
            cmd.ExecuteNonQuery();
            courseStuff.CourseStuffRel_ID = Convert.ToInt64(returnValue.Value);
            cn.Close();
        }


        public static void UpdateEdu_CourseStuffRel(Edu_CourseStuffRel courseStuff)
        {
            SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_CourseStuffRel", cn);
            cmd.CommandType = CommandType.StoredProcedure;

            // Only the ID and five fields are sent; the company and branch references are not
            // passed to the update procedure.
            cmd.Parameters.AddWithValue("@CourseStuffRel_ID", courseStuff.CourseStuffRel_ID);
            cmd.Parameters.AddWithValue("@CourseStuffRel_Course_Ref", courseStuff.CourseStuffRel_Course_Ref);
            cmd.Parameters.AddWithValue("@CourseStuffRel_Stuff_Ref", courseStuff.CourseStuffRel_Stuff_Ref);
            cmd.Parameters.AddWithValue("@CourseStuffRel_Price", courseStuff.CourseStuffRel_Price);
            cmd.Parameters.AddWithValue("@CourseStuffRel_Type", courseStuff.CourseStuffRel_Type);
            cmd.Parameters.AddWithValue("@CourseStuffRel_Force", courseStuff.CourseStuffRel_Force);

            cn.Open();
            cmd.ExecuteNonQuery();
            cn.Close();
        }

    }
}
