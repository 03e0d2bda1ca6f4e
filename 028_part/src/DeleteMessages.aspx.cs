/*
 * Deletes the signed-in teacher's messages chosen by ID, then redirects. Page_Load checks the
 * session, confirms through OwnMessage that each ID belongs to the teacher, and calls one of two
 * stored procedures according to the sent flag. It then goes to ReturnURL only if IsLocalUrl
 * accepts it, and to the site root otherwise.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public partial class Teachers_DeleteMessages : System.Web.UI.Page
{
	protected void Page_Load(object sender, EventArgs e)
	{
		// Both values feed the ownership query, so without them nothing can be deleted.
		if ((Session["TeacherCode"] == null) || (Session["SchoolID"] == null))
		{
			Response.Redirect("~/Teachers/Login.aspx");
			return;
		}
		string IDList = Request.Params["IDList"];
		string DestURL = Request.Params["ReturnURL"];
		string sent = Request.QueryString["sent"];

		if (!string.IsNullOrEmpty(IDList))
		{	
			// Entries go through int.Parse, so a non-numeric or empty entry throws instead of
			// being skipped.
			string[] val = IDList.Split(',');
			for (int i=0; i<val.Length; i++){
				// A sent value of "0" means received messages; any other value, including none,
				// treats the IDs as sent messages.
				if (!OwnMessage(int.Parse(val[i]), sent == "0" ? "RecipientCode" : "SenderCode"))
					continue;
				if (sent == "0")
					DelMessagee(int.Parse(val[i]));
				else
					DelSentMessage(int.Parse(val[i]));
			}
		}
		if (!IsLocalUrl(DestURL))
			DestURL = "~/";
		Response.Redirect(DestURL);
	}

	private bool IsLocalUrl(string url)
	{
		if (string.IsNullOrEmpty(url))
			return false;
		Uri absolute;
		// Absolute URLs pass only for http or https on the host of the current request.
		if (Uri.TryCreate(url, UriKind.Absolute, out absolute))
			return (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps)
				&& string.Equals(absolute.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase);
		// Browsers can read these prefixes as a path to another host.
		if (url.StartsWith("//") || url.StartsWith("/\\") || url.StartsWith("\\"))
			return false;
		int colon = url.IndexOf(':');
		int delim = url.IndexOfAny(new char[] { '/', '?', '#' });
		// A colon before any '/', '?' or '#' marks a scheme: "javascript:x" has its colon at 10
		// and no delimiter, so it fails, while "Inbox.aspx?t=1:2" has '?' at 10 before the colon
		// at 13, so it passes.
		return colon < 0 || (delim >= 0 && delim < colon);
	}

	// The message is the signed-in teacher's: received by them (RecipientCode) or sent by them (SenderCode).
	private bool OwnMessage(int ID, string owner)
	{
		string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
		SqlConnection objConnection = new SqlConnection(connectionString);
		bool own = false;
		try
		{
			// owner is joined into the SQL text, not bound; Page_Load passes only the two
			// column-name literals.
			SqlCommand objCommand = new SqlCommand("SELECT COUNT(*) FROM Messages WHERE MessageID=@MessageID AND SchoolID=@SchoolID AND " + owner + "=@TeacherCode", objConnection);
			objCommand.Parameters.AddWithValue("@MessageID", ID);
			objCommand.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);
			objCommand.Parameters.AddWithValue("@TeacherCode", Session["TeacherCode"]);
			objConnection.Open();
			own = Convert.ToInt32(objCommand.ExecuteScalar()) > 0;
		}
		catch
		{ }
		// Any error leaves own false, so that message is skipped rather than deleted.
		objConnection.Close();
		return own;
	}

	private void DelMessagee(int ID)
	{
		string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
		// define Connection
		SqlConnection objConnection = new SqlConnection(connectionString);
		try
		{
			// defining Command
			SqlCommand objCommand = new SqlCommand("DeleteMessages", objConnection);
			objCommand.CommandType = CommandType.StoredProcedure;
			objCommand.Parameters.AddWithValue("@MessageID", ID);

			// Open
			objConnection.Open();

			// Performing Delete
			objCommand.ExecuteNonQuery();
		}
		catch
		{ }
		// Errors are discarded, so a failed delete is silent and the loop moves on to the next ID.
		objConnection.Close();
	}

	private void DelSentMessage(int ID)
	{
		string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
		// define Connection
		SqlConnection objConnection = new SqlConnection(connectionString);
		try
		{
			// defining Command
			SqlCommand objCommand = new SqlCommand("DeleteSentMessage", objConnection);
			objCommand.CommandType = CommandType.StoredProcedure;
			objCommand.Parameters.AddWithValue("@MessageID", ID);

			// Open
			objConnection.Open();

			// Performing Delete
			objCommand.ExecuteNonQuery();
		}
		catch
		{ }
		objConnection.Close();
	}
}
