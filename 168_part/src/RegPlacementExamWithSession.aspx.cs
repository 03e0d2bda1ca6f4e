/*
 * Lets a guest pick a placement exam session, provided a non-empty SchoolID is present in the
 * Guest cookie. On the first request, the ID and TCode query values are copied into view state
 * together with the school ID. Three stored-procedure calls then read those view state values. Two
 * of the calls fill repeaters and the third copies fields of the first exam row into view state.
 * Choosing a session in the second repeater redirects to the session registration page.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
public partial class Guest_RegPlacementExamWithSession : System.Web.UI.Page
{
    Students std = new Students();

    /// <summary>
    /// Any of the three cookie checks sends the visitor to the start page, so nothing below runs
    /// without a school ID.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.Cookies["Guest"] == null)
        {
            Response.Redirect("~/Default.aspx");
            return;
        }
        if (Request.Cookies["Guest"]["SchoolID"] == null)
        {
            Response.Redirect("~/Default.aspx");
            return;
        }
        if (Request.Cookies["Guest"]["SchoolID"].ToString() == "")
        {
            Response.Redirect("~/Default.aspx");
            return;
        }
        // This is set before the postback test, so every request, postbacks included, refreshes it
        // from the current cookie.
        ViewState["SchoolID"] = Request.Cookies["Guest"]["SchoolID"].ToString();

        // On postbacks the repeaters keep their bound content from view state, so nothing is
        // queried again.
        if (IsPostBack)
        {
            return;
        }
        // Both query values are needed; without either, no exam data is loaded and the repeaters
        // stay empty.
        if (Request.QueryString["ID"] != null && Request.QueryString["TCode"] != null)
        {
            ViewState["PlcCode"] = Request.QueryString["ID"];
            ViewState["TermCode"]=Request.QueryString["TCode"];
            if (ViewState["PlcCode"] != null && ViewState["TermCode"]!=null)
            {
                LoadExams();
                LoadExamsInfo();
                loadExamSessions();
            }

        }
        
    }
    /// <summary>
    /// Binds the sessions of the selected placement exam at this school, using the SchoolID and
    /// PlcCode set in Page_Load.
    /// </summary>
    private void loadExamSessions()
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection connection = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("SelectAllExamSession", connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@PlacementExamCode", ViewState["PlcCode"]);
            connection.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // The reader is bound while the connection is still open, so DataBind must finish
            // before the finally block closes it.
            Repeater2.DataSource = dr;
            Repeater2.DataBind();
            dr.Close();
        }
        catch (SqlException ex)
        {
            // Database errors get a fixed prefix before their message, while other exceptions show
            // the bare message.
            FailureText.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            // Runs on both success and failure, so the connection is released even when the reader
            // was never closed.
            connection.Close();
        }
    }
    /// <summary>
    /// Binds the exam rows for the term, school and placement code to the first repeater.
    /// </summary>
    public void LoadExams()
    {

        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection connection = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("GetExamForRegistration", connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@TermCode", ViewState["TermCode"]);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@PlacementExamCode", ViewState["PlcCode"]);
            cmd.Parameters.AddWithValue("@ExamDate", DBNull.Value);
            connection.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            Repeater1.DataSource = dr;
            Repeater1.DataBind();
            dr.Close();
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
    /// <summary>
    /// Runs the same procedure with the same arguments as LoadExams but reads only the first row;
    /// with no rows, GroupID, ExamCost and SchlCode are left unset.
    /// </summary>
    public void LoadExamsInfo()
    {
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection connection = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmd = new SqlCommand("GetExamForRegistration", connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@TermCode", ViewState["TermCode"]);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cmd.Parameters.AddWithValue("@PlacementExamCode", ViewState["PlcCode"]);
            cmd.Parameters.AddWithValue("@ExamDate", DBNull.Value);
            connection.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                ViewState["GroupID"] = dr["GroupID"];
                ViewState["ExamCost"] = dr["ExamCost"];
                ViewState["SchlCode"] = dr["SchlCode"];
            }
            dr.Close();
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
    /// <summary>
    /// Only the SelectExam command is handled, and its argument becomes the ID of the next page.
    /// </summary>
    protected void Repeater2_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "SelectExam")
        {
            Response.Redirect("~/Guest/RegisterExamSession.aspx?ID=" + e.CommandArgument);
        }

    }
}
