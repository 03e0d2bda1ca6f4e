/*
 * Creates, reads, updates and deletes question groups by calling one stored procedure per
 * operation and copying columns to and from the properties below. Insert fills the generated ID
 * back into the caller's object, so a group is inserted before Update or Delete are given its ID.
 * The reads map each column only when it is not DBNull and otherwise leave the property's default.
 * CanDeletePor_QuestionGroup is a separate check that callers can run first;
 * DeletePor_QuestionGroup does not consult it.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Data.SqlClient;
using System.Collections.Generic;

/// <summary>
/// Data access for question groups. Each method opens its own connection from the
/// "SolmedexConnection" string and closes it before returning.
/// </summary>
public class Por_QuestionGroup
{
    /// <summary>
    /// Zero until the group is inserted or loaded. Insert sets it from the procedure's return
    /// value.
    /// </summary>
    public long QuestionGroup_ID    { get; set; }
    /// <summary>
    /// Owning school. It is fixed at insert time, since Update sends no school parameter.
    /// </summary>
    public Guid QuestionGroup_SchoolID { get; set; }
    public string QuestionGroup_Name { get; set; }
    public bool QuestionGroup_IsOpen { get; set; }
    public bool QuestionGroup_IsPublic { get; set; }
    #region Methods
    /// <summary>
    /// Returns the count from ExecuteNonQuery, which in ADO.NET is the number of rows affected, or
    /// -1 when the procedure suppresses row counts. So 0 means nothing matched, while -1 means the
    /// count is unknown.
    /// </summary>
    public static int DeletePor_QuestionGroup(long QuestionGroup_ID)
    {
        int rows = 0;
        SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("DeletePor_QuestionGroup", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@QuestionGroup_ID", QuestionGroup_ID);

        conn.Open();
        rows = cmd.ExecuteNonQuery();
        conn.Close();

        return rows;
    }
    /// <summary>
    /// Sends the name, the school and the two flags. The ID is not sent and is replaced once the
    /// call completes.
    /// </summary>
    public static void InsertQuestionGroup(ref Por_QuestionGroup questionGroup)
    {
        SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("InsertQuestionGroup", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@QuestionGroup_Name", questionGroup.QuestionGroup_Name);
        cmd.Parameters.AddWithValue("@QuestionGroup_SchoolID", questionGroup.QuestionGroup_SchoolID);
        cmd.Parameters.AddWithValue("@QuestionGroup_IsOpen", questionGroup.QuestionGroup_IsOpen);
        cmd.Parameters.AddWithValue("@QuestionGroup_IsPublic", questionGroup.QuestionGroup_IsPublic);
        SqlParameter prm = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
        prm.Direction = ParameterDirection.ReturnValue;
        cmd.Parameters.Add(prm);

        conn.Open();
        cmd.ExecuteNonQuery();
        // Read only after ExecuteNonQuery, because a return-value parameter is filled only once
        // the command has run. A procedure that ends without RETURN yields 0 here.
        questionGroup.QuestionGroup_ID = Convert.ToInt64(prm.Value);
        conn.Close();
    }
    /// <summary>
    /// Updates the name and the two flags by ID and returns true when at least one row is counted.
    /// An unknown ID gives false, and so do suppressed counts, which come back as -1.
    /// </summary>
    public static bool UpdateQuestionGroup(Por_QuestionGroup questionGroup)
    {
        SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("UpdateQuestionGroup", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@QuestionGroup_ID", questionGroup.QuestionGroup_ID);
        cmd.Parameters.AddWithValue("@QuestionGroup_Name", questionGroup.QuestionGroup_Name);
        cmd.Parameters.AddWithValue("@QuestionGroup_IsOpen", questionGroup.QuestionGroup_IsOpen);
        cmd.Parameters.AddWithValue("@QuestionGroup_IsPublic", questionGroup.QuestionGroup_IsPublic);
        conn.Open();
        bool rows = cmd.ExecuteNonQuery() > 0;
        conn.Close();

        return rows;
    }
    /// <summary>
    /// Always returns an object, never null. When no row matches, it is a fresh instance with ID 0,
    /// a null name, an empty Guid and both flags false, so callers check the ID.
    /// </summary>
    public static Por_QuestionGroup SelectPor_QuestionGroup(long QuestionGroup_ID)
    {
        Por_QuestionGroup result = new Por_QuestionGroup();
        SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("SelectPor_QuestionGroup", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@QuestionGroup_ID", QuestionGroup_ID);

        conn.Open();
        SqlDataReader dr = cmd.ExecuteReader();
        if (dr.Read())
        {
            // The school column is converted to text and then parsed. This works whether the value
            // arrives as a uniqueidentifier or as a string holding a Guid.
            if (dr["QuestionGroup_SchoolID"] != DBNull.Value) result.QuestionGroup_SchoolID = Guid.Parse(dr["QuestionGroup_SchoolID"].ToString());
            if (dr["QuestionGroup_ID"] != DBNull.Value) result.QuestionGroup_ID = Convert.ToInt64(dr["QuestionGroup_ID"]);
            if (dr["QuestionGroup_Name"] != DBNull.Value) result.QuestionGroup_Name = Convert.ToString(dr["QuestionGroup_Name"]);
            if (dr["QuestionGroup_IsOpen"] != DBNull.Value) result.QuestionGroup_IsOpen = Convert.ToBoolean(dr["QuestionGroup_IsOpen"]);
            if (dr["QuestionGroup_IsPublic"] != DBNull.Value) result.QuestionGroup_IsPublic = Convert.ToBoolean(dr["QuestionGroup_IsPublic"]);
        }
        dr.Close();
        conn.Close();

        return result;
    }
    /// <summary>
    /// Returns the first column of the first row as a boolean. If the procedure returns no row, the
    /// initial true stands, so a missing answer reads as deletable.
    /// </summary>
    public static bool CanDeletePor_QuestionGroup(long QuestionGroup_ID)
    {
        bool result = true;
        SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("CanDeletePor_QuestionGroup", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@QuestionGroup_ID", QuestionGroup_ID);

        conn.Open();
        SqlDataReader dr = cmd.ExecuteReader();
        if (dr.Read())
        {
            result = Convert.ToBoolean(dr[0]);
        }
        dr.Close();
        conn.Close();

        return result;
    }
    public static List<Por_QuestionGroup> SelectAllQuestionGroup(Guid SchoolID, bool? isOpen)
    {
        List<Por_QuestionGroup> result = new List<Por_QuestionGroup>();
        SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand("SelectAllQuestionGroup", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@SchoolID", SchoolID);
        if (isOpen.HasValue)
        {
            cmd.Parameters.AddWithValue("@IsOpen", isOpen);
        }
        conn.Open();
        SqlDataReader dr = cmd.ExecuteReader();
        while (dr.Read())
        {
            Por_QuestionGroup questionGroup = new Por_QuestionGroup();
            // Uses the same column mapping as SelectPor_QuestionGroup, so a change to one belongs
            // in the other.
            if (dr["QuestionGroup_SchoolID"] != DBNull.Value) questionGroup.QuestionGroup_SchoolID = Guid.Parse(dr["QuestionGroup_SchoolID"].ToString());
            if (dr["QuestionGroup_ID"] != DBNull.Value) questionGroup.QuestionGroup_ID = Convert.ToInt64(dr["QuestionGroup_ID"]);
            if (dr["QuestionGroup_Name"] != DBNull.Value) questionGroup.QuestionGroup_Name = Convert.ToString(dr["QuestionGroup_Name"]);
            if (dr["QuestionGroup_IsOpen"] != DBNull.Value) questionGroup.QuestionGroup_IsOpen = Convert.ToBoolean(dr["QuestionGroup_IsOpen"]);
            if (dr["QuestionGroup_IsPublic"] != DBNull.Value) questionGroup.QuestionGroup_IsPublic = Convert.ToBoolean(dr["QuestionGroup_IsPublic"]);
            result.Add(questionGroup);
        }
        dr.Close();
        conn.Close();

        return result;
    }
    #endregion
}
