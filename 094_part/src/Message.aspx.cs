/*
 * Shows one message to a student identified by the "StdCookie" cookie. Page_Load reads the message
 * ID, type and sent flag from the query string and keeps them in ViewState. On first load it calls
 * GetMsgInfo, which runs the SelectOneStdMessage stored procedure and fills the labels and
 * ViewState only when the row belongs to the cookie's national code and school. After that, a
 * received message (sent flag "0") is marked read through SetReadedMsg, so GetMsgInfo must run
 * first because it sets the SchoolID gate.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Profile;
using System.Data.SqlClient;

public partial class Students_Message : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Without the cookie the page writes a red notice and stops, so nothing is loaded or
        // marked read.
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Write("<span style='color:red;'>لطفا مجدد وارد سامانه شوید</span>");
            return;
        }

        int MessageID = int.Parse(Request.QueryString["ID"]);
        int Typ = int.Parse(Request.QueryString["TypeID"]);
        // These ViewState values are stored on every request, postbacks included, because the
        // postback check comes after them.
        ViewState["Typ"] = Typ;
        ViewState["MessageID"] = MessageID;
        ViewState["sent"] = Request.QueryString["sent"];

        if (Page.IsPostBack)
            return;
        // ReplyCode starts empty and stays empty if no matching row is found or the type is not 1,
        // 2 or 3.
        ViewState["ReplyCode"] = "";
        GetMsgInfo(MessageID, Typ);
        // SchoolID is set only when the message was found and is the student's own.
        if (ViewState["sent"] != null && ViewState["sent"].ToString() == "0" && ViewState["SchoolID"] != null)
            SetReadedMsg(MessageID);
    }
    #region Task&Function
    /// <summary>
    /// Loads one message row and copies it into the labels and ViewState, but only after checking
    /// ownership, so another student's message ID shows nothing.
    /// </summary>
    protected void GetMsgInfo(int msgID, int msgType)
    {
        string connectionstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection SolmedexConnection = new SqlConnection(connectionstring);
        SqlCommand getMessageInfo = new SqlCommand("SelectOneStdMessage", SolmedexConnection);
        getMessageInfo.CommandType = CommandType.StoredProcedure;

        getMessageInfo.Parameters.AddWithValue("@MessageID", msgID);
        getMessageInfo.Parameters.AddWithValue("@MessageType", msgType);
        // The sent flag is passed on as given, and when it is absent 0 is sent, which matches how
        // received messages are handled below.
        if (ViewState["sent"] != null)
            getMessageInfo.Parameters.AddWithValue("@Sent", ViewState["sent"]);
        else
            getMessageInfo.Parameters.AddWithValue("@Sent", 0);

        try
        {
            SolmedexConnection.Open();
            SqlDataReader msgInfo = getMessageInfo.ExecuteReader();
            // Received messages are the recipient's, sent ones the sender's.
            string owner = (ViewState["sent"] == null || ViewState["sent"].ToString() == "0") ? "RecipientNCode" : "SenderNCode";
            // Only the first row is read. For example, with sent "1" the row's SenderNCode must
            // equal the cookie's NCode, and its SchoolID must equal the cookie's SchoolID.
            if (msgInfo.Read() && msgInfo[owner].ToString() == Request.Cookies["StdCookie"]["NCode"] && msgInfo["SchoolID"].ToString() == Request.Cookies["StdCookie"]["SchoolID"])
            {
                lblSubject.Text = msgInfo["MessageSubject"].ToString();
                ViewState["MessageBody"] = msgInfo["MessageBody"].ToString();
                lblDate.Text = DateTimeFunctions.PersianDate(Convert.ToDateTime(msgInfo["MessageDate"]));
                ViewState["SenderCode"] = msgInfo["SenderCode"];
                ViewState["SenderNCode"] = msgInfo["SenderNCode"];
                ViewState["Attachment"] = msgInfo["Attachment"].ToString();
                // Received messages show the sender's name, and sent ones show the FName and LName
                // columns.
                if (ViewState["sent"] == null || ViewState["sent"].ToString() == "0")
                {
                    lblSender.Text = "از: " + msgInfo["SenderFName"].ToString() + " " + msgInfo["SenderLName"].ToString();
                    lblSender2.Text = msgInfo["SenderFName"].ToString() + " " + msgInfo["SenderLName"].ToString();
                }
                else
                {
                    lblSender.Text = "به: " + msgInfo["FName"].ToString() + " " + msgInfo["LName"].ToString();
                    lblSender2.Text = msgInfo["FName"].ToString() + " " + msgInfo["LName"].ToString();

                }

                // Type 1 replies go to the sender's national code, while types 2 and 3 use
                // SenderCode.
                if (ViewState["Typ"].ToString() == "1")
                {

                    ViewState["ReplyCode"] = ViewState["SenderNCode"];

                }
                if (ViewState["Typ"].ToString() == "2")
                {
                    ViewState["ReplyCode"] = ViewState["SenderCode"];
                }
                if (ViewState["Typ"].ToString() == "3")
                {
                    ViewState["ReplyCode"] = ViewState["SenderCode"];
                }

                // SchoolID is set last, after every other field has been read successfully.
                ViewState["SchoolID"] = msgInfo["SchoolID"].ToString();
            }
            msgInfo.Close();
        }
        catch
        {
        }
        finally
        {
            // The connection is closed here whether the read succeeded, found nothing or threw.
            SolmedexConnection.Close();
        }
    }

    /// <summary>
    /// Runs MessagesAsRead with only the message ID. Any error is caught and ignored, so the page
    /// still renders.
    /// </summary>
    protected void SetReadedMsg(int msgID)
    {
        string connectionstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection SolmedexConnection = new SqlConnection(connectionstring);
        SqlCommand setMsgAsRead = new SqlCommand("MessagesAsRead", SolmedexConnection);
        setMsgAsRead.CommandType = CommandType.StoredProcedure;
        setMsgAsRead.Parameters.AddWithValue("@MessageID", msgID);
        try
        {
            SolmedexConnection.Open();
            setMsgAsRead.ExecuteNonQuery();
        }
        catch
        {
        }
        finally
        {
            SolmedexConnection.Close();
        }
    }
    #endregion
}
