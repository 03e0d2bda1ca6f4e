/*
 * Shows a signed-in teacher's classes for one term and, under each class, its weekly meeting
 * times. The first request checks the session and page access, stores the school, teacher, class
 * and term codes in ViewState, and binds the outer repeater only when both class and term codes
 * are given. Binding each outer row runs a second query that fills that row's nested repeater with
 * day, time and room. A Scores command on a row redirects to the scores page with that class and
 * the stored term. Query errors are written to a literal on the page, not thrown.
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
using System.Web.Configuration;

public class Teachers_ClassAttachment : System.Web.UI.Page
{
    Teachers tchr = new Teachers();
    /// <summary>
    /// Static, so one instance is shared by every request to this page.
    /// </summary>
    public static MyDate mydate1 = new MyDate();
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing teacher code or school ID sends the user to the login page; Response.Redirect
        // ends the response by default, so nothing below runs.
        if (Session["TeacherCode"] == null || Session["SchoolID"] == null)
        {
            Response.Redirect("~/Teachers/Login.aspx");
        }
        else
        {
            // Setup runs only on the first request; a postback rebuilds the repeaters from their
            // saved state, not from the database.
            if (!IsPostBack)
            {
                Guid SchoolID = new Guid(Session["SchoolID"].ToString());
                // These ViewState values are what LoadTeacherClasses and Repeater1_ItemCommand
                // read later.
                this.ViewState["SchoolID"] = SchoolID;
                this.ViewState["TeacherCode"] = Session["TeacherCode"];
                if (tchr.TeacherAccessPage(SchoolID, 11) == false)
                {
                    Response.Redirect("~/Teachers/AccessDenied.aspx");
                }
                else
                {
                    if (Request.QueryString["ClassCode"] != null && Request.QueryString["ClassCode"] != "")
                    {
                        this.ViewState["ClassCode"] = Request.QueryString["ClassCode"];
                    }
                    if (Request.QueryString["TermCode"] != null && Request.QueryString["TermCode"] != "")
                    {
                        this.ViewState["TermCode"] = Request.QueryString["TermCode"];
                    }
                    // An absent or empty query value leaves its key unset, so the class list is
                    // loaded only when both codes arrive.
                    if (this.ViewState["ClassCode"] != null && this.ViewState["TermCode"] != null)
                    {
                        LoadTeacherClasses();
                    }
                }
            }
        }
    }
    public void LoadTeacherClasses()
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection connection = new SqlConnection(connectionString);
        try
        {


            SqlCommand cmd = new SqlCommand("GetTeacherClasses", connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 0;
            // If TeacherCode is missing from ViewState, ToString throws here, and the general
            // catch below reports it.
            cmd.Parameters.AddWithValue("@TeacherCode", this.ViewState["TeacherCode"].ToString());
            cmd.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@TermCode", this.ViewState["TermCode"]);
            cmd.Parameters.AddWithValue("@ClassCode", this.ViewState["ClassCode"]);
            connection.Open();
            SqlDataReader reader = cmd.ExecuteReader();

            // The reader is bound directly, so binding must finish before it is closed.
            // Repeater1_ItemDataBound fires for each row during this DataBind.
            Repeater1.DataSource = reader;
            Repeater1.DataBind();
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
            // Runs on success and on failure, so the connection is closed in both cases.
            connection.Close();
        }
    }
    protected void Repeater1_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        RepeaterItem ri = e.Item;
        // Only data rows hold Repeater2 and lblClassCode; header, footer and separator rows are
        // skipped.
        if (ri.ItemType == ListItemType.Item || ri.ItemType == ListItemType.AlternatingItem)
        {
            Repeater dtlTimesInclass = (Repeater)ri.FindControl("Repeater2");
            Label lblClassCode = (Label)ri.FindControl("lblClassCode");

            string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

            // The outer reader is still open while this runs, so each row opens its own
            // connection.
            SqlConnection connection = new SqlConnection(connectionString);
            try
            {


                SqlCommand cmd = new SqlCommand("Select DayName,TimeName,RoomName From ClassTimesView "
                           + " where (ClassCode=@ClassCode) And (SchoolID=@SchoolID) order by DayID", connection);
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 0;
                cmd.Parameters.AddWithValue("@ClassCode", lblClassCode.Text);
                // The school ID is read from the session here, not from ViewState.
                cmd.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);

                connection.Open();
                SqlDataReader reader = cmd.ExecuteReader();

                dtlTimesInclass.DataSource = reader;
                dtlTimesInclass.DataBind();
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
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "Scores")
        {
            // CommandArgument is put into the URL as the class code; the term code comes from
            // ViewState and throws if it was never set.
            Response.Redirect("~/Teachers/StudentsScores.aspx?ClassCode=" + e.CommandArgument.ToString() + "&TermCode=" + this.ViewState["TermCode"].ToString());
        }
    }

protected System.Web.Profile.DefaultProfile Profile {
    get {
        return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
    }
}

protected ASP.global_asax ApplicationInstance {
    get {
        return ((ASP.global_asax)(this.Context.ApplicationInstance));
    }
}




    /// <summary>
    /// Shows the error message when either query fails.
    /// </summary>
    protected System.Web.UI.WebControls.Literal FailureText;
    protected System.Web.UI.WebControls.Repeater Repeater1;
}
