/*
 * Maps department rows to Pub_Department objects and sends inserts, updates, deletes and filtered
 * lookups to stored procedures on the DefaultConnection connection string. Each method opens its
 * own SqlConnection, runs one procedure and closes it, sharing no state between calls. Reads check
 * each column for DBNull before converting, so absent values leave properties at their defaults,
 * and the select methods fill different subsets of properties. Insert writes the new key back into
 * the passed object, while update leaves the company and branch columns untouched.
 */
using System;
using System.Collections.Generic;

namespace QuameTia
{
    public class Pub_Department
    {
        #region properties
        public long Department_ID { get; set; }
        public long Department_Company_Ref { get; set; }
        /// <summary>
        /// Nullable, unlike Department_Company_Ref, so a NULL branch column is read back as null
        /// instead of 0.
        /// </summary>
        public long? Department_Branch_Ref { get; set; }
        public string Department_Name { get; set; }
        public int Department_AccCode { get; set; }
        public bool Department_Archive { get; set; }
        public bool Department_ShowPortal { get; set; }
        /// <summary>
        /// UserDepartmentRel_ID is never sent to the database, and only SelectAllPub_Department
        /// reads it; on objects from the other methods it stays null.
        /// </summary>
        public long? UserDepartmentRel_ID { get; set; }
        #endregion

