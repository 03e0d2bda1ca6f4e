/*
 * Handles a posted reply message: it checks the login session, optionally saves one uploaded
 * attachment, resolves the recipient list and stores a single message row through a stored
 * procedure. Page_Load copies the session user, school id, message type and attachment path into
 * ViewState before calling insertMessage, which reads them back from there. The response is a
 * plain text count of messages stored.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Configuration;

public partial class Admin_SendReplyMessage : System.Web.UI.Page
{
    Students std = new Students();

    protected void Page_Load(object sender, EventArgs e)
    {
        // Without a session user nothing is saved and only an error message is written.
        if (Session["username"] == null)
        {
            Response.Write("<span style='color:red;'>لطفا مجدد وارد سامانه شوید</span>");
            return;
        }
        // A missing or malformed schoolid parameter throws here, before any file or row is
        // written.
        Guid SchoolID = new Guid(Request.Params["schoolid"].Trim());
        // insertMessage returns 0 unless both of these ViewState entries are set, so they must be
        // stored before it is called.
        ViewState["username"] = Session["username"];
        ViewState["SchoolID"] = SchoolID;
        int SendCount = 0;int MahdoodeCount = 0;int TaktilCount =0;int MojazCount=0;

        string recCode = "";
        ViewState["typ"] = Request.Params["typ"];
        string picPath = "";
        // The default is an empty path, so @Attachment is an empty string when no file is posted.
        ViewState["ImagePath"] = picPath;            

        if (Request.Files.Count > 0)
        {
            // Only the first posted file is considered; if this check returns true the request
            // stops.
            if (ClassAttachment.IsServerExecutable(Request.Files[0].FileName))
            {
                Response.Write("<span style='color:red;'>نوع فایل مجاز نیست</span>");
                return;
            }
            // Path.GetFileName drops any client folder part, so "C:\x\a.jpg" becomes
            // "Images/Attachments/" + the GetNow value + "_a.jpg", saved one folder above this
            // page.
            picPath = "Images/Attachments/" + DateTimeFunctions.GetNow() + "_" + System.IO.Path.GetFileName(Request.Files[0].FileName);
            Request.Files[0].SaveAs(Server.MapPath("../" + picPath));
            ViewState["ImagePath"] = picPath;            
        }


        string RecipientNCodes = Request.Params["Recipients"];
        // For type "3" the posted codes go to GetStdFieldsByMelliCode, which fills recCode and the
        // counters; otherwise the list is used as the recipient code itself and the NCode value is
        // blank.
        if (ViewState["typ"].ToString().Trim() == "3")
        {
            std.GetStdFieldsByMelliCode(RecipientNCodes, ViewState["SchoolID"].ToString(), ref recCode, ref TaktilCount, ref MahdoodeCount, ref MojazCount);              
        }
        else
        {
            recCode = RecipientNCodes;
            RecipientNCodes = "";            
        }
        // One call covers the whole recipient string, so SendCount ends as 0 or 1.
        SendCount += insertMessage(Request.Params["Subject"], Request.Params["Message"], recCode, RecipientNCodes, ViewState["username"].ToString());                  
        Response.Write("تعداد " + SendCount.ToString() + " پیام با موفقیت ارسال شد");
    }

    /// <summary>
    /// Returns 1 when the insertMessages procedure reports at least one affected row, and 0
    /// otherwise, including when any exception is thrown.
    /// </summary>
    public int insertMessage(string subject, string body, string RecipientCode,string RecipientNCode, string SenderTeacherCode)
    {
        int succeed = 0;
        if (ViewState["username"] == null || ViewState["SchoolID"] == null) return 0;
               
        string SolmedexConn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(SolmedexConn);

        SqlCommand cmd = new SqlCommand("insertMessages", conn);

        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@MessageSubject", subject);
        // Only the date part is stored; the time is dropped.
        cmd.Parameters.AddWithValue("@MessageDate", System.DateTime.Now.Date);
        cmd.Parameters.AddWithValue("@MessageBody", body);
        cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        cmd.Parameters.AddWithValue("@SenderCode", SenderTeacherCode);
        cmd.Parameters.AddWithValue("@SenderNCode", "");
        cmd.Parameters.AddWithValue("@RecipientCode", RecipientCode);
        cmd.Parameters.AddWithValue("@RecipientNCode", RecipientNCode);
        cmd.Parameters.AddWithValue("@Readed", false);
        cmd.Parameters.AddWithValue("@MessageType",ViewState["typ"]);
        cmd.Parameters.AddWithValue("@IsAlert", false);
        cmd.Parameters.AddWithValue("@Attachment", ViewState["ImagePath"].ToString());
        cmd.Parameters.AddWithValue("@Confirmed", true);
        try
        {
            conn.Open();
            if(cmd.ExecuteNonQuery() > 0) {
                succeed = 1;
            }
        }
        catch { }
        finally
        {
            // Runs on every path, so the connection is closed even when opening or executing
            // failed.
            conn.Close();
        }
        return succeed;
    }
}
