/*
 * Shows a student's electronic payment records when the request has a student cookie with
 * non-empty NCode and SchoolID values and the school passes the page access check. Page_Load
 * checks the cookie, copies both values into ViewState, and on first load calls
 * GetAllEPaymentRows. That method reads SchoolID back from ViewState, so the copy must happen
 * before it runs.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using System.Data.SqlTypes;
using System.Web.Configuration;
public partial class Students_StudentEPayments : System.Web.UI.Page
{
    Students std = new Students();
    protected void Page_Load(object sender, EventArgs e)
    {
        // If the cookie or either value is missing or empty, the user is sent to login, and return
        // stops the rest of Page_Load.
        if (Request.Cookies["StdCookie"] == null) { Response.Redirect("~/Students/Login.aspx"); return; }
        if ((Request.Cookies["StdCookie"]["NCode"] == null) || 
            (Request.Cookies["StdCookie"]["SchoolID"] == null))
        { Response.Redirect("~/Students/Login.aspx"); return; }
        if ((Request.Cookies["StdCookie"]["NCode"].ToString() == "" ) || 
            (Request.Cookies["StdCookie"]["SchoolID"].ToString()=="" ))
        { Response.Redirect("~/Students/Login.aspx"); return; }
        ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
        ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();
        // new Guid throws a FormatException if the cookie value is not a valid GUID.
        Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());
        if (std.StudentAccessPage(SchoolID, 15) == false) { Response.Redirect("~/Students/AccessDenied.aspx"); return; }
        // The query runs only on the first request and never on postbacks.
        if (!this.Page.IsPostBack)
        {
            GetAllEPaymentRows(ViewState["NCode"].ToString());
        }
    }

    public void GetAllEPaymentRows(string NCode)
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection connection = new SqlConnection(connectionString);
        try
        {
            SqlCommand command = new SqlCommand("GetAllEPayments", connection);
            command.CommandType = CommandType.StoredProcedure;
            // A timeout of zero means the command waits for the procedure with no time limit.
            command.CommandTimeout = 0;
            command.Parameters.AddWithValue("@NCode", NCode);
            command.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            connection.Open();
            SqlDataReader reader;
            reader = command.ExecuteReader();
            // The repeater reads rows straight from the open reader, so DataBind must finish
            // before the reader and connection close.
            Repeater2.DataSource = reader;
            Repeater2.DataBind();
            reader.Close();
        }
        catch (SqlException ex)                          // پرتاب خطاهای پایگاه داده
        {
            FailureText.Text = "خطای پایگاه داده: :" + ex.Message;
        }
        catch (Exception exp)
        {
            FailureText.Text = exp.Message;
        }
        finally
        {
            // The connection is closed whether binding succeeded or an error message was shown.
            connection.Close();
        }
    }
}
