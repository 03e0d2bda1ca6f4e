/*
 * Maps class attachment rows to objects and back through stored procedures. Command gives each
 * call its own new, unopened connection. Every public method opens it, runs one procedure and
 * closes it, through the reader for selects and directly otherwise. AddFields and Read are the
 * shared conversions between properties and parameters or columns. IsServerExecutable stands apart
 * and only judges an uploaded file's name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// A file a teacher attaches to a class (stored under ClassAttachments/{SchoolID}/), with its
/// stored procedures on SolmedexConnection.
/// </summary>
public class ClassAttachment
{
    public long ClassAttachment_ID { get; set; }
    public int ClassAttachment_ClassCode { get; set; }
    public Guid ClassAttachment_SchoolID { get; set; }
    public string ClassAttachment_Path { get; set; }
    public string ClassAttachment_Title { get; set; }
    public string ClassAttachment_Description { get; set; }
    public string ClassAttachment_MimeType { get; set; }
    public bool ClassAttachment_Active { get; set; }
    public bool ClassAttachment_CanDownload { get; set; }

    /// <summary>
    /// The connection string is read on every call. Opening and closing the connection is left to
    /// the caller.
    /// </summary>
    private static SqlCommand Command(string procedure)
    {
        SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
        SqlCommand cmd = new SqlCommand(procedure, con);
        cmd.CommandType = CommandType.StoredProcedure;
        return cmd;
    }

    private static void AddFields(SqlCommand cmd, ClassAttachment attachment)
    {
        cmd.Parameters.AddWithValue("@ClassAttachment_ClassCode", attachment.ClassAttachment_ClassCode);
        cmd.Parameters.AddWithValue("@ClassAttachment_SchoolID", attachment.ClassAttachment_SchoolID);
        // A null string is sent as DBNull.Value, so the procedure receives SQL NULL rather than an
        // unset parameter.
        cmd.Parameters.AddWithValue("@ClassAttachment_Path", (object)attachment.ClassAttachment_Path ?? DBNull.Value);
        cmd.Parameters.AddWithValue("@ClassAttachment_Title", (object)attachment.ClassAttachment_Title ?? DBNull.Value);
        cmd.Parameters.AddWithValue("@ClassAttachment_Description", (object)attachment.ClassAttachment_Description ?? DBNull.Value);
        cmd.Parameters.AddWithValue("@ClassAttachment_MimeType", (object)attachment.ClassAttachment_MimeType ?? DBNull.Value);
        cmd.Parameters.AddWithValue("@ClassAttachment_Active", attachment.ClassAttachment_Active);
        cmd.Parameters.AddWithValue("@ClassAttachment_CanDownload", attachment.ClassAttachment_CanDownload);
    }

    /// <summary>
    /// Reads the reader's current row. A NULL column leaves the property's default (0, Guid.Empty
    /// or false), and 'as string' turns DBNull into null.
    /// </summary>
    private static ClassAttachment Read(SqlDataReader DR1)
    {
        ClassAttachment attachment = new ClassAttachment();
        // The ID is converted without a DBNull check, so every row the procedures return must
        // carry it.
        attachment.ClassAttachment_ID = Convert.ToInt64(DR1["ClassAttachment_ID"]);
        if (DR1["ClassAttachment_ClassCode"] != DBNull.Value)
            attachment.ClassAttachment_ClassCode = Convert.ToInt32(DR1["ClassAttachment_ClassCode"]);
        if (DR1["ClassAttachment_SchoolID"] != DBNull.Value)
            attachment.ClassAttachment_SchoolID = Guid.Parse(DR1["ClassAttachment_SchoolID"].ToString());
        attachment.ClassAttachment_Path = DR1["ClassAttachment_Path"] as string;
        attachment.ClassAttachment_Title = DR1["ClassAttachment_Title"] as string;
        attachment.ClassAttachment_Description = DR1["ClassAttachment_Description"] as string;
        attachment.ClassAttachment_MimeType = DR1["ClassAttachment_MimeType"] as string;
        if (DR1["ClassAttachment_Active"] != DBNull.Value)
            attachment.ClassAttachment_Active = Convert.ToBoolean(DR1["ClassAttachment_Active"]);
        if (DR1["ClassAttachment_CanDownload"] != DBNull.Value)
            attachment.ClassAttachment_CanDownload = Convert.ToBoolean(DR1["ClassAttachment_CanDownload"]);
        return attachment;
    }

    /// <summary>
    /// The class's attachments; a null Active gives them all.
    /// </summary>
    public static List<ClassAttachment> SelectAllClassAttachment(int ClassCode, Guid SchoolID, bool? Active)
    {
        List<ClassAttachment> list = new List<ClassAttachment>();
        SqlCommand cmd = Command("SelectAllClassAttachment");
        cmd.Parameters.AddWithValue("@ClassAttachment_ClassCode", ClassCode);
        cmd.Parameters.AddWithValue("@ClassAttachment_SchoolID", SchoolID);
        cmd.Parameters.AddWithValue("@ClassAttachment_Active", (object)Active ?? DBNull.Value);
        cmd.Connection.Open();
        // With CloseConnection, DR1.Close also closes the connection opened above.
        SqlDataReader DR1 = cmd.ExecuteReader(CommandBehavior.CloseConnection);
        while (DR1.Read())
            list.Add(Read(DR1));
        DR1.Close();
        return list;
    }

    /// <summary>
    /// If no row matches, an empty object with ID 0 is returned instead of null.
    /// </summary>
    public static ClassAttachment SelectClassAttachment(long ClassAttachment_ID)
    {
        ClassAttachment attachment = new ClassAttachment();
        SqlCommand cmd = Command("SelectClassAttachment");
        cmd.Parameters.AddWithValue("@ClassAttachment_ID", ClassAttachment_ID);
        cmd.Connection.Open();
        SqlDataReader DR1 = cmd.ExecuteReader(CommandBehavior.CloseConnection);
        // Only the first row is read; any further rows are ignored.
        if (DR1.Read())
            attachment = Read(DR1);
        DR1.Close();
        return attachment;
    }

    /// <summary>
    /// Inserts a row and writes the procedure's return value back into ClassAttachment_ID.
    /// </summary>
    public static void InsertClassAttachment(ref ClassAttachment attachment)
    {
        SqlCommand cmd = Command("InsertClassAttachment");
        AddFields(cmd, attachment);
        SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
        returnValue.Direction = ParameterDirection.ReturnValue;
        cmd.Parameters.Add(returnValue);
        cmd.Connection.Open();
        cmd.ExecuteNonQuery();
        // The value is read after ExecuteNonQuery, once the return value has been filled in, and
        // the caller's object receives the new ID.
        attachment.ClassAttachment_ID = Convert.ToInt64(returnValue.Value);
        cmd.Connection.Close();
    }

    public static bool UpdateClassAttachment(ClassAttachment attachment)
    {
        SqlCommand cmd = Command("UpdateClassAttachment");
        cmd.Parameters.AddWithValue("@ClassAttachment_ID", attachment.ClassAttachment_ID);
        AddFields(cmd, attachment);
        cmd.Connection.Open();
        // Returns true when the procedure reports at least one affected row.
        bool updated = cmd.ExecuteNonQuery() > 0;
        cmd.Connection.Close();
        return updated;
    }

    public static int DeleteClassAttachment(long ClassAttachment_ID)
    {
        SqlCommand cmd = Command("DeleteClassAttachment");
        cmd.Parameters.AddWithValue("@ClassAttachment_ID", ClassAttachment_ID);
        cmd.Connection.Open();
        // This is the row count the procedure reports for the delete.
        int rowsAffected = cmd.ExecuteNonQuery();
        cmd.Connection.Close();
        return rowsAffected;
    }

    /// <summary>
    /// True when an uploaded file's client name (trailing dots and spaces dropped) is empty, names a
    /// stream (':') or has an extension the server runs, so it may not be stored under the site.
    /// </summary>
    public static bool IsServerExecutable(string fileName)
    {
        // GetFileName drops any directory part the client sent, and TrimEnd removes trailing dots
        // and spaces. For example, "page.aspx. " becomes "page.aspx", which its extension then
        // catches.
        string name = System.IO.Path.GetFileName(fileName ?? "").TrimEnd('.', ' ');
        string[] blocked = { ".aspx", ".asp", ".ashx", ".asmx", ".ascx", ".axd", ".asa", ".asax", ".cer", ".cdx",
                             ".config", ".cs", ".vb", ".cshtml", ".vbhtml", ".master", ".svc", ".soap", ".rem",
                             ".xamlx", ".shtml", ".shtm", ".stm", ".htr", ".idc", ".php", ".exe", ".dll", ".bat",
                             ".cmd", ".com", ".ps1", ".vbs", ".hta" };
        // The extension is lower-cased before the lookup, so "Notes.ASPX" is blocked while
        // "Report.pdf" gives false. "a.txt:b" is caught by its colon, and a null name becomes
        // empty and gives true.
        return name == "" || name.IndexOf(':') >= 0 || Array.IndexOf(blocked, System.IO.Path.GetExtension(name).ToLowerInvariant()) >= 0;
    }
}
