/*
 * Holds one assignment row made of a poll reference, a class reference, a school ID and two flags,
 * and reads and writes that row through stored procedures named after each operation. Every static
 * method builds its own connection from the SolmedexConnection string, opens it, runs one command
 * and closes it, so no state is shared between calls. A typical flow is InsertPor_PollClassAssign
 * to create a row and receive its new ID, then SelectPor_PollClassAssign or
 * UpdatePor_PollClassAssign by that ID, with CanDeletePor_PollClassAssign consulted before
 * DeletePor_PollClassAssign. ExistsPor_PollClassAssign checks for an existing poll, class and
 * school combination without needing the ID.
 */
using System;
using System.Web;

/// <summary>
/// Summary description for Por_PollClassAssign
/// </summary>
public class Por_PollClassAssign
{
    /// <summary>
    /// Key written by InsertPor_PollClassAssign from the procedure's return value and used by
    /// select, update and delete; it stays 0 on a newly constructed object.
    /// </summary>
    public long PollClassAssign_ID
    {
        get;
        set;
    }
    public long PollClassAssign_Poll_Ref
    {
        get;
        set;
    }
    public int PollClassAssign_Class_Ref
    {
        get;
        set;
    }
    /// <summary>
    /// Held as a Guid here, while ExistsPor_PollClassAssign takes the school as a string, so
    /// callers pass its text form there.
    /// </summary>
    public Guid PollClassAssign_SchoolID
    {
        get;
        set;
    }
    /// <summary>
    /// These two flags are the only values UpdatePor_PollClassAssign sends besides the ID, so they
    /// are the only fields this class can change after insert.
    /// </summary>
    public bool PollClassAssign_ForceRegister
    {
        get;
        set;
    }
    public bool PollClassAssign_ForceReportCard
    {
        get;
        set;
    }

    /// <summary>
    /// Returns the count ExecuteNonQuery reports for the procedure, so 0 means no row was removed;
    /// it does not call CanDeletePor_PollClassAssign itself, so callers run that check first.
    /// </summary>
    public static int DeletePor_PollClassAssign(long PollClassAssign_ID)
    {
        int rowsAffected = 0;


        System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("DeletePor_PollClassAssign", con);
        cmd.CommandType = System.Data.CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@PollClassAssign_ID", PollClassAssign_ID);
        con.Open();
        rowsAffected = cmd.ExecuteNonQuery();
        con.Close();

        return rowsAffected;
    }

    public static bool CanDeletePor_PollClassAssign(long PollClassAssign_ID)
    {
        // Starts as true, so when the procedure returns no row the answer is permission to delete;
        // otherwise the first column of the first row decides.
        bool CanDelete = true;

        System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("CanDeletePor_PollClassAssign", con);
        cmd.CommandType = System.Data.CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@PollClassAssign_ID", PollClassAssign_ID);
        con.Open();
        System.Data.SqlClient.SqlDataReader DR1 = cmd.ExecuteReader();
        if (DR1.Read())
        {
            // Convert.ToBoolean accepts a bit column as well as an integer one, where any nonzero
            // number counts as true.
            CanDelete = Convert.ToBoolean(DR1[0]);
        }
        DR1.Close();
        con.Close();
        return CanDelete;
    }


    /// <summary>
    /// Takes the object by ref and writes the new key back into it, so after the call the caller's
    /// instance carries the ID for later select, update or delete; the ID property itself is not
    /// sent, the procedure assigns it.
    /// </summary>
    public static void InsertPor_PollClassAssign(ref Por_PollClassAssign pollClassAssign)
    {
        System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("InsertPor_PollClassAssign", con);
        cmd.CommandType = System.Data.CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@PollClassAssign_Poll_Ref", pollClassAssign.PollClassAssign_Poll_Ref);
        cmd.Parameters.AddWithValue("@PollClassAssign_Class_Ref", pollClassAssign.PollClassAssign_Class_Ref);
        cmd.Parameters.AddWithValue("@PollClassAssign_SchoolID", pollClassAssign.PollClassAssign_SchoolID);
        cmd.Parameters.AddWithValue("@PollClassAssign_ForceRegister", pollClassAssign.PollClassAssign_ForceRegister);
        cmd.Parameters.AddWithValue("@PollClassAssign_ForceReportCard", pollClassAssign.PollClassAssign_ForceReportCard);

        // The procedure's RETURN value becomes the new ID; it is only available after
        // ExecuteNonQuery completes, which is why it is read after execution and before the
        // connection closes.
        System.Data.SqlClient.SqlParameter param = new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
        param.Direction = System.Data.ParameterDirection.ReturnValue;
        cmd.Parameters.Add(param);

        con.Open();
        cmd.ExecuteNonQuery();
        pollClassAssign.PollClassAssign_ID = Convert.ToInt64(param.Value);
        con.Close();

    }


