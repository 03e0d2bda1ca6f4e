/*
 * A teacher's page that shows one class and its sessions for the class and term named in the query
 * string. Page_Load checks the login session and page access, then on first load copies ClassCode
 * and TermCode into ViewState. It binds Repeater1 to the teacher's classes and Repeater3 to the
 * class sessions. Binding Repeater1 fires Repeater1_ItemDataBound once per row, which fills a
 * nested Repeater2 with that class's times. Item commands redirect to the scores or attendance
 * pages, taking the codes from ViewState so they survive postbacks.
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

public partial class Teachers_ClassSessions : System.Web.UI.Page
{
    Students std = new Students();
    Teachers tchr = new Teachers();
    protected void Page_Load(object sender, EventArgs e)
    {
        // Both values are needed later as query parameters, so a missing one sends the user to the
        // login page.
        if (Session["TeacherCode"] == null || Session["SchoolID"] == null)
        {
            Response.Redirect("~/Teachers/Login.aspx");
            return;
        }
        // Throws FormatException if the stored SchoolID is not a valid GUID string.
        Guid schoolID = new Guid(Session["SchoolID"].ToString());
        // Page access is checked for this school with the fixed page number passed, and a false
        // result redirects.
        if (!tchr.TeacherAccessPage(schoolID, 2))
        {
            Response.Redirect("~/Teachers/AccessDenied.aspx");
            return;
        }
        // Postbacks skip the reload, and the repeaters rebuild their items from view state so the
        // ItemCommand handlers can still fire.
        if (IsPostBack) { return; }

        // A missing or empty value leaves ViewState unchanged, so on a first request data binds
        // only if both codes are present.
        if (Request.QueryString["ClassCode"] != null && Request.QueryString["ClassCode"] != "")
            ViewState["ClassCode"] = Request.QueryString["ClassCode"];

        if (Request.QueryString["TermCode"] != null && Request.QueryString["TermCode"] != "")
            ViewState["TermCode"] = Request.QueryString["TermCode"];

        if (ViewState["ClassCode"] != null && ViewState["TermCode"] != null)
        {
            LoadTeacherClasses();
            GetClassSessions();
        }
    }
    /// <summary>
    /// Runs the GetTeacherClasses stored procedure with teacher, school, term and class, and binds
    /// the reader to Repeater1. SQL errors are shown with a fixed prefix and other errors as their
    /// message, and the connection is closed in finally.
    /// </summary>
    public void LoadTeacherClasses()
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection connection = new SqlConnection(connectionString);
        try
        {
            SqlCommand command = new SqlCommand("GetTeacherClasses", connection);
            command.CommandType = CommandType.StoredProcedure;
            // A timeout of 0 lets the command wait with no time limit.
            command.CommandTimeout = 0;
            command.Parameters.AddWithValue("@TeacherCode", Session["TeacherCode"].ToString());
            command.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);
            command.Parameters.AddWithValue("@TermCode", ViewState["TermCode"]);
            command.Parameters.AddWithValue("@ClassCode", ViewState["ClassCode"]);

            connection.Open();
            SqlDataReader reader = command.ExecuteReader();

            // DataBind reads the forward-only reader fully, so it must run before the reader is
            // closed.
            Repeater1.DataSource = reader;
            Repeater1.DataBind();
            reader.Close();
        }
        catch (SqlException e)
        {
            FailureText.Text = "خطای پایگاه داده" + e.Message;
        }
        catch (Exception e)
        {
            FailureText.Text = e.Message;
        }
        finally
        {
            connection.Close();
        }
    }
    /// <summary>
    /// Binds Repeater3 to the GetClassSessions procedure, filtered by school and class only, not by
    /// term.
    /// </summary>
    public void GetClassSessions()
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection connection = new SqlConnection(connectionString);
        try
        {
            SqlCommand command = new SqlCommand("GetClassSessions", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.CommandTimeout = 0;
            command.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);
            command.Parameters.AddWithValue("@ClassCode", ViewState["ClassCode"]);

            connection.Open();
            SqlDataReader reader = command.ExecuteReader();

            Repeater3.DataSource = reader;
            Repeater3.DataBind();
            reader.Close();
        }
        catch (SqlException e)
        {
            FailureText.Text = "خطای پایگاه داده" + e.Message;
        }
        catch (Exception e)
        {
            FailureText.Text = e.Message;
        }
        finally
        {
            connection.Close();
        }
    }
    protected void Repeater1_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        RepeaterItem item = e.Item;
        // Only data rows hold the nested controls, so header, footer and separator rows are
        // skipped.
        if (item.ItemType == ListItemType.Item ||
            item.ItemType == ListItemType.AlternatingItem)
        {
            Repeater Rp = (Repeater)item.FindControl("Repeater2");
            // The class code for the nested query comes from the label text bound into each row's
            // template.
            Label lbl = (Label)item.FindControl("lblClassCode");
            string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            // Each data row opens its own connection, so a list of n classes runs n extra queries.
            SqlConnection connection = new SqlConnection(connectionString);
            try
            {
                SqlCommand command = new SqlCommand(
                    "Select DayName,TimeName,RoomName From ClassTimesView " +
                    " where (ClassCode=@ClassCode) And (SchoolID=@SchoolID) order by DayID",
                    connection);

                command.CommandType = CommandType.Text;
                command.CommandTimeout = 0;

                command.Parameters.AddWithValue("@ClassCode", lbl.Text);
                command.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);

                // execute the command
                connection.Open();
                SqlDataReader reader = command.ExecuteReader();

                Rp.DataSource = reader;
                Rp.DataBind();
                reader.Close();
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
                connection.Close();
            }
        }
    }
    /// <summary>
    /// For Scores, the row's CommandArgument is sent as ClassCode and the term comes from
    /// ViewState.
    /// </summary>
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "Scores")
        {
            Response.Redirect("~/Teachers/StudentsScores.aspx?ClassCode=" + e.CommandArgument.ToString()
                + "&TermCode=" + ViewState["TermCode"].ToString());
        }
    }
    /// <summary>
    /// For Attend, the row's CommandArgument is sent as SessionID, and the class and term come from
    /// ViewState.
    /// </summary>
    protected void Repeater3_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "Attend")
        {
            Response.Redirect("~/Teachers/StudentsAttend.aspx?ClassCode=" + ViewState["ClassCode"].ToString()
                + "&TermCode=" + ViewState["TermCode"].ToString() 
                + "&SessionID=" + e.CommandArgument);
        }
    }
}
