/*
 * Keeps per-company attachment types, each with a name and five boolean flags, in the database
 * through stored procedures. Every method opens its own connection from "DefaultConnection", runs
 * one procedure and closes the connection, so calls share nothing but the database. Insert writes
 * the new key back into the caller's object, and update, delete and the can-delete check then work
 * by that key. The list query filters by company plus any flags the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
namespace QuameTia
{
    public class Pub_AttachmentType
    {
        public Int64 AttachmentType_ID { get; set; }
        public Int64 AttachmentType_Company_Ref { get; set; }
        public string AttachmentType_Name { get; set; }
        /// <summary>
        /// One of five stored flags; only the first four can be used as filters in
        /// SelectAllPub_AttachmentType, while ForceForTeacher is saved and read but never filtered
        /// on.
        /// </summary>
        public bool AttachmentType_ForStudent { get; set; }
        public bool AttachmentType_ForPersonnel { get; set; }
        public bool AttachmentType_ForceForStudent { get; set; }
        public bool AttachmentType_ForceForPersonnel { get; set; }
        public bool AttachmentType_ForceForTeacher { get; set; }

        #region CRUD

        /// <summary>
        /// Returns ExecuteNonQuery's rows-affected figure, which is -1 when the procedure sets
        /// NOCOUNT ON.
        /// </summary>
        public static int DeletePub_AttachmentType(Int64 AttachmentType_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePub_AttachmentType", conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@AttachmentType_ID", AttachmentType_ID);
            conn.Open();
            int result = cmd.ExecuteNonQuery();
            conn.Close();
            return result;
        }

        /// <summary>
        /// Sends the company reference, name and all five flags, then, once ExecuteNonQuery has
        /// completed, copies the procedure's return value into AttachmentType_ID on the caller's
        /// object.
        /// </summary>
        public static void InsertPub_AttachmentType(ref Pub_AttachmentType type)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPub_AttachmentType", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@AttachmentType_Company_Ref", type.AttachmentType_Company_Ref);
            cmd.Parameters.AddWithValue("@AttachmentType_Name", type.AttachmentType_Name);
            cmd.Parameters.AddWithValue("@AttachmentType_ForStudent", type.AttachmentType_ForStudent);
            cmd.Parameters.AddWithValue("@AttachmentType_ForPersonnel", type.AttachmentType_ForPersonnel);
            cmd.Parameters.AddWithValue("@AttachmentType_ForceForStudent", type.AttachmentType_ForceForStudent);
            cmd.Parameters.AddWithValue("@AttachmentType_ForceForPersonnel", type.AttachmentType_ForceForPersonnel);
            cmd.Parameters.AddWithValue("@AttachmentType_ForceForTeacher", type.AttachmentType_ForceForTeacher);
            SqlParameter parameterReturnvalue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            parameterReturnvalue.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(parameterReturnvalue);
            conn.Open();
            cmd.ExecuteNonQuery();
            type.AttachmentType_ID = Convert.ToInt64(parameterReturnvalue.Value);
            conn.Close();
        }

        /// <summary>
        /// Picks the row by AttachmentType_ID; the company reference is not sent, so a type stays
        /// with the company it was created under while its name and flags are rewritten.
        /// </summary>
        public static void UpdatePub_AttachmentType(Pub_AttachmentType type)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePub_AttachmentType", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@AttachmentType_ID", type.AttachmentType_ID);
            cmd.Parameters.AddWithValue("@AttachmentType_Name", type.AttachmentType_Name);
            cmd.Parameters.AddWithValue("@AttachmentType_ForStudent", type.AttachmentType_ForStudent);
            cmd.Parameters.AddWithValue("@AttachmentType_ForPersonnel", type.AttachmentType_ForPersonnel);
            cmd.Parameters.AddWithValue("@AttachmentType_ForceForStudent", type.AttachmentType_ForceForStudent);
            cmd.Parameters.AddWithValue("@AttachmentType_ForceForPersonnel", type.AttachmentType_ForceForPersonnel);
            cmd.Parameters.AddWithValue("@AttachmentType_ForceForTeacher", type.AttachmentType_ForceForTeacher);
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }
        
        #endregion

        public static List<Pub_AttachmentType> SelectAllPub_AttachmentType(Int64 AttachmentType_Company_Ref, bool? AttachmentType_ForStudent = null, bool? AttachmentType_ForPersonnel = null, bool? AttachmentType_ForceForStudent = null, bool? AttachmentType_ForceForPersonnel = null)
        {
            List<Pub_AttachmentType> _AttachmentTypes = new List<Pub_AttachmentType>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPub_AttachmentType", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@AttachmentType_Company_Ref", AttachmentType_Company_Ref);
            if(AttachmentType_ForStudent.HasValue)
                cmd.Parameters.AddWithValue("@AttachmentType_ForStudent", AttachmentType_ForStudent);
            if(AttachmentType_ForPersonnel.HasValue)
                cmd.Parameters.AddWithValue("@AttachmentType_ForPersonnel", AttachmentType_ForPersonnel);
            if(AttachmentType_ForceForStudent.HasValue)
                cmd.Parameters.AddWithValue("@AttachmentType_ForceForStudent", AttachmentType_ForceForStudent);
            if(AttachmentType_ForceForPersonnel.HasValue)
                cmd.Parameters.AddWithValue("@AttachmentType_ForceForPersonnel", AttachmentType_ForceForPersonnel);

            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            // Builds one object per returned row, and every named column must be present. A NULL
            // flag reads as false, a NULL key as 0 and a NULL name as null, and no rows give an
            // empty list.
            while (reader.Read())
            {
                Pub_AttachmentType _type = new Pub_AttachmentType();
                if (reader["AttachmentType_ForStudent"] != DBNull.Value) _type.AttachmentType_ForStudent = Convert.ToBoolean(reader["AttachmentType_ForStudent"]);
                if (reader["AttachmentType_ForPersonnel"] != DBNull.Value) _type.AttachmentType_ForPersonnel = Convert.ToBoolean(reader["AttachmentType_ForPersonnel"]);
                if (reader["AttachmentType_ForceForStudent"] != DBNull.Value) _type.AttachmentType_ForceForStudent = Convert.ToBoolean(reader["AttachmentType_ForceForStudent"]);
                if (reader["AttachmentType_ForceForPersonnel"] != DBNull.Value) _type.AttachmentType_ForceForPersonnel = Convert.ToBoolean(reader["AttachmentType_ForceForPersonnel"]);
                if (reader["AttachmentType_ForceForTeacher"] != DBNull.Value) _type.AttachmentType_ForceForTeacher = Convert.ToBoolean(reader["AttachmentType_ForceForTeacher"]);
                if (reader["AttachmentType_ID"] != DBNull.Value) _type.AttachmentType_ID = Convert.ToInt64(reader["AttachmentType_ID"]);
                if (reader["AttachmentType_Company_Ref"] != DBNull.Value) _type.AttachmentType_Company_Ref = Convert.ToInt64(reader["AttachmentType_Company_Ref"]);
                if (reader["AttachmentType_Name"] != DBNull.Value) _type.AttachmentType_Name = Convert.ToString(reader["AttachmentType_Name"]);
                _AttachmentTypes.Add(_type);
            }
            reader.Close();
            conn.Close();
            return _AttachmentTypes;
        }

        /// <summary>
        /// Returns the first column of the first row as text; it yields an empty string when the
        /// procedure returns no rows or when that column is NULL.
        /// </summary>
        public static string CanDeleteAttachmentType(Int64 AttachmentType_ID)
        {
            string result = "";
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CanDeleteAttachmentType", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@AttachmentType_ID", AttachmentType_ID);
            
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            
            if (reader.Read())
            {
                result = Convert.ToString(reader[0]);
            }
            
            reader.Close();
            conn.Close();
            return result;
        }
    }
}
