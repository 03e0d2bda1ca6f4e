/*
 * Reads and writes the links between an online exam holding and a class, and carries each link as
 * one flat row object with joined exam, class, course, teacher, term, branch and department
 * columns. Each static method opens its own SqlConnection from the "DefaultConnection" connection
 * string, runs one stored procedure and closes the connection, so no connection or state is shared
 * between calls and they may run in any order. Insert sends only the two reference keys and writes
 * the new ID back into the caller's object. The two list readers build one object per result row,
 * and a NULL column leaves that property at its default. The single-row reader fills only the
 * relation keys and the exam fields.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System;

namespace QuameTia
{
    /// <summary>
    /// One row of the relation: HoldingClassRel_ID and the two _Ref properties are the relation's
    /// own keys, and every other property is a joined display value that only the list readers
    /// fill.
    /// </summary>
    public class Exm_HoldingClassRel
    {

        /// <summary>
        /// Zero on a new instance until InsertExm_HoldingClassRel stores the procedure's return
        /// value here or a reader copies the HoldingClassRel_ID column.
        /// </summary>
        public long HoldingClassRel_ID { get; set; }
        public long HoldingClassRel_OnlineExamHolding_Ref { get; set; }
        public long HoldingClassRel_Class_Ref { get; set; }
        public string OnlineExam_Name { get; set; }
        public decimal OnlineExam_Price { get; set; }
        public int Class_Capacity { get; set; }
        public int Class_SessionCount { get; set; }
        public int Class_Duration { get; set; }
        /// <summary>
        /// Plain int copied as stored; no meaning is given to its values in this code.
        /// </summary>
        public int Class_Sex { get; set; }
        public decimal Class_Salary { get; set; }
        public decimal Class_SessionSalary { get; set; }
        /// <summary>
        /// Non-nullable, so a NULL column leaves DateTime.MinValue here, while the Class_ dates
        /// below stay null in the same case.
        /// </summary>
        public DateTime OnlineExamHolding_BeginDate { get; set; }
        public DateTime OnlineExamHolding_EndDate { get; set; }
        /// <summary>
        /// Nullable, so a missing class date can be told apart from a real one after reading.
        /// </summary>
        public DateTime? Class_BeginDate { get; set; }
        public DateTime? Class_MidTermDate { get; set; }
        public DateTime? Class_EndDate { get; set; }
        public DateTime? Class_ExamDate { get; set; }
        public long Class_Term_Ref { get; set; }
        public long Class_Branch_Ref { get; set; }
        public long Class_Department_Ref { get; set; }
        public long Class_Course_Ref { get; set; }        
        public long CourseGroup_ID { get; set; }
        /// <summary>
        /// Nullable: a NULL Teacher_ID column leaves null, which a caller can tell apart from an ID
        /// of 0.
        /// </summary>
        public long? Teacher_ID { get; set; }
        public string Class_Title { get; set; }
        public string Class_Property { get; set; }
        public string Class_Description { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public string CourseGroup_Name { get; set; }        
        public string Teacher_LLName { get; set; }
        public string Teacher_Code { get; set; }
        public string Teacher_NCode { get; set; }
        public string Teacher_Picture { get; set; }
        public string Teacher_FName { get; set; }
        public string Teacher_LName { get; set; }
        public string Teacher_LFName { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Department_Name { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }        
        public string ClassType_Name { get; set; }     

        /// <summary>
        /// Returns the value of ExecuteNonQuery, which is the count of rows the procedure reports
        /// as affected, or -1 when no count is reported, so 0 may mean no row matched the ID.
        /// </summary>
        public static int DeleteExm_HoldingClassRel(Int64 HoldingClassRel_ID)
        {
            // The connection string is looked up by name on every call; each method builds and
            // owns its connection, and nothing is pooled or cached in this class.
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteExm_HoldingClassRel", conn);
            // With StoredProcedure the command text is taken as a procedure name and the
            // parameters are bound by their names, not by position.
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            // AddWithValue infers the SQL type from the Int64 argument, so the ID is sent as
            // bigint.
            cmd.Parameters.AddWithValue("@HoldingClassRel_ID", HoldingClassRel_ID);

            conn.Open();
            int result = cmd.ExecuteNonQuery();
            conn.Close();

            return result;
        }

        /// <summary>
        /// Only the two _Ref properties of the passed object are sent; all joined display
        /// properties are ignored, and the new key is written into the same object's
        /// HoldingClassRel_ID.
        /// </summary>
        public static void InsertExm_HoldingClassRel(ref Exm_HoldingClassRel relation)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertExm_HoldingClassRel", conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@HoldingClassRel_OnlineExamHolding_Ref", relation.HoldingClassRel_OnlineExamHolding_Ref);
            cmd.Parameters.AddWithValue("@HoldingClassRel_Class_Ref", relation.HoldingClassRel_Class_Ref);

            // A parameter with ReturnValue direction receives the procedure's RETURN value, which
            // is the only way this method gets the new key.
            SqlParameter pm = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            pm.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(pm);

            // Open must precede ExecuteNonQuery, and the return parameter is filled only once
            // execution has finished.
            conn.Open();
            cmd.ExecuteNonQuery();
            // Read before Close but after execution; for example a RETURN of 17 leaves
            // relation.HoldingClassRel_ID equal to 17 for the caller.
            relation.HoldingClassRel_ID = Convert.ToInt64(pm.Value);
            conn.Close();
        }

        /// <summary>
        /// Lists every relation row for one exam holding; returns an empty list, never null, when
        /// the procedure yields no rows.
        /// </summary>
        public static List<Exm_HoldingClassRel> SelectAllExm_HoldingClassRel(Int64 HoldingClassRel_OnlineExamHolding_Ref)
        {
            List<Exm_HoldingClassRel> lstRelation = new List<Exm_HoldingClassRel>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllExm_HoldingClassRel", conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            // The holding key is the only filter passed; any joins or ordering come from the
            // procedure, and the list keeps the order in which rows arrive.
            cmd.Parameters.AddWithValue("@HoldingClassRel_OnlineExamHolding_Ref", HoldingClassRel_OnlineExamHolding_Ref);

            conn.Open();
            // The reader needs the connection open for its whole life, which is why conn.Close
            // comes only after the loop and reader.Close.
            SqlDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                // A fresh object per row keeps a NULL column in one row from inheriting the
                // previous row's value.
                Exm_HoldingClassRel relation = new Exm_HoldingClassRel();

                // Each column is checked against DBNull before conversion because Convert on
                // DBNull.Value throws; a NULL keeps the default, 0 here. Reading a column by name
                // throws IndexOutOfRangeException if the result set lacks it, so the procedure
                // must return every column named below.
                if (reader["Class_Capacity"] != DBNull.Value) relation.Class_Capacity = Convert.ToInt32(reader["Class_Capacity"]);
                if (reader["Class_SessionCount"] != DBNull.Value) relation.Class_SessionCount = Convert.ToInt32(reader["Class_SessionCount"]);
                if (reader["Class_Duration"] != DBNull.Value) relation.Class_Duration = Convert.ToInt32(reader["Class_Duration"]);
                if (reader["Class_Sex"] != DBNull.Value) relation.Class_Sex = Convert.ToInt32(reader["Class_Sex"]);

                // Money-like columns go through decimal, so no rounding happens on the client
                // side.
                if (reader["Class_Salary"] != DBNull.Value) relation.Class_Salary = Convert.ToDecimal(reader["Class_Salary"]);
                if (reader["Class_SessionSalary"] != DBNull.Value) relation.Class_SessionSalary = Convert.ToDecimal(reader["Class_SessionSalary"]);

                // A NULL holding date leaves DateTime.MinValue, for example 0001-01-01 00:00:00,
                // rather than null.
                if (reader["OnlineExamHolding_BeginDate"] != DBNull.Value) relation.OnlineExamHolding_BeginDate = Convert.ToDateTime(reader["OnlineExamHolding_BeginDate"]);
                if (reader["OnlineExamHolding_EndDate"] != DBNull.Value) relation.OnlineExamHolding_EndDate = Convert.ToDateTime(reader["OnlineExamHolding_EndDate"]);
                // Assigning a DateTime to the nullable property wraps it; a NULL column leaves the
                // property null.
                if (reader["Class_BeginDate"] != DBNull.Value) relation.Class_BeginDate = Convert.ToDateTime(reader["Class_BeginDate"]);
                if (reader["Class_MidTermDate"] != DBNull.Value) relation.Class_MidTermDate = Convert.ToDateTime(reader["Class_MidTermDate"]);
                if (reader["Class_EndDate"] != DBNull.Value) relation.Class_EndDate = Convert.ToDateTime(reader["Class_EndDate"]);
                if (reader["Class_ExamDate"] != DBNull.Value) relation.Class_ExamDate = Convert.ToDateTime(reader["Class_ExamDate"]);


                // The three relation keys are read the same way as the joined data; a NULL key
                // would leave 0.
                if (reader["HoldingClassRel_ID"] != DBNull.Value) relation.HoldingClassRel_ID = Convert.ToInt64(reader["HoldingClassRel_ID"]);
                if (reader["HoldingClassRel_OnlineExamHolding_Ref"] != DBNull.Value) relation.HoldingClassRel_OnlineExamHolding_Ref = Convert.ToInt64(reader["HoldingClassRel_OnlineExamHolding_Ref"]);
                if (reader["HoldingClassRel_Class_Ref"] != DBNull.Value) relation.HoldingClassRel_Class_Ref = Convert.ToInt64(reader["HoldingClassRel_Class_Ref"]);

                if (reader["OnlineExam_Price"] != DBNull.Value) relation.OnlineExam_Price = Convert.ToDecimal(reader["OnlineExam_Price"]);

                if (reader["OnlineExam_Name"] != DBNull.Value) relation.OnlineExam_Name = Convert.ToString(reader["OnlineExam_Name"]);
                
                if (reader["Class_Term_Ref"] != DBNull.Value) relation.Class_Term_Ref = Convert.ToInt64(reader["Class_Term_Ref"]);
                if (reader["Class_Branch_Ref"] != DBNull.Value) relation.Class_Branch_Ref = Convert.ToInt64(reader["Class_Branch_Ref"]);
                if (reader["Class_Department_Ref"] != DBNull.Value) relation.Class_Department_Ref = Convert.ToInt64(reader["Class_Department_Ref"]);
                if (reader["Class_Course_Ref"] != DBNull.Value) relation.Class_Course_Ref = Convert.ToInt64(reader["Class_Course_Ref"]);                
                if (reader["CourseGroup_ID"] != DBNull.Value) relation.CourseGroup_ID = Convert.ToInt64(reader["CourseGroup_ID"]);
                // Assigning a converted Int64 sets a value, so Teacher_ID stays null only when the
                // column itself is NULL.
                if (reader["Teacher_ID"] != DBNull.Value) relation.Teacher_ID = Convert.ToInt64(reader["Teacher_ID"]);

                // Strings are copied through Convert.ToString, and a NULL column leaves the
                // property null rather than an empty string.
                if (reader["Class_Title"] != DBNull.Value) relation.Class_Title = Convert.ToString(reader["Class_Title"]);
                if (reader["Class_Property"] != DBNull.Value) relation.Class_Property = Convert.ToString(reader["Class_Property"]); 
                if (reader["Class_Description"] != DBNull.Value) relation.Class_Description = Convert.ToString(reader["Class_Description"]);
                if (reader["Course_Name"] != DBNull.Value) relation.Course_Name = Convert.ToString(reader["Course_Name"]);
                if (reader["Course_LName"] != DBNull.Value) relation.Course_LName = Convert.ToString(reader["Course_LName"]);
                if (reader["CourseGroup_Name"] != DBNull.Value) relation.CourseGroup_Name = Convert.ToString(reader["CourseGroup_Name"]);
                if (reader["Teacher_LLName"] != DBNull.Value) relation.Teacher_LLName = Convert.ToString(reader["Teacher_LLName"]);
                if (reader["Teacher_Code"] != DBNull.Value) relation.Teacher_Code = Convert.ToString(reader["Teacher_Code"]);
                if (reader["Teacher_NCode"] != DBNull.Value) relation.Teacher_NCode = Convert.ToString(reader["Teacher_NCode"]);  
                if (reader["Teacher_Picture"] != DBNull.Value) relation.Teacher_Picture = Convert.ToString(reader["Teacher_Picture"]);
                if (reader["Teacher_FName"] != DBNull.Value) relation.Teacher_FName = Convert.ToString(reader["Teacher_FName"]);
                if (reader["Teacher_LName"] != DBNull.Value) relation.Teacher_LName = Convert.ToString(reader["Teacher_LName"]);
                if (reader["Teacher_LFName"] != DBNull.Value) relation.Teacher_LFName = Convert.ToString(reader["Teacher_LFName"]);
                if (reader["Term_Name"] != DBNull.Value) relation.Term_Name = Convert.ToString(reader["Term_Name"]);
                if (reader["Term_LName"] != DBNull.Value) relation.Term_LName = Convert.ToString(reader["Term_LName"]);
                if (reader["Department_Name"] != DBNull.Value) relation.Department_Name = Convert.ToString(reader["Department_Name"]);
                if (reader["Branch_Name"] != DBNull.Value) relation.Branch_Name = Convert.ToString(reader["Branch_Name"]);
                if (reader["Branch_LName"] != DBNull.Value) relation.Branch_LName = Convert.ToString(reader["Branch_LName"]);
                if (reader["ClassType_Name"] != DBNull.Value) relation.ClassType_Name = Convert.ToString(reader["ClassType_Name"]);
                
                // Objects are added in reader order, one per row, with no check for duplicate
                // keys.
                lstRelation.Add(relation);
            }

            // The reader is closed before its connection; closing the connection first would close
            // the reader implicitly, and the order here keeps each step explicit.
            reader.Close();
            conn.Close();

            return lstRelation;
        }
        //GetAll--Student
        public static List<Exm_HoldingClassRel> SelectAllExm_HoldingClassRelForStudent(Int64 Student_ID, Int64 Branch_ID)
        {
            // Same per-row mapping and the same column set as SelectAllExm_HoldingClassRel, in a
            // different assignment order, which does not matter because each line sets a different
            // property. Only the procedure and its two filter parameters differ.
            List<Exm_HoldingClassRel> lstExamStudent = new List<Exm_HoldingClassRel>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllExm_HoldingClassRelForStudent", conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            // Both filter values are sent as bigint through AddWithValue. How they narrow the rows
            // is decided in the procedure.
            cmd.Parameters.AddWithValue("@Student_ID", Student_ID);
            cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);

            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();

            // Zero rows give an empty list; each row read adds exactly one object.
            while (reader.Read())
            {
                Exm_HoldingClassRel relation = new Exm_HoldingClassRel();

                if (reader["Class_Capacity"] != DBNull.Value) relation.Class_Capacity = Convert.ToInt32(reader["Class_Capacity"]);
                if (reader["Class_SessionCount"] != DBNull.Value) relation.Class_SessionCount = Convert.ToInt32(reader["Class_SessionCount"]);
                if (reader["Class_Duration"] != DBNull.Value) relation.Class_Duration = Convert.ToInt32(reader["Class_Duration"]);
                if (reader["Class_Sex"] != DBNull.Value) relation.Class_Sex = Convert.ToInt32(reader["Class_Sex"]);

                // Here the exam price is read first, before the class salaries, which changes
                // nothing, since the assignments do not depend on one another.
                if (reader["OnlineExam_Price"] != DBNull.Value) relation.OnlineExam_Price = Convert.ToDecimal(reader["OnlineExam_Price"]);
                if (reader["Class_Salary"] != DBNull.Value) relation.Class_Salary = Convert.ToDecimal(reader["Class_Salary"]);
                if (reader["Class_SessionSalary"] != DBNull.Value) relation.Class_SessionSalary = Convert.ToDecimal(reader["Class_SessionSalary"]);

                if (reader["OnlineExamHolding_BeginDate"] != DBNull.Value) relation.OnlineExamHolding_BeginDate = Convert.ToDateTime(reader["OnlineExamHolding_BeginDate"]);
                if (reader["OnlineExamHolding_EndDate"] != DBNull.Value) relation.OnlineExamHolding_EndDate = Convert.ToDateTime(reader["OnlineExamHolding_EndDate"]);
                if (reader["Class_BeginDate"] != DBNull.Value) relation.Class_BeginDate = Convert.ToDateTime(reader["Class_BeginDate"]);
                if (reader["Class_MidTermDate"] != DBNull.Value) relation.Class_MidTermDate = Convert.ToDateTime(reader["Class_MidTermDate"]);
                if (reader["Class_EndDate"] != DBNull.Value) relation.Class_EndDate = Convert.ToDateTime(reader["Class_EndDate"]);
                if (reader["Class_ExamDate"] != DBNull.Value) relation.Class_ExamDate = Convert.ToDateTime(reader["Class_ExamDate"]);


                if (reader["HoldingClassRel_ID"] != DBNull.Value) relation.HoldingClassRel_ID = Convert.ToInt64(reader["HoldingClassRel_ID"]);
                if (reader["HoldingClassRel_OnlineExamHolding_Ref"] != DBNull.Value) relation.HoldingClassRel_OnlineExamHolding_Ref = Convert.ToInt64(reader["HoldingClassRel_OnlineExamHolding_Ref"]);
                if (reader["HoldingClassRel_Class_Ref"] != DBNull.Value) relation.HoldingClassRel_Class_Ref = Convert.ToInt64(reader["HoldingClassRel_Class_Ref"]);

                if (reader["Class_Term_Ref"] != DBNull.Value) relation.Class_Term_Ref = Convert.ToInt64(reader["Class_Term_Ref"]);
                if (reader["Class_Branch_Ref"] != DBNull.Value) relation.Class_Branch_Ref = Convert.ToInt64(reader["Class_Branch_Ref"]);
                if (reader["Class_Department_Ref"] != DBNull.Value) relation.Class_Department_Ref = Convert.ToInt64(reader["Class_Department_Ref"]);
                if (reader["Class_Course_Ref"] != DBNull.Value) relation.Class_Course_Ref = Convert.ToInt64(reader["Class_Course_Ref"]);
                if (reader["CourseGroup_ID"] != DBNull.Value) relation.CourseGroup_ID = Convert.ToInt64(reader["CourseGroup_ID"]);
                // As in the holding list, Teacher_ID becomes non-null only when the column has a
                // value.
                if (reader["Teacher_ID"] != DBNull.Value) relation.Teacher_ID = Convert.ToInt64(reader["Teacher_ID"]);
                if (reader["OnlineExam_Name"] != DBNull.Value) relation.OnlineExam_Name = Convert.ToString(reader["OnlineExam_Name"]);

                if (reader["Class_Title"] != DBNull.Value) relation.Class_Title = Convert.ToString(reader["Class_Title"]);
                if (reader["Class_Property"] != DBNull.Value) relation.Class_Property = Convert.ToString(reader["Class_Property"]);
                if (reader["Class_Description"] != DBNull.Value) relation.Class_Description = Convert.ToString(reader["Class_Description"]);
                if (reader["Course_Name"] != DBNull.Value) relation.Course_Name = Convert.ToString(reader["Course_Name"]);
                if (reader["Course_LName"] != DBNull.Value) relation.Course_LName = Convert.ToString(reader["Course_LName"]);
                // The teacher name fields are read in another order than in the holding list, but
                // the same nine teacher columns and their properties are covered.
                if (reader["Teacher_LFName"] != DBNull.Value) relation.Teacher_LFName = Convert.ToString(reader["Teacher_LFName"]);
                if (reader["Teacher_LLName"] != DBNull.Value) relation.Teacher_LLName = Convert.ToString(reader["Teacher_LLName"]);
                if (reader["ClassType_Name"] != DBNull.Value) relation.ClassType_Name = Convert.ToString(reader["ClassType_Name"]);                
                if (reader["Teacher_Code"] != DBNull.Value) relation.Teacher_Code = Convert.ToString(reader["Teacher_Code"]);
                if (reader["Teacher_NCode"] != DBNull.Value) relation.Teacher_NCode = Convert.ToString(reader["Teacher_NCode"]);
                if (reader["Teacher_Picture"] != DBNull.Value) relation.Teacher_Picture = Convert.ToString(reader["Teacher_Picture"]);
                if (reader["Teacher_FName"] != DBNull.Value) relation.Teacher_FName = Convert.ToString(reader["Teacher_FName"]);
                if (reader["Teacher_LName"] != DBNull.Value) relation.Teacher_LName = Convert.ToString(reader["Teacher_LName"]);
                if (reader["CourseGroup_Name"] != DBNull.Value) relation.CourseGroup_Name = Convert.ToString(reader["CourseGroup_Name"]);
                if (reader["Term_Name"] != DBNull.Value) relation.Term_Name = Convert.ToString(reader["Term_Name"]);
                if (reader["Term_LName"] != DBNull.Value) relation.Term_LName = Convert.ToString(reader["Term_LName"]);
                if (reader["Department_Name"] != DBNull.Value) relation.Department_Name = Convert.ToString(reader["Department_Name"]);
                if (reader["Branch_Name"] != DBNull.Value) relation.Branch_Name = Convert.ToString(reader["Branch_Name"]);
                if (reader["Branch_LName"] != DBNull.Value) relation.Branch_LName = Convert.ToString(reader["Branch_LName"]);

                // Each object is complete before it is added; the list is returned to the caller,
                // who owns it afterwards.
                lstExamStudent.Add(relation);
            }

            reader.Close();
            conn.Close();

            return lstExamStudent;
        }

        /// <summary>
        /// Returns a new object even when no row matches, so a caller must test HoldingClassRel_ID
        /// for 0 instead of testing for null. For example, an ID with no row yields
        /// HoldingClassRel_ID 0, OnlineExam_Name null and both holding dates at DateTime.MinValue.
        /// </summary>
        public static Exm_HoldingClassRel SelectExm_HoldingClassRel(Int64 HoldingClassRel_ID)
        {
            // Created before the query so that the method always has an object to return, even
            // when no row is found.
            Exm_HoldingClassRel relation = new Exm_HoldingClassRel();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectExm_HoldingClassRel", conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;

            // The ID is the only parameter; the procedure decides which row matches it.
            cmd.Parameters.AddWithValue("@HoldingClassRel_ID", HoldingClassRel_ID);

            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();

            // An if rather than a loop: only the first row is read, and any further rows are left
            // unread when the reader is closed.
            if (reader.Read())
            {
                // Only seven properties are filled here, the three relation keys and the exam
                // name, price and holding dates; class, course, teacher, term, branch and
                // department properties keep their defaults.
                if (reader["OnlineExam_Price"] != DBNull.Value) relation.OnlineExam_Price = Convert.ToDecimal(reader["OnlineExam_Price"]);
                if (reader["OnlineExamHolding_BeginDate"] != DBNull.Value) relation.OnlineExamHolding_BeginDate = Convert.ToDateTime(reader["OnlineExamHolding_BeginDate"]);
                if (reader["OnlineExamHolding_EndDate"] != DBNull.Value) relation.OnlineExamHolding_EndDate = Convert.ToDateTime(reader["OnlineExamHolding_EndDate"]);
                // The returned key is copied from the result column, not from the argument, so
                // when no row is found it stays 0.
                if (reader["HoldingClassRel_ID"] != DBNull.Value) relation.HoldingClassRel_ID = Convert.ToInt64(reader["HoldingClassRel_ID"]);
                if (reader["HoldingClassRel_OnlineExamHolding_Ref"] != DBNull.Value) relation.HoldingClassRel_OnlineExamHolding_Ref = Convert.ToInt64(reader["HoldingClassRel_OnlineExamHolding_Ref"]);
                if (reader["HoldingClassRel_Class_Ref"] != DBNull.Value) relation.HoldingClassRel_Class_Ref = Convert.ToInt64(reader["HoldingClassRel_Class_Ref"]);
                if (reader["OnlineExam_Name"] != DBNull.Value) relation.OnlineExam_Name = Convert.ToString(reader["OnlineExam_Name"]);
            }

            // Closing the reader and then the connection frees the connection before the object is
            // returned, so the returned object keeps no link to the database.
            reader.Close();
            conn.Close();

            return relation;
        }
    }
}