        #region methods
        /// <summary>
        /// Returns ExecuteNonQuery's count, such as 1 for a removed row or 0 for an unknown ID;
        /// this is -1 if the procedure suppresses row counts.
        /// </summary>
        public static int DeletePub_Department(long Department_ID)
        {
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("DeletePub_Department", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Department_ID", Department_ID);


            con.Open();
            int NumAffected = cmd.ExecuteNonQuery();
            con.Close();
            return NumAffected;
        }
        /// <summary>
        /// Sends every field except the ID and stores the procedure's RETURN value in
        /// department.Department_ID. UserDepartmentRel_ID is not sent.
        /// </summary>
        public static void InsertPub_Department(ref Pub_Department department)
        {
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("InsertPub_Department", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            // With CommandType.StoredProcedure the parameters bind by name, so the order of these
            // AddWithValue calls need not match the procedure's declaration.
            cmd.Parameters.AddWithValue("@Department_Company_Ref", department.Department_Company_Ref);
            // A null branch is sent as DBNull, so the procedure stores SQL NULL.
            cmd.Parameters.AddWithValue("@Department_Branch_Ref", (object)department.Department_Branch_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Department_Name", department.Department_Name);
            cmd.Parameters.AddWithValue("@Department_AccCode", department.Department_AccCode);
            cmd.Parameters.AddWithValue("@Department_ShowPortal", department.Department_ShowPortal);
            cmd.Parameters.AddWithValue("@Department_Archive", department.Department_Archive);
            System.Data.SqlClient.SqlParameter p = new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            p.Direction = System.Data.ParameterDirection.ReturnValue;
            cmd.Parameters.Add(p);
            con.Open();
            cmd.ExecuteNonQuery();
            // Read after ExecuteNonQuery because the return value is only available once the
            // procedure has finished; for example, a RETURN of 12 sets Department_ID to 12.
            department.Department_ID = Convert.ToInt64(p.Value);
            con.Close();
        }

        /// <summary>
        /// Updates name, accounting code and the two flags on the row matching Department_ID.
        /// Company and branch are not sent, so this method cannot change them. The row count is not
        /// returned, so a caller cannot tell whether a row matched.
        /// </summary>
        public static void UpdatePub_Department(Pub_Department department)
        {
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("UpdatePub_Department", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Department_ID", department.Department_ID);
            cmd.Parameters.AddWithValue("@Department_Name", department.Department_Name);
            cmd.Parameters.AddWithValue("@Department_AccCode", department.Department_AccCode);
            cmd.Parameters.AddWithValue("@Department_ShowPortal", department.Department_ShowPortal);
            cmd.Parameters.AddWithValue("@Department_Archive", department.Department_Archive);
            con.Open();
            cmd.ExecuteNonQuery();
            con.Close();

        }
        public static List<Pub_Department> SelectAllPub_Department(long Department_Company_Ref, long? Department_Branch_Ref = null, long? UserDepartmentRel_User_Ref = null, Boolean? Department_Archive = null, Boolean? Department_ShowPortal = null)
        {
            List<Pub_Department> departments = new List<Pub_Department>();
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("SelectAllPub_Department", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Department_Company_Ref", Department_Company_Ref);
            if (Department_Branch_Ref.HasValue)
            {
                // Boxing a long? that has a value yields a plain long, so the parameter carries
                // the number itself.
                cmd.Parameters.AddWithValue("@Department_Branch_Ref", Department_Branch_Ref);
            }
            if (UserDepartmentRel_User_Ref.HasValue)
            {
                cmd.Parameters.AddWithValue("@UserDepartmentRel_User_Ref", UserDepartmentRel_User_Ref);
            }
            if (Department_Archive.HasValue)
            {
                cmd.Parameters.AddWithValue("@Department_Archive", Department_Archive);
            }
            if (Department_ShowPortal.HasValue)
            {
                cmd.Parameters.AddWithValue("@Department_ShowPortal", Department_ShowPortal);
            }
            con.Open();
            System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader();

            while (rdr.Read())
            {
                Pub_Department department = new Pub_Department();
                // Columns are matched by name, so these checks can run in any order.
                // UserDepartmentRel_ID must still be present in this procedure's result, or the
                // reader's indexer throws.
                if (rdr["Department_Archive"] != DBNull.Value)
                    department.Department_Archive = Convert.ToBoolean(rdr["Department_Archive"]);
                if (rdr["Department_ShowPortal"] != DBNull.Value)
                    department.Department_ShowPortal = Convert.ToBoolean(rdr["Department_ShowPortal"]);
                if (rdr["Department_AccCode"] != DBNull.Value)
                    department.Department_AccCode = Convert.ToInt32(rdr["Department_AccCode"]);
                if (rdr["Department_ID"] != DBNull.Value)
                    department.Department_ID = Convert.ToInt64(rdr["Department_ID"]);
                if (rdr["Department_Branch_Ref"] != DBNull.Value)
                    department.Department_Branch_Ref = Convert.ToInt64(rdr["Department_Branch_Ref"]);
                if (rdr["Department_Company_Ref"] != DBNull.Value)
                    department.Department_Company_Ref = Convert.ToInt64(rdr["Department_Company_Ref"]);
                if (rdr["Department_Name"] != DBNull.Value)
                    department.Department_Name = Convert.ToString(rdr["Department_Name"]);
                if (rdr["UserDepartmentRel_ID"] != DBNull.Value)
                    department.UserDepartmentRel_ID = Convert.ToInt64(rdr["UserDepartmentRel_ID"]);
                departments.Add(department);
            }
            rdr.Close();
            con.Close();

            return departments;
        }
        /// <summary>
        /// Loads one department by ID. With no matching row it returns a new object whose
        /// Department_ID is 0 and Department_Name null, rather than null. UserDepartmentRel_ID is
        /// not read here.
        /// </summary>
        public static Pub_Department SelectPub_Department(long Department_ID)
        {
            Pub_Department department = new Pub_Department();
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("SelectPub_Department", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Department_ID", Department_ID);

            con.Open();
            System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader();

            // Only the first row is consumed; any later rows are ignored.
            if (rdr.Read())
            {
                if (rdr["Department_Archive"] != DBNull.Value)
                    department.Department_Archive = Convert.ToBoolean(rdr["Department_Archive"]);
                if (rdr["Department_ShowPortal"] != DBNull.Value)
                    department.Department_ShowPortal = Convert.ToBoolean(rdr["Department_ShowPortal"]);
                if (rdr["Department_AccCode"] != DBNull.Value)
                    department.Department_AccCode = Convert.ToInt32(rdr["Department_AccCode"]);
                if (rdr["Department_ID"] != DBNull.Value)
                    department.Department_ID = Convert.ToInt64(rdr["Department_ID"]);
                if (rdr["Department_Branch_Ref"] != DBNull.Value)
                    department.Department_Branch_Ref = Convert.ToInt64(rdr["Department_Branch_Ref"]);
                if (rdr["Department_Company_Ref"] != DBNull.Value)
                    department.Department_Company_Ref = Convert.ToInt64(rdr["Department_Company_Ref"]);
                if (rdr["Department_Name"] != DBNull.Value)
                    department.Department_Name = Convert.ToString(rdr["Department_Name"]);
            }
            rdr.Close();
            con.Close();

            return department;
        }
        public static List<Pub_Department> SelectUser_Departments(long Department_Company_Ref, long UserDepartmentRel_Branch_Ref, String UserName)
        {
            List<Pub_Department> Departments = new List<Pub_Department>();
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("SelectUser_Departments", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            if (UserName != null) cmd.Parameters.AddWithValue("@UserName", UserName);
            cmd.Parameters.AddWithValue("@Department_Company_Ref", Department_Company_Ref);
            cmd.Parameters.AddWithValue("@UserDepartmentRel_Branch_Ref", UserDepartmentRel_Branch_Ref);

            con.Open();
            System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader();

            while (rdr.Read())
            {
                Pub_Department Department = new Pub_Department();
                if (rdr["Department_Archive"] != DBNull.Value)
                    Department.Department_Archive = Convert.ToBoolean(rdr["Department_Archive"]);
                if (rdr["Department_ShowPortal"] != DBNull.Value)
                    Department.Department_ShowPortal = Convert.ToBoolean(rdr["Department_ShowPortal"]);
                if (rdr["Department_AccCode"] != DBNull.Value)
                    Department.Department_AccCode = Convert.ToInt32(rdr["Department_AccCode"]);
                if (rdr["Department_ID"] != DBNull.Value)
                    Department.Department_ID = Convert.ToInt64(rdr["Department_ID"]);
                if (rdr["Department_Branch_Ref"] != DBNull.Value)
                    Department.Department_Branch_Ref = Convert.ToInt64(rdr["Department_Branch_Ref"]);
                if (rdr["Department_Company_Ref"] != DBNull.Value)
                    Department.Department_Company_Ref = Convert.ToInt64(rdr["Department_Company_Ref"]);
                if (rdr["Department_Name"] != DBNull.Value)
                    Department.Department_Name = Convert.ToString(rdr["Department_Name"]);
                Departments.Add(Department);
            }
            rdr.Close();
            con.Close();

            return Departments;
        }
        /// <summary>
        /// Runs CanDeleteDepartment and returns column 0 of its first row as a string, or the
        /// initial empty string when no row comes back. Convert.ToString also turns a DBNull in
        /// that column into an empty string.
        /// </summary>
        public static String CanDeleteDepartment(long Department_ID)
        {
            String Student_FirstName = "";
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("CanDeleteDepartment", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Department_ID", Department_ID);



            con.Open();
            System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader();
            if (rdr.Read())
            {
                Student_FirstName = Convert.ToString(rdr[0]);
            }
            rdr.Close();
            con.Close();

            return Student_FirstName;
        }
        /// <summary>
        /// Lists departments for a customer. isOnline is always sent, and Branch_ID only when it
        /// has a value. Only ID, company, branch, name and accounting code are read, so on each
        /// result Department_Archive and Department_ShowPortal stay false and UserDepartmentRel_ID
        /// stays null.
        /// </summary>
        public static List<Pub_Department> SelectAllTeacherDepartment(long Customer_ID, int isOnline, long? Branch_ID = null)
        {
            List<Pub_Department> Departments = new List<Pub_Department>();
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("SelectAllTeacherDepartment", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            if (Branch_ID.HasValue)
            {
                cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            }
            cmd.Parameters.AddWithValue("@isOnline", isOnline);
            con.Open();
            System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader();

            while (rdr.Read())
            {
                Pub_Department Department = new Pub_Department();
                if (rdr["Department_AccCode"] != DBNull.Value)
                    Department.Department_AccCode = Convert.ToInt32(rdr["Department_AccCode"]);
                if (rdr["Department_ID"] != DBNull.Value)
                    Department.Department_ID = Convert.ToInt64(rdr["Department_ID"]);
                if (rdr["Department_Branch_Ref"] != DBNull.Value)
                    Department.Department_Branch_Ref = Convert.ToInt64(rdr["Department_Branch_Ref"]);
                if (rdr["Department_Company_Ref"] != DBNull.Value)
                    Department.Department_Company_Ref = Convert.ToInt64(rdr["Department_Company_Ref"]);
                if (rdr["Department_Name"] != DBNull.Value)
                    Department.Department_Name = Convert.ToString(rdr["Department_Name"]);
                Departments.Add(Department);
            }
            rdr.Close();
            con.Close();

            return Departments;
        }

        #endregion
    }
}
