/*
 * Shows a logged-in student's exam registrations in a repeater. Page_Load checks the student
 * cookie and either redirects to the login page or copies its NCode, SchoolID and Sx values into
 * ViewState. On the first request it then calls LoadExamRegistration, which passes those ViewState
 * values to the SelectAllPExamStudents stored procedure and binds the result to Repeater1, writing
 * any error to FailureText.
 */
using System;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using System.Web.Configuration;
using System.Web.UI;

public partial class Students_StudentExams : System.Web.UI.Page 
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
        }
        else
        {
            // Both NCode and SchoolID must be present; a cookie missing either sends the student
            // back to login.
            if ((Request.Cookies["StdCookie"]["NCode"] == null) || (Request.Cookies["StdCookie"]["SchoolID"] == null))
            {
                Response.Redirect("~/Students/Login.aspx");
            }
            else
            {
                // Empty values are handled the same way as missing ones.
                if ((Request.Cookies["StdCookie"]["NCode"].ToString() == "") || (Request.Cookies["StdCookie"]["SchoolID"].ToString() == ""))
                {
                    Response.Redirect("~/Students/Login.aspx");
                }
                else
                {
                    // LoadExamRegistration reads only ViewState, so these values must be stored
                    // before it runs.
                    ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
                    ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();
                    ViewState["Sx"] = Request.Cookies["StdCookie"]["Sx"].ToString();
                    // The query runs only on the first request, not on postbacks.
                    if (!IsPostBack)
                    {
                        // A SchoolID that is not in GUID format throws a FormatException here,
                        // before any loading.
                        Guid SchoolId = new Guid(ViewState["SchoolID"].ToString());
                        LoadExamRegistration();
                    }
                }
            }
        }
    }
    public void LoadExamRegistration()
    {
        // Returns without querying if ViewState has not yet been filled by Page_Load.
        if ((ViewState["NCode"] == null) || (ViewState["SchoolID"] == null))
        {
            return;
        }
        else
        {
            string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(connectionString);
            try
            {
                SqlCommand mySelectCommand = new SqlCommand("SelectAllPExamStudents", myConnection);
                mySelectCommand.CommandType = CommandType.StoredProcedure;
                // A timeout of 0 lets the command wait with no time limit.
                mySelectCommand.CommandTimeout = 0;
                mySelectCommand.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
                mySelectCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                myConnection.Open();
                SqlDataReader thisReader = mySelectCommand.ExecuteReader();
                // The open reader is bound directly, so DataBind must finish before the reader and
                // connection are closed.
                Repeater1.DataSource = thisReader;
                Repeater1.DataBind();
                thisReader.Close();
            }
            catch (SqlException myException)
            {
                // SQL errors show a fixed prefix followed by the exception message; other errors
                // show only the message.
                FailureText.Text = "خطای پایگاه داده" + myException.Message;
            }
            catch (Exception exc)
            {
                FailureText.Text = exc.Message;
            }
            finally
            {
                // Runs after both success and failure, so the connection is always closed.
                myConnection.Close();
            }
        }
    }

}
