/*
 * Lists the forced-payment records of a school and lets the user delete them. Page_Load sends
 * users without a session username to the login page and users whose level fails the access check
 * for page 405 to the access-denied page. On the first request it fills the school dropdown from
 * the user's branches and shows the records of the first school. Changing the dropdown reloads the
 * list, and a "del" command deletes one record and reloads the list. Each method opens its own
 * connection and shows any error in FailureText instead of throwing it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


public partial class Admin_ForcePayment : System.Web.UI.Page
{
    users usr = new users();
    protected MyDate mDate = new MyDate();
  
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }

        // The level is read from the session as a string and converted, so the session must hold a
        // whole number here.
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        if (!usr.UserAccessPage(LevelID, 405))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx");
            return;
        }
        // Binding only on the first request keeps the user's dropdown choice on postbacks;
        // rebinding would reset it to the first school before the change handler runs.
        if (IsPostBack) { return; }
        FillAccessSchools();
    }

    protected void FillAccessSchools()
    {
        string connectionString = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection connection = new SqlConnection(connectionString);
        try
        {
            SqlCommand command = new SqlCommand("SelectUserBranches", connection);
            command.CommandType = CommandType.StoredProcedure;
            //Add parameters

            command.Parameters.AddWithValue("@username", Session["username"]);
            connection.Open();
            SqlDataReader reader = command.ExecuteReader();

            ddlSchool.DataValueField = "SchoolID"; ddlSchool.DataTextField = "SchoolName";
            ddlSchool.DataSource = reader; ddlSchool.DataBind();

            // After DataBind the first item is selected, so its value is the school shown first;
            // with no branches the repeater stays unbound.
            if (ddlSchool.Items.Count > 0)
            {
                // A value that is not a GUID throws FormatException, which the general catch
                // writes to FailureText.
                Guid SchoolID = new Guid(ddlSchool.SelectedValue);
                // This opens a second connection while this method's reader is still open on the
                // first.
                SelectAllForcePayment(SchoolID);
            }
            reader.Close();
        }
        catch (SqlException SqlExc)
        {
            FailureText.Text = "خطای پایگاه داده" + SqlExc.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            connection.Close();
        }
    }

    protected void SelectAllForcePayment(Guid SchoolID)
    {
        string connectionString = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection connection = new SqlConnection(connectionString);
        try
        {
            SqlCommand command = new SqlCommand("SelectAllForcePayment", connection);

            command.CommandType = CommandType.StoredProcedure;
            //Add parameters
            command.Parameters.AddWithValue("@SchoolID", SchoolID);



            connection.Open();
            SqlDataReader reader = command.ExecuteReader();

            rptr.DataSource = reader;
            rptr.DataBind();
            reader.Close();
        }
        catch (SqlException SqlExc)
        {
            FailureText.Text = "خطای پایگاه داده" + SqlExc.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            connection.Close();
        }
    }

    protected void ddlSchool_SelectedIndexChanged(object sender, EventArgs e)
    {
        // SelectedIndex is -1 when the dropdown has no selected item, so nothing is reloaded then.
        if (ddlSchool.SelectedIndex > -1)
        {
            Guid SchoolID = new Guid(ddlSchool.SelectedValue);
         
            SelectAllForcePayment(SchoolID);
        }
    }
    protected void rptr_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "del")
        {
            string connectionString = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);
            try {

                SqlCommand command = new SqlCommand("DeleteForcePayment", connection);
                command.CommandType = CommandType.StoredProcedure;
                //Add parameters
                command.Parameters.AddWithValue("@ID", e.CommandArgument);
                connection.Open();
                int RowsAffected = command.ExecuteNonQuery();
                // The list is reloaded only when a row was actually deleted; with zero rows
                // affected the page keeps its current list.
                if (RowsAffected > 0)
                { 
                    Guid SchoolID = new Guid(ddlSchool.SelectedValue);
                    SelectAllForcePayment(SchoolID);
                }
            }
            catch (Exception ex)
            {
                FailureText.Text = "خطای پایگاه داده:" + ex.Message;
            }
            connection.Close();
        }
    }
   
}
