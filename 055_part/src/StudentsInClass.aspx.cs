/*
 * Shows the students of one class: for a logged-in user it reads school and class from the query
 * string, passes them to a stored procedure and binds the rows to a repeater, putting any error
 * text in a label.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public partial class Admin_StudentsInClass : System.Web.UI.Page
{
    private string SchoolID = "";
    private string classCode = "0";
    protected void Page_Load(object sender, EventArgs e)
    {
        // Visitors without a session user name go to login, which is given the admin home to
        // return to.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=" + "~/Admin/Default.aspx");
            return;
        }

        SchoolID = Request.QueryString["schoolid"];
        classCode = Request.QueryString["ClassCode"];


        string connectionString =
            System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);
        try
        {
            SqlCommand myCommand = new SqlCommand("GetStudentsInClass", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // Zero lifts the command time limit.
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
            myCommand.Parameters.AddWithValue("@ClassCode", classCode);
            myCommand.Parameters.AddWithValue("@NCode", "");
            myConnection.Open();

            // Execute the command
            SqlDataReader myReader = myCommand.ExecuteReader();
            // The repeater reads rows from the open reader, so binding must come before it closes.
            Repeater3.DataSource = myReader;
            Repeater3.DataBind();
            myReader.Close();


        }
        catch (SqlException ex)
        {
            // Database errors get a fixed prefix; others show only their message.
            FailureText.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception er)
        {
            FailureText.Text = er.Message;
        }
        finally
        {
            // close connection
            myConnection.Close();

        }


    }
}
