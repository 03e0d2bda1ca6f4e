/*
 * Shows the results of a poll assigned to a class on an admin page. Page_Load checks the session
 * login and the access level, then on the first request reads the assignment ID from the query
 * string. It loads the assignment, its question group and its class details into ViewState and
 * binds the question list to a repeater. As each question row binds, rptrQuestions_ItemDataBound
 * runs a stored procedure with the assignment ID held in ViewState and that row's hidden question
 * ID, then binds the results to the row's nested repeater. So ViewState["PollClassAssign_ID"] must
 * be set before the outer repeater binds.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public partial class Admin_PollResult : System.Web.UI.Page
{
    users usr = new users();
    protected void Page_Load(object sender, EventArgs e)
    {
        // No username in the session means the user is not logged in, so they are sent to the
        // login page with a return request for the admin default page.
        if (Session["username"] == null)
        {
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
        }
        else
        {
            // The session's LevelID is checked against page code 503, and a false result redirects
            // to the access-denied page.
            int LevelID = Convert.ToInt32(Session["LevelID"].ToString());
            //check access
            if (usr.UserAccessPage(LevelID, 503) == false)
                Response.Redirect("~/Admin/AccessDenied.aspx");

            // Defaults are set only on the first request, so postbacks keep whatever ViewState
            // already holds.
            if (!IsPostBack)
            {
                Int64 PollClassAssign_ID = 0;
                ViewState["ClassCode"] = "0";
                ViewState["ClassTitle"] = "";
                ViewState["LevelName"] = "";
                ViewState["TeacherName"] = "";

                if (!string.IsNullOrEmpty(Request.QueryString["ID"]))
                {
                    // The ID is kept in ViewState so the item-bound handler can pass it for every
                    // question row.
                    PollClassAssign_ID = Int64.Parse(Request.QueryString["ID"]);
                    ViewState["PollClassAssign_ID"] = PollClassAssign_ID;
                    Por_PollClassAssign ClassAssign = Por_PollClassAssign.SelectPor_PollClassAssign(PollClassAssign_ID);
                    // An ID of 0 or less counts as no assignment found, so only the defaults stay
                    // and no questions are bound.
                    if (ClassAssign.PollClassAssign_ID > 0)
                    {
                        Por_QuestionGroup oGroup = Por_QuestionGroup.SelectPor_QuestionGroup(ClassAssign.PollClassAssign_Poll_Ref);
                        ViewState["QuestionGroup_Name"] = oGroup.QuestionGroup_Name;
                        ViewState["ClassCode"] = ClassAssign.PollClassAssign_Class_Ref;
                        ViewState["QuestionGroup_ID"] = ClassAssign.PollClassAssign_Poll_Ref;
                        SelectClass(ClassAssign.PollClassAssign_Class_Ref, ClassAssign.PollClassAssign_SchoolID.ToString());
                        rptrQuestions.DataSource = Por_Question.SelectAllPor_Question(ClassAssign.PollClassAssign_Poll_Ref);
                        rptrQuestions.DataBind();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies the first row of the SelectClass procedure into ViewState. If there is no row or any
    /// exception, the defaults from Page_Load remain. A CommandTimeout of 0 means the command has
    /// no time limit.
    /// </summary>
    private void SelectClass(int ClassCode, string SchoolID)
    {
        string connectionstring = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myconnection = new SqlConnection(connectionstring);
        SqlCommand mycommand = new SqlCommand("SelectClass", myconnection);
        mycommand.CommandType = CommandType.StoredProcedure;
        mycommand.CommandTimeout = 0;
        mycommand.Parameters.AddWithValue("@ClassCode", ClassCode);
        mycommand.Parameters.AddWithValue("@SchoolID", SchoolID);
        try
        {
            myconnection.Open();
            SqlDataReader reader = mycommand.ExecuteReader();
            if (reader.Read())
            {
                ViewState["ClassTitle"] = reader["ClassTitle"].ToString();
                ViewState["LevelName"] = reader["LevelName"].ToString();
                ViewState["TeacherName"] = reader["TeacherName"].ToString();
            }
            reader.Close();
        }
        catch
        {
        }
        finally
        {
            myconnection.Close();
        }
    }

    protected void rptrQuestions_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        RepeaterItem item = e.Item;
        // Only data rows are handled, so header and footer items are skipped.
        if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem)
        {
            System.Web.UI.WebControls.Repeater rptrChild = ((Repeater)item.FindControl("rptrChild"));
            System.Web.UI.WebControls.HiddenField hQuestion_ID = (HiddenField)item.FindControl("hQuestion_ID");
            System.Web.UI.WebControls.HiddenField hQuestion_QuestionType = (HiddenField)item.FindControl("hQuestion_QuestionType");

            string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection myconnection = new SqlConnection(connectionString);
            try
            {
                SqlCommand mycommand = new SqlCommand("SelectAllQuestionOptionVote", myconnection);
                mycommand.CommandType = CommandType.StoredProcedure;
                mycommand.Parameters.AddWithValue("@PollClassAssign_ID", ViewState["PollClassAssign_ID"]);
                mycommand.Parameters.AddWithValue("@Question_ID", hQuestion_ID.Value);
                myconnection.Open();
                SqlDataReader reader = mycommand.ExecuteReader();
                // The reader is bound while the connection is open, and it is closed only after
                // DataBind has read all of its rows.
                rptrChild.DataSource = reader;
                rptrChild.DataBind();
                reader.Close();
            }
            catch (SqlException)
            {
            }
            catch (Exception)
            {

            }
            finally
            {
                myconnection.Close();
            }
        }
    }

    protected void rptrChild_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
    }
}
