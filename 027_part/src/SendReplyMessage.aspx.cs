/*
 * Handles a teacher's posted message: after checking the session it may save one uploaded
 * attachment, then splits the comma-separated recipient list and calls insertMessage once per
 * recipient, summing the results into a count written to the response. Page_Load stores the
 * teacher code, school ID, message type and attachment path in ViewState before the loop, and
 * insertMessage reads them from there. The needConfirm field set here decides each row's Confirmed
 * flag.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Teachers_SendReplyMessage : System.Web.UI.Page
{
    private Students std = new Students();
    private bool needConfirm;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Both session values are required; without either one the user is sent to the login page
        // and nothing is saved.
        if (Session["TeacherCode"] == null || Session["SchoolID"] == null)
        {
            Response.Redirect("~/Teachers/Login.aspx");
            return;
        }
        Guid SchoolID = new Guid(Session["SchoolID"].ToString());
        ViewState["TeacherCode"] = Session["TeacherCode"];
        ViewState["SchoolID"] = SchoolID;
                
        int RecCount = 0;
        int HighGroupID = 0;
        int GroupID = 0;
        int CustomerID = 0;
        string RecipientCode = "";


        ViewState["typ"] = Request.Params["typ"];

		string ImagePath = "";
        // An empty path is stored first so the attachment parameter in insertMessage always has a
        // value, even when no file is uploaded.
        ViewState["ImagePath"] = ImagePath;		
		
        if (Request.Files.Count > 0 && Request.Files[0].ContentLength > 0)
        {
            // Files the server could execute are rejected before saving, and the request ends
            // without sending any message.
            if (ClassAttachment.IsServerExecutable(Request.Files[0].FileName))
            {
                Response.Write("<span style='color:red;'>نوع فایل مجاز نیست</span>");
                return;
            }
			// The value from DateTimeFunctions.GetNow is prefixed to the bare file name, which
			// GetFileName strips of any client path, and the file is saved one folder above this
			// page.
			ImagePath = "Images/Attachments/" + DateTimeFunctions.GetNow() + "_" + System.IO.Path.GetFileName(Request.Files[0].FileName);
            Request.Files[0].SaveAs(Server.MapPath("../" + ImagePath));
            ViewState["ImagePath"] = ImagePath;
        }
        

        MyWebSite ws = new MyWebSite();
        needConfirm = ws.NeedConfirmMessages();

        foreach (string Recipient in Request.Params["Recipients"].Split(','))
        {
            string Recipients = Recipient;

            // For type "2" each entry is passed to GetStdFieldsByMelliCode, which fills
            // RecipientCode by reference; otherwise the entry itself is the recipient code, the
            // NCode is blank and confirmation is turned off.
            if (ViewState["typ"].ToString() == "2")
            {
                std.GetStdFieldsByMelliCode(Recipients, ViewState["SchoolID"].ToString(), ref RecipientCode, ref HighGroupID, ref GroupID, ref CustomerID);
            }
            else
            {
                RecipientCode = Recipients;            
                Recipients = "";
                needConfirm = false;
            }
        
        
            RecCount += insertMessage(Request.Params["Subject"], Request.Params["Message"], RecipientCode, Recipients, ViewState["TeacherCode"].ToString());
        }
        
        Response.Write("تعداد " + RecCount.ToString() + " پیام با موفقیت ارسال شد");


    }

    /// <summary>
    /// Returns 1 when the stored procedure reports at least one affected row and 0 otherwise,
    /// including when the ViewState values are missing or a database error is caught, so the
    /// caller's sum counts only successful inserts.
    /// </summary>
    public int insertMessage(string subject,string body, string RecipientCode, string RecipientNCode, string SenderTeacherCode)
    {
        int hasInserted = 0;
        if (ViewState["TeacherCode"] == null || ViewState["SchoolID"] == null)
            return 0;
        string connStr = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(connStr);
        SqlCommand myCommand = new SqlCommand("insertMessages", myConnection);
        myCommand.CommandType = CommandType.StoredProcedure;
        myCommand.Parameters.AddWithValue("@MessageSubject", subject);
        myCommand.Parameters.AddWithValue("@MessageDate", System.DateTime.Now.Date);
        myCommand.Parameters.AddWithValue("@MessageBody", body);
        myCommand.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        myCommand.Parameters.AddWithValue("@SenderCode", SenderTeacherCode);
        myCommand.Parameters.AddWithValue("@SenderNCode", "");
        myCommand.Parameters.AddWithValue("@RecipientCode", RecipientCode);
        myCommand.Parameters.AddWithValue("@RecipientNCode", RecipientNCode);
        myCommand.Parameters.AddWithValue("@Readed", false);
        myCommand.Parameters.AddWithValue("@MessageType", ViewState["typ"]);
        myCommand.Parameters.AddWithValue("@IsAlert", false);
        myCommand.Parameters.AddWithValue("@Attachment", ViewState["ImagePath"].ToString());
        // Rows are saved as already confirmed unless confirmation is required.
        myCommand.Parameters.AddWithValue("@Confirmed", !needConfirm);
        try
        {
            myConnection.Open();
            if (myCommand.ExecuteNonQuery() > 0)
                hasInserted = 1;
        }
        catch { }
        finally
        {
            // Closing in finally releases the connection whether the insert succeeded or threw.
            myConnection.Close();
        }
        return hasInserted;
    }
}
