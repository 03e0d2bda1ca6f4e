/*
 * Lists the signed-in student's class registrations in Repeater1, identified by NCode and SchoolID
 * values read from the StdCookie cookie. Page_Load validates the cookie, copies both values into
 * ViewState, and on the first request checks page access for the school. It then calls
 * LoadRegisterLevels, which queries RegisterReportView by NCode and binds the rows to the
 * repeater.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Configuration;
using System.Data.SqlClient;

public partial class Students_SendMessageToStudents : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    Students std = new Students();

    protected MyDate mdate = new MyDate();
    DateTime BeginDate = DateTime.MinValue;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Three checks each stop the page with the same message: missing cookie, missing key, or
        // empty value.
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Write("<span style='color:red;'>لطفا مجدد وارد سامانه شوید</span>");
            return;
        }

        if ((Request.Cookies["StdCookie"]["NCode"] == null ) ||
            (Request.Cookies["StdCookie"]["SchoolID"] == null))
        {
            Response.Write("<span style='color:red;'>لطفا مجدد وارد سامانه شوید</span>");
            return;
        }

        if ((Request.Cookies["StdCookie"]["NCode"].ToString() == "") ||
            (Request.Cookies["StdCookie"]["SchoolID"].ToString() == ""))
        {
            Response.Write("<span style='color:red;'>لطفا مجدد وارد سامانه شوید</span>");
            return;
        }

        // These are copied on every request, including postbacks.
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();

        // Postbacks stop here, so the access check and data binding run only on the first request.
        if (IsPostBack == true) return;

        // new Guid throws FormatException if the cookie value is not in GUID format.
        Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());

        if (std.StudentAccessPage(SchoolID, 17) == false)
        {
            Response.Write("<span style='color:red;'>شما دسترسی به این امکان را ندارید</span>");
            // Emptying pnlAll leaves only the access message on the page.
            pnlAll.InnerHtml = "";
            return;
        }

        ViewState["PageIndex"] = 1;

        LoadRegisterLevels(ViewState["NCode"].ToString());
    }

    public void LoadRegisterLevels(string NCode)
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connectionString);

        try
        {
            SqlCommand myCommand = new SqlCommand("Select RegisterCode,Sent,ClassCode,TermName,LevelName,BeginDate,EndDate,ExamDate,ClassTypeName,TeacherFullName From RegisterReportView  where (NCode=@NCode) order by ClassCode Desc", myConnection);

            myCommand.CommandType = CommandType.Text;
            // A timeout of 0 lets the query run without a time limit.
            myCommand.CommandTimeout = 0;

            // The value comes from ViewState, which Page_Load sets before calling this method.
            myCommand.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());

            myConnection.Open();

            SqlDataReader dr = myCommand.ExecuteReader();

            // DataBind reads the whole reader while the connection is still open, so it must run
            // before dr.Close and the close in finally.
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
            // This runs on success and after either catch, so the connection is always closed.
            myConnection.Close();
        }
    }
}
