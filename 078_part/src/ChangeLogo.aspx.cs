/*
 * Lets a signed-in user change the logo of one of their schools. Page_Load sends users without a
 * session to the login page and users whose LevelID fails the UserAccessPage check to
 * AccessDenied. On the first load it fills the school drop-down and Repeater1 from the
 * SelectUserBranches procedure. btnReg_Click checks the uploaded file's extension, saves the file
 * under Images, and stores the path through UpdateSchoolLogo. On success it rebinds Repeater1 so
 * the new logo shows.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web.Configuration;

public partial class Admin_ChangeLogo : System.Web.UI.Page
{
    Students std = new Students();
    users usr = new users();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null)
        {
            // The Req query value carries the admin home page, so login can return the user there.
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }

        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        // Access is checked against page number 6 for the session's LevelID; a false result ends
        // the request with a redirect.
        if (!(usr.UserAccessPage(LevelID, 6)))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }

        // Postbacks skip rebinding, so the drop-down keeps its selection and both lists come from
        // view state.
        if (IsPostBack)
            return;
        FillSchools();
        FillSchools2();
    }
    /// <summary>
    /// Binds SchoolID as each item's value and SchoolName as its text. Database errors get a
    /// prefixed message in FailureText, and the finally block closes the connection even if binding
    /// fails.
    /// </summary>
    protected void FillSchools()
    {
        string DatabaseConnection = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection SConnection = new SqlConnection(DatabaseConnection);
        try
        {
            SqlCommand SCommand = new SqlCommand("SelectUserBranches", SConnection);
            SCommand.CommandType = CommandType.StoredProcedure;

            SCommand.Parameters.AddWithValue("@username", Session["username"]);
            SConnection.Open();
            SqlDataReader Dr = SCommand.ExecuteReader();

            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = Dr;
            ddlSchool.DataBind();

            Dr.Close();

        }
        catch (SqlException SE)
        {
            FailureText.Text = "خطای پایگاه داده" + SE.Message;
        }
        catch (Exception E)
        {
            FailureText.Text = E.Message;
        }
        finally
        {
            SConnection.Close();
        }


    }
    /// <summary>
    /// Runs the same query as FillSchools but binds it to Repeater1. btnReg_Click calls it again
    /// after a save so the list shows the updated logo.
    /// </summary>
    protected void FillSchools2()
    {
        string DatabaseConnection = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection SConnection = new SqlConnection(DatabaseConnection);
        try
        {
            SqlCommand SCommand = new SqlCommand("SelectUserBranches", SConnection);
            SCommand.CommandType = CommandType.StoredProcedure;

            SCommand.Parameters.AddWithValue("@username", Session["username"]);
            SConnection.Open();
            SqlDataReader Dr = SCommand.ExecuteReader();

         
            Repeater1.DataSource = Dr;
            Repeater1.DataBind();

            Dr.Close();

        }
        catch (SqlException SE)
        {
            FailureText.Text = "خطای پایگاه داده" + SE.Message;
        }
        catch (Exception E)
        {
            FailureText.Text = E.Message;
        }
        finally
        {
            SConnection.Close();
        }


    }
    protected void btnReg_Click(object sender, EventArgs e)
    {
        string logo = "";
        string fileName = "";
        if (ddlSchool.SelectedIndex == -1)
            return;
        // With no file, logo stays an empty string and the update still runs with that empty
        // value.
        if (FileUpload1.HasFile)
        {
            fileName = Path.GetFileName(FileUpload1.FileName);
            // A rejected extension returns quietly, with no message and nothing saved.
            if (!IsImageFileName(fileName))
                return;
            // For example, "crest.PNG" gives the stored value "Images/crest.PNG" and is saved at
            // Server.MapPath("../Images/crest.PNG"), one folder above this page.
            logo = "Images/" + fileName;
            FileUpload1.SaveAs(Server.MapPath("../" + logo));
        }

        Guid SchoolID = new Guid(ddlSchool.SelectedValue);

        string DatabaseConnection = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection SConnection = new SqlConnection(DatabaseConnection);
        try
        {
            SqlCommand SCommand = new SqlCommand("UpdateSchoolLogo", SConnection);
            SCommand.CommandType = CommandType.StoredProcedure;

            SCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            SCommand.Parameters.AddWithValue("@Logo", logo);
            SConnection.Open();
            int result = SCommand.ExecuteNonQuery();
            // The success message and rebind happen only when the procedure reports affected rows;
            // zero rows shows nothing.
            if (result > 0)
            {   lblMessage.ForeColor= Color.Green;
                lblMessage.Visible = true;
                lblMessage.Text = "ذخیره شد";
                FillSchools2();
            }

           
        }
        catch (SqlException SE)
        {
            FailureText.Text = "خطای پایگاه داده" + SE.Message;
        }
        catch (Exception E)
        {
            FailureText.Text = E.Message;
        }
        finally
        {
            SConnection.Close();
        }
    }

    /// <summary>
    /// Accepts an extension only if an installed GDI+ image decoder lists it. Decoder patterns such
    /// as "*.JPG;*.JPEG" are split on ';' and stripped of '*', so ".jpg" matches ".JPG" in a
    /// case-insensitive ordinal comparison.
    /// </summary>
    private static bool IsImageFileName(string fileName)
    {
        string ext = Path.GetExtension(fileName);
        // No extension, or a bare dot, can never match a decoder pattern.
        if (string.IsNullOrEmpty(ext) || ext == ".")
            return false;
        foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageDecoders())
        {
            if (string.IsNullOrEmpty(codec.FilenameExtension))
                continue;
            foreach (string pattern in codec.FilenameExtension.Split(';'))
            {
                if (string.Equals(pattern.Trim().TrimStart('*'), ext, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
        }
        return false;
    }
  
}
