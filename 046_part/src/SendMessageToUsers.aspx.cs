/*
 * Shows a teacher the school's managers, after checking that the session holds a teacher login and
 * that the teacher may open this page. Page_Load copies the session values into ViewState, and
 * LoadUsers reads the school ID back from ViewState. So LoadUsers depends on Page_Load running
 * first.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public partial class Teachers_SendMessageToUsers : System.Web.UI.Page
{
    Students std = new Students();
    MyDate mdate = new MyDate();
    Teachers tchr = new Teachers();
    
    protected void Page_Load(object sender, EventArgs e)
    {
        // If either session value is missing, the user is redirected to the teacher login page.
        if (Session["TeacherCode"] == null || Session["SchoolID"] == null)            
        {
              
            Response.Redirect("~/Teachers/Login.aspx");
            return;
        }

        // This throws if the stored SchoolID is not in GUID format.
        Guid myschoolID = new Guid(Session["SchoolID"].ToString());
        ViewState["TeacherCode"] = Session["TeacherCode"];
        ViewState["SchoolID"] = myschoolID;

        // When TeacherAccessPage refuses page 9 for this school, a message is written and the
        // panel is emptied.
        if (!tchr.TeacherAccessPage(myschoolID, 9))
        {
           
            Response.Write("<span style='color:red;'>شما دسترسی به این امکان را ندارید</span>");           
            pnlAll.InnerHtml = "";
            return;        
        }

         // The list is bound only on the first request.
         if (IsPostBack)
        {           
            return;
        }

        LoadUsers();
    }

  
    
    public void LoadUsers()
    {
        String connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(connectionString);

        try
        {

            SqlCommand cmd = new SqlCommand("GetManagers", con);
            cmd.CommandType = CommandType.StoredProcedure;
            // A value of zero removes the command time limit.
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            con.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // The repeater reads straight from the open reader, so binding must finish before the
            // reader and the connection are closed.
            Repeater1.DataSource = dr;
            Repeater1.DataBind();
            dr.Close();                   
        }
        catch (SqlException sqlex)
        {

            FailureText.Text = "خطای پایگاه داده" + sqlex.Message;
        }
        catch (Exception ex)
        {

            FailureText.Text = ex.Message;
        }
        finally
        {
            // The connection is closed whether the query succeeded or failed.
            con.Close();
        }
    }
}
