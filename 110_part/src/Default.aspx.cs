/*
 * Serves the signed-in reseller's home page. Requests without a customer id in session go to the
 * login page. On the first load, counter rows from a stored procedure are bound to a repeater and
 * the page title is set to the reseller's name. Database errors are shown in FailureText instead
 * of being thrown.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;

public class Reseller_Default : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
	protected System.Web.UI.WebControls.Literal FailureText;
	protected System.Web.UI.WebControls.Repeater Repeater2;

	protected System.Web.Profile.DefaultProfile Profile
	{
		get
		{
			return (global::System.Web.Profile.DefaultProfile) this.Context.Profile;
		}
	}

	protected global::ASP.global_asax ApplicationInstance
	{
		get
		{
			return (global::ASP.global_asax) this.Context.ApplicationInstance;
		}
	}

	Students std = new Students();
	Reseller reseller = new Reseller();

	protected void Page_Load(object sender, EventArgs e)
	{

		if (Session["Customer_ID"] == null)
		{
			Response.Redirect("~/Reseller/Login.aspx");
			return;
		}

		// Counters and title load only on the first request, not on postbacks.
		if (Page.IsPostBack) return;

		GetCounters();

		Title = reseller.GetFullName(Convert.ToInt32(Session["Customer_ID"]));
	}

	protected void GetCounters()
	{
		string cnnString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
		SqlConnection cnn = new SqlConnection(cnnString);
		try
		{
			SqlCommand cmd = new SqlCommand("GetResellerCounters", cnn);
			cmd.CommandType = CommandType.StoredProcedure;
			// The session's customer id is passed as the agency reference.
			cmd.Parameters.AddWithValue("@Agency_Ref", Session["Customer_ID"]);
			cnn.Open();
			SqlDataReader reader = cmd.ExecuteReader();
			// The repeater reads straight from the open reader, so binding must finish before the
			// reader and connection close.
			Repeater2.DataSource = reader;
			Repeater2.DataBind();
			reader.Close();
		}
		catch (SqlException e)
		{
			FailureText.Text = "خطای پایگاه داده " + e.Message;
		}
		catch (Exception e)
		{
			FailureText.Text = e.Message;
		}
		finally
		{
			// This runs whether binding succeeds or fails, so the connection is closed either way.
			cnn.Close();
		}
	}
}
