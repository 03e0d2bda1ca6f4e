/*
 * Sends one message per code in the posted comma-separated Recipients field for a logged-in
 * teacher, with an optional uploaded attachment. Page_Load checks the session and puts the teacher
 * code, school ID and attachment path into ViewState. It then calls insertMessage once per
 * recipient. insertMessage reads those ViewState values, so they must be set before the loop, and
 * each 1 or 0 it returns is added to the count written to the response.
 */
using System;
using System.Data;
using System.IO;
using System.Web.Configuration;
using System.Data.SqlClient;
using System.Web.Security;

public partial class Teachers_SendMessageToUsers2 : System.Web.UI.Page
{
    Students std = new Students();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["TeacherCode"] == null || Session["SchoolID"] == null)
        {
            Response.Redirect("~/Teachers/Login.aspx");
            return;
        }
        // Throws a FormatException if the stored school ID is not a GUID string.
        Guid SchoolID = new Guid(Session["SchoolID"].ToString());

        ViewState["TeacherCode"] = Session["TeacherCode"];
        ViewState["SchoolID"] = SchoolID;
        // A postback only refreshes ViewState, so sending happens only on the first request.
        if (IsPostBack)
        {
            return;
        }
        int sent = 0;
        string SenderTeacherCode = ViewState["TeacherCode"].ToString();
        string ImagePath = "";
        ViewState["ImagePath"] = ImagePath;
        if (Request.Files.Count > 0 && Request.Files[0].ContentLength > 0)
        {
            // Trimming trailing dots and spaces lets the executable check see the real extension,
            // for example "a.aspx. " becomes "a.aspx".
            string uploadName = System.IO.Path.GetFileName(Request.Files[0].FileName).TrimEnd('.', ' ');
            if (ClassAttachment.IsServerExecutable(uploadName))
            {
                Response.Write("این نوع فایل پیوست مجاز نیست");
                return;
            }
            ImagePath = "Images/Attachments/" + DateTimeFunctions.GetNow() + "_" + uploadName;
            // ImagePath is stored relative to the site root, so the file is saved one folder above
            // this page.
            Request.Files[0].SaveAs(Server.MapPath("../" + ImagePath));
            ViewState["ImagePath"] = ImagePath;
        }


        // Split keeps empty entries, so "a,,b" gives three inserts, one for an empty code.
        string[] participants = Request.Params["Recipients"].Split(',');
        foreach (string rcp in participants)
        {
            sent += insertMessage(Request.Params["Subject"], Request.Params["Message"], rcp, "", SenderTeacherCode);

        }
        Response.Write("تعداد " + sent.ToString() + " پیام با موفقیت ارسال شد");

    }
    /// <summary>
    /// Returns 1 if the stored procedure reports affected rows and 0 otherwise; any exception is
    /// swallowed and counts as 0.
    /// </summary>
    public int insertMessage(string subject, string body, string RecipientCode, string RecipientNCode, string SenderTchrCode)
    {
        int rows = 0;
        if (ViewState["TeacherCode"] == null || ViewState["SchoolID"] == null)
            return 0;
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        SqlCommand cmd = new SqlCommand("insertMessages", conn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.AddWithValue("@MessageSubject", subject);
        cmd.Parameters.AddWithValue("@MessageDate", System.DateTime.Now.Date);
        cmd.Parameters.AddWithValue("@MessageBody", body);
        cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        cmd.Parameters.AddWithValue("@SenderCode", SenderTchrCode);
        cmd.Parameters.AddWithValue("@SenderNCode", "");
        cmd.Parameters.AddWithValue("@RecipientCode", RecipientCode);
        cmd.Parameters.AddWithValue("@RecipientNCode", RecipientNCode);
        cmd.Parameters.AddWithValue("@Readed", 0);
        cmd.Parameters.AddWithValue("@MessageType", 4);
        cmd.Parameters.AddWithValue("@IsAlert", false);
        cmd.Parameters.AddWithValue("@Attachment", ViewState["ImagePath"].ToString());
        cmd.Parameters.AddWithValue("@Confirmed", true);
        try
        {
            conn.Open();
            if (cmd.ExecuteNonQuery() > 0)
            {
                rows = 1;
            }
        }
        catch
        { }
        finally
        {
            conn.Close();
        }
        return rows;
    }
}
