/*
 * Lists a signed-in teacher's classes for one term by running the GetTeacherClasses stored
 * procedure with session values and the TermCode request value, then binding the returned rows to
 * a repeater. Page_Load sends visitors without both session keys to the login page and loads data
 * only on the first request.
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

public partial class Teachers_TeacherClassInTerm : System.Web.UI.Page
{

    protected void Page_Load(object sender, EventArgs e)
    {
        if(Session["TeacherCode"] == null || Session["SchoolID"] == null)
        {
            Response.Redirect("~/Teachers/Login.aspx");
            return;
        }
        Guid SchoolCode = new Guid(Session["SchoolID"].ToString());

        // Postbacks skip reloading, so the repeater keeps the rows it rendered from view state.
        if (IsPostBack) return;

        LoadTeacherClasses();
    }

    public void LoadTeacherClasses()
    {

        string constr = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(constr);
        try
        {

            SqlCommand com = new SqlCommand("GetTeacherClasses", con);
            com.CommandType = CommandType.StoredProcedure;
            com.CommandTimeout = 0;
            com.Parameters.AddWithValue("@TeacherCode", Session["TeacherCode"].ToString());
            com.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);
            com.Parameters.AddWithValue("@TermCode", Request.Params["TermCode"]);
            com.Parameters.AddWithValue("@ClassCode", 0);

            con.Open();

            // DataBind reads every row from the open reader, so the reader must stay open until
            // binding finishes.
            SqlDataReader reader = com.ExecuteReader();
            Repeater1.DataSource = reader;
            Repeater1.DataBind();
            reader.Close();

        }
        catch (SqlException ex)
        {
            // Database errors get a fixed prefix before the message, while other errors show only
            // their message.
            FailureText.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            // Runs on success and failure alike, so the connection is always closed.
            con.Close();
        }
    }

}
