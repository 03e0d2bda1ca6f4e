/*
 * Shows one received message to a signed-in teacher and lets the teacher reply to its sender. On
 * the first request, Page_Load checks the session and copies the ID, Typ and RetURL query values
 * into ViewState. It then calls GetMsgInfo to load the message and, if one was loaded,
 * SetReadedMsg to mark it read. GetMsgInfo leaves the sender codes and subject in ViewState, and
 * the postback from btnSend_Click reads them there. btnSend_Click can save an uploaded file, then
 * passes the reply to insertMessage, which uses the viewed message's Typ and swaps sender and
 * recipient.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Web.Configuration;
using System.IO;

public partial class Teachers_ViewMessage : System.Web.UI.Page
{
    #region Controls
    protected Literal FailureText;
    protected Label lblSubject;
    protected Label lblSender;
    protected Label lblDate;
    protected Label lblmessage;
    protected HtmlGenericControl errBox2;
    protected TextBox txtSubject;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected Syrinx.Gui.AspNet.CkEditor txtBody;
    protected FileUpload FileUpload1;
    protected Button btnSend;
    #endregion

    #region Properties
    private Students std = new Students();
    #endregion

    #region Event Handlers
    /// <summary>
    /// Both session keys are checked on every request, postbacks included, before any query or
    /// ViewState value is used. On postback the method returns early because the values it would
    /// set already persist in ViewState.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if ((Session["TeacherCode"] == null) || (Session["SchoolID"] == null))
        {
            Response.Redirect("~/Teachers/Login.aspx");
            return;
        }
        if (Page.IsPostBack)
            return;

        // Only non-empty query values are copied. Later postbacks read ViewState alone, so a
        // changed query string has no effect after the first load.
        if ((Request.QueryString["ID"] != null) && (Request.QueryString["ID"] != "")) 
        {
            ViewState["ID"] = Request.QueryString["ID"];
        }
        if ((Request.QueryString["Typ"] != null) && (Request.QueryString["Typ"] != ""))
        {
            ViewState["Typ"] = Request.QueryString["Typ"];
        }
        if ((Request.QueryString["RetURL"] != null) && (Request.QueryString["RetURL"] != ""))
        {
            ViewState["RetURL"] = Request.QueryString["RetURL"];
        }

        // Both values are needed because the stored procedure looks up the message by ID and type
        // together.
        if ((ViewState["ID"] != null) && (ViewState["Typ"] != null))
        {
            GetMsgInfo();
            // Attachment is set only when the message was found and is the teacher's own.
            if (ViewState["Attachment"] != null)
                SetReadedMsg();
        }
    }


    /// <summary>
    /// Reads at most one row. It fills labels and ViewState only when the row's recipient and
    /// school match the session, so for anyone else SenderCode and SenderNCode stay null. An
    /// exception from the query is caught and leaves that same unfilled state.
    /// </summary>
    protected void GetMsgInfo()
    {
        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection cn = new SqlConnection(ConnectionString);
        SqlCommand cmd = new SqlCommand("SelectOneTchrMessage", cn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@MessageID", ViewState["ID"]);
        cmd.Parameters.AddWithValue("@MessageType", ViewState["Typ"]);

        try
        {
            cn.Open();

            SqlDataReader dr = cmd.ExecuteReader();
            // The page shows received messages: the recipient's only.
            if (dr.Read() && dr["RecipientCode"].ToString() == Session["TeacherCode"].ToString() && dr["SchoolID"].ToString() == Session["SchoolID"].ToString())
            {
                lblSubject.Text = dr["MessageSubject"].ToString();
                txtSubject.Text = dr["MessageSubject"].ToString();
                // The body goes into ViewState rather than into a control here.
                ViewState["MessageBody"] = dr["MessageBody"].ToString();
                lblDate.Text = DateTimeFunctions.PersianDate(Convert.ToDateTime(dr["MessageDate"]));
                ViewState["SenderCode"] = dr["SenderCode"];
                ViewState["SenderNCode"] = dr["SenderNCode"];
                // DBNull.ToString() returns an empty string, so this key is non-null whenever a
                // row matched, even with no attachment. That is why Page_Load can use it as its
                // found-and-owned test.
                ViewState["Attachment"] = dr["Attachment"].ToString();

                // Typ "2" builds the name from separate first and last name columns, and Typ "4"
                // uses one full-name column. Any other Typ leaves lblSender empty.
                if (ViewState["Typ"].ToString() == "2")
                {
                    lblSender.Text = dr["SenderFName"].ToString() + " " + dr["SenderLName"].ToString();
                }
                if (ViewState["Typ"].ToString() == "4")
                {
                    lblSender.Text = dr["SenderFullname"].ToString();
                }
               
            }
            dr.Close();
        }
        catch
        {
        }
        finally
        {
            cn.Close();
        }
    }

    /// <summary>
    /// Sends only the message ID, so it relies on GetMsgInfo having already confirmed that the
    /// message belongs to this teacher.
    /// </summary>
    protected void SetReadedMsg()
    {
        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection cn = new SqlConnection(ConnectionString);
        SqlCommand cmd = new SqlCommand("MessagesAsRead", cn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@MessageID", ViewState["ID"]);

        try
        {
            cn.Open();
            cmd.ExecuteNonQuery();
        }
        catch
        {
        }
        finally
        {
            cn.Close();
        }
    }


    protected void btnSend_Click(object sender, EventArgs e)
    {
        // These keys exist only if GetMsgInfo matched a message on the first load. Without them
        // there is no one to reply to.
        if ((ViewState["SenderCode"] == null) || (ViewState["SenderNCode"] == null))
        {
            lblmessage.Text = "خطایی رخ داده است پیام ارسال نشد";
            errBox2.Attributes["class"] = "alert alert-danger";
            errBox2.Visible = true;
            return;
        }
        // This check shows the message box without setting its class, unlike the other branches.
        if(txtBody.Text =="")
        {
            lblmessage.Text = " متن پیام را وارد نمایید";
            errBox2.Visible = true;
            return;
        }

        string imagePath = "";
        // ImagePath is reset on every click, so a reply without a file stores an empty attachment
        // path instead of one from an earlier send.
        ViewState["ImagePath"] = imagePath;
        if (FileUpload1.HasFile)
        {
            // GetFileName drops any client directory part, and TrimEnd strips trailing dots and
            // spaces. For example, "report.aspx. " becomes "report.aspx", so IsServerExecutable
            // checks the extension that remains.
            string fileName = Path.GetFileName(FileUpload1.FileName).TrimEnd('.', ' ');
            if (ClassAttachment.IsServerExecutable(fileName))
            {
                lblmessage.Text = "نوع فایل پیوست مجاز نیست";
                errBox2.Attributes["class"] = "alert alert-danger";
                errBox2.Visible = true;
                return;
            }
            // The GetNow() prefix separates uploads that share a file name. The relative path is
            // stored, and the file is saved one directory above the page through "../".
            imagePath = "Images/Attachments/" + DateTimeFunctions.GetNow() + "_" + fileName;
            FileUpload1.SaveAs(Server.MapPath("../" + imagePath));
            ViewState["ImagePath"] = imagePath;
        }

        int rowAffected = 0;
        errBox2.Visible = false;

        // The original sender's codes become the reply's recipient codes.
        rowAffected = insertMessage(txtSubject.Text, txtBody.Text, ViewState["SenderCode"].ToString(), ViewState["SenderNCode"].ToString());
        if (rowAffected > 0)
        {
            lblmessage.Text = " پیام با موفقیت ارسال شد";
            errBox2.Attributes["class"] = "alert alert-success";
            errBox2.Visible = true;
        }
        else
        {
            lblmessage.Text = "خطایی رخ داده است پیام ارسال نشد";
            errBox2.Attributes["class"] = "alert alert-danger";
            errBox2.Visible = true;
        }
    }

    /// <summary>
    /// Returns 1 if the insert affected any row and 0 otherwise, including when the session has
    /// expired.
    /// </summary>
    public int insertMessage(string subject ,string body ,string RecipientCode, string RecipientNCode)
    {

        int rowAffected = 0;
        if ((Session["TeacherCode"] == null) || (Session["SchoolID"] == null))
        {
            return 0;
        }

        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection cn = new SqlConnection(ConnectionString);
        SqlCommand cmd = new SqlCommand("insertMessages", cn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@MessageSubject", subject);
        // Only the date part is stored; the time of day is dropped.
        cmd.Parameters.AddWithValue("@MessageDate", DateTime.Now.Date);
        cmd.Parameters.AddWithValue("@MessageBody", body );
        cmd.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);
        cmd.Parameters.AddWithValue("@SenderCode", Session["TeacherCode"]);
        cmd.Parameters.AddWithValue("@SenderNCode", "");
        cmd.Parameters.AddWithValue("@RecipientCode", RecipientCode);
        cmd.Parameters.AddWithValue("@RecipientNCode", RecipientNCode);
        cmd.Parameters.AddWithValue("@Readed", false);
        // The reply keeps the message type of the message being viewed.
        cmd.Parameters.AddWithValue("@MessageType", ViewState["Typ"]);
        cmd.Parameters.AddWithValue("@IsAlert", false);
        // This relies on btnSend_Click having set ImagePath just before the call.
        cmd.Parameters.AddWithValue("@Attachment", ViewState["ImagePath"].ToString());

        try
        {
            cn.Open();
            if (cmd.ExecuteNonQuery() > 0)
            {
                rowAffected = 1;
            }
        }
        catch
        {
        }
        finally
        {
            cn.Close();
        }
        return rowAffected;
    }
    #endregion


}
