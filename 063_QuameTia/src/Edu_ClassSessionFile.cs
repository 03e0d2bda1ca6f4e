/*
 * Maps rows that attach files to class sessions onto objects and back through stored procedures on
 * the "DefaultConnection" database. Each static method opens its own connection, binds parameters
 * from its arguments or from an instance, runs one procedure and closes the connection, so no
 * state is shared between calls. Insert writes the generated ID back onto the instance it was
 * given. The two select methods build instances column by column and also fill file details that
 * come back in the same result set. Those file details are read-only here, because insert and
 * update never send them.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    /// <summary>
    /// One instance holds one session-to-file link plus the file details returned with it; every
    /// database method is static and takes or returns these objects.
    /// </summary>
    public class Edu_ClassSessionFile
    {
        //Properties
        public Int64 ClassSessionFile_ID { get; set; }
        /// <summary>
        /// Insert sends both references, but Update sends neither, so a saved link cannot be moved
        /// to another session or file through this class.
        /// </summary>
        public Int64 ClassSessionFile_ClassSessions_Ref { get; set; }
        public Int64 ClassSessionFile_File_Ref { get; set; }
        public Boolean ClassSessionFile_CanDownload { get; set; }
        public Boolean ClassSessionFile_Active { get; set; }
        /// <summary>
        /// Sent by Insert and Update; the reads keep 0 when the column is NULL.
        /// </summary>
        public int ClassSessionFile_VisitCount { get; set; }
        //Properties2
        public string File_Name { get; set; }
        /// <summary>
        /// File_Name and these three are filled only by the two select methods; Insert and Update
        /// ignore them, so changing them on an instance has no effect on the database.
        /// </summary>
        public string File_Path { get; set; }
        public string File_MimeType { get; set; }
        public string File_Description { get; set; }

        //Methods
        public static int DeleteEdu_ClassSessionFile(Int64 ClassSessionFile_ID)
        {
            // Each method builds a fresh connection from the configured "DefaultConnection" string
            // and closes it before returning.
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteEdu_ClassSessionFile", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@ClassSessionFile_ID", ClassSessionFile_ID);
            //--------------------
            cnn.Open();
            // ExecuteNonQuery reports rows affected, e.g. 1 when the ID matched, 0 when it did
            // not, or -1 if the procedure turns row counts off; the caller gets that number
            // unchanged.
            var result = cmd.ExecuteNonQuery();
            cnn.Close();
            return result;
        }

        /// <summary>
        /// ClassSessionFile_ID on the passed object is not sent; the procedure is expected to
        /// RETURN the new identity, which is copied onto the object after the call.
        /// </summary>
        public static void InsertEdu_ClassSessionFile(ref Edu_ClassSessionFile file)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertEdu_ClassSessionFile", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@ClassSessionFile_ClassSessions_Ref", file.ClassSessionFile_ClassSessions_Ref);
            cmd.Parameters.AddWithValue("@ClassSessionFile_File_Ref", file.ClassSessionFile_File_Ref);
            cmd.Parameters.AddWithValue("@ClassSessionFile_CanDownload", file.ClassSessionFile_CanDownload);
            cmd.Parameters.AddWithValue("@ClassSessionFile_Active", file.ClassSessionFile_Active);
            cmd.Parameters.AddWithValue("@ClassSessionFile_VisitCount", file.ClassSessionFile_VisitCount);
            //parameter for Identity
            var returnParameter = cmd.Parameters.Add("@RETURN_VALUE", SqlDbType.BigInt);
            // A RETURN-value parameter is only filled once the command has run; declaring it
            // BigInt lets Convert.ToInt64 read it straight into the Int64 ID.
            returnParameter.Direction = ParameterDirection.ReturnValue;
            //--------------------
            cnn.Open();
            // Reading returnParameter.Value before this call would give null, so the ID assignment
            // must follow ExecuteNonQuery.
            cmd.ExecuteNonQuery();
            //assing identity to return parameter
            file.ClassSessionFile_ID = Convert.ToInt64(returnParameter.Value);
            cnn.Close();
        }

        /// <summary>
        /// The row is located by ClassSessionFile_ID, so the object must carry a saved ID; only
        /// CanDownload, Active and VisitCount are sent.
        /// </summary>
        public static void UpdateEdu_ClassSessionFile(Edu_ClassSessionFile file)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_ClassSessionFile", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@ClassSessionFile_ID", file.ClassSessionFile_ID);
            cmd.Parameters.AddWithValue("@ClassSessionFile_CanDownload", file.ClassSessionFile_CanDownload);
            cmd.Parameters.AddWithValue("@ClassSessionFile_Active", file.ClassSessionFile_Active);
            cmd.Parameters.AddWithValue("@ClassSessionFile_VisitCount", file.ClassSessionFile_VisitCount);
            //--------------------
            cnn.Open();
            cmd.ExecuteNonQuery();
            cnn.Close();
        }
        /// <summary>
        /// Returns an empty list when the session has no matching rows, never null; one new
        /// instance is created per row in reader order.
        /// </summary>
        public static List<Edu_ClassSessionFile> SelectAllEdu_ClassSessionFile(Int64 ClassSessionFile_ClassSessions_Ref, Boolean? ClassSessionFile_Active = null)
        {
            List<Edu_ClassSessionFile> result = new List<Edu_ClassSessionFile>();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllEdu_ClassSessionFile", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@ClassSessionFile_ClassSessions_Ref", ClassSessionFile_ClassSessions_Ref);
            // When the filter is null the parameter is left off entirely, so the procedure's own
            // default for @ClassSessionFile_Active decides what is returned; true or false is sent
            // as given.
            if (ClassSessionFile_Active.HasValue) cmd.Parameters.AddWithValue("@ClassSessionFile_Active", ClassSessionFile_Active);
            cnn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                Edu_ClassSessionFile file = new Edu_ClassSessionFile();
                // Each column is checked for DBNull so a NULL leaves the property at its default
                // (0, false or null) instead of making Convert throw.
                if (dr["ClassSessionFile_VisitCount"] != DBNull.Value) file.ClassSessionFile_VisitCount = Convert.ToInt32(dr["ClassSessionFile_VisitCount"]); //int
                if (dr["ClassSessionFile_CanDownload"] != DBNull.Value) file.ClassSessionFile_CanDownload = Convert.ToBoolean(dr["ClassSessionFile_CanDownload"]); //bit
                if (dr["ClassSessionFile_Active"] != DBNull.Value) file.ClassSessionFile_Active = Convert.ToBoolean(dr["ClassSessionFile_Active"]); //bit
                if (dr["ClassSessionFile_ID"] != DBNull.Value) file.ClassSessionFile_ID = Convert.ToInt64(dr["ClassSessionFile_ID"]); //bigint
                if (dr["ClassSessionFile_ClassSessions_Ref"] != DBNull.Value) file.ClassSessionFile_ClassSessions_Ref = Convert.ToInt64(dr["ClassSessionFile_ClassSessions_Ref"]); //bigint
                if (dr["ClassSessionFile_File_Ref"] != DBNull.Value) file.ClassSessionFile_File_Ref = Convert.ToInt64(dr["ClassSessionFile_File_Ref"]); //bigint
                // These columns are read by name, so the procedure's result set must include them;
                // a missing column makes the reader indexer throw IndexOutOfRangeException.
                if (dr["File_Name"] != DBNull.Value) file.File_Name = Convert.ToString(dr["File_Name"]);
                if (dr["File_Path"] != DBNull.Value) file.File_Path = Convert.ToString(dr["File_Path"]);
                if (dr["File_MimeType"] != DBNull.Value) file.File_MimeType = Convert.ToString(dr["File_MimeType"]);
                if (dr["File_Description"] != DBNull.Value) file.File_Description = Convert.ToString(dr["File_Description"]);
                result.Add(file);
            }
            dr.Close();
            cnn.Close();
            return result;
        }
        /// <summary>
        /// Always returns an instance: when no row matches, every property keeps its default, so a
        /// ClassSessionFile_ID of 0 is how a caller can tell nothing was found.
        /// </summary>
        public static Edu_ClassSessionFile SelectEdu_ClassSessionFile(Int64 ClassSessionFile_ID)
        {
            Edu_ClassSessionFile result = new Edu_ClassSessionFile();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectEdu_ClassSessionFile", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@ClassSessionFile_ID", ClassSessionFile_ID);
            cnn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // Only the first row is read; any further rows from the procedure are ignored.
            if (dr.Read())
            {
                if (dr["ClassSessionFile_VisitCount"] != DBNull.Value) result.ClassSessionFile_VisitCount = Convert.ToInt32(dr["ClassSessionFile_VisitCount"]); //int
                if (dr["ClassSessionFile_CanDownload"] != DBNull.Value) result.ClassSessionFile_CanDownload = Convert.ToBoolean(dr["ClassSessionFile_CanDownload"]); //bit
                if (dr["ClassSessionFile_Active"] != DBNull.Value) result.ClassSessionFile_Active = Convert.ToBoolean(dr["ClassSessionFile_Active"]); //bit
                if (dr["ClassSessionFile_ID"] != DBNull.Value) result.ClassSessionFile_ID = Convert.ToInt64(dr["ClassSessionFile_ID"]); //bigint
                if (dr["ClassSessionFile_ClassSessions_Ref"] != DBNull.Value) result.ClassSessionFile_ClassSessions_Ref = Convert.ToInt64(dr["ClassSessionFile_ClassSessions_Ref"]); //bigint
                if (dr["ClassSessionFile_File_Ref"] != DBNull.Value) result.ClassSessionFile_File_Ref = Convert.ToInt64(dr["ClassSessionFile_File_Ref"]); //bigint
                if (dr["File_Name"] != DBNull.Value) result.File_Name = Convert.ToString(dr["File_Name"]);
                if (dr["File_Path"] != DBNull.Value) result.File_Path = Convert.ToString(dr["File_Path"]);
                if (dr["File_MimeType"] != DBNull.Value) result.File_MimeType = Convert.ToString(dr["File_MimeType"]);
                if (dr["File_Description"] != DBNull.Value) result.File_Description = Convert.ToString(dr["File_Description"]);
            }
            dr.Close();
            cnn.Close();
            return result;
        }
    }
}
