/*
 * Shows and saves the item-level access rights of one access level. Page_Load checks that a user
 * is logged in and that their level may open this page. On the first request it keeps the ID query
 * value in ViewState and binds Repeater3 to the rows for that level, or for -1 when no ID is
 * given. chkAll_CheckedChanged copies the header check box onto every row. btnReg_Click deletes
 * the level's stored rows, then inserts one row per repeater item, all keyed by that ViewState ID.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Drawing;

public class Admin_AccessLevelDtls : System.Web.UI.Page
{
    protected Repeater Repeater3;
    protected Button btnReg;
    protected Label lblMessage;
    protected UpdateProgress UpdateProgress1;
    protected UpdatePanel UpdatePanel1;

    /// <summary>
    /// usr decides whether a level may open a page; Page_Load asks it with page number 1.
    /// </summary>
    users usr = new users();

    protected void Page_Load(object sender, EventArgs e)
    {
        // This check runs on every request, postbacks included, so a user without a session is
        // redirected before any control event is handled.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }

        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        if (!usr.UserAccessPage(LevelID, 1))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }

        // On postback the repeater rows are rebuilt from view state, so the data is read only on
        // the first request; binding again would reset the boxes the user just changed.
        if (IsPostBack) return;


        if (Request.QueryString["ID"] != null && Request.QueryString["ID"] != "")
        {
            // The ID is kept in ViewState so that the save methods, which run on postbacks, use
            // the same level without reading the query string again.
            this.ViewState["ID"] = Request.QueryString["ID"];
        }


        try
        {
            String strCon = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection con = new SqlConnection(strCon);
            SqlCommand cmd = new SqlCommand("SelectAllAccessLevelDtlsView", con);
            cmd.CommandType = CommandType.StoredProcedure;
            if (this.ViewState["ID"] != null)
                cmd.Parameters.AddWithValue("@LevelID", this.ViewState["ID"]);
            else
                cmd.Parameters.AddWithValue("@LevelID", -1);
 
            con.Open();
            SqlDataReader rd = cmd.ExecuteReader();
            Repeater3.DataSource = rd;
            Repeater3.DataBind();
            rd.Close();
            con.Close();
        }
        catch
        {
            // The save button is disabled when loading fails, so no save runs against rows that
            // did not load.
            lblMessage.Text = "خطایی در ذخیره سازی رخ داده است";
            lblMessage.ForeColor = Color.Red;
            lblMessage.Visible = true;
            btnReg.Enabled = false;
        }
    }
    protected void chkAll_CheckedChanged(object sender, EventArgs e)
    {
        bool checkVal = false;
        // The header check box sits in the repeater's first control, the header item, so it is
        // looked up there and not in Items.
        CheckBox chkAll = (CheckBox)Repeater3.Controls[0].FindControl("chkAll");
        if (chkAll != null)
            checkVal = chkAll.Checked;

        CheckBox chkAccess;
        foreach (RepeaterItem OneTest in Repeater3.Items)
        {
            chkAccess = (CheckBox)OneTest.FindControl("chkSelect");
            chkAccess.Checked = checkVal;
        }

    }

    protected void btnReg_Click(object sender, EventArgs e)
    {
        try
        {
            // Saving replaces the whole set: the level's rows are removed first, then one row per
            // item is inserted, with unchecked items stored as Enable false. Any failure jumps to
            // the catch below and ends the loop at that item.
            DeleteAll();
            foreach (RepeaterItem OneTest in Repeater3.Items)
            {
                CheckBox chkAccess = (CheckBox)OneTest.FindControl("chkSelect");
                HiddenField hfItemID = (HiddenField)OneTest.FindControl("hiddenItemID");

                // The hidden field holds the item key as text; Convert.ToInt32 throws on text that
                // is not a number, which lands in the catch below.
                InsertAccessLevelDtls(Convert.ToInt32(hfItemID.Value), chkAccess.Checked);               
            }

            lblMessage.Text = "جزئیات سطح دسترسی با موفقیت ذخیره شد";
            lblMessage.ForeColor = Color.Green;
            lblMessage.Visible = true;
        }
        catch
        {
            lblMessage.Text = "خطایی در ذخیره سازی رخ داده است";
            lblMessage.ForeColor = Color.Red;
            lblMessage.Visible = true;
        }
    }

    /// <summary>
    /// Null gives false; any other value goes through Convert.ToBoolean, which, for example, reads
    /// 1 as true and the string "False" as false.
    /// </summary>
    protected bool GetEnable(object val)
    {
        bool res = false;
        if (val == null)
            res = false;
        else
        {
            res = Convert.ToBoolean(val);
        }
        return res;
    }

    protected void DeleteAll()
    {
        String strCon = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(strCon);
        try
        {
            SqlCommand cmd = new SqlCommand("DeleteAllAccessLevelDtls", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@LevelID", this.ViewState["ID"]);

            con.Open();
            cmd.ExecuteReader();
            con.Close();
        }
        catch 
        {
            // The error is rethrown after closing, so btnReg_Click inserts nothing after a failed
            // delete.
            con.Close();
            throw;
        }
    }

    protected void InsertAccessLevelDtls(int ItemID, bool Enable)
    {
        String strCon = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection con = new SqlConnection(strCon);
        try
        {
            SqlCommand cmd = new SqlCommand("InsertAccessLevelDtls", con);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            // The level comes from ViewState, so this method relies on the first load having
            // stored it.
            cmd.Parameters.AddWithValue("@LevelID", this.ViewState["ID"]);
            cmd.Parameters.AddWithValue("@ItemID", ItemID);            
            cmd.Parameters.AddWithValue("@Enable", Enable);            

            con.Open();
            cmd.ExecuteReader();
            con.Close();
        }
        catch
        {
            con.Close();
            // The error is passed on, so btnReg_Click stops its loop and shows its own error
            // text instead of the success text.
            lblMessage.Text = "خطایی در ذخیره سازی رخ داده است";
            lblMessage.ForeColor = Color.Red;
            lblMessage.Visible = true;
            throw;
        }
    }
}
