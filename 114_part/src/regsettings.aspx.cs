/*
 * Lets a user pick one of the schools returned for their session username, then view and save that
 * school's registration begin and end dates and manage its list of open terms. Page_Load sends
 * users with no session to the login page and users whose level fails the access check for page 5
 * to an access-denied page. On the first request it fills the school list and, if a school is
 * selected, loads the dates, the open terms and the term choices; changing the school reloads the
 * same three. Saving dates, adding a term and deleting one each call a stored procedure on a new
 * connection to SolmedexConnection. Caught errors are written to FailureText rather than rethrown.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Web.Configuration;

public class Admin_ExamRegSettings : System.Web.UI.Page
{
    protected UpdateProgress UpdateProgress1;
    protected DropDownList ddlSchool;
    protected PersianDateControls.PersianDateTextBox pdBeginDate;
    protected PersianDateControls.PersianDateScriptManager PersianDateScriptManager;
    protected PersianDateControls.PersianDateTextBox pdEndDate;
    protected Button btnReg;
    protected Label lblMessage;
    protected Literal FailureText;
    protected DropDownList ddlTerms;
    protected Button btnAddTerm;
    protected Repeater Repeater1;
    protected UpdatePanel UpdatePanel1;

    /// <summary>
    /// Used only by GetTerms to fetch the terms offered for the school-level term list.
    /// </summary>
    Students std = new Students();
    /// <summary>
    /// Used only for the page access check in Page_Load.
    /// </summary>
    users usr = new users();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null)
        {
            // The return address is the admin default page, not this page, so after login the user
            // does not come straight back here.
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
        }
        else
        {

            // Assumes LevelID is in session whenever username is; a missing value throws here
            // before any access check.
            int levelid = Convert.ToInt32(Session["LevelID"].ToString());
            //1 - checks if user has access to this page
            if (!usr.UserAccessPage(levelid, 5))
            {
                Response.Redirect("~/Admin/AccessDenied.aspx");
            }
            // Lists are filled only on the first request; on postbacks the controls keep their
            // view state and the event handlers refresh what changed.
            if (!IsPostBack)
            {
                FillAccessSchools();
                // With at least one school bound the first item counts as selected, so -1 only
                // occurs when the user has no schools.
                if (ddlSchool.SelectedIndex > -1)
                {
                    // SelectedValue is parsed as a Guid, so SchoolID values from the procedure
                    // must be in Guid text form.
                    Guid SchoolID = new Guid(ddlSchool.SelectedValue);
                    GetSchoolSetting(SchoolID);
                    GetOpenTerms(SchoolID);
                    GetTerms(SchoolID);
                }

            }
        }
    }
    protected void FillAccessSchools()
    {
        string connectionstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myconnection = new SqlConnection(connectionstring);
        try
        {
            SqlCommand schoolscmd = new SqlCommand("SelectUserBranches", myconnection);
            schoolscmd.CommandType = CommandType.StoredProcedure;
            // The session username decides which schools appear, which limits every later action
            // to those schools.
            schoolscmd.Parameters.AddWithValue("@username", Session["username"]);
            myconnection.Open();
            SqlDataReader datareader = schoolscmd.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            // The reader is bound while the connection is still open; it is closed only after
            // DataBind has read all rows.
            ddlSchool.DataSource = datareader;
            ddlSchool.DataBind();

            datareader.Close();
        }
        catch (SqlException e)
        {
            FailureText.Text = "خطای پایگاه داده" + e.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            // Runs on success and on any caught error, so the connection is released either way.
            myconnection.Close();
        }
    }

    protected void GetSchoolSetting(Guid SchoolID)
    {
        string connectionstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myconnection = new SqlConnection(connectionstring);

        try
        {
            SqlCommand examrescmd = new SqlCommand("GetSchoolExamRegSettings", myconnection);
            examrescmd.CommandType = CommandType.StoredProcedure;
            examrescmd.Parameters.AddWithValue("@SchoolID", SchoolID);
            myconnection.Open();
            SqlDataReader datareader = examrescmd.ExecuteReader();
            // Only the first row is read; with no row the date boxes are cleared.
            if (datareader.Read())
            {
                // A NULL date column makes Convert.ToDateTime throw InvalidCastException, which
                // ends up in the general catch and shows its message.
                DateTime BeginDate = Convert.ToDateTime(datareader["BeginDate"]);
                DateTime EndDate = Convert.ToDateTime(datareader["EndDate"]);
                pdBeginDate.DateValue = BeginDate;
                pdEndDate.DateValue = EndDate;
            }
            else
            {
                pdBeginDate.Text = string.Empty;
                pdEndDate.Text = string.Empty;
            }
            datareader.Close();
        }
        catch (SqlException e)
        {
            FailureText.Text = "خطای پایگاه داده:" + e.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            myconnection.Close();
        }
    }

    protected void GetOpenTerms(Guid SchoolID)
    {
        string connectionstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myconnection = new SqlConnection(connectionstring);

        try
        {
            SqlCommand termscmd = new SqlCommand("GetOpenTerms", myconnection);
            termscmd.CommandType = CommandType.StoredProcedure;
            termscmd.Parameters.AddWithValue("@SchoolID", SchoolID);
            // Uses the same RegORExam value as the insert in btnAddTerm_Click, so terms added
            // there are the ones listed here.
            termscmd.Parameters.AddWithValue("@RegORExam", 1);
            myconnection.Open();
            SqlDataReader datareader = termscmd.ExecuteReader();
            Repeater1.DataSource = datareader;
            Repeater1.DataBind();
            datareader.Close();
        }
        catch (SqlException e)
        {
            FailureText.Text = "خطای پایگاه داده:" + e.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            myconnection.Close();
        }
    }

    protected void btnReg_Click(object sender, EventArgs e)
    {
        // With no school there is nothing to key the settings on, so the click does nothing.
        if (ddlSchool.SelectedIndex == -1)
        {
            return;
        }
        Guid SchoolID = new Guid(ddlSchool.SelectedValue);
        string connectionstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myconnection = new SqlConnection(connectionstring);

        try
        {
            SqlCommand examrescmd = new SqlCommand("SaveExamRegSettings", myconnection);
            examrescmd.CommandType = CommandType.StoredProcedure;
            examrescmd.Parameters.AddWithValue("@SchoolID", SchoolID);
            // The date values from the Persian date boxes are passed straight to the procedure.
            examrescmd.Parameters.AddWithValue("@BeginDate", pdBeginDate.DateValue);
            examrescmd.Parameters.AddWithValue("@EndDate", pdEndDate.DateValue);
            myconnection.Open();
            // The success label is shown only when the procedure reports at least one affected
            // row; zero rows gives no message and no error.
            if (examrescmd.ExecuteNonQuery() > 0)
            {
                lblMessage.ForeColor = System.Drawing.Color.Green;
                lblMessage.Visible = true;
                lblMessage.Text = "ذخیره شد";
            }
        }
        catch (SqlException ex)
        {
            FailureText.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            myconnection.Close();
        }
    }



    #region PageLoad, Detail
    /// <summary>
    /// Reloads the same three views as the first page load so the dates, open terms and term
    /// choices all match the newly chosen school.
    /// </summary>
    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlSchool.SelectedIndex > -1)
        {
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
            GetSchoolSetting(SchoolID);
            GetOpenTerms(SchoolID);
            GetTerms(SchoolID);
        }
    }

    protected void GetTerms(Guid schoolid)
    {
        // Term names are shown in the list while TermCode is the value later sent to
        // Insert_OpenTerms.
        ddlTerms.DataSource = std.GetTermList(schoolid);
        ddlTerms.DataTextField = "TermName";
        ddlTerms.DataValueField = "TermCode";
        ddlTerms.DataBind();

    }

    #endregion

    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {

        // Only the command named exactly "delete" is handled; any other repeater command is
        // ignored.
        if (e.CommandName == "delete")
        {
            string connectionstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection myconnection = new SqlConnection(connectionstring);
            try
            {
                SqlCommand delcmd = new SqlCommand("Delete_OpenTerms", myconnection);
                delcmd.CommandType = CommandType.StoredProcedure;
                // The row's CommandArgument is sent as the open-term ID to delete.
                delcmd.Parameters.AddWithValue("@ID", e.CommandArgument);
                myconnection.Open();
                delcmd.ExecuteNonQuery();
                if (ddlSchool.SelectedIndex > -1)
                {
                    Guid SchoolID = new Guid(ddlSchool.SelectedValue);
                    // Rebinding after the delete removes the row from the repeater in the same
                    // response.
                    GetOpenTerms(SchoolID);
                }
            }
            catch (Exception ex)
            {
                FailureText.Text = "خطای پایگاه داده:" + ex.Message;
            }
            // Every exception is caught above, so this close runs whether the delete succeeded or
            // failed.
            myconnection.Close();

        }

    }
    protected void btnAddTerm_Click(object sender, EventArgs e)
    {
        // Without a chosen term there is no TermCode to insert, so the click does nothing.
        if (ddlTerms.SelectedIndex == -1)
        {
            return;
        }
        Guid SchoolID = new Guid(ddlSchool.SelectedValue);
        string connectionstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myconnection = new SqlConnection(connectionstring);
        try
        {

            SqlCommand termscmd = new SqlCommand("Insert_OpenTerms", myconnection);
            termscmd.CommandType = CommandType.StoredProcedure;
            termscmd.Parameters.AddWithValue("@SchoolID", SchoolID);
            termscmd.Parameters.AddWithValue("@TermCode", ddlTerms.SelectedValue);
            termscmd.Parameters.AddWithValue("@RegORExam", 1);
            myconnection.Open();
            // The repeater is refreshed only when the insert affected a row, so the new term
            // appears without reselecting the school.
            if(termscmd.ExecuteNonQuery()>0)
                if (ddlSchool.SelectedIndex > -1)
                {                    
                    GetOpenTerms(SchoolID);
                }
        }
        catch (SqlException ex)
        {
            FailureText.Text = "خطای پایگاه داده:" + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            myconnection.Close();
        }
    }
}
