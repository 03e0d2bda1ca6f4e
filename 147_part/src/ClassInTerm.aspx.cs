/*
 * Lists one school's classes in one term, optionally for one teacher, to signed-in users: filters
 * come from the query string, rows from the classes view go to Repeater1, and errors show in
 * FailureText.
 */
using System;
using System.Data.SqlClient;
using System.Web.Configuration;

public class Admin_ClassInTerm : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
	protected System.Web.UI.WebControls.Literal FailureText;
	protected System.Web.UI.WebControls.Repeater Repeater1;
	protected System.Web.UI.HtmlControls.HtmlForm form1;

	private string SchoolID = "";
	private string TermCode = "0";
	private string TeacherCode = "";
	protected void Page_Load(object sender, EventArgs e)
	{
		if (Session["username"] == null)
		{
			// Without a session username the request goes to login with the admin home as Req, and
			// the return skips the query.
			Response.Redirect("~/Login.aspx?Req=" + "~/Admin/Default.aspx");
			return;
		}

		SchoolID = Request.QueryString["schoolid"];
		TermCode = Request.QueryString["termcode"];
		TeacherCode = Request.QueryString["teachercode"];
		var connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
		var conn = new SqlConnection(connectionString);
		try
		{
				// An empty teachercode makes the @TeacherCode='' test match every teacher, listing
				// all the term's classes.
				var cmd = new SqlCommand("SELECT ClassCode, TermCode,TermName, TeacherName, LevelName, ClassTypeName, Property, SchoolID FROM dbo.ClassesView  Where (SchoolID = @SchoolID) And (TermCode= @TermCode) And (TeacherCode=@TeacherCode or @TeacherCode='') ", conn);
				cmd.CommandType = System.Data.CommandType.Text;
				// Zero removes the time limit.
				cmd.CommandTimeout = 0;
				cmd.Parameters.AddWithValue("@TeacherCode", TeacherCode);
				cmd.Parameters.AddWithValue("@SchoolID", SchoolID);
				cmd.Parameters.AddWithValue("@TermCode", TermCode);
				conn.Open();
				var reader = cmd.ExecuteReader();
				// The repeater reads straight from the open reader, so DataBind must finish before
				// either closes.
				Repeater1.DataSource = reader;
				Repeater1.DataBind();
				reader.Close();
		}
		catch (SqlException se)
		{
			// SQL errors get a fixed prefix; other exceptions show only their message.
			FailureText.Text = "خطای پایگاه داده" + se.Message;

		}
		catch (Exception ea)
		{
			FailureText.Text = ea.Message;
		}
		finally
		{
			// Runs on every path, so the connection is released even when opening or reading
			// throws.
			conn.Close();
		}
	}
}
