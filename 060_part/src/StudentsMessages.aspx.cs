/*
 * Shows the signed-in user's student messages one page at a time in a repeater and lets the user
 * delete them. Page_Load checks the session and page access. On the first request it reads the
 * message count and stores it with page index 1 in ViewState. Those two values then drive every
 * rebind. FillData expects Cnc to be open already and closes it when done, so Paging_Click and the
 * delete handler each open a fresh connection before calling it.
 */
using System;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;


public partial class Admin_StudentsMessages : System.Web.UI.Page
{
    Students std = new Students();

    int PageSize = 10;

    Teachers tchr = new Teachers();
    users usr = new users();
    
    private SqlConnection Cnc;
    private SqlCommand Cmd;
    private SqlDataReader reader;

    protected void Page_Load(object sender, EventArgs e)
    {

        // A request without a username is sent to the login page, with the admin home page as the
        // return target.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        // Session must hold LevelID whenever it holds username, or this conversion throws.
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        if (!usr.UserAccessPage(LevelID, 301))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }
        // Postbacks skip the initial load; the paging and delete handlers do their own rebinding.
        if (IsPostBack)
        {
            return;
        }

        try
        {
            string CncString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            Cnc = new SqlConnection(CncString);
            Cmd = new SqlCommand("SelectALLUserMessagesStdCount", Cnc);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@username", Session["username"]);

            Cnc.Open();
            reader = Cmd.ExecuteReader();
            // If the count comes back NULL, TotalRecords stays unset and the pager later receives
            // 0 from Convert.ToInt32(null).
            if (reader.Read())
            {
                if (!reader.IsDBNull(0))
                {
                    ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);
                }
            }
            // The reader must be closed before FillData runs a second command on the same
            // connection.
            reader.Close();
            ViewState["PageIndex"] = 1;
            FillData();


            Cnc.Close();
        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }
    }

    void FillData()
    {
        // With PageIndex 3 and PageSize 10, the procedure gets @PageNo 3 and @RowCount 10, and it
        // decides which rows that means.
        Cmd = new SqlCommand("SelectALLUserMessagesStdView", Cnc);
        Cmd.CommandType = CommandType.StoredProcedure;
        Cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
        Cmd.Parameters.AddWithValue("@RowCount", PageSize);
        Cmd.Parameters.AddWithValue("@username", Session["username"]);


        // CloseConnection closes Cnc when the reader closes, so callers must reopen it before the
        // next FillData.
        reader = Cmd.ExecuteReader(CommandBehavior.CloseConnection);

        rptr.DataSource = reader;
        rptr.DataBind();
        reader.Close();
        Cnc.Close();

        Paging1.PageSize = PageSize;
        Paging1.TotalRecord = Convert.ToInt32(ViewState["TotalRecords"]);
        Paging1.CurrentPage = Convert.ToInt32(ViewState["PageIndex"]);
        Paging1.DataLoad();
    }

    protected void Paging_Click(object sender, CommandEventArgs e)
    {
        // CommandArgument carries the chosen page number; it is stored so later rebinds stay on
        // that page.
        ViewState["PageIndex"] = Convert.ToInt32(e.CommandArgument);
        string CncString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        Cnc = new SqlConnection(CncString);
        try
        {

            Cnc.Open();
            FillData();
        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }
        Cnc.Close();
    }


    protected void rptr_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        //**************************حذف
        if (e.CommandName == "delMsg")
        {
            int s_id = Convert.ToInt32(e.CommandArgument);
            string CncString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection tmpcnc = new SqlConnection(CncString);
            try
            {
                SqlCommand cmd = new SqlCommand("DeleteMessages", tmpcnc);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@MessageID", e.CommandArgument);
                tmpcnc.Open();
                // The list is rebound only when the procedure reports at least one affected row.
                if (cmd.ExecuteNonQuery() > 0)
                {
                    Cnc = new SqlConnection(CncString);
                    Cnc.Open();
                    FillData();
                }
            }
            catch (Exception ex)
            {
                FailureText.Text = "خطای پایگاه داده:" + ex.Message;
            }
            tmpcnc.Close();
        }


    }

}
