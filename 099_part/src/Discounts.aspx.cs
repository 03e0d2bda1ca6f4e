/*
 * Admin page that lists a school's discount types and lets the user activate one. Page_Load checks
 * the session login and access to page 4, then on the first request fills the school drop-down and
 * loads discounts for the first school. Changing the school reloads the repeater. The repeater's
 * Activate command runs a stored procedure for the selected school and discount, then reloads the
 * list. Each database method opens its own connection from the SolmedexConnection string and shows
 * exceptions raised inside its try block in FailureText.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ASP;
using System.Web.Configuration;
using System.Data;
using System.Data.SqlClient;




public partial class Admin_Discounts : System.Web.UI.Page
{
    private Students std = new Students();
    private users usr = new users();
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing username means no login, so the user goes to the login page with the admin
        // home as the return target.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
        }
        else
        {
            // Assumes LevelID was stored in the session along with username.
            int levid = System.Convert.ToInt32(Session["LevelID"].ToString());
            if (!usr.UserAccessPage(levid, 4))
            {
                Response.Redirect("~/Admin/AccessDenied.aspx");
                return;
            }
            // On postback the controls keep their view state, so rebinding is skipped; the
            // drop-down and repeater handlers do their own reloads.
            if (IsPostBack)
            {
                return;
            }
            FillAccessSchools();
            // With no branches returned, the index stays -1 and no discounts are loaded.
            if (ddlSchool.Items.Count > 0)
            {
                ddlSchool.SelectedIndex = 0;
            }
            if (ddlSchool.SelectedIndex > -1)
            {
                Guid SchoolID = new Guid(ddlSchool.SelectedValue);
                LoadDiscounts();
            }
        }
    }
    protected void FillAccessSchools()
    {
        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection AllInOneCon = new SqlConnection(ConnectionString);
        try
        {
            SqlCommand GetCmd
                    = new SqlCommand("SelectUserBranches", AllInOneCon);
            GetCmd.CommandType = CommandType.StoredProcedure;
            // The schools returned depend on the logged-in username passed here.
            GetCmd.Parameters.AddWithValue("@username", Session["username"]);
            AllInOneCon.Open();
            SqlDataReader GetCmdDr = GetCmd.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";
            // DataBind reads every row from the reader, so the reader can be closed right after
            // binding.
            ddlSchool.DataSource = GetCmdDr;
            ddlSchool.DataBind();
            GetCmdDr.Close();
        }
        catch (SqlException SqlExc)
        {
            FailureText.Text = "خطای پایگاه داده" + SqlExc.Message;
        }
        catch (Exception Exc)
        {
            FailureText.Text = Exc.Message;
        }
        finally
        {
            AllInOneCon.Close();
        }
    }
    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {
         if (ddlSchool.SelectedIndex > -1)
            {
                Guid SchoolID = new Guid(ddlSchool.SelectedValue);
                LoadDiscounts();
            }
    }

    public void LoadDiscounts()
    {
        string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection AllInOneCon = new SqlConnection(ConnectionString);
        try
        {
             SqlCommand myCommand = new SqlCommand("SelectAllDiscountTypes", AllInOneCon);
            myCommand.CommandType = CommandType.StoredProcedure;
            // Uses the drop-down's current value, so a school must already be bound and selected.
            myCommand.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            // A timeout of zero makes the command wait with no time limit.
            myCommand.CommandTimeout = 0; 

            AllInOneCon.Open();
            SqlDataReader myDataReader = myCommand.ExecuteReader();
             rptrDiscounts.DataSource = myDataReader;
             rptrDiscounts.DataBind();  
             myDataReader.Close();
        }
        catch (SqlException mySQLExc)
        {
            FailureText.Text = "خطای پایگاه داده: " + mySQLExc.Message;
        }
        catch (Exception mysqlExc)
        {
            FailureText.Text = mysqlExc.Message;
        }
        finally
        {
           AllInOneCon.Close();
        }           
    }
    protected void rptrDiscounts_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        // Command names other than Activate are ignored.
        if (e.CommandName == "Activate")
        {
            string ConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection AllInOneCon = new SqlConnection(ConnectionString);
        try
        {
             SqlCommand myCommand = new SqlCommand("ActivateDiscount", AllInOneCon);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
            // The discount comes from the clicked item's CommandArgument.
            myCommand.Parameters.AddWithValue("@DiscountID", e.CommandArgument);
            AllInOneCon.Open();
            myCommand.ExecuteNonQuery();
                    // Rebinds so the repeater shows the updated state; LoadDiscounts opens a
                    // second connection while this one is still open.
                    LoadDiscounts();
        }
        catch (Exception Exc)
        {
            FailureText.Text = "خطای پایگاه داده:" + Exc.Message;
        }
        // Placed after the catch, so the connection is closed whether or not the procedure failed.
        AllInOneCon.Close();           
         }
    }

}
