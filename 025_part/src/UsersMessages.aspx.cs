/*
 * Shows the signed-in teacher's messages one page at a time and lets single messages be deleted.
 * Page_Load checks the session and page access, then reads the total message count. FillData binds
 * the current page to the repeater and pager. FillData expects the shared Cnc field to be open
 * already and closes it itself, so each handler opens a fresh Cnc before calling it. The page
 * index and total count are kept in ViewState across postbacks.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;
using System.Web.Security;

public partial class Teachers_UsersMessages : System.Web.UI.Page
{
    Students std = new Students();
    int PageSize = 10;
    Teachers tchr = new Teachers();
    /// <summary>
    /// Shared by all handlers; FillData runs on whichever connection its caller last opened here.
    /// </summary>
    SqlConnection Cnc;
    SqlCommand Cmd;
    SqlDataReader reader;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["TeacherCode"] == null || Session["SchoolID"] == null)
        {
            Response.Redirect("~/Teachers/Login.aspx");
            return;
        }
        Guid sid = new Guid(Session["SchoolID"].ToString());
        if (!tchr.TeacherAccessPage(sid, 8))
        {
            Response.Redirect("~/Teachers/AccessDenied.aspx");
            return;
        }

        try
        {
            string ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            Cnc = new SqlConnection(ConnectionString);
            Cmd = new SqlCommand("SelectALLTchrMessagesUserCount", Cnc);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@TeacherCode", Session["TeacherCode"]);
            Cmd.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);

            Cnc.Open();
            reader = Cmd.ExecuteReader();

            // If no row or a NULL comes back, TotalRecords stays unset, and Convert.ToInt32 in
            // FillData turns the missing value into 0.
            if (reader.Read() && !reader.IsDBNull(0))
            {
                ViewState["TotalRecords"] = System.Convert.ToInt32(reader[0]);
            }
            reader.Close();
            ViewState["PageIndex"] = 1;
            FillData();
            Cnc.Close();
        }
        catch (System.Exception ex)
        {
            Response.Write(ex.Message);
        }
    }
    private void FillData()
    {
        Cmd = new SqlCommand("SelectALLTchrMessagesUserView", Cnc);
        Cmd.CommandType = CommandType.StoredProcedure;
        // The page index is 1-based: clicking page 3 sends @PageNo 3 with @RowCount 10.
        Cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
        Cmd.Parameters.AddWithValue("@RowCount", PageSize);
        Cmd.Parameters.AddWithValue("@TeacherCode", Session["TeacherCode"]);
        Cmd.Parameters.AddWithValue("@SchoolID", Session["SchoolID"]);

        // CloseConnection makes closing the reader also close Cnc, so the Close that follows finds
        // it already closed.
        reader = Cmd.ExecuteReader(CommandBehavior.CloseConnection);
        rptr.DataSource = reader;
        rptr.DataBind();
        reader.Close();
        Cnc.Close();
        Paging1.PageSize = PageSize;
        Paging1.TotalRecord = System.Convert.ToInt32(ViewState["TotalRecords"]);
        Paging1.CurrentPage = System.Convert.ToInt32(ViewState["PageIndex"]);
        Paging1.DataLoad();
    }
    protected void Paging_Click(object sender, CommandEventArgs e)
    {
        // CommandArgument carries the page number chosen on the pager; it must be stored before
        // FillData reads it.
        ViewState["PageIndex"] = System.Convert.ToInt32(e.CommandArgument);
        string ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        Cnc = new SqlConnection(ConnectionString);
        try
        {
            Cnc.Open();
            FillData();
        }
        catch (System.Exception ex)
        {
            Response.Write(ex.Message);
        }
        // Also reached after an exception, so the connection is not left open.
        Cnc.Close();

    }
    protected void rptr_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "delMsg")
        {
            int id = Convert.ToInt32(e.CommandArgument);
            string ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection cnc = new SqlConnection(ConnectionString);
            try
            {
                SqlCommand cmd = new SqlCommand("DeleteMessages", cnc);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@MessageID", e.CommandArgument);

                cnc.Open();
                int cnt = cmd.ExecuteNonQuery();
                // The list is reloaded only when a row was removed. A new shared Cnc is opened
                // because FillData ignores the local cnc.
                if (cnt > 0)
                {
                    Cnc = new SqlConnection(ConnectionString);
                    Cnc.Open();
                    FillData();
                }
            }
            catch (Exception ex)
            {
                // Delete errors go to the label, while load and paging errors are written straight
                // into the response.
                FailureText.Text = "خطای پایگاه داده:" + ex.Message;
            }

            cnc.Close();
        }
    }
}
