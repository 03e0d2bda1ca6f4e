/*
 * Lists contact records for the admin area one page at a time and lets a row be deleted. Page_Load
 * checks the session and access level first. On the first request it then stores the total count
 * and page 1 in ViewState and calls FillData. FillData expects the shared Cnc to be open already;
 * it binds Repeater1 from a stored procedure and configures Paging1. Paging_Click and the delete
 * handler each build and open a new Cnc before calling FillData, while ViewState carries the
 * paging state across postbacks.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI; 
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

public partial class Admin_ContactUS : System.Web.UI.Page
{
    int PageSize = 20;
    users usr = new users();
    SqlConnection Cnc;
    SqlCommand Cmd;
    SqlDataReader reader;

    protected void Page_Load(object sender, EventArgs e)
    {
        // A visitor with no signed-in user is sent to the login page, with the admin home as the
        // requested target.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        int level = Convert.ToInt32(Session["LevelID"].ToString());
        if (!usr.UserAccessPage(level, 406))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }

        // On postbacks the repeater is not re-queried here; only the paging and delete handlers
        // query again.
        if (IsPostBack)
            return;
        try
        {
            Cnc = new SqlConnection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            Cmd = new SqlCommand("SelectAllContactCount", Cnc);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cnc.Open();
            reader = Cmd.ExecuteReader();
            // If no row comes back or the count is NULL, TotalRecords stays unset, and
            // Convert.ToInt32 later reads it as 0.
            if (reader.Read())
                if (!reader.IsDBNull(0))
                    ViewState["TotalRecords"] = Convert.ToInt32(reader[0]);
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
        Cmd = new SqlCommand("SelectAllContact", Cnc);
        Cmd.CommandType = CommandType.StoredProcedure;
        Cmd.Parameters.AddWithValue("@PageNo", ViewState["PageIndex"]);
        Cmd.Parameters.AddWithValue("@RowCount", PageSize);
        // CloseConnection makes closing the reader also close Cnc.
        reader = Cmd.ExecuteReader(CommandBehavior.CloseConnection);
        Repeater1.DataSource = reader;
        Repeater1.DataBind();
        reader.Close();
        Cnc.Close();

        Paging1.PageSize = PageSize;
        // The total is the count saved on the first load; the delete handler does not update it.
        Paging1.TotalRecord = Convert.ToInt32(ViewState["TotalRecords"]);
        Paging1.CurrentPage = Convert.ToInt32(ViewState["PageIndex"]);
        Paging1.DataLoad();
    }
    protected void Paging_Click(object sender, CommandEventArgs e)
    {
        // The pager's CommandArgument carries the chosen page number and must convert to an
        // integer.
        ViewState["PageIndex"] = Convert.ToInt32(e.CommandArgument);
        Cnc = new SqlConnection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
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
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "del")
        {
            RepeaterItem Item = e.Item;
            string connStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection DelCnc = new SqlConnection(connStr);
            try
            {
                SqlCommand Cmd = new SqlCommand("DeleteContact", DelCnc);
                Cmd.CommandType = CommandType.StoredProcedure;
                // The CommandArgument of the clicked repeater item identifies the contact to
                // delete.
                Cmd.Parameters.AddWithValue("@ID", e.CommandArgument);
                DelCnc.Open();

                // Only a delete that affected at least one row causes a rebind. Cnc is rebuilt
                // here because fields are not kept between requests.
                if (Cmd.ExecuteNonQuery() > 0)
                {
                    Cnc = new SqlConnection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
                    try
                    {
                        Cnc.Open();
                        FillData();
                    }
                    catch (Exception ex)
                    {
                        // Errors go to the FailureText label with a fixed prefix, not to
                        // Response.Write.
                        FailureText.Text = "خطای پایگاه داده:" + ex.Message;
                    }
                    Cnc.Close();
                }
            }
            catch (Exception ex)
            {
                FailureText.Text = "خطای پایگاه داده:" + ex.Message;
            }
            DelCnc.Close();
        }
    }
}
