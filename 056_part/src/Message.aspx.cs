/*
 * Shows one message to a logged-in teacher. Page_Load sends the user to the login page unless both
 * the teacher code and the school ID are in session, then copies the message ID, type and "sent"
 * flag from the query string into view state. On the first load only, it calls GetMsgInfo, which
 * fills the labels and view state from a stored procedure when the row belongs to this teacher and
 * school. If the message is a received one that was found, SetReadedMsg then marks it as read.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public partial class Teachers_Message : System.Web.UI.Page
{
     protected void Page_Load(object sender, EventArgs e)
    {
        if ((Session["TeacherCode"] == null) || (Session["SchoolID"] == null))
        {
            Response.Redirect("~/Teachers/Login.aspx");
            return;
        }
        // int.Parse throws if ID or TypeID is missing or not numeric. These values are read before
        // the postback check, so view state is refreshed on every request.
        int readedMsgID = int.Parse(Request.QueryString["ID"]);
        int msgType = int.Parse(Request.QueryString["TypeID"]);
        ViewState["Typ"] = msgType;


        ViewState["MessageID"] = readedMsgID;
        // Stays null when the query string has no "sent" value. GetMsgInfo then passes 0 and
        // treats the message as received.
        ViewState["sent"] = Request.QueryString["sent"];

        if (Page.IsPostBack)
            return;
        // Cleared so that it stays empty unless GetMsgInfo finds a type 2 or type 4 message.
        ViewState["ReplyCode"] = "";
        GetMsgInfo(readedMsgID, msgType);

        // Attachment is set only when the message was found and is the teacher's own.
        if (ViewState["sent"] != null && ViewState["sent"].ToString() == "0" && ViewState["Attachment"] != null)
            SetReadedMsg(readedMsgID);

    }
    protected void GetMsgInfo(int msgID, int msgType)
    {
        string sqlConStr = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection oConn = new SqlConnection(sqlConStr);
        SqlCommand cmd = new SqlCommand("SelectOneTchrMessage", oConn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@MessageID", msgID);
        cmd.Parameters.AddWithValue("@MessageType", msgType);
        if (ViewState["sent"] != null)
            cmd.Parameters.AddWithValue("@Sent", ViewState["sent"]);
        else
            cmd.Parameters.AddWithValue("@Sent", 0);

        // Any database error is caught and ignored, so the page renders with empty labels and no
        // Attachment set.
        try
        {
            oConn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // Received messages are the recipient's, sent ones the sender's.
            string owner = (ViewState["sent"] == null || ViewState["sent"].ToString() == "0") ? "RecipientCode" : "SenderCode";
            // Only the first row is checked. For example, with sent=1 the row's SenderCode must
            // equal the session TeacherCode, and the SchoolID values must match as well. Otherwise
            // nothing is filled in.
            if (dr.Read() && dr[owner].ToString() == Session["TeacherCode"].ToString() && dr["SchoolID"].ToString() == Session["SchoolID"].ToString())
            {
                lblSubject.Text = dr["MessageSubject"].ToString();
                // Line breaks become <br /> so the body keeps its lines when rendered as HTML.
                ViewState["MessageBody"] = dr["MessageBody"].ToString().Replace(Environment.NewLine, "<br />");
                lblDate.Text = DateTimeFunctions.PersianDate(Convert.ToDateTime(dr["MessageDate"]));
                ViewState["SenderCode"] = dr["SenderCode"];
                ViewState["SenderNCode"] = dr["SenderNCode"];
                ViewState["Attachment"] = dr["Attachment"].ToString();

                if (ViewState["sent"] == null || ViewState["sent"].ToString() == "0")
                {
                    lblSender.Text = "از: " + dr["SenderFName"].ToString() + " " + dr["SenderLName"].ToString();
                    lblSender2.Text = dr["SenderFName"].ToString() + " " + dr["SenderLName"].ToString();
                }
                else
                {
                    lblSender.Text = "به: " + dr["FName"].ToString() + " " + dr["LName"].ToString();
                    lblSender2.Text = dr["FName"].ToString() + " " + dr["LName"].ToString();
                }

                // Type 2 replies go to the sender's NCode and type 4 replies go to the sender's
                // code. Any other type leaves ReplyCode empty.
                if (ViewState["Typ"].ToString() == "2")
                {
                    ViewState["ReplyCode"] = ViewState["SenderNCode"];
                }

                if (ViewState["Typ"].ToString() == "4")
                {
                    ViewState["ReplyCode"] = ViewState["SenderCode"];
                }
            }

            dr.Close();
        }
        catch
        {
        }
        finally
        {
            oConn.Close();
        }

    }
    /// <summary>
    /// Runs MessagesAsRead with only the message ID, ignoring any error, and always closes the
    /// connection.
    /// </summary>
    protected void SetReadedMsg(int msgID)
    {
        string sqlConStr = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection oConn = new SqlConnection(sqlConStr);
        SqlCommand cmd = new SqlCommand("MessagesAsRead", oConn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@MessageID", msgID);
        try
        {
            oConn.Open();
            cmd.ExecuteNonQuery();
        }
        catch
        {
        }
        finally
        {
            oConn.Close();
        }
    }
}
