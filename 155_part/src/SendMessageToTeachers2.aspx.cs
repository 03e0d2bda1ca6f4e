/*
 * Sends one message to a comma-separated list of recipients and writes a plain-text result into
 * the response. Page_Load checks the session and stores the sender, the school and an optional
 * attachment path in ViewState. It then calls insertMessage once per recipient, and insertMessage
 * reads those ViewState values, so they must be set before the loop. The response reports how many
 * inserts succeeded.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public partial class Admin_SendMessageToTeachers2 : System.Web.UI.Page
{
    Students std = new Students();

    private string SchoolID;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null)
        {
            Response.Write("<span style='color:red;'>لطفا مجدد وارد سامانه شوید</span>");
            return;
        }



        // SchoolID is read on every request, but it is copied into ViewState only on the first
        // load.
        SchoolID = Request.Params["SchoolID"];

        // Postbacks skip everything below, so messages are sent only on the initial request.
        if (IsPostBack)
            return;


        ViewState["username"] = Session["username"];
        ViewState["SchoolID"] = SchoolID;


        int Counter = 0;

        string Sender = ViewState["username"].ToString();

        string Image = "";
        // Starts as an empty string so insertMessage can always call ToString on it, even when no
        // file is uploaded.
        ViewState["ImagePath"] = Image;

        if (Request.Files.Count > 0)
        {
            // Only the first uploaded file is checked; an executable type ends the request before
            // anything is saved or sent.
            if (ClassAttachment.IsServerExecutable(Request.Files[0].FileName))
            {
                Response.Write("<span style='color:red;'>نوع فایل مجاز نیست</span>");
                return;
            }
            // The GetNow prefix keeps uploads with the same name apart, and GetFileName drops any
            // client-side folders.
            Image = "Images/Attachments/" + DateTimeFunctions.GetNow() + "_" + System.IO.Path.GetFileName(Request.Files[0].FileName);
            Request.Files[0].SaveAs(Server.MapPath("../" + Image));
            ViewState["ImagePath"] = Image;
        }

        String[] Recipients = Request.Params["Recipients"].Split(',');

        foreach (String Employee in Recipients)
        {
            // Each call returns 1 or 0, so Counter ends as the number of successful inserts; for
            // example, "a,b,c" with one failure gives 2.
            Counter += insertMessage(Request.Params["Subject"], Request.Params["Message"], Employee, "", Sender);

        }


        Response.Write("تعداد " + Counter.ToString() + " پیام با موفقیت ارسال شد");
    }

    /// <summary>
    /// Returns 1 when the stored procedure affects at least one row. It returns 0 when ViewState
    /// lacks username or SchoolID, when no row is affected, or when the database call throws.
    /// </summary>
    public int insertMessage(string subject, string body, string RecipientCode, string RecipientNCode, string SenderStdCode)
    {
        int status = 0;
        if (ViewState["username"] == null || ViewState["SchoolID"] == null)
            return 0;

        string connStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection sqlConn = new SqlConnection(connStr);
        SqlCommand stdCommand = new SqlCommand("insertMessages", sqlConn);
        stdCommand.CommandType = CommandType.StoredProcedure;
        stdCommand.Parameters.AddWithValue("@MessageSubject", subject);
        stdCommand.Parameters.AddWithValue("@MessageDate", DateTime.Now.Date);
        stdCommand.Parameters.AddWithValue("@MessageBody", body);
        stdCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        stdCommand.Parameters.AddWithValue("@SenderCode", SenderStdCode);
        stdCommand.Parameters.AddWithValue("@SenderNCode", "");
        stdCommand.Parameters.AddWithValue("@RecipientCode", RecipientCode);
        stdCommand.Parameters.AddWithValue("@RecipientNCode", "");
        // Every message from this page is stored with these fixed values: unread, type 4, not an
        // alert, confirmed.
        stdCommand.Parameters.AddWithValue("@Readed", 0);
        stdCommand.Parameters.AddWithValue("@MessageType", 4);
        stdCommand.Parameters.AddWithValue("@IsAlert", false);
        stdCommand.Parameters.AddWithValue("@Attachment", ViewState["ImagePath"].ToString());
        stdCommand.Parameters.AddWithValue("@Confirmed", true);

        try
        {
            sqlConn.Open();
            if (stdCommand.ExecuteNonQuery() > 0)
                status = 1;
        }
        catch
        {

        }
        finally
        {
            // Runs whether Open or ExecuteNonQuery succeeded or threw.
            sqlConn.Close();
        }

        return status;
    }
}
