/*
 * Renames the stored files of one chosen school to timestamp-based names and writes each new name
 * back to the database. On first load the page fills the school list. A button click, guarded by a
 * fixed password, reads that school's file rows joined to their students and maps each row to a
 * path under StudentsFiles. Each file that exists is moved to its new name, then
 * UpdateStudentsFiles records it. If the update fails, the move is reversed so the disk and the
 * table stay matched.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.Configuration;
using System.Threading;
using System.IO;

public class convert_files : System.Web.UI.Page
{
    protected DropDownList ddlSchool;
    protected TextBox TextBox1;
    protected Button Button1;
    protected Literal FailureText;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The list is bound only on the first request so that a postback keeps the school the user
        // picked, which Button1_Click then reads.
        if (IsPostBack) return;
        FillAccessSchools();
    }

    protected void Button1_Click(object sender, EventArgs e)
    {
        // Any other text ends the click silently, with no message.
        if (TextBox1.Text != "<admin-password>") return;
        string conString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(conString);
        try
        {
            SqlCommand myCommand = new SqlCommand("SELECT StudentsFiles.FileID, StudentsFiles.GroupID, StudentsFiles.FileName,  StudentsFiles.FileTypeID, StudentsFiles.Sent, StudentsFiles.StdWebID,  StudentsFiles.WebID, Students.StdCode, Students.FName, Students.LName  FROM Students INNER JOIN  StudentsFiles ON Students.GroupID = StudentsFiles.GroupID AND  Students.WebID = StudentsFiles.StdWebID Where (StudentsFiles.SchoolID=@SchoolID) And (StudentsFiles.WebID is Not Null) ", myConnection);
            myCommand.CommandType = CommandType.Text;
            myCommand.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            string filepath = "";
            string fileName = "";
            string newFileName = "";
            string studentFolder = ""; 
            int fid = 0;
            // The braces are stripped to get the folder name, so "{a1}" becomes "a1".
            string schoolFolder = ddlSchool.SelectedValue.Replace("{", "");
            schoolFolder = schoolFolder.Replace("}", "");
            int cnt = 0;
            string folderPath="";
            while (myReader.Read())
            {
                fid=Convert.ToInt32(myReader["FileID"].ToString());
                // The student folder is StdCode and GroupID joined by an underscore, so StdCode
                // "123" with GroupID "7" gives "123_7".
                studentFolder = myReader["StdCode"].ToString() + "_" + myReader["GroupID"].ToString();
                fileName = myReader["FileName"].ToString();
                folderPath="~\\StudentsFiles\\" + schoolFolder + "\\" + studentFolder + "\\";
                folderPath = Server.MapPath(folderPath);

                filepath = "~\\StudentsFiles\\" + schoolFolder + "\\" + studentFolder + "\\" + fileName;
                filepath = Server.MapPath(filepath); 
                // Rows whose file is not on disk are skipped and not counted.
                if (File.Exists(filepath))
                {
                    string extension=Path.GetExtension(filepath);
                    // Each rename waits half a second before its timestamp is read, so names built
                    // in the same run are taken at least 500 ms apart.
                    Thread.Sleep(500);
                    // Milliseconds are padded to three digits, so 5 becomes "005". GetExtension
                    // keeps the dot, so the new name ends like "_123.pdf".
                    newFileName = DateTimeFunctions.GetNow() + DateTime.Now.Millisecond.ToString("000") + "_" + myReader["StdCode"].ToString() + extension;
                    // The file is moved before the database is updated, so if the update fails the
                    // file is moved back to its old name, and the file is not counted.
                    File.Move(filepath, folderPath + newFileName);
                    if (UpdateStudentsFiles(fid, newFileName))
                    {
                        cnt++;
                    }
                    else
                    {
                        File.Move(folderPath + newFileName, filepath);
                    }

                }
            }
            // This text replaces any error message that UpdateStudentsFiles wrote during the loop.
            FailureText.Text = cnt.ToString() + " Files has been proceed.";
            myReader.Close();
        }
        catch (SqlException SQLex)
        {
            // SqlException must be caught before Exception, because the more specific catch has to
            // come first.
            FailureText.Text = "خطای پایگاه داده" + SQLex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            myConnection.Close();
        }

    }

    /// <summary>
    /// Binds the school list from the SelectUserBranches procedure, called with the username
    /// "admin". Each item's value is the SchoolID and its text is the SchoolName.
    /// </summary>
    protected void FillAccessSchools()
    {
        string conString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(conString);
        try
        {
            SqlCommand myCommand = new SqlCommand("SelectUserBranches", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@username", "admin");
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = myReader;
            ddlSchool.DataBind();
            myReader.Close();
        }
        catch (SqlException SQLex)
        {
            FailureText.Text = "خطای پایگاه داده" + SQLex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            myConnection.Close();
        }
    }

    /// <summary>
    /// Sets the FileName of one row on its own connection, separate from the reader still open in
    /// Button1_Click. It uses the same school and non-null WebID filters as that select. On an
    /// error it writes the message to FailureText and returns false.
    /// </summary>
    protected bool UpdateStudentsFiles(int FileID, string FileName)
    {
        bool updated = false;
        string conString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(conString);
        try
        {
            SqlCommand myCommand = new SqlCommand("Update StudentsFiles Set FileName=@FileName " +
                                    " Where (FileID = @FileID) And (SchoolID=@SchoolID) " +
                                   " And (WebID is Not Null) ", myConnection);
            myCommand.CommandType = CommandType.Text;
            myCommand.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            myCommand.Parameters.AddWithValue("@FileID", FileID);
            myCommand.Parameters.AddWithValue("@FileName", FileName);
            myConnection.Open();
            // ExecuteNonQuery returns the number of rows changed, so 0 means no row matched and
            // the caller moves the file back.
            if (myCommand.ExecuteNonQuery() > 0) updated = true;

        }
        catch (SqlException SQLex)
        {
            FailureText.Text = "خطای پایگاه داده" + SQLex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            myConnection.Close();
        }
        return updated;
    }

}
