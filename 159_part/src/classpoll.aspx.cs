/*
 * Loads a class's details and its polls for display when the query string carries both cid and
 * sid. Page_Load first calls SelectClass, which fills the title, level and teacher fields from the
 * SelectClass stored procedure. It then binds rptrPolls to the rows of SelectAllClassPolls. Both
 * database steps ignore exceptions, so a failed query leaves the fields at their defaults and the
 * repeater unbound.
 */
using System;
using System.Web.UI;
using System.Data;
using System.Configuration;
using System.Web.UI.WebControls;
using System.Web.Configuration;
using System.Data.SqlClient;

[System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
public class Admin_ClassPoll : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.WebControls.Repeater rptrPolls;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }

    protected void Page_Load(object sender, System.EventArgs e)
    {
        // When either value is missing or empty, nothing is queried and the fields keep their
        // defaults.
        if ((!(string.IsNullOrEmpty(Request.QueryString["cid"])) && !(string.IsNullOrEmpty(Request.QueryString["sid"]))))
        {
            ClassCode = Request.QueryString["cid"];
            // int.Parse runs outside any try block, so a non-numeric cid such as "abc" throws a
            // FormatException here.
            SelectClass(int.Parse(Request.QueryString["cid"]), Request.QueryString["sid"]);
            SqlConnection myConn = new SqlConnection(ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString);
            SqlCommand myComm = new SqlCommand("SelectAllClassPolls", myConn);
            myComm.CommandType = CommandType.StoredProcedure;
            // The class code goes to this procedure as the raw query string, while SelectClass
            // receives the parsed int.
            myComm.Parameters.AddWithValue("@ClassCode", Request.QueryString["cid"]);
            myComm.Parameters.AddWithValue("@SchoolID", Request.QueryString["sid"]);
            try
            {
                myConn.Open();
                SqlDataReader myReader = myComm.ExecuteReader();
                // The repeater reads straight from the open reader, so DataBind must run before
                // the connection is closed.
                rptrPolls.DataSource = myReader;
                rptrPolls.DataBind();
                myConn.Close();
            }
            catch (System.Exception)
            {
            }
            finally
            {
                myConn.Close();
            }
        }
    }

    private void SelectClass(int ClassCode, string SchoolID)
    {
        string strConn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConn = new SqlConnection(strConn);
        SqlCommand myComm = new SqlCommand("SelectClass", myConn);
        myComm.CommandType = CommandType.StoredProcedure;
        // A timeout of 0 lets the command wait with no limit.
        myComm.CommandTimeout = 0;
        myComm.Parameters.AddWithValue("@ClassCode", ClassCode);
        myComm.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {
            myConn.Open();
            SqlDataReader myReader = myComm.ExecuteReader();
            // Only the first row is used; with no rows, the fields keep their empty defaults.
            if (myReader.Read())
            {
                ClassTitle = myReader["ClassTitle"].ToString();
                LevelName = myReader["LevelName"].ToString();
                TeacherName = myReader["TeacherName"].ToString();
            }
            myReader.Close();
        }
        catch
        {
        }
        finally
        {
            myConn.Close();
        }
    }

    protected string ClassCode = "0";
    protected string LevelName = "";
    protected string ClassTitle = "";
    protected string TeacherName = "";
}
