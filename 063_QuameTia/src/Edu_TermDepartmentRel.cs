/*
 * Links terms to departments, optionally per branch, through delete, insert and list stored
 * procedures, each on its own connection from the DefaultConnection string. In every method, the
 * work after Open is wrapped in try/finally, so the connection is closed whether the procedure
 * succeeds or throws, and any exception still reaches the caller. Insert writes the generated key
 * back into the passed object, and the list adds the department name.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using System.Collections.Generic;

public class Edu_TermDepartmentRel
{
    public long TermDepartmentRel_ID { get; set; }
    public long TermDepartmentRel_Term_Ref { get; set; }
    public long TermDepartmentRel_Department_Ref { get; set; }
    public long? TermDepartmentRel_Branch_Ref { get; set; }
    public string Department_Name { get; set; }

    /// <summary>
    /// reval is assigned only inside try. If ExecuteNonQuery throws, the finally closes the
    /// connection and the exception propagates, so the return is reached only with a count the
    /// server actually reported.
    /// </summary>
    public static int DeleteEdu_TermDepartmentRel(long TermDepartmentRel_ID)
    {
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("DeleteEdu_TermDepartmentRel", cnn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@TermDepartmentRel_ID", TermDepartmentRel_ID);

        int reval;
        cnn.Open();
        try
        {
            reval = cmd.ExecuteNonQuery();
        }
        finally
        {
            cnn.Close();
        }

        return reval;
    }

    /// <summary>
    /// The key returned through the BigInt ReturnValue parameter is copied to TermDepartmentRel_ID
    /// inside the try. If execution fails, the caller's object keeps its previous ID.
    /// </summary>
    public static void InsertEdu_TermDepartmentRel(ref Edu_TermDepartmentRel relation)
    {
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("InsertEdu_TermDepartmentRel", cnn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@TermDepartmentRel_Term_Ref", relation.TermDepartmentRel_Term_Ref);
        cmd.Parameters.AddWithValue("@TermDepartmentRel_Department_Ref", relation.TermDepartmentRel_Department_Ref);
        cmd.Parameters.AddWithValue("@TermDepartmentRel_Branch_Ref", relation.TermDepartmentRel_Branch_Ref);
        SqlParameter prmRETURN_VALUE = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
        prmRETURN_VALUE.Direction = ParameterDirection.ReturnValue;
        cmd.Parameters.Add(prmRETURN_VALUE);
        cnn.Open();
        try
        {
        cmd.ExecuteNonQuery();
        relation.TermDepartmentRel_ID = Convert.ToInt64(prmRETURN_VALUE.Value);
        }
        finally
        {
            cnn.Close();
        }
    }

    /// <summary>
    /// With no branch argument, the branch parameter is not added at all. With one, it is passed to
    /// the procedure to filter the list.
    /// </summary>
    public static List<Edu_TermDepartmentRel> SelectAllEdu_TermDepartmentRel(long TermDepartmentRel_Term_Ref, long? TermDepartmentRel_Branch_Ref = null)
    {
        List<Edu_TermDepartmentRel> reval = new List<Edu_TermDepartmentRel>();
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("SelectAllEdu_TermDepartmentRel", cnn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@TermDepartmentRel_Term_Ref", TermDepartmentRel_Term_Ref);
        if (TermDepartmentRel_Branch_Ref.HasValue) { cmd.Parameters.AddWithValue("@TermDepartmentRel_Branch_Ref", TermDepartmentRel_Branch_Ref); }
        // Declared before the try and starting as null, so the finally can tell whether
        // ExecuteReader ran. If ExecuteReader throws, the reader stays null and only the
        // connection is closed. Otherwise the reader is closed before its connection.
        SqlDataReader reader = null;
        cnn.Open();
        try
        {
        reader = cmd.ExecuteReader();
        while (reader.Read())
        {
            Edu_TermDepartmentRel row = new Edu_TermDepartmentRel();
            // DBNull columns are skipped, leaving 0 for the long fields and null for the branch
            // reference and department name.
            if (reader["TermDepartmentRel_ID"] != DBNull.Value) { row.TermDepartmentRel_ID = Convert.ToInt64(reader["TermDepartmentRel_ID"]); }
            if (reader["TermDepartmentRel_Term_Ref"] != DBNull.Value) { row.TermDepartmentRel_Term_Ref = Convert.ToInt64(reader["TermDepartmentRel_Term_Ref"]); }
            if (reader["TermDepartmentRel_Department_Ref"] != DBNull.Value) { row.TermDepartmentRel_Department_Ref = Convert.ToInt64(reader["TermDepartmentRel_Department_Ref"]); }
            if (reader["TermDepartmentRel_Branch_Ref"] != DBNull.Value) { row.TermDepartmentRel_Branch_Ref = Convert.ToInt64(reader["TermDepartmentRel_Branch_Ref"]); }
            if (reader["Department_Name"] != DBNull.Value) { row.Department_Name = Convert.ToString(reader["Department_Name"]); }
            reval.Add(row);
        }
        }
        finally
        {
            if (reader != null) { reader.Close(); }
            cnn.Close();
        }

        return reval;
    }
}
