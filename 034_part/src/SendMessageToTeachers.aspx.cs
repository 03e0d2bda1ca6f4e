/*
 * Lists, for the student named in the StdCookie cookie, the teachers of that student's classes at
 * one school, with a class count per teacher. Page_Load checks the cookie, copies NCode and
 * SchoolID into ViewState, checks page access 19 on the first load only, and then calls
 * LoadRegisterLevels. That method reads its query values from ViewState, not from its parameter,
 * so ViewState must be filled first.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


public partial class Students_SendMessageToTeachers : System.Web.UI.Page
{
    Students std = new Students();
    MyDate mdate = new MyDate();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Write("<span style='color:red;'>لطفا مجدد وارد سامانه شوید</span>");
            return;
        }

        // The null checks must come before the ToString calls below, which would throw on a
        // missing value.
        if (Request.Cookies["StdCookie"]["NCode"] == null || Request.Cookies["StdCookie"]["SchoolID"] == null)
        {
            Response.Write("<span style='color:red;'>لطفا مجدد وارد سامانه شوید</span>");
            return;
        }

        if (Request.Cookies["StdCookie"]["NCode"].ToString() == "" || Request.Cookies["StdCookie"]["SchoolID"].ToString() == "")
        {
            Response.Write("<span style='color:red;'>لطفا مجدد وارد سامانه شوید</span>");
            return;
        }


        // These are set on every request, postbacks included, because they are set before the
        // postback return.
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();


        if (IsPostBack)
        {
            return;
        }

        // A SchoolID that is not in GUID format throws here, because this line is outside any try
        // block.
        Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());
        if (!std.StudentAccessPage(SchoolID, 19))
        {
            Response.Write("<span style='color:red;'>شما دسترسی به این امکان را ندارید</span>");
            this.pnlAll.InnerHtml = "";
            return;
        }

        LoadRegisterLevels(ViewState["NCode"].ToString());
    }


    public void LoadRegisterLevels(string NCode)
    {

        string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection MyConnection = new SqlConnection(ConnectionString);
        try
        {

            // ClassCount counts the view's rows per teacher, so three rows under one teacher give
            // 3.
            SqlCommand Cmd =
                    new SqlCommand("Select TeacherCode,SchoolID,TeacherFName,TeacherLName,Count(TeacherCode) as ClassCount From RegisterReportView  where (NCode=@NCode) And (SchoolID=@SchoolID) Group by TeacherCode,SchoolID,TeacherFName,TeacherLName"
                        , MyConnection);
            Cmd.CommandType = CommandType.Text;
            // A timeout of 0 makes the command wait without limit.
            Cmd.CommandTimeout = 0;
            Cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"]);
            Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            MyConnection.Open();
            SqlDataReader reader = Cmd.ExecuteReader();

            // The repeater reads straight from the open reader, so the connection stays open until
            // DataBind ends; the finally block then closes it.
            Repeater1.DataSource = reader;
            Repeater1.DataBind();
            reader.Close();

        }
        catch (SqlException ex)
        {

            // Database errors are shown in FailureText instead of being thrown.
            FailureText.Text = "خطای پایگاه داده" + ex.Message;
        }

        catch (Exception ex)
        {

            FailureText.Text = ex.Message;
        }

        finally
        {
            MyConnection.Close();

        }
    }

}
