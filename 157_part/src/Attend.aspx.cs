/*
 * Shows a signed-in student the classes they registered for and, on request, the attendance record
 * of one class. Page_Load reads the national code and school id from the StdCookie cookie and
 * sends the user to the login page when either is missing or empty. It copies both values into
 * ViewState, checks page access through Students, and on the first request binds the class list.
 * Clicking a class posts back to Repeater1_ItemCommand, which fills the class header through
 * GetClassInfo and then binds that class's sessions into Repeater2. Every query filters by the
 * same two ViewState values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Web.Configuration;

/// <summary>
/// Session state is made available to the page through IRequiresSessionState, although the login
/// data is read from a cookie.
/// </summary>
public class Students_Attend : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Literal FailureText;
    protected Repeater Repeater1;
    protected Label lblClassName;
    protected Literal Literal1;
    protected Repeater Repeater2;
    protected HyperLink HyperLink1;
    protected UpdatePanel UpdatePanel1;

    /// <summary>
    /// Used only for the page-access check in Page_Load.
    /// </summary>
    Students std = new Students();

    #region properties

    /// <summary>
    /// Typed shortcut that casts the context profile to DefaultProfile.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    /// <summary>
    /// Typed shortcut that casts the running application instance to the site's global class.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }

    #endregion

    #region Events
    protected void Page_Load(object sender, EventArgs e)
    {
        // The three checks go from coarse to fine: missing cookie, then missing subkeys, then
        // empty values. The null test must come first, or ToString on a missing subkey would
        // throw.
        if (Request.Cookies["StdCookie"] == null)
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        if ((Request.Cookies["StdCookie"]["NCode"] == null) || (Request.Cookies["StdCookie"]["SchoolID"] == null))
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        if ((Request.Cookies["StdCookie"]["NCode"].ToString() == "") || (Request.Cookies["StdCookie"]["SchoolID"].ToString() == ""))
        {
            Response.Redirect("~/Students/Login.aspx");
            return;
        }
        else
        {
            // Later handlers read these ViewState copies rather than the cookie. Page_Load
            // refreshes them on every request, postbacks included.
            this.ViewState["NCode"] = Request.Cookies["StdCookie"]["NCode"].ToString();
            this.ViewState["SchoolID"] = Request.Cookies["StdCookie"]["SchoolID"].ToString();
        }


        // This sits outside any try block, so a SchoolID that is not a valid GUID throws
        // FormatException here.
        Guid SchoolID = new Guid((string)this.ViewState["SchoolID"]);
        if (!std.StudentAccessPage(SchoolID, 9))
        {
            Response.Redirect("~/Students/AccessDenied.aspx");
            return;
        }
        
        // The list is bound only once. On postbacks Repeater1 rebuilds its rows from view state,
        // which lets ItemCommand fire for the clicked row.
        if (!Page.IsPostBack)
        {
            LoadRegisterLevels((string)this.ViewState["NCode"]);
        }
    }

    /// <summary>
    /// Binds the student's registrations to Repeater1, ordered by ClassCode from highest to lowest.
    /// The filter values are taken from ViewState.
    /// </summary>
    public void LoadRegisterLevels(string NCode)
    {
        
        string strConnString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(strConnString);
        try
        {
            SqlCommand myCommand = new SqlCommand(
                "Select ClassCode,TermName,LevelName,BeginDate,EndDate,ExamDate,ClassTypeName,TeacherFullName,isOK " +
                "From RegisterReportView " +
                " where (NCode=@NCode) And (SchoolID=@SchoolID) " +
                "order by ClassCode Desc", myConnection);
            myCommand.CommandType = CommandType.Text;
            // A timeout of zero makes the command wait without limit.
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@NCode", (string)this.ViewState["NCode"]);
            // The school id is sent as the string held in ViewState, not as the parsed Guid.
            myCommand.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);

            myConnection.Open();
            // DataBind reads every row while the connection is open, so the reader is closed only
            // after binding finishes.
            SqlDataReader dr = myCommand.ExecuteReader();
            Repeater1.DataSource = dr;
            Repeater1.DataBind();
            dr.Close();
        }
        catch (SqlException myException)
        {
            // Database errors are shown in FailureText instead of being thrown, and the list stays
            // empty.
            FailureText.Text = "خطای پایگاه داده" + myException.Message;
        }
        catch (Exception m)
        {
            FailureText.Text = "خطا1: " + m.Message;
        }
        finally
        {
            myConnection.Close();
        }
    }

    /// <summary>
    /// Only the GetAttend command is handled. Its CommandArgument must convert to an int ClassCode,
    /// and that conversion is outside the try blocks.
    /// </summary>
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "GetAttend")
        {
            // GetClassInfo opens its own connection and reports its errors in Literal1. An error
            // from the attendance query below also writes to Literal1 and replaces that message.
            lblClassName.Text = GetClassInfo(Convert.ToInt32(e.CommandArgument));
            

            string strConnString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(strConnString);
            try
            {
                SqlCommand myCommand = new SqlCommand(
                    "Select SessionNumber,SessionDate,DayName,TimeName,Status,PresentAbsent,Desciption,Deferment " +
                    "From AttendView " +
                    " where (ClassCode=@ClassCode) And (SchoolID=@SchoolID) and (NCode=@NCode) " +
                    "order by SessionNumber", myConnection);
                myCommand.CommandType = CommandType.Text;
                myCommand.CommandTimeout = 0;
                // Filtering by NCode as well as ClassCode limits the rows to this student's own
                // attendance.
                myCommand.Parameters.AddWithValue("@ClassCode", Convert.ToInt32(e.CommandArgument));
                myCommand.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);
                myCommand.Parameters.AddWithValue("@NCode", (string)this.ViewState["NCode"]);

                myConnection.Open();
                SqlDataReader dr = myCommand.ExecuteReader();
                Repeater2.DataSource = dr;
                Repeater2.DataBind();
                dr.Close();
            }
            catch (SqlException myException)
            {
                Literal1.Text = "خطای پایگاه داده" + myException.Message;
            }
            catch (Exception m)
            {
                Literal1.Text = "خطا2: " + m.Message;
            }
            finally
            {
                myConnection.Close();
            }
            // Runs whether or not the query failed.
            HyperLink1.Focus();
        }
    }

    /// <summary>
    /// Builds an HTML header for one class. For ClassCode 12 the result starts with the code label,
    /// then "12", then seven &amp;nbsp; before the term label. It returns an empty string when no
    /// row matches or an error occurs.
    /// </summary>
    public string GetClassInfo(int ClassCode)
    {
        string sInfo = "";
        string strConnString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(strConnString);
        try
        {
            SqlCommand myCommand = new SqlCommand(
                "Select ClassCode,TermName,LevelName,TeacherFullName " +
                "From RegisterReportView " +
                " where (NCode=@NCode) And (SchoolID=@SchoolID) and (ClassCode=@ClassCode)", myConnection);
            myCommand.CommandType = CommandType.Text;
            myCommand.CommandTimeout = 0;
            myCommand.Parameters.AddWithValue("@NCode", (string)this.ViewState["NCode"]);
            myCommand.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);
            myCommand.Parameters.AddWithValue("@ClassCode", ClassCode);

            myConnection.Open();
            SqlDataReader dr = myCommand.ExecuteReader();
            // Only the first matching row is used.
            if (dr.Read())
            {
                sInfo = "کد: " + dr["ClassCode"].ToString();
                sInfo = sInfo + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;ترم: " + dr["TermName"].ToString();
                sInfo = sInfo + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;درس/سطح: " + dr["LevelName"].ToString();
                sInfo = sInfo + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;استاد: " + dr["TeacherFullName"].ToString();
            }
            dr.Close();
        }
        catch (SqlException myException)
        {
            Literal1.Text = "خطای پایگاه داده" + myException.Message;
        }
        catch (Exception m)
        {
            Literal1.Text = "خطا3: " + m.Message;
        }
        finally
        {
            myConnection.Close();
        }
        return sInfo;
    }
    #endregion
}