    public static Por_PollClassAssign SelectPor_PollClassAssign(long PollClassAssign_ID)
    {
        // Created before the query so a missing row yields an object whose properties keep their
        // defaults, with ID 0, instead of null.
        Por_PollClassAssign pollClassAssignObj = new Por_PollClassAssign();

        System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("SelectPor_PollClassAssign", con);
        cmd.CommandType = System.Data.CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@PollClassAssign_ID", PollClassAssign_ID);
        con.Open();
        System.Data.SqlClient.SqlDataReader DR1 = cmd.ExecuteReader();
        if (DR1.Read())
        {
            // Each column is checked for DBNull before converting, because Convert and Guid.Parse
            // fail on a database null; a null column leaves the property's default in place.
            if (DR1["PollClassAssign_SchoolID"] != DBNull.Value)
            {
                // Going through ToString lets Guid.Parse accept the value whether the column comes
                // back as a uniqueidentifier or as text.
                pollClassAssignObj.PollClassAssign_SchoolID = Guid.Parse(DR1["PollClassAssign_SchoolID"].ToString());
            }
            if (DR1["PollClassAssign_Class_Ref"] != DBNull.Value)
            {
                pollClassAssignObj.PollClassAssign_Class_Ref = Convert.ToInt32(DR1["PollClassAssign_Class_Ref"]);
            }
            if (DR1["PollClassAssign_ForceRegister"] != DBNull.Value)
            {
                pollClassAssignObj.PollClassAssign_ForceRegister = Convert.ToBoolean(DR1["PollClassAssign_ForceRegister"]);
            }
            if (DR1["PollClassAssign_ForceReportCard"] != DBNull.Value)
            {
                pollClassAssignObj.PollClassAssign_ForceReportCard = Convert.ToBoolean(DR1["PollClassAssign_ForceReportCard"]);
            }

            if (DR1["PollClassAssign_ID"] != DBNull.Value)
            {
                pollClassAssignObj.PollClassAssign_ID = Convert.ToInt64(DR1["PollClassAssign_ID"]);
            }
            if (DR1["PollClassAssign_Poll_Ref"] != DBNull.Value)
            {
                pollClassAssignObj.PollClassAssign_Poll_Ref = Convert.ToInt64(DR1["PollClassAssign_Poll_Ref"]);
            }
        }
        DR1.Close();
        con.Close();
        return pollClassAssignObj;
    }

    public static bool ExistsPor_PollClassAssign(long Poll_ID, int ClassCode, string SchoolID)
    {

        bool result = false;

        System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("ExistsPor_PollClassAssign", con);

        cmd.CommandType = System.Data.CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@PollClassAssign_Poll_Ref", Poll_ID);
        cmd.Parameters.AddWithValue("@PollClassAssign_Class_Ref", ClassCode);
        cmd.Parameters.AddWithValue("@PollClassAssign_SchoolID", SchoolID);
        con.Open();
        System.Data.SqlClient.SqlDataReader DR2 = cmd.ExecuteReader();
        if (DR2.Read())
        {
            // Only a first value whose text is exactly 1 counts as existing; any other value, or
            // no row at all, leaves the result false.
            result = DR2[0].ToString() == "1" ? true : false;
        }
        con.Close();

        return result;
    }


    /// <summary>
    /// Sends only the ID and the two flags, so poll, class and school on the passed object are
    /// ignored; returns true when at least one row was reported changed.
    /// </summary>
    public static bool UpdatePor_PollClassAssign(Por_PollClassAssign pollClassAssign)
    {
        bool rowsAffected = false;
        System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("UpdatePor_PollClassAssign", con);
        cmd.CommandType = System.Data.CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@PollClassAssign_ID", pollClassAssign.PollClassAssign_ID);
        cmd.Parameters.AddWithValue("@PollClassAssign_ForceRegister", pollClassAssign.PollClassAssign_ForceRegister);
        cmd.Parameters.AddWithValue("@PollClassAssign_ForceReportCard", pollClassAssign.PollClassAssign_ForceReportCard);
        con.Open();
        rowsAffected = (cmd.ExecuteNonQuery() > 0);
        con.Close();
        return rowsAffected;
    }
}
