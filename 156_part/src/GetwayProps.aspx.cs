/*
 * An admin page that lists the property values of one record, chosen by the ID query string, and
 * saves the edited values. Page_Load checks the session and access level, then on first load keeps
 * the ID in ViewState, has SelectGetwayInfo fill the SchoolName, GetwayName and SchoolID ViewState
 * entries, and binds Repeater1 to the property rows. On postback, btnReg_Click reads the ID back
 * from ViewState and passes each row's edited text to SavePropValue. Each database call opens its
 * own connection from the SolmedexConnection string.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Admin_GetwayProps : System.Web.UI.Page
{
    Students std = new Students();
    users usr = new users();
    protected void Page_Load(object sender, EventArgs e)
    {
        // Visitors with no session are sent to the login page; the return stops the rest of the
        // load from running.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
            return;
        }
        int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
        // The user's level and the constant 4 are passed to the access check; a refusal redirects
        // and stops.
        if (!usr.UserAccessPage(LevelID, 4))
        {
            Response.Redirect("~/Admin/AccessDenied.aspx"); return;
        }
      
        // On postback, binding again would rebuild the repeater's text boxes before btnReg_Click
        // reads what the user typed.
        if (IsPostBack) return;
        // These start empty so they hold a string even when SelectGetwayInfo finds no row.
        ViewState["SchoolName"] = "";
        ViewState["GetwayName"] = "";
        if (Request.QueryString["ID"] != null)
        {
            // The ID is kept in ViewState so postbacks can still read it after the query string is
            // no longer consulted.
            ViewState["GetID"] = Request.QueryString["ID"];
        }
        if (ViewState["GetID"] != null)
        {
            // Runs before binding, so the ViewState header fields are filled by the time the rows
            // render.
            SelectGetwayInfo();
            String CS = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(CS);
            try
            {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("GetGetwayProp", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@GetID", ViewState["GetID"]);
                conn.Open();
                System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();
                // Binding reads the whole reader, so it can be closed right after; the finally
                // block closes the connection even on error.
                Repeater1.DataSource = dr;
                Repeater1.DataBind();
                dr.Close();
            }
            catch (System.Data.SqlClient.SqlException myException2)
            {
                // SQL errors show a fixed prefix before the message; other errors show only their
                // message.
                FailureText.Text = "خطای پایگاه داده"+ myException2.Message;
            }
            catch (Exception myException)
            {
                FailureText.Text = myException.Message;
            }
            finally
            {
                conn.Close();
            }
        }

    }
    void SelectGetwayInfo()
    {
        String CS = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(CS);
        try
        {
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("SelectGetwayInfo", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GetID", ViewState["GetID"]);
            conn.Open();
            System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();
            // Only the first row is used; with no row, the two names stay empty and SchoolID stays
            // unset.
            if (dr.Read())
           {
               ViewState["SchoolName"] = dr["SchoolName"];
               ViewState["GetwayName"] = dr["GetwayName"];
               ViewState["SchoolID"] = dr["SchoolID"];                
           }
            dr.Close();
          
        }
        catch (System.Data.SqlClient.SqlException myException2)
        {
        FailureText.Text = "خطای پایگاه داده" + myException2.Message;
      }
        catch (Exception myException)
        {
            FailureText.Text = myException.Message;
        }
        finally
        {
            conn.Close();
        }
    }
    protected void btnReg_Click(object sender, EventArgs e)
    {
        // Without an ID nothing is saved and no message is shown.
        if (ViewState["GetID"] == null) return;
        int RecCount = 0;
        foreach (RepeaterItem RI in Repeater1.Items)
        {
            HiddenField hPropID = (HiddenField)RI.FindControl("hPropID");
            TextBox TextBox1 = (TextBox)RI.FindControl("TextBox1");
                                                
            // Items missing either control are skipped, and the hidden field must hold an integer.
            if (hPropID != null && TextBox1 != null)
                if (SavePropValue(Convert.ToInt32(hPropID.Value), TextBox1.Text))
                    RecCount++;

        }
        // One successful save is enough for the green message; with no items, or no saves, the red
        // one shows.
        if (RecCount > 0)
        {
            lblMessage.Text = "ذخیره سازی انجام شد";
            lblMessage.ForeColor = System.Drawing.Color.Green;
            lblMessage.Visible = true;
        }
        else
        {
             lblMessage.Text = "ذخیره نشد";
             lblMessage.ForeColor = System.Drawing.Color.Red;
             lblMessage.Visible = true;
        }

    }

    protected bool SavePropValue(int PropID,string PropValue)
    {
        bool Check = false;
        String CS = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(CS);
        try
        {
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("SavePropValue", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@PropID", PropID);
            cmd.Parameters.AddWithValue("@PropValue", PropValue);            
            conn.Open();
            // Success means the procedure reported at least one affected row; a count of 0 or -1
            // leaves Check false.
            if (cmd.ExecuteNonQuery() > 0)
                Check = true;
            conn.Close();

        }
        catch
        {
            // Any error only closes the connection, so the method returns false and the caller
            // counts that row as not saved.
            conn.Close();
        }
        return Check;
    }
}
