/*
 * Displays one message to the logged-in user. Page_Load copies the query-string ID, type and sent
 * flag into ViewState. GetMsgInfo then loads the row with the SelectOneUserMessage procedure and
 * fills the labels and ViewState only when that row belongs to the session user. SetReadedMsg
 * afterwards runs MessagesAsRead, but only for a received message that GetMsgInfo accepted,
 * because GetMsgInfo is what sets SchoolID. Database errors are swallowed, which leaves the labels
 * empty.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

public partial class Admin_Message : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // With no session username, nothing is loaded and the page shows only the red notice.
        if (Session["username"] == null)
        {
            Response.Write("<span style='color:red;'>لطفا مجدد وارد سامانه شوید</span>");
            return;
        }

        // ID and TypeID must be present and numeric, or int.Parse throws before anything is
        // loaded.
        int id = int.Parse(Request.QueryString["ID"]);
        int typ = int.Parse(Request.QueryString["TypeID"]);

        ViewState["Typ"] = typ;
        ViewState["MessageID"] = id;
        ViewState["sent"] =Request .QueryString["sent"];
        // ReplyCode stays empty unless GetMsgInfo finds a type 3 or type 4 message.
        ViewState["ReplyCode"] = "";

        GetMsgInfo(id,typ);

        //------- set reaede

        // SchoolID is set only when the message was found and is the administrator's own.
        if (ViewState["sent"] != null && ViewState["sent"].ToString() == "0" && ViewState["SchoolID"] != null)
        {
            SetReadedMsg(id);
        }
    }
    protected void GetMsgInfo(int msgID,int msgType)
    {
        string myConString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myCon = new SqlConnection(myConString);
        SqlCommand myCom = new SqlCommand("SelectOneUserMessage", myCon);
        myCom.CommandType = CommandType.StoredProcedure;
        myCom.Parameters.AddWithValue("@MessageID", msgID);
        myCom.Parameters.AddWithValue("@MessageType", msgType);

        // A missing sent flag is passed as 0, so the message is treated as received, matching the
        // owner column chosen below.
        if (ViewState["sent"] != null)
        { myCom.Parameters.AddWithValue("@Sent", ViewState["sent"]); }
        else
        { myCom.Parameters.AddWithValue("@Sent",0); }

        {
            try
            {
                myCon.Open();
                SqlDataReader myRead = myCom.ExecuteReader();
                // Received messages are the recipient's, sent ones the sender's.
                string owner = (ViewState["sent"] == null || ViewState["sent"].ToString() == "0") ? "RecipientCode" : "SenderCode";
                // Only the first row is read. If there is no row, or its owner column differs from
                // the session username, ViewState is not filled, SchoolID stays null and the
                // message is not marked read.
                if (myRead.Read() && myRead[owner].ToString() == Session["username"].ToString())
                {
                    lblSubject.Text = Server.HtmlEncode(myRead["MessageSubject"].ToString());
                    ViewState["MessageBody"] = myRead["MessageBody"].ToString();
                    lblDate.Text = DateTimeFunctions.PersianDate(Convert.ToDateTime(myRead["MessageDate"]));
                    ViewState["SenderCode"] = myRead["SenderCode"];
                    ViewState["SenderNCode"] = myRead["SenderNCode"];
                    ViewState["Attachment"] = myRead["Attachment"].ToString();
                    ViewState["SchoolID"] = myRead["SchoolID"].ToString();
                    // A received message shows the sender's name with a "from" prefix, while a
                    // sent message shows the recipient's FName and LName with a "to" prefix.
                    if(ViewState["sent"] == null || ViewState["sent"].ToString() =="0")
                    {
                        lblSender.Text = "از: "+Server.HtmlEncode(myRead["SenderFName"].ToString() + " " + myRead["SenderLName"].ToString());
                        lblSender2.Text = Server.HtmlEncode(myRead["SenderFName"].ToString() + " " + myRead["SenderLName"].ToString());
                    }
                    else
                    {
                        lblSender.Text = "به: " + Server.HtmlEncode(myRead["FName"].ToString() + " " + myRead["LName"].ToString());
                        lblSender2.Text = Server.HtmlEncode(myRead["FName"].ToString() + " " + myRead["LName"].ToString());
                    
                    }
                    // The reply target depends on the type: for type 3 it is SenderNCode, for type
                    // 4 it is SenderCode.
                    if (ViewState["Typ"].ToString() == "3")
                    {
                        ViewState["ReplyCode"] = ViewState["SenderNCode"];
                    }
                    if (ViewState["Typ"].ToString() == "4")
                    {
                        ViewState["ReplyCode"] = ViewState["SenderCode"];

                    }
                }
                myRead.Close();
            }
            catch { }
            finally
            {
                // Closing in finally releases the connection even when the read or the reader
                // throws.
                myCon.Close();
            }
        }
    }
    protected void SetReadedMsg(int msgID)
    {
        string myConString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myCon = new SqlConnection(myConString);
        // The message is marked by its ID alone, and any failure is ignored.
        SqlCommand myCom = new SqlCommand("MessagesAsRead", myCon);
        myCom.CommandType = CommandType.StoredProcedure;
        myCom.Parameters.AddWithValue("@MessageID", msgID);
        try
        {
            myCon.Open();
            myCom.ExecuteNonQuery();
        }
        catch { }
        finally
        {
            myCon.Close();
        }
    }

    
}
