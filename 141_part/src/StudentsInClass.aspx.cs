/*
 * Shows the students of one class to a signed-in teacher: each page load checks the session,
 * copies teacher and school identifiers into view state, runs the GetStudentsInClass stored
 * procedure with the school and the query-string class code, and binds the rows to Repeater3,
 * reporting any error in FailureText.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


public partial class Teachers_StudentsInClass : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Both keys are required because the school value is parsed as a Guid right after this
        // check.
        if (Session["TeacherCode"] == null || Session["SchoolID"] == null)
        {
            Response.Redirect("~/Teachers/Login.aspx");
            return;
        }
        Guid SchoolID = new Guid(Session["SchoolID"].ToString());
        ViewState["TeacherCode"] = Session["TeacherCode"];
        ViewState["SchoolID"] = SchoolID;

        string strSqlConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection sqlConnection = new SqlConnection(strSqlConnectionString);
        try
        {
            SqlCommand sqlCommand = new SqlCommand("GetStudentsInClass", sqlConnection);
            sqlCommand.CommandType = CommandType.StoredProcedure;
            // Zero makes the command wait with no time limit.
            sqlCommand.CommandTimeout = 0;
            sqlCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            sqlCommand.Parameters.AddWithValue("@ClassCode", Request.QueryString["ClassCode"]);
            sqlCommand.Parameters.AddWithValue("@NCode", "");

            sqlConnection.Open();
            SqlDataReader dsDataReader = sqlCommand.ExecuteReader();
            // DataBind reads the open reader directly, so the connection must stay open until
            // binding finishes; the finally block closes it afterwards.
            this.Repeater3.DataSource = dsDataReader;
            this.Repeater3.DataBind();
            dsDataReader.Close();
        }
        catch (SqlException sqlX)
        {
            FailureText.Text = "خطای پایگاه داده" + sqlX.Message;
        }
        catch (Exception x)
        {
           this.FailureText.Text = x.Message;
        }
        finally
        {
            sqlConnection.Close();
        }

    }
}
