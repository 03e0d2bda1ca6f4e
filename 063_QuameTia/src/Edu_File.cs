/*
 * Maps stored-file records belonging to a branch onto a property object and wraps each related
 * stored procedure in a static method that opens its own connection from the "DefaultConnection"
 * connection string. Listing is paged: SelectAllEdu_FileCount and SelectAllEdu_File take the same
 * branch key and optional keyword, so both should get the same values for a total and its pages to
 * agree. Readers copy a column into its property only when it is not DBNull, and single-row reads
 * return a default object, not null, when nothing matches. File_FormFile travels with the object
 * in memory but none of these methods reads or writes it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    public class Edu_File
    {
        /// <summary>
        /// Key of the record; 0 on a new object until InsertEdu_File fills it from the procedure's
        /// return value.
        /// </summary>
        public long File_ID { get; set; }
        /// <summary>
        /// Sent only by InsertEdu_File; UpdateEdu_File does not pass it, so an update cannot move a
        /// file to another branch.
        /// </summary>
        public long File_Branch_Ref { get; set; }
        public string File_Name { get; set; }
        public string File_Path { get; set; }
        public string File_MimeType { get; set; }
        public string File_Description { get; set; }
        /// <summary>
        /// Carries an uploaded file within a request; no parameter or column here is bound to it,
        /// so objects loaded from the database always have it null.
        /// </summary>
        public System.Web.HttpPostedFileBase File_FormFile { get; set; }

        /// <summary>
        /// Returns ExecuteNonQuery's affected-row count: 0 when no record matched, or -1 if the
        /// procedure sets NOCOUNT on.
        /// </summary>
        public static int DeleteEdu_File(long File_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeleteEdu_File", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@File_ID", File_ID);
            myConnection.Open();
            int i = myCommand.ExecuteNonQuery();
            myConnection.Close();
            return i;
        }

        /// <summary>
        /// Copies the procedure's RETURN value into file.File_ID after the call; RETURN is an int
        /// in SQL Server, and a procedure ending without one yields 0 as the new ID.
        /// </summary>
        public static void InsertEdu_File(ref Edu_File file)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertEdu_File", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@File_Branch_Ref", file.File_Branch_Ref);
            myCommand.Parameters.AddWithValue("@File_Name", file.File_Name);
            myCommand.Parameters.AddWithValue("@File_Path", file.File_Path);
            myCommand.Parameters.AddWithValue("@File_MimeType", file.File_MimeType);
            myCommand.Parameters.AddWithValue("@File_Description", file.File_Description);
            SqlParameter outPutParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            outPutParameter.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(outPutParameter);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            file.File_ID = Convert.ToInt64(outPutParameter.Value);
            myConnection.Close();
        }

        /// <summary>
        /// Overwrites name, path, MIME type and description from the object; a property left null
        /// is sent as not supplied and fails unless the procedure has a default for it.
        /// </summary>
        public static void UpdateEdu_File(Edu_File file)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdateEdu_File", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@File_ID", file.File_ID);
            myCommand.Parameters.AddWithValue("@File_Name", file.File_Name);
            myCommand.Parameters.AddWithValue("@File_Path", file.File_Path);
            myCommand.Parameters.AddWithValue("@File_MimeType", file.File_MimeType);
            myCommand.Parameters.AddWithValue("@File_Description", file.File_Description);
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
        }

        /// <summary>
        /// Returns column 0 of the first row, or 0 when no row comes back; pairs with
        /// SelectAllEdu_File for page counts.
        /// </summary>
        public static int SelectAllEdu_FileCount(long File_Branch_Ref, string Keyword = null)
        {
            int i = 0;
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllEdu_FileCount", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@File_Branch_Ref", File_Branch_Ref);
            // A null or empty keyword omits @Keyword entirely, so the procedure's own default for
            // it applies; "" and null therefore behave the same.
            if (!string.IsNullOrEmpty(Keyword))
            {
                myCommand.Parameters.AddWithValue("@Keyword", Keyword);
            }
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                i = Convert.ToInt32(myReader[0]);
            }
            myReader.Close();
            myConnection.Close();
            return i;
        }

        /// <summary>
        /// PageNo and RowCount are forwarded untouched and the procedure decides which rows form a
        /// page; for example a count of 45 from SelectAllEdu_FileCount with RowCount 10 gives 5
        /// pages, the last holding 5 rows.
        /// </summary>
        public static List<Edu_File> SelectAllEdu_File(int PageNo, int RowCount, long File_Branch_Ref, string Keyword = null)
        {
            List<Edu_File> EdulFileList = new List<Edu_File>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllEdu_File", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@File_Branch_Ref", File_Branch_Ref);
            // Same rule as in SelectAllEdu_FileCount: the keyword is sent only when it is
            // non-empty.
            if (!string.IsNullOrEmpty(Keyword))
            {
                myCommand.Parameters.AddWithValue("@Keyword", Keyword);
            }
            myCommand.Parameters.AddWithValue("@PageNo", PageNo);
            myCommand.Parameters.AddWithValue("@RowCount", RowCount);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                Edu_File edu_File = new Edu_File();

                // Columns are read by name, so a result set missing any of them throws
                // IndexOutOfRangeException.
                if (myReader["File_ID"] != DBNull.Value)
                    edu_File.File_ID = Convert.ToInt64(myReader["File_ID"]);
                if (myReader["File_Branch_Ref"] != DBNull.Value)
                    edu_File.File_Branch_Ref = Convert.ToInt64(myReader["File_Branch_Ref"]);
                if (myReader["File_Name"] != DBNull.Value)
                    edu_File.File_Name = Convert.ToString(myReader["File_Name"]);
                if (myReader["File_Path"] != DBNull.Value)
                    edu_File.File_Path = Convert.ToString(myReader["File_Path"]);
                if (myReader["File_MimeType"] != DBNull.Value)
                    edu_File.File_MimeType = Convert.ToString(myReader["File_MimeType"]);
                if (myReader["File_Description"] != DBNull.Value)
                    edu_File.File_Description = Convert.ToString(myReader["File_Description"]);

                EdulFileList.Add(edu_File);
            }
            myReader.Close();
            myConnection.Close();
            return EdulFileList;
        }

        /// <summary>
        /// Returns a new object with File_ID 0 and null strings when no record matches, never null.
        /// </summary>
        public static Edu_File SelectEdu_File(long File_ID)
        {
            Edu_File edu_File = new Edu_File();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectEdu_File", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@File_ID", File_ID);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                if (myReader["File_ID"] != DBNull.Value)
                    edu_File.File_ID = Convert.ToInt64(myReader["File_ID"]);
                if (myReader["File_Branch_Ref"] != DBNull.Value)
                    edu_File.File_Branch_Ref = Convert.ToInt64(myReader["File_Branch_Ref"]);
                if (myReader["File_Name"] != DBNull.Value)
                    edu_File.File_Name = Convert.ToString(myReader["File_Name"]);
                if (myReader["File_Path"] != DBNull.Value)
                    edu_File.File_Path = Convert.ToString(myReader["File_Path"]);
                if (myReader["File_MimeType"] != DBNull.Value)
                    edu_File.File_MimeType = Convert.ToString(myReader["File_MimeType"]);
                if (myReader["File_Description"] != DBNull.Value)
                    edu_File.File_Description = Convert.ToString(myReader["File_Description"]);
            }
            myReader.Close();
            myConnection.Close();
            return edu_File;
        }
        
        /// <summary>
        /// Returns column 0 of the first row as text; no row and a DBNull value both give "", and
        /// what a non-empty value means is set by the procedure.
        /// </summary>
        public static string CanDeleteFile(long File_ID){
            string s = "";
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeleteFile", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@File_ID", File_ID);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                s = Convert.ToString(myReader[0]);
            }
            myReader.Close();
            myConnection.Close();
            return s;
        }
    }
}
