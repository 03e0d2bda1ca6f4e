/*
 * Links exams to departments, optionally per branch, with delete, insert and list operations that
 * each call a stored procedure on a fresh connection from the DefaultConnection string. Insert
 * writes the key the database generates back into the caller's object, and the list also brings in
 * the department name for display. Each method opens and closes its own connection, so the methods
 * need no call order between them.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using System.Collections.Generic;

public class Edu_ExamDepartmentRel
{
    public long ExamDepartmentRel_ID { get; set; }
    public long ExamDepartmentRel_Exam_Ref { get; set; }
    public long ExamDepartmentRel_Department_Ref { get; set; }
    public long? ExamDepartmentRel_Branch_Ref { get; set; }
    public string Department_Name { get; set; }

    /// <summary>
    /// Returns the ExecuteNonQuery count of rows the procedure reports as affected, for example 1
    /// when one relation row is removed. It is -1 if the procedure sets NOCOUNT ON.
    /// </summary>
    public static int DeleteEdu_ExamDepartmentRel(long ExamDepartmentRel_ID)
    {
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("DeleteEdu_ExamDepartmentRel", cnn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@ExamDepartmentRel_ID", ExamDepartmentRel_ID);

        cnn.Open();
        int reval = cmd.ExecuteNonQuery();
        cnn.Close();

        return reval;
    }

    /// <summary>
    /// The new key arrives as the stored procedure's integer return value, read through a
    /// ReturnValue parameter. A procedure that returns 5 leaves relation.ExamDepartmentRel_ID at 5.
    /// </summary>
    public static void InsertEdu_ExamDepartmentRel(ref Edu_ExamDepartmentRel relation)
    {
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("InsertEdu_ExamDepartmentRel", cnn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@ExamDepartmentRel_Exam_Ref", relation.ExamDepartmentRel_Exam_Ref);
        cmd.Parameters.AddWithValue("@ExamDepartmentRel_Department_Ref", relation.ExamDepartmentRel_Department_Ref);
        cmd.Parameters.AddWithValue("@ExamDepartmentRel_Branch_Ref", relation.ExamDepartmentRel_Branch_Ref);
        SqlParameter prmRETURN_VALUE = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
        prmRETURN_VALUE.Direction = ParameterDirection.ReturnValue;
        cmd.Parameters.Add(prmRETURN_VALUE);
        cnn.Open();
        cmd.ExecuteNonQuery();
        // The return value is filled only once ExecuteNonQuery completes, so this read must come
        // after that call.
        relation.ExamDepartmentRel_ID = Convert.ToInt64(prmRETURN_VALUE.Value);
        cnn.Close();
    }

    public static List<Edu_ExamDepartmentRel> SelectAllEdu_ExamDepartmentRel(long ExamDepartmentRel_Exam_Ref, long? ExamDepartmentRel_Branch_Ref = null)
    {
        List<Edu_ExamDepartmentRel> reval = new List<Edu_ExamDepartmentRel>();
        SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("SelectAllEdu_ExamDepartmentRel", cnn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@ExamDepartmentRel_Exam_Ref", ExamDepartmentRel_Exam_Ref);
        if (ExamDepartmentRel_Branch_Ref.HasValue) { cmd.Parameters.AddWithValue("@ExamDepartmentRel_Branch_Ref", ExamDepartmentRel_Branch_Ref); }
        cnn.Open();
        SqlDataReader reader = cmd.ExecuteReader();
        while (reader.Read())
        {
            Edu_ExamDepartmentRel row = new Edu_ExamDepartmentRel();
            // Columns that come back as DBNull are skipped, so the row keeps its defaults: 0 for
            // the long fields and null for the branch reference and department name.
            if (reader["ExamDepartmentRel_ID"] != DBNull.Value) { row.ExamDepartmentRel_ID = Convert.ToInt64(reader["ExamDepartmentRel_ID"]); }
            if (reader["ExamDepartmentRel_Exam_Ref"] != DBNull.Value) { row.ExamDepartmentRel_Exam_Ref = Convert.ToInt64(reader["ExamDepartmentRel_Exam_Ref"]); }
            if (reader["ExamDepartmentRel_Department_Ref"] != DBNull.Value) { row.ExamDepartmentRel_Department_Ref = Convert.ToInt64(reader["ExamDepartmentRel_Department_Ref"]); }
            if (reader["ExamDepartmentRel_Branch_Ref"] != DBNull.Value) { row.ExamDepartmentRel_Branch_Ref = Convert.ToInt64(reader["ExamDepartmentRel_Branch_Ref"]); }
            if (reader["Department_Name"] != DBNull.Value) { row.Department_Name = Convert.ToString(reader["Department_Name"]); }
            reval.Add(row);
        }
        reader.Close();
        cnn.Close();

        return reval;
    }
}
