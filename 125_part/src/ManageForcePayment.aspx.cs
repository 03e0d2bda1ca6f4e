/*
 * Adds or edits one force-payment record for a school: a minimum and maximum salary and two
 * percentages. Page_Load checks the session login and page access, then fills the school dropdown
 * with the schools this user may access. When an id arrives in the query string, Page_Load keeps
 * it in ViewState and loads that record into the form. btnSave_Click checks that every field is
 * filled and calls SaveForcePayment, which inserts when ViewState holds no id and updates that id
 * otherwise. FillAccessSchools must run before a record is loaded, because the record's school is
 * checked against the dropdown items.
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

public partial class Admin_ManageForcePayment : System.Web.UI.Page
{
    /// <summary>
    /// Used here only for the page access check in Page_Load.
    /// </summary>
    users usr = new users();
    
    protected void Page_Load(object sender, EventArgs e)
    {
        // With no logged-in user, the page sends the user to login with the admin home page, not
        // this page, as the return target.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
        }
        else
        {
            int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
            // Access is decided by the user's level for page number 405, and a denial redirects
            // before any data is read.
            if (!usr.UserAccessPage(LevelID, 405))
            {
                Response.Redirect("~/Admin/AccessDenied.aspx");
            }
            else
            {
                // This block runs only on the first request. On postbacks the dropdown and text
                // boxes keep their view-state values, so reloading them here would overwrite the
                // user's edits before the save handler runs.
                if (!IsPostBack)
                {
                    FillAccessSchools();

                    // The id is copied into ViewState because this block runs only on the first
                    // request, and the save code reads the id from ViewState alone.
                    if (Request.QueryString["id"] != null && Request.QueryString["id"] != "")
                    {
                        ViewState["id"] = Request.QueryString["id"];
                    }
                    

                    if (ViewState["id"] != null)
                    {
                        string Con =
                       System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                       SqlConnection myConnection = new SqlConnection(Con);
                       SqlCommand myCommand = new SqlCommand("SelectForcePayment", myConnection);
                       myCommand.CommandType = CommandType.StoredProcedure;
                       myCommand.Parameters.AddWithValue("@ID", ViewState["id"]);

                       myConnection.Open();
                       SqlDataReader myReader = myCommand.ExecuteReader();

                       // An id with no matching row leaves the form empty while ViewState still
                       // holds the id, so a later save takes the update path.
                       if (myReader.Read())
                       {
                           string RecordSchoolID = myReader["SchoolID"].ToString();
                           // The record's school must be one of the user's schools loaded by
                           // FillAccessSchools. Otherwise the id is dropped and the user is sent
                           // to the access-denied page.
                           if (ddlSchool.Items.FindByValue(RecordSchoolID) == null)
                           {
                               // The reader and connection are closed here because
                               // Response.Redirect ends the request, so the closes further down
                               // would not run.
                               myReader.Close();
                               myConnection.Close();
                               ViewState.Remove("id");
                               Response.Redirect("~/Admin/AccessDenied.aspx");
                           }
                           ddlSchool.SelectedValue = RecordSchoolID;
                           Guid SchoolID = new Guid(ddlSchool.SelectedValue);
                           txtMinSalary.Text = myReader["MinSalary"].ToString();
                           txtMaxSalary.Text = myReader["MaxSalary"].ToString();
                           txtRegPerc.Text = myReader["RegPerc"].ToString();
                           txtWaitPerc.Text = myReader["WaitPerc"].ToString();

                       }
                       myReader.Close();
                       myConnection.Close();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Binds the dropdown to the reader from SelectUserBranches for the session user, with SchoolID
    /// as each item's value and SchoolName as its text. Errors are written to FailureText rather
    /// than thrown, which leaves the dropdown empty, and the finally block closes the connection in
    /// every case.
    /// </summary>
    protected void FillAccessSchools()
    {
        string Con =
                       System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(Con);

        try
        {
            SqlCommand myCommand =
                new SqlCommand("SelectUserBranches", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@username", Session["username"]);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            ddlSchool.DataValueField = "SchoolID";
            ddlSchool.DataTextField = "SchoolName";

            // Binding straight from a reader needs the connection to stay open until DataBind
            // finishes, so the reader is closed only after it.
            ddlSchool.DataSource = myReader;
            ddlSchool.DataBind();
            myReader.Close();
        }
        catch (System.Data.SqlClient.SqlException ex)
        {
            FailureText.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            FailureText.Text = ex.Message;
        }
        finally
        {
            myConnection.Close();
        }
    }
    
    
    /// <summary>
    /// The same check guards both insert and update. Any empty text box, or no selected school
    /// (SelectedIndex is -1 when the list is empty), shows the red message and skips saving. Input
    /// of only spaces passes this check.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        if ((ViewState["id"] == null))
        {
            if (txtMinSalary.Text == "" || txtMaxSalary.Text == "" ||
                txtRegPerc.Text == "" || txtWaitPerc.Text == "" || ddlSchool.SelectedIndex < 0)
            {
                lblMessage.Text = "ورود تمام گزینه ها الزامی است ";
                lblMessage.ForeColor = System.Drawing.Color.Red;
                lblMessage.Visible = true;
            }
            else
            {
                SaveForcePayment();
            }
        }
        else if ((ViewState["id"] != null))
        {
            if (txtMinSalary.Text == "" || txtMaxSalary.Text == "" ||
                txtRegPerc.Text == "" || txtWaitPerc.Text == "" || ddlSchool.SelectedIndex < 0)
            {
                lblMessage.Text = "ورود تمام گزینه ها الزامی است ";
                lblMessage.ForeColor = System.Drawing.Color.Red;
                lblMessage.Visible = true;
            }
            else
            {
                SaveForcePayment();
            }
        }
    }
    
    /// <summary>
    /// Chooses the procedure by ViewState["id"]: with no id it inserts a new row for the selected
    /// school, and with an id it updates that row. Values are passed as text, so any conversion
    /// happens in the database. The green message is set only when a row was affected, and any
    /// exception is caught and its message shown in red.
    /// </summary>
    protected void SaveForcePayment()
    {
        string Con =
        System.Web.Configuration.WebConfigurationManager.ConnectionStrings
                        ["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(Con);

        MyDate MyMiladi = new MyDate();
        
        try
        {
            if ((ViewState["id"] == null))
            {
                SqlCommand myCommand =
                    new SqlCommand("InsertForcePayment", myConnection);

                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.AddWithValue("@SchoolID", ddlSchool.SelectedValue);
                myCommand.Parameters.AddWithValue("@MinSalary", txtMinSalary.Text.Trim());
                myCommand.Parameters.AddWithValue("@MaxSalary", txtMaxSalary.Text.Trim());
                myCommand.Parameters.AddWithValue("@RegPerc", txtRegPerc.Text);
                myCommand.Parameters.AddWithValue("@WaitPerc", txtWaitPerc.Text); 
                myConnection.Open();

                if (myCommand.ExecuteNonQuery() > 0)
                {
                    lblMessage.ForeColor = System.Drawing.Color.Green;
                    lblMessage.Text = "بازه با موفقیت افزوده شد";
                }
            }
            else
            {
                // The update passes only the id and the four values, and the selected school is
                // not sent.
                SqlCommand myCommand = new SqlCommand("UpdateForcePayment", myConnection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.AddWithValue("@ID", ViewState["id"]);

                myCommand.Parameters.AddWithValue("@MinSalary", txtMinSalary.Text.Trim());
                myCommand.Parameters.AddWithValue("@MaxSalary", txtMaxSalary.Text.Trim());
                myCommand.Parameters.AddWithValue("@RegPerc", txtRegPerc.Text);
                myCommand.Parameters.AddWithValue("@WaitPerc", txtWaitPerc.Text);
                 
                myConnection.Open();

                if (myCommand.ExecuteNonQuery() > 0)
                {
                    lblMessage.ForeColor = System.Drawing.Color.Green;
                    lblMessage.Text = "بازه با موفقیت ذخیره شد";
                }
            }
            myConnection.Close();
        }
        catch (Exception ex)
        {
            lblMessage.ForeColor = System.Drawing.Color.Red;
            lblMessage.Text = "خطایی در ذخیره سازی رخ داده است!" + ex.Message;
        }
        // The label is made visible after both success and failure. When no row is affected, it
        // keeps whatever text and color it already had.
        lblMessage.Visible = true;
        // This close also covers the path through the catch block; closing a SqlConnection that is
        // already closed is allowed.
        myConnection.Close();
    }
}
