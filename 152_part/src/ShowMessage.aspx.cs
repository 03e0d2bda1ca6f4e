/*
 * Loads one message by the query-string ID through a stored procedure. It shows the subject and
 * Persian-calendar date in labels, and keeps the body, sender codes, attachment and school ID in
 * ViewState.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public partial class Admin_ShowMessage : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing or non-numeric ID or TypeID throws here, before any ViewState entry is
        // written.
        int msgID = int.Parse(Request.QueryString["ID"]);
        int msgType = int.Parse(Request.QueryString["TypeID"]);
        ViewState["Typ"] = msgType;
        ViewState["MessageID"] = msgID;
        ViewState["sent"] = Request.QueryString["sent"];
        ViewState["ReplyCode"] = "";
        // Runs on every request, postbacks included, so the labels are refilled each time.
        GetMsgInfo(msgID, msgType);
    }

    protected void GetMsgInfo(int msgID, int msgType)
    {
        string connString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connString);
        SqlCommand cmd = new SqlCommand("SelectOneMessageForConfirm", conn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddWithValue("@MessageID", msgID);
        try
        {
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // Only the first row is read; with no row, the labels and ViewState keys stay unset.
            if (dr.Read())
            {
                lblSubject.Text = HttpUtility.HtmlEncode(dr["MessageSubject"].ToString());
                // Encoding comes before the newline replacement, so only these br tags survive as
                // markup.
                ViewState["MessageBody"] = HttpUtility.HtmlEncode(dr["MessageBody"].ToString()).Replace(Environment.NewLine, "<br />");
                lblDate.Text = DateTimeFunctions.PersianDate(Convert.ToDateTime(dr["MessageDate"]));
                ViewState["SenderCode"] = dr["SenderCode"];
                ViewState["SenderNCode"] = dr["SenderNCode"];
                ViewState["Attachment"] = dr["Attachment"].ToString();
                ViewState["SchoolID"] = dr["SchoolID"].ToString();
            }
            dr.Close();
        }
        catch
        {
            
        }
        finally
        {
            // Runs even after an error.
            conn.Close();
        }
    }
}
